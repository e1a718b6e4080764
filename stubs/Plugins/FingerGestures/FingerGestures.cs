// Stand-in for the FingerGestures package: its Update turns the engine's mouse and touch input into the static
// finger events (down, move, up, tap, drag, pinch); the RaiseOn* methods fire the same events for injected input.
using System.Collections.Generic;
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
	public delegate void FingerDownEventHandler(int fingerIndex, Vector2 fingerPos);
	public delegate void FingerMoveEventHandler(int fingerIndex, Vector2 fingerPos);
	public delegate void FingerUpEventHandler(int fingerIndex, Vector2 fingerPos, float timeHeldDown);
	public delegate void FingerTapEventHandler(int fingerIndex, Vector2 fingerPos);
	public delegate void DragBeginEventHandler(Vector2 fingerPos, Vector2 startPos);
	public delegate void DragMoveEventHandler(Vector2 fingerPos, Vector2 delta);
	public delegate void PinchEventHandler(Vector2 fingerPos1, Vector2 fingerPos2);
	public delegate void PinchMoveEventHandler(Vector2 fingerPos1, Vector2 fingerPos2, float delta);

	public enum SwipeDirection { Right, Left, Up, Down }

	public class Finger
	{
		public Vector2 Position;
		internal int Index;
		internal Vector2 StartPosition;
		internal float StartTime;
		internal bool IsDown, dragging, released;
	}

	const int MaxFingers = 10;
	const float TapTime = 0.25f, TapDistance = 10f, DragDistance = 10f;

	static readonly Finger[] fingers = NewFingers();
	static readonly List<Finger> touches = new List<Finger>();
	static bool pinching;
	static float pinchDistance;
	static Vector2 pinch1, pinch2;

	public static FingerGestures Instance { get; private set; }
	/// The fingers down now, in the order they touched.
	public static List<Finger> Touches { get { return touches; } }
	public static Finger GetFinger(int index) { return fingers[index]; }

	public static event FingerDownEventHandler OnFingerDown;
	public static event FingerMoveEventHandler OnFingerMove;
	public static event FingerUpEventHandler OnFingerUp;
	public static event FingerTapEventHandler OnFingerTap;
	public static event DragBeginEventHandler OnDragBegin;
	public static event DragMoveEventHandler OnDragMove;
	public static event PinchEventHandler OnPinchBegin;
	public static event PinchMoveEventHandler OnPinchMove;
	public static event PinchEventHandler OnPinchEnd;

	static Finger[] NewFingers()
	{
		Finger[] list = new Finger[MaxFingers];
		for (int i = 0; i < MaxFingers; i++)
			list[i] = new Finger { Index = i };
		return list;
	}

	/// <summary>
	/// The package has no hook like this: clearing every listener, finger, pinch and the instance
	/// when Player.Resetting fires is done only by this stub, so the package's own static events
	/// keep their handlers.
	/// </summary>
	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void Init()
	{
		Player.Resetting += () => {
			OnFingerDown = null; OnFingerMove = null; OnFingerUp = null; OnFingerTap = null;
			OnDragBegin = null; OnDragMove = null; OnPinchBegin = null; OnPinchMove = null; OnPinchEnd = null;
			for (int i = 0; i < MaxFingers; i++)
				fingers[i] = new Finger { Index = i };
			touches.Clear();
			pinching = false;
			Instance = null;
		};
	}

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	void Update()
	{
		Dictionary<int, Vector2> contacts = new Dictionary<int, Vector2>();
		Touch[] list = Input.touches;
		if (list.Length > 0) {
			foreach (Touch t in list)
				if (t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled && t.fingerId >= 0 && t.fingerId < MaxFingers)
					contacts[t.fingerId] = t.position;
		}
		else if (Input.GetMouseButton(0))
			contacts[0] = Input.mousePosition;

		foreach (Finger f in fingers) {
			Vector2 pos;
			bool on = contacts.TryGetValue(f.Index, out pos);
			if (f.released) {
				// Let go by ReleaseAllFingers: ignored until lifted.
				f.released = on;
			}
			else if (on && !f.IsDown)
				Down(f, pos);
			else if (on && pos != f.Position)
				Move(f, pos);
			else if (!on && f.IsDown)
				Up(f);
		}
		UpdatePinch();
	}

	static void Down(Finger f, Vector2 pos)
	{
		f.IsDown = true;
		f.dragging = false;
		f.Position = f.StartPosition = pos;
		f.StartTime = Time.realtimeSinceStartup;
		touches.Add(f);
		RaiseOnFingerDown(f.Index, pos);
	}

	static void Move(Finger f, Vector2 pos)
	{
		Vector2 delta = pos - f.Position;
		f.Position = pos;
		RaiseOnFingerMove(f.Index, pos);
		if (f.dragging)
			RaiseOnFingerDragMove(f.Index, pos, delta);
		else if ((pos - f.StartPosition).magnitude > DragDistance) {
			f.dragging = true;
			RaiseOnFingerDragBegin(f.Index, pos, f.StartPosition);
		}
	}

	static void Up(Finger f)
	{
		f.IsDown = false;
		touches.Remove(f);
		float held = Time.realtimeSinceStartup - f.StartTime;
		RaiseOnFingerUp(f.Index, f.Position, held);
		if (held <= TapTime && (f.Position - f.StartPosition).magnitude < TapDistance)
			RaiseOnFingerTap(f.Index, f.Position);
	}

	static void UpdatePinch()
	{
		if (touches.Count == 2) {
			Vector2 p1 = touches[0].Position, p2 = touches[1].Position;
			float distance = (p1 - p2).magnitude;
			if (!pinching) {
				pinching = true;
				if (OnPinchBegin != null) OnPinchBegin(p1, p2);
			}
			else if (distance != pinchDistance && OnPinchMove != null)
				OnPinchMove(p1, p2, distance - pinchDistance);
			pinchDistance = distance;
			pinch1 = p1;
			pinch2 = p2;
		}
		else if (pinching) {
			pinching = false;
			if (OnPinchEnd != null) OnPinchEnd(pinch1, pinch2);
		}
	}

	/// Drops every finger without events; a contact still held is ignored until it is lifted.
	public static void ReleaseAllFingers()
	{
		foreach (Finger f in touches) {
			f.IsDown = false;
			f.released = true;
		}
		touches.Clear();
		pinching = false;
	}

	public static void RaiseOnFingerDown(int fingerIndex, Vector2 fingerPos) { if (OnFingerDown != null) OnFingerDown(fingerIndex, fingerPos); }
	public static void RaiseOnFingerMove(int fingerIndex, Vector2 fingerPos) { if (OnFingerMove != null) OnFingerMove(fingerIndex, fingerPos); }
	public static void RaiseOnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown) { if (OnFingerUp != null) OnFingerUp(fingerIndex, fingerPos, timeHeldDown); }
	public static void RaiseOnFingerTap(int fingerIndex, Vector2 fingerPos) { if (OnFingerTap != null) OnFingerTap(fingerIndex, fingerPos); }
	public static void RaiseOnFingerDragBegin(int fingerIndex, Vector2 fingerPos, Vector2 startPos) { if (OnDragBegin != null) OnDragBegin(fingerPos, startPos); }
	public static void RaiseOnFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta) { if (OnDragMove != null) OnDragMove(fingerPos, delta); }
	// Nothing in the game listens for these three.
	public static void RaiseOnFingerMoveEnd(int fingerIndex, Vector2 fingerPos) { }
	/// <summary>
	/// This and its two neighbours have empty bodies here and raise nothing, while the package
	/// itself fires its move-end, double-tap and drag-end events.
	/// </summary>
	public static void RaiseOnFingerDoubleTap(int fingerIndex, Vector2 fingerPos) { }
	public static void RaiseOnFingerDragEnd(int fingerIndex, Vector2 fingerPos) { }
}
