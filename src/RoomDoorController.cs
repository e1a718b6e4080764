/*
 * Closes a room door the first time the camera frustum contains the bounds around this object,
 * starting both effect animations once. effectStart undoes this by resetting the animations, the
 * touch switch and solved, so the door can trigger again.
 */
using UnityEngine;

public class RoomDoorController : ResetterBase {
	
	public EffectAnimation masterAnimation;
	public EffectAnimation doorCloseAnimation;
	
	public SwitchTouch doorTouchSwitch;
	
	public bool solved = false;
	
	public Bounds bounds = new Bounds(Vector3.zero, new Vector3(3,3,1));
	
	public override void effectStart()
	{
		callOnEffectStarted();
		reset();
		callOnEffectFinished();
	}
	
	private void reset()
	{
		solved = false;
		masterAnimation.effectReset();
		doorCloseAnimation.effectReset();
		doorTouchSwitch.resetManual(false);
	}
	
	private void start()
	{
		solved = true;
		masterAnimation.effectStart();
		doorCloseAnimation.effectStart();
	}

	// Update is called once per frame
	void Update () {
		if (!solved && CameraManager.IsInFrustum(transform, bounds))
		{
			start();
		}
	}
	
	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawWireCube(transform.position + bounds.center, bounds.size );
	}
	
}
