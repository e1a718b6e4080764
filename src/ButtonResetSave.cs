/*
 * A button that waits for the HUD fade-out started by touching its collider, then clears the
 * current save slot, saves, resets SaveManager and reloads the scene at build index 0.
 */
using UnityEngine;

public class ButtonResetSave : TouchButton 
{
	public override void Awake()
	{
		base.Awake ();
	}

	protected override void onFingerDown(int finger, Vector2 coords) 
	{
		RaycastHit hit;
		
		if (CameraManager.raycast(coords, out hit) && colider == hit.collider.gameObject) 
		{
			fingerDown = finger;
			isMouseDown = true;
			MenuTransition.CreateTransition(MenuTransition.TransitionState.OUT, CameraManager.GetCamera(CameraManager.CameraType.hud),
				delegate() {
					this.TransitionOnComplete();
				});
		}
	}

	private void TransitionOnComplete()
	{
		// The slot is cleared before Save, so the emptied slot is what gets written.
		SaveManager.ClearCurrentSlot();
		SaveManager.Save();
		SaveManager.Reset();

		Application.LoadLevel(0);
	}
}
