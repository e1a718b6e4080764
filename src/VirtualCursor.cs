/*
 * Moves a cursor on a HUD camera with the active input controller and turns it into FingerGestures
 * events for finger 0. InputControl is given this cursor on Awake and cleared on destroy. Each
 * Update moves and clamps the cursor and converts it to a screen position. It then raises down,
 * drag, up, tap and double-tap events from the button state. Both meshes fade in for a few seconds
 * after input and fade out otherwise, with the hover mesh shown only while the button is held.
 */
using UnityEngine;

public class VirtualCursor : MonoBehaviour {
	private const float SPEED = 10;
	
	public static VirtualCursor Instance;
	
	

	public Camera hudCam;
	public MeshFilter normal;
	public MeshFilter hover;
	public bool mouseDown = false;
	public bool visible = false;

	//Fingers
	Vector2 mousePosition;
	Vector2 lastMousePosition;
	Vector2 startMousePosition;
	float mouseTimeHeld = 0;
	bool dragBegin = false;
	
	//Alpha vars
	float normalAlpha = 0;
	float hoverAlpha = 0;
	float lastInputDuration = 0;
	/// <summary>
	/// Seconds the cursor stays visible after the last movement or button press.
	/// </summary>
	float minInputDuration = 3;
	int clickCount = 0;
  
	public void Init()
	{
        if (hudCam != null)
        {
			transform.localPosition = new Vector3(0, 0, 0.01f);
			transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
        }
	}
	
	void Awake()
	{
		Init();
		InputControl.setVirtualCursor(this);
		Reset();
	}
	
	public void OnDestroy()
	{
		InputControl.setVirtualCursor(null);
	}

	private void Reset()
	{
		if(hudCam != null)
		{
			// Syncing both positions to the cursor's current screen point keeps the first frame
			// from measuring movement from the origin.
			mousePosition =  hudCam.WorldToScreenPoint(transform.position);
			lastMousePosition = mousePosition;
		}
		normalAlpha = 0;
		hoverAlpha = 0;
		
		if(normal != null)
		{
			GeometryUtils.ChangeMeshColor(normal.mesh, GeometryUtils.ColorChannel.ALPHA, normalAlpha);
		}
		if(hover != null)
		{
			GeometryUtils.ChangeMeshColor(hover.mesh, GeometryUtils.ColorChannel.ALPHA, hoverAlpha);
		}
		
		Debug.Log("RESETTING VIRTUAL CURSOR");
		
		FingerGestures.ReleaseAllFingers();
	}

	void Update ()
	{
		// Nothing moves or fires while there is no controller, the controller lacks cursor
		// support, hudCam is missing or the in-game menu is open.
		if(InputControl.activeController == null || !InputControl.activeController.supportsVirtualCursor()
			|| hudCam == null || InGameMenuGUI.visible
		) return;

		float distToCamera = hudCam.transform.position.z - transform.position.z;
		// World-space corners of the viewport, used to keep the cursor on screen.
		Vector3 lb = hudCam.ViewportToWorldPoint(new Vector3(0f, 0f, distToCamera));
		Vector3 rt = hudCam.ViewportToWorldPoint(new Vector3(1f, 1f, distToCamera));
		
		float deltaTime = MenuCameraGUI.deltaTime;
		
		Vector3 pos = transform.position;
		// At full axis input and a 0.02 s frame the cursor moves 0.1 world units; vertical input
		// is inverted.
		pos += new Vector3(InputControl.activeController.getCursorHorizontal()*deltaTime*5, -InputControl.activeController.getCursorVertical()*deltaTime*5, 0);
		pos.x = Mathf.Clamp(pos.x, lb.x, rt.x);
		pos.y = Mathf.Clamp(pos.y, lb.y, rt.y);
		// Depth is pinned 0.01 beyond the camera's near plane along world z.
		pos.z = hudCam.transform.position.z + hudCam.near + 0.01f;


		transform.position = pos;
		lastMousePosition = mousePosition;
		mousePosition = hudCam.WorldToScreenPoint(pos);

		// Squared screen movement since the last frame; a value above 0.1 counts as input.
		float dist = Vector3.SqrMagnitude(mousePosition - lastMousePosition);
		
		bool hasMoved = false;
		
		if(dist > 0.1f || InputControl.activeController.GetCursorButtonDown())
		{
			hasMoved = true;
			lastInputDuration = minInputDuration;
		}
			 
		if(InputControl.activeController.GetCursorButtonDown())
		{
			if(!mouseDown)
			{
				mouseDown = true;
				
				Debug.Log("RAISING ON FINGER DOWN");
				FingerGestures.RaiseOnFingerDown(0, mousePosition);
				startMousePosition = mousePosition;
				mouseTimeHeld = Time.realtimeSinceStartup;
				
			}
			else if(hasMoved)
			{
				// The first moving frame while the button is held starts a drag from the press
				// point; later frames report the per-frame delta.
				if(!dragBegin)
				{
					dragBegin = true;
					
					FingerGestures.RaiseOnFingerDragBegin(0, mousePosition, startMousePosition);
				}
				else
				{
					FingerGestures.RaiseOnFingerDragMove(0, mousePosition, mousePosition - lastMousePosition);
				}
				
				FingerGestures.RaiseOnFingerMove(0, mousePosition);
			}
			else
			{
				if(dragBegin)
				{
					dragBegin = false;
					
					FingerGestures.RaiseOnFingerMoveEnd(0, mousePosition);
				}
			}
		}
		else
		{
			if(mouseDown)
			{
				FingerGestures.RaiseOnFingerUp(0, mousePosition, Time.realtimeSinceStartup - mouseTimeHeld);
				mouseDown = false;
				
                if (dragBegin)
                {
                    FingerGestures.RaiseOnFingerDragEnd(0, mousePosition);
                    dragBegin = false;
                }

                // A tap needs a press shorter than 0.5 s and last-frame movement below the screen
                // diagonal divided by 500, about 4.4 at 1920x1080.
                if (Time.realtimeSinceStartup - mouseTimeHeld < 0.5f
                    && dist < Mathf.Sqrt(Mathf.Pow(Screen.width, 2) + Mathf.Pow(Screen.height, 2)) / 500
                )
                {
                    Debug.Log("ON FINGER TAP: " + mousePosition);
                    FingerGestures.RaiseOnFingerTap(0, mousePosition);

                    // Taps alternate the counter, so every second consecutive tap also raises a
                    // double tap, with no time limit between the two taps; any release that fails
                    // the tap test clears the counter.
                    if (clickCount == 1)
                    {
                        clickCount = 0;

                        FingerGestures.RaiseOnFingerDoubleTap(0, mousePosition);
                        Debug.Log("RAISING ON DOUBLE TAP");
                    }
                    else
                    {
                        clickCount++;
                    }
                }
                else
                {
                    clickCount = 0;
                }
			}
		}
		
		if(lastInputDuration > 0)
		{
			lastInputDuration -= deltaTime;
			visible = true;
		}
		else
		{
			visible = false;
		}
			
		// With a deltaTime of 0.016, each frame covers 16% of the remaining gap to the target
		// alpha.
		if(visible) normalAlpha = Mathf.Lerp(normalAlpha, 1, deltaTime*SPEED);
		else normalAlpha = Mathf.Lerp(normalAlpha, 0, deltaTime*SPEED);
		
		if(mouseDown && visible) hoverAlpha = Mathf.Lerp(hoverAlpha, 1, deltaTime*SPEED);
		else hoverAlpha = Mathf.Lerp(hoverAlpha, 0, deltaTime*SPEED);
			
		
		if(normal != null)
		{
			GeometryUtils.ChangeMeshColor(normal.mesh, GeometryUtils.ColorChannel.ALPHA, normalAlpha);
		}
		if(hover != null)
		{
			GeometryUtils.ChangeMeshColor(hover.mesh, GeometryUtils.ColorChannel.ALPHA, hoverAlpha);
		}
	}
}
