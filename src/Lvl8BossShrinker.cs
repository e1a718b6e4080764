/*
 * A touch target that stays inert until responsive is set, then advances through three visual
 * stages on successive touches of its collider. The second counted touch ends the sequence: input
 * is disabled, completion is reported to achievements and analytics, and after a one-second wait
 * and a HUD fade-out the outro scene loads. reset restores the first stage and makes the target
 * inert again.
 */
using UnityEngine;
using System.Collections;

public class Lvl8BossShrinker : TouchButton
{
	public bool responsive;
	public GameObject telo;
	public GameObject spodek;
	public Animation spodek2;
	public Animation spodek3;
	public EffectAudio audioShrink;

	public int touchCount;
	
	public override void Awake()
	{
		base.Awake();
		reset();
	}
	
	protected override void onFingerDown(int finger, Vector2 coords) 
	{
		RaycastHit hit;
		// touchCount < 2 allows at most two counted touches, and responsive is also cleared at the
		// second.
		if (responsive && touchCount < 2 && CameraManager.raycast(coords, out hit) && colider == hit.collider.gameObject) 
		{
			Debug.Log("Lvl8BossShrinker raycasted");
			fingerDown = finger;
			isMouseDown = true;
			touchCount++;
			updateTouch();
		}
	}

	protected void updateTouch()
	{
		Debug.Log("updating touch case");
		switch (touchCount)
		{
		// Stage 0 shows telo and spodek. Stages 1 and 2 each show only one of the two animated
		// objects, play its animation, and play the shrink sound when one is set.
		case 0:
			telo.SetActive(true);
			spodek.SetActive(true);
			spodek2.gameObject.SetActive(false);
			spodek3.gameObject.SetActive(false);
			break;
		case 1:
			telo.SetActive(false);
			spodek.SetActive(false);
			spodek2.gameObject.SetActive(true);
			spodek3.gameObject.SetActive(false);
			spodek2.Play();
			if (audioShrink != null)
			{
				audioShrink.Play();
			}
			break;
		case 2:
			telo.SetActive(false);
			spodek.SetActive(false);
			spodek2.gameObject.SetActive(false);
			spodek3.gameObject.SetActive(true);
			spodek3.Play();
			if (audioShrink != null)
			{
				audioShrink.Play();
			}
			responsive = false;
			StartCoroutine(LoadOutro());
			break;
		}
	}


	protected IEnumerator LoadOutro()
	{
		FingerGestures.Instance.enabled = false;
		AbstractInput.enableInput = false;
		
		// The best time is reported only for a run started from the beginning with a positive
		// elapsed time, and the no-death achievement only when that run had no respawn. The
		// level-completed achievement is reported in every case.
		if (CheckPointManager.spawnedFromBeginning == true)
		{
			Debug.Log("Spawned from beginig " + CheckPointManager.spawnedFromBeginning);
			Debug.Log("Report Best Time " + CheckPointManager.elapsedTime);
			if (CheckPointManager.elapsedTime > 0)
			{
				AnalyticsManager.AddBestTime(CheckPointManager.elapsedTime);
			}
			if (!CheckPointManager.respawned)
			{
				AchievementsManager.ReportLevelCompletedWithoutDeath(CheckPointManager.levelLoadedUID);
			}
		}
		
		AchievementsManager.ReportLevelCompletedAchievement(CheckPointManager.levelLoadedUID);
		AnalyticsManager.CompletedGame();

		MenuCameraGUI.ClearHistory();
		
		MenuCameraGUI.defaultScreen = MenuCameraGUI.MenuScreen.START;
		

		FingerGestures.Instance.enabled = false;
		AbstractInput.enableInput = false;

		yield return new WaitForSeconds(1);
		
		MenuTransition.CreateTransition(MenuTransition.TransitionState.OUT, CameraManager.GetCamera(CameraManager.CameraType.hud),
			delegate() {

				// Input disabled at the start of this coroutine is switched back on here, just
				// before the outro scene loads.
				FingerGestures.Instance.enabled = true;
				AbstractInput.enableInput = true;
				ScreenTransitionControl.blackScreen = ScreenTransitionControl.CreateBlackScreen();
				
				Application.LoadLevel("OutroScene");
				
			});
	}

	public void reset()
	{
		// Called from Awake and by the boss reset; responsive stays false until the boss enters
		// dying.
		touchCount = 0;
		responsive = false;
		updateTouch();
	}
}
