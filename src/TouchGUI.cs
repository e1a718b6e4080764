/*
 * Base class for menu controls that respond either to a touch landing on their collider or to
 * controller navigation. A finger-down is hit-tested by a raycast through the menu camera. With
 * _fakeCollider set, it is instead projected onto the collider's depth and tested against a sphere
 * radius or box bounds, and the finger that hits owns the press until it lifts. When a
 * MenuNavigation has selected this control, Update reads the active controller and turns stick
 * movement into one-shot direction presses. It then either fires the action or hands the selection
 * to the nearest neighbour. The axis and key state is static and shared by every instance.
 */
using UnityEngine;

// Base Touch class for GUI elements

public class TouchGUI : MonoBehaviour
{
	public int _priority = 128;
	public Collider _collider;
	public bool _fakeCollider = false;
	public bool _multitouch = true;
	
	public delegate void OnActionDelegate(TouchGUI touchButton);
	public FingerGestures.FingerDownEventHandler OnFingerDownHandler;
	public FingerGestures.FingerUpEventHandler OnFingerUpHandler;
	public OnActionDelegate OnActionHandler;
	
	
	// Menu
	[HideInInspector,System.NonSerialized]
	public MenuNavigation menuNav;
	[HideInInspector,System.NonSerialized]
	public bool menuNavSelected = false;
	[HideInInspector,System.NonSerialized]
	public bool menuNavCanSelect = true;
	protected bool mouseDown = false;
	protected int fingerDown = -1;

	/// <summary>
	/// Each direction flag is set for a single frame when an axis crosses zero, and all of them are
	/// cleared at the end of each navigation Update.
	/// </summary>
	static bool keyUpDown = false;
	static bool keyDownDown = false;
	static bool keyLeftDown = false;
	static bool keyRightDown = false;
	/// <summary>
	/// These are the last axis readings, kept so that a held stick moves the selection once rather
	/// than every frame.
	/// </summary>
	static float horizontalAxis = 0;
	static float verticalAxis = 0;
	/// <summary>
	/// Holds the screen position of the latest accepted press or of the newly focused control,
	/// shared by all instances.
	/// </summary>
	public static Vector2 LastScreenTouch;
	
	//-----------------------------------------------------------------------------------------------------------------
	//																									OnEnable
	//-----------------------------------------------------------------------------------------------------------------
	protected virtual void OnEnable()
	{			
		FingerGestures.OnFingerDown += onFingerDown;
		FingerGestures.OnFingerUp += onFingerUp;
		 
		// Starting clean on enable drops any press that was still in progress when the control was
		// disabled.
		mouseDown = false;
		fingerDown = -1;
	} 
	
	//-----------------------------------------------------------------------------------------------------------------
	//																									OnDisable
	//-----------------------------------------------------------------------------------------------------------------
	protected virtual void OnDisable()
	{
		FingerGestures.OnFingerDown -= onFingerDown;
		FingerGestures.OnFingerUp -= onFingerUp;
		
		mouseDown = false;
		fingerDown = -1;
	}
	
	//-----------------------------------------------------------------------------------------------------------------
	//																									onFingerDown
	//-----------------------------------------------------------------------------------------------------------------
	protected virtual void onFingerDown(int finger, Vector2 coords)
	{
		bool validMultitouch = true;
			
		// With _multitouch off, a press made while more than one finger is down is refused, and
		// any existing press is cleared.
		if(!_multitouch && FingerGestures.Touches.Count > 1)
		{
			validMultitouch = false;
		}
		
		if(validMultitouch)
		{
			if(!_fakeCollider)
			{
				RaycastHit hit = new RaycastHit();
				if(MenuCameraGUI.raycast(coords, out hit))
				{				
					// Only a hit on this control's own collider counts; a miss leaves the current
					// owner unchanged.
					if(_collider == hit.collider)
					{
						fingerDown = finger;
						mouseDown = true;
						LastScreenTouch = coords;
					}
				}
			}
			else // no box collider so use sphere collider or box or whatever collider is set in the inspector
			{
				Camera camera = MenuCameraGUI.GetCamera();
				// This signed depth from camera to collider is used as z, so the touch is
				// projected onto the collider's plane before the shape test.
				float distance = _collider.transform.position.z - camera.transform.position.z;
				Vector3 newCoords = camera.ScreenToWorldPoint(new Vector3(coords.x, coords.y, distance));
				
				if(_collider is SphereCollider)
				{
					SphereCollider sphere = (SphereCollider)_collider;
					if(Vector3.Distance(_collider.transform.position, newCoords)  <= sphere.radius)
					{
						fingerDown = finger;
						mouseDown = true;	
						LastScreenTouch = coords;
					}
				}
				else if(_collider is BoxCollider)
				{
					BoxCollider box = (BoxCollider)_collider;
					if(box.bounds.Contains(newCoords))
					{
						fingerDown = finger;
						mouseDown = true;	
						LastScreenTouch = coords;
					}
				}
			}
		}
		else
		{
			fingerDown = -1;
			mouseDown = false;	
		}
		
		if(mouseDown && fingerDown == finger && OnFingerDownHandler != null)
		{
			OnFingerDownHandler(finger, coords);
		}
    }
	
	//-----------------------------------------------------------------------------------------------------------------
	//																									onFingerUp
	//-----------------------------------------------------------------------------------------------------------------
	protected virtual void onFingerUp( int finger, Vector2 coords, float time  )
	{
		// Only the finger that owns the press can release it.
		if(finger == fingerDown)
		{
			fingerDown = -1;
			mouseDown = false;
		}
    }
	
	//-----------------------------------------------------------------------------------------------------------------
	//																									Update
	//-----------------------------------------------------------------------------------------------------------------
	protected virtual void Update()
	{
		if(menuNav != null && InputControl.activeController != null && menuNav.enabled && menuNavSelected)
		{			
			float h = InputControl.activeController.getHorizontal();
			float v = InputControl.activeController.getVertical();
			
			// For example, when h goes from 0 to 0.8, keyRightDown is set this frame;
			// horizontalAxis is then 0.8, so a following frame at 0.8 sets nothing.
			if(horizontalAxis <= 0 && h > 0)
			{
				keyLeftDown = false;
				keyRightDown = true;
			}
			
			if(horizontalAxis >= 0 && h < 0)
			{
				keyLeftDown = true;
				keyRightDown = false;
			}

			if(verticalAxis <= 0 && v > 0)
			{
				keyUpDown = true;
				keyDownDown = false;
			}
			
			if(verticalAxis >= 0 && v < 0)
			{
				keyUpDown = false;
				keyDownDown = true;
			}
			
			horizontalAxis = h;
			verticalAxis = v;
			
			
			if(InputControl.activeController.GetConfirmButtonDown())
			{
				DoAction();
			}
			else
			{
				TouchGUI nearestNeighbour = null;
				
				// When several flags are set, the later checks win, so vertical moves override
				// horizontal ones.
				if(keyLeftDown) 
				{
					nearestNeighbour = menuNav.GetNearestNeighbour(this, new Vector3(-1,0,0));
				}
				
				if(keyRightDown) 
				{
					nearestNeighbour = menuNav.GetNearestNeighbour(this, new Vector3(1,0,0));
				}
				
				if(keyUpDown) 
				{
					nearestNeighbour = menuNav.GetNearestNeighbour(this, new Vector3(0,1,0));
				}
				
				if(keyDownDown) 
				{
					nearestNeighbour = menuNav.GetNearestNeighbour(this, new Vector3(0,-1,0));
				}
				
				if(nearestNeighbour != null)
				{
					Camera camera = MenuCameraGUI.GetCamera();
					if(camera != null)
					{
						Vector3 pos = camera.WorldToScreenPoint(nearestNeighbour.transform.position);
						LastScreenTouch = new Vector2(pos.x, pos.y);
					}
					
					// Selection moves by clearing this control's flag and setting the neighbour's,
					// so only one of the pair keeps reading the controller.
					menuNavSelected = false;
					nearestNeighbour.menuNavSelected = true;

					if(MenuNavigation.OnFocusHandler != null)
					{
						MenuNavigation.OnFocusHandler(nearestNeighbour);
					}
				}
			}

			keyUpDown = false;
			keyDownDown = false;
			keyLeftDown = false;
			keyRightDown = false;

		}
	}
	
	//-----------------------------------------------------------------------------------------------------------------
	//																									DoAction
	//-----------------------------------------------------------------------------------------------------------------
	protected virtual void DoAction()
	{
		if(OnActionHandler != null)
		{
			OnActionHandler(this);
		}
	}
}
