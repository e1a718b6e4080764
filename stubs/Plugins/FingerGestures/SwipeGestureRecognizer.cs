// Stand-in for the FingerGestures package: its component base and the swipe recognizer, which reports a finger
// that moved more than MinDistance pixels and was lifted within MaxDuration seconds.
using System.Collections.Generic;
using UnityEngine;

public class FGComponent : MonoBehaviour
{
	public delegate void EventDelegate<T>(T source);
}

public class SwipeGestureRecognizer : FGComponent
{
	const float MinDistance = 50f, MaxDuration = 0.5f;

	readonly Dictionary<int, Vector2> starts = new Dictionary<int, Vector2>();

	public event EventDelegate<SwipeGestureRecognizer> OnSwipe;
	public FingerGestures.SwipeDirection Direction { get; private set; }

	void OnEnable()
	{
		FingerGestures.OnFingerDown += FingerDown;
		FingerGestures.OnFingerUp += FingerUp;
	}

	void OnDisable()
	{
		FingerGestures.OnFingerDown -= FingerDown;
		FingerGestures.OnFingerUp -= FingerUp;
		starts.Clear();
	}

	void FingerDown(int fingerIndex, Vector2 fingerPos)
	{
		starts[fingerIndex] = fingerPos;
	}

	void FingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
	{
		Vector2 start;
		if (!starts.TryGetValue(fingerIndex, out start))
			return;
		starts.Remove(fingerIndex);
		Vector2 move = fingerPos - start;
		if (move.magnitude <= MinDistance || timeHeldDown > MaxDuration)
			return;
		if (Mathf.Abs(move.x) >= Mathf.Abs(move.y))
			Direction = move.x > 0 ? FingerGestures.SwipeDirection.Right : FingerGestures.SwipeDirection.Left;
		else
			Direction = move.y > 0 ? FingerGestures.SwipeDirection.Up : FingerGestures.SwipeDirection.Down;
		if (OnSwipe != null)
			OnSwipe(this);
	}
}
