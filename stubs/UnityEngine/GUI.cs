// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUIStyle) and GUITexture: nothing is drawn, no button is ever pressed.
namespace UnityEngine
{
	public static class GUI
	{
		public static void Box(Rect position, string text) { }
		public static void Label(Rect position, string text) { }
		public static bool Button(Rect position, string text) { return false; }
		public static bool Button(Rect position, Texture image) { return false; }
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return value; }
	}

	public static class GUILayout
	{
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
		public static bool Button(string text, params GUILayoutOption[] options) { return false; }
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
	}

	public sealed class GUILayoutOption { internal GUILayoutOption() { } }

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
	}

	public class GUIStyleState
	{
		public Texture2D background;
	}

	public class GUITexture : Behaviour { }
}
