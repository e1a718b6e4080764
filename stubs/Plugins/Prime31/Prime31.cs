// Stand-in for Prime31's Play Games and Etcetera plugins: a sign-in service stand-in. Sign-in always fails (the
// failure event fires with a message); every other call is only logged.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public enum GPGToastPlacement { Top }

	public static class GPGManager
	{
		public static event Action<string> authenticationSucceededEvent;
		public static event Action<string> authenticationFailedEvent;
		public static event Action<string, bool> unlockAchievementSucceededEvent;
		/// <summary>
		/// The Play Games plugin raises these events from its own sign-in, achievement and score
		/// calls; here only authenticationFailedEvent is ever raised, by authenticate.
		/// </summary>
		public static event Action<string, string> unlockAchievementFailedEvent;
		public static event Action<string> revealAchievementSucceededEvent;
		public static event Action<string, string> revealAchievementFailedEvent;
		public static event Action<string, Dictionary<string, object>> submitScoreSucceededEvent;
		public static event Action<string, string> submitScoreFailedEvent;

		internal static void AuthenticationFailed(string message)
		{
			if (authenticationFailedEvent != null)
				authenticationFailedEvent(message);
		}

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Init()
		{
			// Whenever Player.Resetting is raised, all eight events lose their handlers, so any
			// code listening to them must subscribe again.
			Player.Resetting += () => {
				authenticationSucceededEvent = null; authenticationFailedEvent = null;
				unlockAchievementSucceededEvent = null; unlockAchievementFailedEvent = null;
				revealAchievementSucceededEvent = null; revealAchievementFailedEvent = null;
				submitScoreSucceededEvent = null; submitScoreFailedEvent = null;
			};
		}
	}

	public static class PlayGameServices
	{
		public static void enableDebugLog(bool shouldEnable) { Log("enableDebugLog " + shouldEnable); }
		public static void init(string clientId, bool requestAppStateScope, bool fetchMetadataAfterAuthentication, bool pauseUnityWhileShowingFullScreenViews) { Log("init " + clientId); }
		public static void setWelcomeBackToastSettings(GPGToastPlacement placement, int offset) { Log("setWelcomeBackToastSettings " + placement); }
		public static void setAchievementToastSettings(GPGToastPlacement placement, int offset) { Log("setAchievementToastSettings " + placement); }
		public static void submitScore(string leaderboardId, long score, string scoreTag) { Log("submitScore " + leaderboardId + " " + score); }
		public static void revealAchievement(string achievementId) { Log("revealAchievement " + achievementId); }
		public static void unlockAchievement(string achievementId, bool showsCompletionNotification) { Log("unlockAchievement " + achievementId); }
		/// <summary>
		/// These two only log, whereas the plugin opens the Play Games achievement and leaderboard
		/// screens.
		/// </summary>
		public static void showAchievements() { Log("showAchievements"); }
		public static void showLeaderboards() { Log("showLeaderboards"); }

		/// <summary>
		/// Unlike the plugin, which starts a Play Games sign-in, this never signs in and at once
		/// raises authenticationFailedEvent.
		/// </summary>
		public static void authenticate()
		{
			Log("authenticate");
			GPGManager.AuthenticationFailed("Play Games services are not available");
		}

		static void Log(string call) { Debug.Log("PlayGameServices." + call); }
	}

	public static class EtceteraAndroid
	{
		public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML) { Debug.Log("EtceteraAndroid.showEmailComposer " + subject); }
		public static void askForReview(int launchesUntilPrompt, int hoursUntilFirstPrompt, int hoursBetweenPrompts, string title, string message, bool isAmazonAppStore) { Debug.Log("EtceteraAndroid.askForReview " + title); }
	}
}
