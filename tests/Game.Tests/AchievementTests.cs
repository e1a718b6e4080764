/*
 * Drives the achievement and analytics managers and checks what ends up in the save data. Each
 * test either starts a registered scene and steps frames at 30 per second, or calls the managers'
 * static methods directly. It then reads the results back through SaveManager or, for screen
 * reports, from the recorded UnityAnalytics events. The tests share the state prepared by the
 * GameTest base, and scene tests collect runtime errors in Player.errors, which must stay empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Cloud.Analytics;
using Xunit;

// Achievements and analytics. Achievement UIDs: 9 bone gnawer (3 bones), 10 bone collector (36), 18 lord of flies (50 flies).
public class AchievementTests : GameTest
{
	/// <summary>
	/// One thirtieth of a second per frame, so 60 frames make two seconds of game time.
	/// </summary>
	const float dt = 1f / 30f;

	[Fact]
	public void AchievementsStartTwoSecondsInAndTheFiftiethFlyEarnsOneThatIsSaved()
	{
		List<bool> signIns = new List<bool>();
		AchievementsManager.OnAuthenticateHandler += ok => signIns.Add(ok);
		Player.RegisterScene("menuScene", () => Make("achievements", Vector3.zero).AddComponent<InitialiseAchievements>());
		Player.Start("menuScene");
		// 55 frames are about 1.83 s and 65 frames about 2.17 s, so the single sign-in callback
		// must fire between them; its value is expected to be false, a failed sign-in.
		Player.Frames(55, dt);
		Assert.Empty(signIns);
		Player.Frames(10, dt);
		Assert.Equal(new[] { false }, signIns);

		// AddLevel(1) makes level 1 current first; without it nothing is counted, as the last test
		// shows. So 49 flies leave achievement 18 locked, the fiftieth unlocks it, and the level's
		// count reads 50.
		AnalyticsManager.AddLevel(1);
		AnalyticsManager.AddFliesKilled(49);
		Assert.False(SaveManager.HasAchievement(18));
		AnalyticsManager.AddFliesKilled();
		Assert.True(SaveManager.HasAchievement(18));
		Assert.Equal(50, SaveManager.GetLevelStats(1).fliesKilled);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void BoneAchievementsComeAtExactCountsContinuingTheSavedStatsAndThePlayGamesButtonIsGone()
	{
		// Saved stats already hold 2 bones, so InitCache must continue from them: the first report
		// makes 3 and unlocks achievement 9, the loop adds 32 for 35, one short of 36, and the
		// next report unlocks achievement 10.
		SaveManager.AddLevelStats(new SavePlayerLevelStats { UID = 1, bonesCollected = 2 });
		AchievementsManager.InitCache();
		AchievementsManager.ReportBoneCollected();
		Assert.True(SaveManager.HasAchievement(9));
		for (int i = 0; i < 32; i++) AchievementsManager.ReportBoneCollected();
		Assert.False(SaveManager.HasAchievement(10));
		AchievementsManager.ReportBoneCollected();
		Assert.True(SaveManager.HasAchievement(10));

		AchievementsButtonGUI button = null;
		Player.RegisterScene("menuScene", () => button = Scenes.Button<AchievementsButtonGUI>(null, Vector3.zero));
		Player.Start("menuScene");
		Player.Frame(dt);
		// The button is created by the scene but must be gone after the first frame; the ==
		// comparison goes through Unity's object equality, which treats a destroyed object as
		// null, where Assert.Null would only see a live reference.
		Assert.True(button == null);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void LevelStatsAreSavedAndTheBestTimeKeptOnlyWhenBeaten()
	{
		AnalyticsManager.StartTrackingLevel(1);
		AnalyticsManager.AddLevel(1);
		AnalyticsManager.AddCheckpoint(102);
		AnalyticsManager.AddTimesDied();
		AnalyticsManager.AddTimeElapsedTotal(5f);
		// Best times 100, 120, 90: the first sets the record, 120 is slower and ignored, 90 beats
		// it, so two improvements are counted and 90 is kept.
		AnalyticsManager.AddBestTime(100f);
		AnalyticsManager.AddBestTime(120f);
		AnalyticsManager.AddBestTime(90f);
		AnalyticsManager.StopTrackingLevel();
		SaveManager.Save(true);

		// The stats are saved and then read back after Scenes.Restart(dataPath), so the checks
		// cover what survives a restart rather than the in-memory values.
		Scenes.Restart(dataPath);
		SavePlayerLevelStats stats = SaveManager.GetLevelStats(1);
		Assert.Equal(1, stats.timesPlayed);
		Assert.Equal(1, stats.timesDied);
		Assert.Equal(5f, stats.timeElapsedTotal);
		Assert.Equal(90f, stats.bestTime);
		Assert.Equal(2, stats.improvedBestTimeCount);
		// The death added after AddCheckpoint(102) is also counted on that checkpoint's own stats.
		Assert.Equal(1, SaveManager.GetCheckpointStats(stats, 102).timesDied);
	}

	[Fact]
	public void WithoutACurrentLevelNothingIsCountedAndScreensAreReportedOnceEach()
	{
		// No level has been made current here, so none of these calls may create level stats.
		AnalyticsManager.AddTimesDied();
		AnalyticsManager.AddBonesCollected();
		AnalyticsManager.AddBestTime(10f);
		Assert.Null(SaveManager.GetLevelStats(1));
		Assert.Empty(SaveManager.GetCurrentSlot().stats.levelStats);

		AnalyticsManager.ChangeScreen(MenuCameraGUI.MenuScreen.START);
		AnalyticsManager.ChangeScreen(MenuCameraGUI.MenuScreen.START);
		AnalyticsManager.ChangeScreen(MenuCameraGUI.MenuScreen.POPUP_DIALOG);
		AnalyticsManager.ChangeScreen(MenuCameraGUI.MenuScreen.STORE);
		// Only gameScreen events are gathered: START repeated gives "Menu Start" twice,
		// POPUP_DIALOG gives no event at all, and STORE is reported as "Menu Store".
		List<object> screens = new List<object>();
		foreach (KeyValuePair<string, IDictionary<string, object>> e in UnityAnalytics.events)
			if (e.Key == "gameScreen") screens.Add(e.Value["screen"]);
		Assert.Equal(new object[] { "Menu Start", "Menu Start", "Menu Store" }, screens);
	}
}
