/*
 * A menu button that, when its own collider is touched, looks up the checkpoint with checkpointUID
 * and writes that checkpoint's scene name and UID into the scene's LvlToLoad object. It then fades
 * out on the HUD camera, shows a black screen and loads that scene 0.3 s later. If any lookup step
 * fails, the press is still registered but nothing loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ButtonLoadCheckpoint : TouchButton 
{
	public int checkpointUID;

	protected LvlToLoad lvlToLoad;

	public override void Awake()
	{
		base.Awake ();
		lvlToLoad = (LvlToLoad)FindObjectOfType(typeof(LvlToLoad));
	}


	protected override void onFingerDown(int finger, Vector2 coords) 
	{
		Debug.Log("click");

		RaycastHit hit;
		if (CameraManager.raycast(coords, out hit)) 
		{
			Debug.Log("hit");
			if (colider == hit.collider.gameObject)
			{
				fingerDown = finger;
				isMouseDown = true;
				if (TryFindLevelAndCheckpoint(checkpointUID))
				{
					MenuTransition.CreateTransition(MenuTransition.TransitionState.OUT, CameraManager.GetCamera(CameraManager.CameraType.hud),
						this.TransitionOnComplete);
				}
			}
		}
	}

	private bool TryFindLevelAndCheckpoint(int checkpointUID)
	{
		// Any missing link returns false: no game data, no LvlToLoad in the scene, an unknown
		// checkpoint UID, or a checkpoint whose LevelUID names no level.
		if (GameData.data == null)
		{
			return false;
		}

		if (lvlToLoad == null)
		{
			return false;
		}

		CheckPointData checkpointData = GameData.data.checkPointManager.GetItem(checkpointUID);
		if (checkpointData == null)
		{
			return false;
		}

		LevelData linkedLevel = GameData.data.GetLevel(checkpointData.LevelUID);
		if (linkedLevel == null)
		{
			return false;
		}

		lvlToLoad.levelToLoad = linkedLevel.SceneName;
		lvlToLoad.checkPointToLoadUID = checkpointData.UID;

		Debug.Log(lvlToLoad.levelToLoad + " " + lvlToLoad.checkPointToLoadUID);
	
		return true;
	}

	private void TransitionOnComplete()
	{
		StartCoroutine(loadNextLevel());
	}

	private IEnumerator loadNextLevel()
	{
		ScreenTransitionControl.CreateBlackScreen();

		// Loads the scene name that TryFindLevelAndCheckpoint wrote into LvlToLoad.
		yield return new WaitForSeconds(0.3f);
		Application.LoadLevel(lvlToLoad.levelToLoad);
	}
}
