// Stand-in for the Unity engine: Time, advanced only by the player loop's frames (never the wall clock).
namespace UnityEngine
{
	public static class Time
	{
		static float timeValue, deltaValue, unscaledTimeValue, unscaledDeltaValue, realtime;
		internal static float fixedTimeValue;
		static int frames;

		public static float time { get { return Player.fixedStepRunning ? fixedTimeValue : timeValue; } }
		public static float deltaTime { get { return Player.fixedStepRunning ? fixedDeltaTime : deltaValue; } }
		public static float fixedTime { get { return fixedTimeValue; } }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
		public static float unscaledTime { get { return unscaledTimeValue; } }
		public static float unscaledDeltaTime { get { return unscaledDeltaValue; } }
		/// <summary>
		/// Advances only by frame deltas; Unity reads the real clock, so its value also moves
		/// within a frame.
		/// </summary>
		public static float realtimeSinceStartup { get { return realtime; } }
		public static int frameCount { get { return frames; } }

		internal static void BeginFrame(float dt)
		{
			frames++;
			unscaledDeltaValue = dt;
			unscaledTimeValue += dt;
			realtime += dt;
			deltaValue = dt * timeScale;
			timeValue += deltaValue;
		}

		internal static void Reset()
		{
			timeValue = deltaValue = unscaledTimeValue = unscaledDeltaValue = realtime = fixedTimeValue = 0f;
			frames = 0;
			fixedDeltaTime = 0.02f;
			timeScale = 1f;
		}
	}
}
