/*
 * A menu button that fades out on the HUD camera when its own collider is touched, then shows a
 * black screen and loads a scene 0.3 s later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ButtonLoadLvl : TouchButton 
{
	public string loadScene;
	public string sceneToLoad;

	protected LvlToLoad lvlToLoad;

	public override void Awake()
	{
		base.Awake ();
		lvlToLoad = (LvlToLoad)FindObjectOfType(typeof(LvlToLoad));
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
		StartCoroutine(loadNextLevel());
	}

	private IEnumerator loadNextLevel()
	{
		ScreenTransitionControl.CreateBlackScreen();
		yield return new WaitForSeconds(0.3f);

		// If loadScene is set, that scene is loaded and sceneToLoad is only stored in LvlToLoad.
		// If loadScene is null or empty, sceneToLoad is loaded directly.
		if (loadScene != null && loadScene != string.Empty)
		{
			lvlToLoad.levelToLoad = sceneToLoad;
			Application.LoadLevel(loadScene);
		}
		else
		{
			Application.LoadLevel(sceneToLoad);
		}
	}
}
