/*
 * Moves a thumb transform inside a rectangle in the slider's local space, driven by FingerGestures
 * finger events, and reports its position as a 0..1 value per axis. A finger down only starts a
 * drag when the raycast hits this slider's own collider. Finger moves then record the screen
 * position, and Update turns it into a clamped destination, either directly under the finger or by
 * adding the finger's movement. Each frame the thumb eases toward that destination, and
 * OnValueChangedHandler fires only while it is actually moving. effectStart restores the value
 * captured in Awake.
 */
using UnityEngine;

/// <summary>
/// Touch friendly slider control.
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class TouchSlider : ResetterBase
{
	public delegate void ValueChangedDelegate(Vector2 value);

	/// <summary>
	/// Centred on (x, y) with width and height as the full extent, so Rect(0, 0, 1, 1) lets the
	/// thumb range from -0.5 to 0.5 on each axis.
	/// </summary>
	public Rect slideRectangle = new Rect(0, 0, 1, 1);

	/// <summary>
	/// Multiplied by the frame delta to form the lerp factor: at 100 and 60 fps that is about 1.67,
	/// which Lerp clamps to 1, so the thumb effectively snaps.
	/// </summary>
	public float slideSpeed = 100f;

	public ValueChangedDelegate OnValueChangedHandler;

	public Collider collider;

	/// <summary>
	/// Slider graphic. Will be moved around.
	/// </summary>
	public Transform thumb;

	public bool movable = true;

	public bool absolute = true;

	public bool useNonScaleDeltaTime;

	public bool useHudCamera;

	protected bool isMouseDown;

	/// <summary>
	/// A value of -1 means no finger is being tracked.
	/// </summary>
	protected int fingerDown = -1;

	private Vector2 fingerPos;

	private Vector2 lastFingerPos;

	private Vector3 localThumbPosition;

	private Transform _transform;

	private Vector2 originalSliderValue;

	private Vector2 sliderDelta;

	private Vector3 destination;

	public virtual void Awake()
	{
		if (collider == null)
		{
			collider = GetComponent<Collider>();
		}
		_transform = transform;
		// Clamps the starting thumb position into the rectangle and drops z, so the first
		// sliderValue read is already in range.
		localThumbPosition = new Vector3(Mathf.Clamp(thumb.localPosition.x, slideRectangle.x - slideRectangle.width * 0.5f, slideRectangle.x + slideRectangle.width * 0.5f), Mathf.Clamp(thumb.localPosition.y, slideRectangle.y - slideRectangle.height * 0.5f, slideRectangle.y + slideRectangle.height * 0.5f), 0f);
		// Read after clamping and restored by effectStart.
		originalSliderValue = sliderValue;
		destination = localThumbPosition;
	}

	/// <summary>
	/// Gets or sets the slider value.
	/// </summary>
	/// <value>The slider value.</value>
	public Vector2 sliderValue
	{
		get
		{
			Vector2 result = Vector2.zero;
			if (slideRectangle.width > 0f)
			{
				// Example: with x 0 and width 1, a thumb at 0.25 gives (0.25 + 0.5) / 1 = 0.75. A
				// zero-width rectangle leaves this axis at 0.
				result.x = Mathf.Clamp01((localThumbPosition.x - slideRectangle.x + slideRectangle.width * 0.5f) / slideRectangle.width);
			}
			if (slideRectangle.height > 0f)
			{
				// The y axis is inverted, so the top edge reads 0 and the bottom edge reads 1. For
				// example, with y 0 and height 1, a thumb at 0.5 reads 0.
				result.y = Mathf.Clamp01((0f - localThumbPosition.y + slideRectangle.y + slideRectangle.height * 0.5f) / slideRectangle.height);
			}
			return result;
		}
		set
		{
			// Inverse of the getter. Because destination and the thumb are set to the same point,
			// the next Update sees no movement, so assigning a value never raises
			// OnValueChangedHandler.
			localThumbPosition.x = (0f - slideRectangle.width) * 0.5f + Mathf.Clamp01(value.x) * slideRectangle.width + slideRectangle.x;
			localThumbPosition.y = slideRectangle.height * 0.5f - Mathf.Clamp01(value.y) * slideRectangle.height + slideRectangle.y;
			destination = localThumbPosition;
			if ((bool)thumb)
			{
				thumb.localPosition = destination;
			}
		}
	}

	private void OnEnable()
	{
		// Subscribed here and removed in OnDisable so the handlers stay paired with the enabled
		// state.
		FingerGestures.OnFingerDown += onFingerDown;
		FingerGestures.OnFingerMove += OnFingerMove;
		FingerGestures.OnFingerUp += onFingerUp;
		// Clears any drag in progress, so a finger lifted while the slider was disabled cannot
		// leave it stuck dragging.
		fingerDown = -1;
		isMouseDown = false;
		sliderDelta = Vector2.zero;
		destination = localThumbPosition;
	}

	private void OnDisable()
	{
		FingerGestures.OnFingerDown -= onFingerDown;
		FingerGestures.OnFingerMove -= OnFingerMove;
		FingerGestures.OnFingerUp -= onFingerUp;
		fingerDown = -1;
		isMouseDown = false;
		sliderDelta = Vector2.zero;
		destination = localThumbPosition;
	}

	public virtual void OnDestroy()
	{
		fingerDown = -1;
	}

	public override void effectStart()
	{
		callOnEffectStarted();
		// The setter moves the thumb at once, and destination is then re-pinned to it so no easing
		// follows.
		sliderValue = originalSliderValue;
		fingerDown = -1;
		isMouseDown = false;
		sliderDelta = Vector2.zero;
		destination = localThumbPosition;
		callOnEffectFinished();
	}

	/// <summary>
	/// Handles the finger down event.
	/// </summary>
	/// <param name="finger">finger number</param>
	/// <param name="coords">finger coords</param>
	protected virtual void onFingerDown(int finger, Vector2 coords)
	{
		if (!movable)
		{
			return;
		}
		RaycastHit hitInfo = default(RaycastHit);
		// The raycast uses the camera chosen by useHudCamera. A drag starts only if the hit
		// collider is this slider's own.
		bool hit = ((!useHudCamera) ? CameraManager.raycast(coords, out hitInfo) : MenuCameraGUI.raycast(coords, out hitInfo));
		if (hit && !(hitInfo.collider != collider))
		{
			// Setting lastFingerPos equal to fingerPos makes the first relative delta zero.
			lastFingerPos = (fingerPos = coords);
			sliderDelta = Vector2.zero;
			fingerDown = finger;
			isMouseDown = true;
		}
	}

	/// <summary>
	/// Handles the finger move event.
	/// </summary>
	/// <param name="finger">finger number</param>
	/// <param name="coords">finger coords</param>
	protected virtual void OnFingerMove(int finger, Vector2 coords)
	{
		// Only the finger that started the drag moves the slider.
		if (movable && fingerDown == finger && isMouseDown)
		{
			fingerPos = coords;
		}
	}

	/// <summary>
	/// Handles the finger up event.
	/// </summary>
	protected virtual void onFingerUp(int finger, Vector2 coords, float time)
	{
		if (movable && finger == fingerDown)
		{
			// The final position is stored, but with isMouseDown cleared Update no longer converts
			// it, so the thumb settles on the last destination.
			fingerPos = coords;
			fingerDown = -1;
			isMouseDown = false;
		}
	}

	/// <summary>
	/// Update the slider movement and handle the events.
	/// </summary>
	private void Update()
	{
		if (isMouseDown && movable)
		{
			Camera cam = ((!useHudCamera) ? CameraManager.GetCamera(CameraManager.CameraType.main) : CameraManager.GetCamera(CameraManager.CameraType.hud));
			// Gives ScreenToWorldPoint a positive distance from the camera along z, so the finger
			// maps onto the slider's plane.
			float depth = Mathf.Abs(collider.bounds.center.z - cam.transform.position.z);
			if (absolute)
			{
				Vector3 worldPoint = cam.ScreenToWorldPoint(new Vector3(fingerPos.x, fingerPos.y, depth));
				// Subtracting the slider's world position ignores its rotation and scale when
				// turning the finger point into a local offset, which is then clamped into the
				// rectangle.
				destination = new Vector3(Mathf.Clamp(worldPoint.x - _transform.position.x, slideRectangle.x - slideRectangle.width * 0.5f, slideRectangle.x + slideRectangle.width * 0.5f), Mathf.Clamp(worldPoint.y - _transform.position.y, slideRectangle.y - slideRectangle.height * 0.5f, slideRectangle.y + slideRectangle.height * 0.5f), 0f);
			}
			else
			{
				Vector3 currentWorldPoint = cam.ScreenToWorldPoint(new Vector3(fingerPos.x, fingerPos.y, depth));
				Vector3 lastWorldPoint = cam.ScreenToWorldPoint(new Vector3(lastFingerPos.x, lastFingerPos.y, depth));
				// Relative mode adds the world-space movement since the last frame. Updating
				// lastFingerPos afterwards counts each movement once.
				sliderDelta = currentWorldPoint - lastWorldPoint;
				destination = new Vector3(Mathf.Clamp(destination.x + sliderDelta.x, slideRectangle.x - slideRectangle.width * 0.5f, slideRectangle.x + slideRectangle.width * 0.5f), Mathf.Clamp(destination.y + sliderDelta.y, slideRectangle.y - slideRectangle.height * 0.5f, slideRectangle.y + slideRectangle.height * 0.5f), 0f);
				lastFingerPos = fingerPos;
			}
		}
		if ((bool)thumb)
		{
			float deltaTime;
			if (useNonScaleDeltaTime)
			{
				deltaTime = MenuCameraGUI.deltaTime;
			}
			else
			{
				deltaTime = Time.deltaTime;
			}
			Vector3 previousPosition = localThumbPosition;
			// Moves the thumb a fraction of the way toward destination each frame, giving an eased
			// approach.
			thumb.transform.localPosition = (localThumbPosition = Vector3.Lerp(localThumbPosition, destination, deltaTime * slideSpeed));
			// Unity's Vector3 equality is approximate, so events stop once the thumb is within a
			// tiny distance of its target.
			if (!(previousPosition == localThumbPosition) && OnValueChangedHandler != null)
			{
				OnValueChangedHandler(sliderValue);
			}
		}
	}

	private void OnDrawGizmosSelected()
	{
		// Draws the slide area at the slider's world position, without its rotation or scale.
		Gizmos.DrawWireCube(base.transform.position + new Vector3(slideRectangle.x, slideRectangle.y, 0f), new Vector3(slideRectangle.width, slideRectangle.height, 0f));
	}
}
