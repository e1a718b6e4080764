/*
 * Extends the touch button so that, once a press has landed on its collider, moving that same
 * finger carries dragTarget along under it. Finger-move events are subscribed and dropped in
 * OnEnable and OnDisable, alongside the base class's down and up events. The base class decides
 * which finger owns the press, and this class reacts only to that finger.
 */
using UnityEngine;

public class TouchDragGUI : TouchGUI {
	
	public Transform dragTarget;
	
	protected bool dragging;
	public bool enableDragging = true;
	
	//-----------------------------------------------------------------------------------------------------------------
	//																									OnEnable
	//-----------------------------------------------------------------------------------------------------------------
	protected override void OnEnable()
	{ 
		base.OnEnable();
		FingerGestures.OnFingerMove += onFingerMove;   	
	}
	
	//-----------------------------------------------------------------------------------------------------------------
	//																									OnDisable
	//-----------------------------------------------------------------------------------------------------------------
	protected override void OnDisable()
	{
		base.OnDisable();
		FingerGestures.OnFingerMove -= onFingerMove;   	
	}

	//-----------------------------------------------------------------------------------------------------------------
	//																									onFingerDown
	//-----------------------------------------------------------------------------------------------------------------
	protected override void onFingerDown( int finger, Vector2 coords)
	{
		base.onFingerDown(finger, coords);
    }
		
	//-----------------------------------------------------------------------------------------------------------------
	//																									onFingerMove
	//-----------------------------------------------------------------------------------------------------------------
	protected virtual void onFingerMove( int finger, Vector2 coords)
	{			
		// fingerDown is -1 while nothing is pressed, so finger moves with no owning press are
		// ignored.
		if(fingerDown == finger && enableDragging)
		{
			dragging = true;
			
			Camera camera = MenuCameraGUI.GetCamera();
			// Passing the camera-to-target depth as the screen point's z keeps the target at its
			// current distance from the camera while x and y follow the finger.
			float distance = Mathf.Abs(camera.transform.position.z - dragTarget.transform.position.z);
			Vector3 newCoords = camera.ScreenToWorldPoint(new Vector3(coords.x, coords.y, distance));

			dragTarget.position = newCoords;
		}
    }
	
	//-----------------------------------------------------------------------------------------------------------------
	//																									onFingerUp
	//-----------------------------------------------------------------------------------------------------------------
	protected override void onFingerUp( int finger, Vector2 coords, float time  )
	{
		// dragging is cleared on every finger-up from any finger, before the base call resets
		// fingerDown.
		if(finger == fingerDown && _multitouch)
		{
			dragging = false;
		}
		else
		{
			dragging = false;	
		}
		
		base.onFingerUp(finger, coords, time);
    }
}
