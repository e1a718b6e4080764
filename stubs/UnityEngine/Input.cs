// Stand-in for the Unity engine: Input, holding the state that the host or a test sets (edges last one frame).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { Escape = 27, UpArrow = 273, DownArrow = 274 }
	/// <summary>
	/// Unity's TouchPhase also has Moved after Began, so Stationary, Ended and Canceled are one
	/// lower here than in Unity.
	/// </summary>
	public enum TouchPhase { Began, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		static readonly HashSet<string> held = new HashSet<string>(), heldBefore = new HashSet<string>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly List<Touch> touchList = new List<Touch>();

		public static Vector3 acceleration;
		public static Vector3 mousePosition;
		public static string[] joystickNames = new string[0];
		public static Touch[] touches { get { return touchList.ToArray(); } }

		// Setters of the stand-in, for the host and the tests.
		public static void SetKey(KeyCode key, bool down) { Set("key:" + key, down); }
		public static void SetButton(string name, bool down) { Set("button:" + name, down); }
		public static void SetMouseButton(int button, bool down) { Set("mouse:" + button, down); }
		public static void SetAxis(string name, float value) { axes[name] = value; }
		public static void SetTouches(params Touch[] list) { touchList.Clear(); touchList.AddRange(list); }
		static void Set(string id, bool down) { if (down) held.Add(id); else held.Remove(id); }

		static bool Down(string id) { return held.Contains(id) && !heldBefore.Contains(id); }
		public static bool GetKeyDown(KeyCode key) { return Down("key:" + key); }
		/// <summary>
		/// Unity throws for a button that is not set up; this stub gives false.
		/// </summary>
		public static bool GetButton(string name) { return held.Contains("button:" + name); }
		public static bool GetButtonDown(string name) { return Down("button:" + name); }
		public static bool GetMouseButton(int button) { return held.Contains("mouse:" + button); }
		public static bool GetMouseButtonDown(int button) { return Down("mouse:" + button); }
		internal static bool MouseButtonUp(int button) { return heldBefore.Contains("mouse:" + button) && !held.Contains("mouse:" + button); }
		/// <summary>
		/// An axis never set gives 0 in this stub, where Unity throws an ArgumentException for an
		/// axis that is not set up.
		/// </summary>
		public static float GetAxisRaw(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0f; }
		public static string[] GetJoystickNames() { return joystickNames; }
		public static bool anyKeyDown
		{
			get { foreach (string id in held) if (!heldBefore.Contains(id)) return true; return false; }
		}

		internal static void EndFrame()
		{
			heldBefore.Clear();
			heldBefore.UnionWith(held);
		}

		internal static void Reset()
		{
			held.Clear();
			heldBefore.Clear();
			axes.Clear();
			touchList.Clear();
			acceleration = mousePosition = Vector3.zero;
			joystickNames = new string[0];
		}
	}
}
