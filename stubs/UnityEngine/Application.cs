// Stand-in for the Unity engine: Application (scene loading through the player loop, URLs and quit recorded), Screen, Debug.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum ThreadPriority { Low = 0, Normal = 2 }

	public static class Application
	{
		internal static int loadedLevelValue = -1;
		internal static string loadedLevelNameValue = "";
		static string dataPath = Path.Combine(Path.GetTempPath(), "unity-standin");

		public static int loadedLevel { get { return loadedLevelValue; } }
		public static string loadedLevelName { get { return loadedLevelNameValue; } }
		public static bool isPlaying { get { return true; } }
		public static ThreadPriority backgroundLoadingPriority = ThreadPriority.Normal;
		/// The folder that holds the stored preferences; the host or a test may point it elsewhere.
		public static string persistentDataPath { get { return dataPath; } set { dataPath = value; } }

		/// Not Unity API: what the game asked for, for the host and the tests.
		public static readonly List<string> openedURLs = new List<string>();
		public static bool quitRequested;

		public static void LoadLevel(string name) { Player.QueueLoad(name, -1, false, false); }
		public static void LoadLevel(int index) { Player.QueueLoad(null, index, false, false); }
		public static AsyncOperation LoadLevelAsync(string name) { return Player.QueueLoad(name, -1, false, true); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Player.QueueLoad(name, -1, true, true); }

		public static void OpenURL(string url) { openedURLs.Add(url); Debug.Log("OpenURL " + url); }
		public static void Quit() { quitRequested = true; }

		internal static void Reset()
		{
			loadedLevelValue = -1;
			loadedLevelNameValue = "";
			openedURLs.Clear();
			quitRequested = false;
			backgroundLoadingPriority = ThreadPriority.Normal;
		}
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
	}

	public static class Debug
	{
		/// Not Unity API: set false to keep the console quiet (errors are still printed).
		public static bool logToConsole = true;
		public static void Log(object message) { if (logToConsole) Console.WriteLine(message); }
		public static void LogWarning(object message) { if (logToConsole) Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
	}
}
