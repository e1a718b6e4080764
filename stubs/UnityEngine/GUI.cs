// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUIStyle) and GUITexture: nothing is drawn; a button reports
// a click when the left mouse button is released inside its rectangle (GUI y from the top, mouse y from the bottom).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		public static void Box(Rect position, string text) { }
		public static void Label(Rect position, string text) { }
		public static bool Button(Rect position, string text) { return Clicked(position, position); }
		public static bool Button(Rect position, Texture image) { return Clicked(position, position); }
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return value; }

		internal static bool Clicked(Rect position, Rect clip)
		{
			if (!Input.MouseButtonUp(0)) return false;
			float x = Input.mousePosition.x, y = Screen.height - Input.mousePosition.y;
			return Inside(position, x, y) && Inside(clip, x, y);
		}

		static bool Inside(Rect r, float x, float y) { return x >= r.x && x < r.x + r.width && y >= r.y && y < r.y + r.height; }
	}

	// A plain running layout: each group places its buttons from its top-left, one under another or side by side; a
	// row shares the width left among as many buttons as it held the last time its script laid it out.
	public static class GUILayout
	{
		class Group { public Rect clip; public float x, y, right, height; public bool horizontal; public int row, share, buttons; }

		const float lineHeight = 20f;
		static readonly Stack<Group> groups = new Stack<Group>();
		static readonly Dictionary<Component, List<int>> rowsOf = new Dictionary<Component, List<int>>();
		static Component owner;
		static List<int> lastRows, rows;

		// Called by the player loop before each script's OnGUI: the layout starts again at the screen's top-left.
		internal static void Begin(Component script)
		{
			groups.Clear();
			owner = script;
			rows = null;
			Push(new Rect(0f, 0f, Screen.width, Screen.height), 0f);
		}

		internal static void Reset() { rowsOf.Clear(); }

		static void Push(Rect clip, float scrollY)
		{
			groups.Push(new Group { clip = clip, x = clip.x, y = clip.y - scrollY, right = clip.x + clip.width });
		}

		public static void BeginArea(Rect screenRect) { Push(screenRect, 0f); }
		public static void EndArea() { groups.Pop(); }

		public static void BeginHorizontal(params GUILayoutOption[] options) { BeginHorizontal(null, options); }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options)
		{
			if (rows == null)
			{
				rowsOf.TryGetValue(owner, out lastRows);
				rowsOf[owner] = rows = new List<int>();
			}
			Group parent = groups.Peek();
			int row = rows.Count;
			rows.Add(0);
			groups.Push(new Group { clip = parent.clip, x = parent.x, y = parent.y, right = parent.right, horizontal = true, row = row,
				share = lastRows != null && row < lastRows.Count ? lastRows[row] : 1 });
		}

		public static void EndHorizontal()
		{
			Group g = groups.Pop();
			rows[g.row] = g.buttons;
			groups.Peek().y += g.height;
		}

		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
		{
			Group parent = groups.Peek();
			Push(new Rect(parent.x, parent.y, parent.right - parent.x, parent.clip.y + parent.clip.height - parent.y), scrollPosition.y);
			return scrollPosition;
		}

		public static void EndScrollView() { groups.Pop(); }

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			float w = 0f, h = lineHeight;
			foreach (GUILayoutOption o in options)
			{
				if (o.width > 0f) w = o.width;
				if (o.height > 0f) h = o.height;
			}
			Group g = groups.Peek();
			if (w <= 0f) w = Mathf.Max(0f, g.right - g.x) / (g.horizontal ? Mathf.Max(1, g.share - g.buttons) : 1);
			Rect r = new Rect(g.x, g.y, w, h);
			if (g.horizontal) { g.x += w; g.height = Mathf.Max(g.height, h); g.buttons++; }
			else g.y += h;
			return GUI.Clicked(r, g.clip);
		}

		public static GUILayoutOption Width(float width) { return new GUILayoutOption { width = width }; }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption { height = height }; }
	}

	public sealed class GUILayoutOption { internal float width, height; internal GUILayoutOption() { } }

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
