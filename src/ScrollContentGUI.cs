/*
 * Horizontal drag scroller for menu lists. The foreground (holding the items) sits at
 * position * foregroundScrollingSpeed along x from where it started, so an item at local x L is
 * centred at position L / -foregroundScrollingSpeed. A finger on the scroller or an item drags it
 * (dragVelocity = position change per screen width of finger travel); on release it glides with
 * friction, bounces back into 0..1 and settles on the nearest item. Runs on the menu's real time.
 */
using UnityEngine;

public class ScrollContentGUI : MonoBehaviour {

	public TouchGUI[] items;
	public GameObject foreground;
	public float foregroundScrollingSpeed = -1f;
	public float dragVelocity = -1f;
	public float friction = 5f;
	public float snapSpeed = 10f;

	/// <summary>
	/// Rests in 0..1, but a drag can carry it outside that range, and Update then eases it back.
	/// destination is where it settles once the glide has died out.
	/// </summary>
	private float scrollingPosition;
	private float scrollingVelocity;
	private float destination;
	private bool snapToItem;
	/// <summary>
	/// A value of -1 means no drag. While a finger drags, Update returns at once and OnFingerMove
	/// alone sets the position.
	/// </summary>
	private int dragFinger = -1;
	private float dragStartPosition;
	private float dragStartX;
	private bool hasOrigin;
	private Vector3 foregroundOrigin;

	public float GetScrollingPosition(){
		return scrollingPosition;
	}

	/// <summary>
	/// Clears the velocity and any pending snap, so Update eases toward position; with immediate it
	/// also jumps there in the same call.
	/// </summary>
	public void ScrollToPosition(float position, bool immediate = false){
		destination = position;
		scrollingVelocity = 0f;
		snapToItem = false;
		if(immediate){
			scrollingPosition = position;
			UpdateForeground();
		}
	}

	void OnEnable(){
		FingerGestures.OnFingerDown += OnFingerDown;
		FingerGestures.OnFingerMove += OnFingerMove;
		FingerGestures.OnFingerUp += OnFingerUp;
	}

	void OnDisable(){
		FingerGestures.OnFingerDown -= OnFingerDown;
		FingerGestures.OnFingerMove -= OnFingerMove;
		FingerGestures.OnFingerUp -= OnFingerUp;
		dragFinger = -1;
	}

	void Update(){
		if(dragFinger >= 0)
			return;
		float deltaTime = MenuCameraGUI.deltaTime;
		// Out of range, the velocity is dropped and the position closes in on the nearest bound.
		// Example: at 1.2 with snapSpeed 10 and deltaTime 0.02, the factor is 0.2, giving 1.16 on
		// that frame.
		if(scrollingPosition < 0f || scrollingPosition > 1f){
			scrollingVelocity = 0f;
			scrollingPosition = Mathf.Lerp(scrollingPosition, Mathf.Clamp01(scrollingPosition), Mathf.Clamp01(snapSpeed * deltaTime));
		}
		else if(Mathf.Abs(scrollingVelocity) > 0.05f){
			scrollingPosition += scrollingVelocity * deltaTime;
			scrollingVelocity -= scrollingVelocity * Mathf.Clamp01(friction * deltaTime);
		}
		else{
			scrollingVelocity = 0f;
			// The snap target is picked once per release, only after the glide has ended.
			if(snapToItem){
				destination = NearestItemPosition();
				snapToItem = false;
			}
			scrollingPosition = Mathf.Lerp(scrollingPosition, destination, Mathf.Clamp01(snapSpeed * deltaTime));
		}
		UpdateForeground();
	}

	float NearestItemPosition(){
		float nearest = Mathf.Clamp01(scrollingPosition);
		if(items == null || foregroundScrollingSpeed == 0f)
			return nearest;
		float best = float.MaxValue;
		foreach(TouchGUI item in items){
			if(item == null)
				continue;
			// An item's position is not clamped, so one lying outside 0..1 makes the scroller
			// overshoot, and the out-of-range branch then pulls it back.
			float position = foreground.transform.InverseTransformPoint(item.transform.position).x / -foregroundScrollingSpeed;
			if(Mathf.Abs(position - scrollingPosition) < best){
				best = Mathf.Abs(position - scrollingPosition);
				nearest = position;
			}
		}
		return nearest;
	}

	void UpdateForeground(){
		if(foreground == null)
			return;
		// The foreground's starting local position is recorded on the first call, and every offset
		// is applied relative to it.
		if(!hasOrigin){
			foregroundOrigin = foreground.transform.localPosition;
			hasOrigin = true;
		}
		foreground.transform.localPosition = foregroundOrigin + new Vector3(scrollingPosition * foregroundScrollingSpeed, 0f, 0f);
	}

	void OnFingerDown(int fingerIndex, Vector2 fingerPos){
		RaycastHit hit;
		if(dragFinger >= 0 || !MenuCameraGUI.raycast(fingerPos, out hit))
			return;
		// Walks up the parents, so a hit on an item nested under this scroller also starts a drag.
		for(Transform t = hit.collider.transform; t != null; t = t.parent){
			if(t == transform){
				dragFinger = fingerIndex;
				dragStartX = fingerPos.x;
				dragStartPosition = scrollingPosition;
				scrollingVelocity = 0f;
				return;
			}
		}
	}

	void OnFingerMove(int fingerIndex, Vector2 fingerPos){
		if(fingerIndex != dragFinger)
			return;
		// Example: with dragVelocity -1 on a screen 1000 px wide, moving the finger +250 px lowers
		// the position by 0.25 from where the drag began.
		float position = dragStartPosition + dragVelocity * (fingerPos.x - dragStartX) / Screen.width;
		// The velocity is measured across the last move, so a release keeps its momentum. It is
		// skipped when deltaTime is 0, which would otherwise divide by zero.
		if(MenuCameraGUI.deltaTime > 0f)
			scrollingVelocity = (position - scrollingPosition) / MenuCameraGUI.deltaTime;
		scrollingPosition = position;
		UpdateForeground();
	}

	void OnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown){
		if(fingerIndex != dragFinger)
			return;
		dragFinger = -1;
		snapToItem = true;
	}

}
