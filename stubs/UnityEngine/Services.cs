// Stand-in for Unity's services (Handheld, Social, UnityAnalytics): plain stand-ins that record calls. Nothing is played or
// sent; Social is not signed in, so its callbacks report failure.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public enum FullScreenMovieControlMode { CancelOnInput, Hidden }
	public enum FullScreenMovieScalingMode { AspectFit }

	public static class Handheld
	{
		/// Not Unity API: the movies the game asked to play.
		public static readonly List<string> playedMovies = new List<string>();
		public static bool use32BitDisplayBuffer = true;

		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			playedMovies.Add(path);
			return true;
		}

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Init()
		{
			Player.Resetting += () => { playedMovies.Clear(); use32BitDisplayBuffer = true; Cloud.Analytics.UnityAnalytics.events.Clear(); };
		}
	}

	public static class Social
	{
		public static void LoadAchievements(Action<IAchievement[]> callback) { callback(new IAchievement[0]); }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback(false); }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface IAchievement
	{
		string id { get; }
		bool completed { get; }
	}
}

namespace UnityEngine.Cloud.Analytics
{
	public static class UnityAnalytics
	{
		/// Not Unity API: every call, in order, as (name, data): "StartSDK" {appId}, custom events as sent, "Transaction" {productId, amount, currency}.
		public static readonly List<KeyValuePair<string, IDictionary<string, object>>> events = new List<KeyValuePair<string, IDictionary<string, object>>>();

		static void Record(string name, IDictionary<string, object> data)
		{
			events.Add(new KeyValuePair<string, IDictionary<string, object>>(name, data == null ? null : new Dictionary<string, object>(data)));
		}
		public static void StartSDK(string appId) { Record("StartSDK", new Dictionary<string, object> { { "appId", appId } }); }
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) { Record(customEventName, eventData); }
		public static void Transaction(string productId, decimal amount, string currency)
		{
			Record("Transaction", new Dictionary<string, object> { { "productId", productId }, { "amount", amount }, { "currency", currency } });
		}
	}
}
