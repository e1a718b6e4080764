/*
 * Turns a touch that begins on this object's collider into a two-dimensional axis, measured from
 * the object's screen position on the HUD camera. Finger-down claims the finger, moves update the
 * axis, and lifting that same finger resets the axis to zero.
 */
using UnityEngine;

public class TouchJoystick : TouchButton {

	public Vector2 axis = Vector2.zero;
	/// <summary>
	/// Pixel offsets are divided by this: 25 right and 5 up gives (0.5, 0.5), and anything past 50
	/// or 10 is clamped to 1.
	/// </summary>
	protected Vector2 screenSize = new Vector2(50, 10);

	public override void Awake()
	{
		colider = gameObject;

		FingerGestures.OnFingerDown += onFingerDown;
		FingerGestures.OnFingerMove += onFingerMove;
		FingerGestures.OnFingerUp += onFingerUp;
	}

	public override void OnDestroy()
	{
		FingerGestures.OnFingerDown -= onFingerDown;
		FingerGestures.OnFingerMove -= onFingerMove;
		FingerGestures.OnFingerUp -= onFingerUp;
		
		// -1 means no finger is tracking the joystick.
		fingerDown = -1;
	}

	protected override void onFingerDown(int finger, Vector2 coords)
	{
		RaycastHit hit;
		if (CameraManager.raycast(coords, out hit))
		{
			// Only a touch whose raycast hits this object claims the finger.
			if(colider == hit.collider.gameObject)
			{
				fingerDown = finger;
				setAxis(setAxisFromScreen(coords));
			}
		}
	}

	protected virtual void onFingerMove(int finger, Vector2 coords)
	{
		// Moves from any other finger are ignored.
		if (finger == fingerDown)
		{
			setAxis(setAxisFromScreen(coords));
		}
	}


	protected Vector3 toScreen(Vector3 objPos)
	{
		Camera cam = CameraManager.GetCamera(CameraManager.CameraType.hud);
		Vector3 screen = cam.WorldToScreenPoint(objPos);
		return screen;
	}
	
	protected override void onFingerUp(int finger, Vector2 coords, float time)
	{
		if (finger == fingerDown)
		{
			base.onFingerUp(finger, coords, time);

			fingerDown = -1;
			setAxis(Vector2.zero);
		}
	}

	public Vector2 setAxisFromScreen(Vector2 coords)
	{
		Camera cam = CameraManager.GetCamera(CameraManager.CameraType.hud);
		Vector3 screen = cam.WorldToScreenPoint(colider.transform.position);
		
		// Offset of the touch from the object's centre on screen, in pixels.
		Vector2 newAxis = new Vector2((coords.x - screen.x), (coords.y - screen.y));
		newAxis.x /= screenSize.x;
		newAxis.y /= screenSize.y;
		newAxis.x = Mathf.Clamp(newAxis.x, -1, 1);
		newAxis.y = Mathf.Clamp(newAxis.y, -1, 1);
		return newAxis;
	}
	
	public virtual void setAxis(Vector2 smer)
	{
		axis = smer;
	}
	
	public virtual Vector2 getAxis()
	{
		return axis;
	}
}
