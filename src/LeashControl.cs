/*
 * Turns touch input into a horizontal move value and a jump flag for the object in mimpi, and
 * draws a rope from obojek to the held finger. A finger only takes control when a raycast at its
 * position hits a trigger sphere that Update keeps over mimpi's screen position. While that finger
 * is held, Update polls it through OnFingerMove to set _controlDeltaX. Out of liquid, a swipe
 * state machine turns upward swipes into _controlDeltaY and _velocityX. In liquid, holding the
 * finger above mimpi sets JumpPressed instead. LeashInput reads MoveDirectionX and JumpPressed.
 */
using UnityEngine;


public class LeashControl : MonoBehaviour
{
	const float minFrameTime=1.0f/60.0f;
	private enum SwipeSequence
	{
		NONE,
		START,
		PROGRESS,
		END
	}
	
	private SwipeSequence swipeSequence = SwipeSequence.NONE;
	private float swipeMinTime = 50.0f / 1000.0f;   // in seconds
	private float swipeMinVelocity = 0.05f;
	/// <summary>
	/// This is compared with the dot product of the swipe direction and straight up, so 0.1 accepts
	/// directions up to about 84 degrees from vertical.
	/// </summary>
	private float swipeMinAngle = 0.1f;            // 0=any, 1=straight

	private float swipeElapsedTime = 0.0f;
	private float swipeVelocity = 0.0f;

	private Camera mainCamera, hudCamera;
	
	
	
	private float _controlDeltaX=0.0f;
	private float _controlDeltaY=0.0f;
	
	private float _velocityX=0.0f;
	private float _tempVelocityX=0.0f;
	
	
	
	
	
	
	
	public Material voditkoMaterial;
	
	private bool resetAfterGrounded=false;
	
	public float MoveDirectionX=0.0f;
	public bool JumpPressed=false;
	
	private float joystickRadiusScreen=0.0f;
	/// <summary>
	/// -1 means no finger is being tracked, so OnFingerUp and OnFingerMove ignore every finger.
	/// </summary>
	private int lastFingerIndex=-1;
	
	private bool mouseDown=false;
	
	private GameObject voditkoGO=null;
	private FxLineRopeAnimator voditkoAnimator=null;
	private bool resetRope=false;
	private SphereCollider touchCollider=null;
	
	
	public Mimpi mimpi=null;
	public Transform obojek=null;
	private float timeHeldDown=0.0f;
	
	private float joystickRadius = 0.4f;
	
	
	/// <summary>
	/// Measured in joystick radii and halved in OnFingerMove, so the finger must be more than 1.5
	/// radii to one side of mimpi to steer.
	/// </summary>
	private float deadSpotX=3.0f;
	private Vector2 mimpiScreenPos=Vector2.zero;
	
	private Vector2 fingerTapPos=Vector2.zero;
	private Vector2 lastFingerTapPos=Vector2.zero;
	public float controlDeltaX{ get{ return _controlDeltaX;} }
	void Awake()
	{
		mainCamera=CameraManager.GetCamera( CameraManager.CameraType.main );
		hudCamera=CameraManager.GetCamera( CameraManager.CameraType.hud );
		
		
		voditkoGO=new GameObject( "Voditko");
		voditkoAnimator=voditkoGO.AddComponent<FxLineRopeAnimator>();
		voditkoAnimator.damping=0.9f;
		voditkoAnimator.stiffness=1.0f;
		voditkoAnimator.GetMeshRenderer().material=voditkoMaterial;
		
		GameObject touchColliderObject=new GameObject( "JoystickCollider" );
		touchColliderObject.active=false;
		touchCollider=touchColliderObject.AddComponent<SphereCollider>();
		touchCollider.isTrigger=true;
		
		touchCollider.transform.parent=hudCamera.transform;
		
		touchColliderObject.active=true;
		
		lastFingerIndex=-1;
		// The pixel length of joystickRadius world units at the main camera's origin depth, used
		// to normalise horizontal finger distance.
		joystickRadiusScreen=Vector3.Distance( mainCamera.WorldToScreenPoint( new Vector3(0.0f,0.0f, 0.0f) ), mainCamera.WorldToScreenPoint( new Vector3(joystickRadius,0.0f, 0.0f)));
		
		
		// Registering lets LeashInput switch this component on and off and read its output; the
		// cast expects the SWIPE controller to be a LeashInput.
		LeashInput l=(LeashInput)InputControl.getInputControl(InputControl.ControlType.SWIPE);
		l.assignLeash(this);
	}
	void OnDestroy()
	{
		LeashInput l=(LeashInput)InputControl.getInputControl(InputControl.ControlType.SWIPE);
		if( l!=null )
			l.assignLeash(null);
		
		if( voditkoGO!=null )
			Destroy( voditkoGO );
		if( touchCollider!=null )
			Destroy( touchCollider.gameObject );
		
	}
	void OnEnable()
	{
		
		FingerGestures.OnFingerDown += OnFingerDown;
		FingerGestures.OnFingerUp += OnFingerUp;
		
		if( touchCollider!=null )
			touchCollider.enabled=true;
	}
	void OnDisable()
	{
		Debug.Log ("Disable leash");
		FingerGestures.OnFingerDown -= OnFingerDown;
		FingerGestures.OnFingerUp -= OnFingerUp;
		
		if(voditkoGO!=null) voditkoGO.active=false;
		
		mouseDown=false;
		lastFingerIndex=-1;
		
		if( touchCollider!=null )
			touchCollider.enabled=false;
	}
	
	
	void OnFingerDown( int fingerIndex, Vector2 fingerPos )
	{
		
		// While one finger is held, further touches are ignored, so only the first finger on the
		// sphere steers.
		if(mimpi==null || mouseDown ) return;
		
		_controlDeltaX=0.0f;
		_controlDeltaY=0.0f;
		_velocityX=0.0f;
		
		Debug.Log ("FINGER DOWN1");
		
		RaycastHit hitInfo;
		if( CameraManager.raycast( fingerPos, out hitInfo ) )
		{
			Debug.Log ("FINGER DOWN2");
			
			if( hitInfo.collider==touchCollider )
			{
				Debug.Log ("FINGER DOWN3");
				timeHeldDown=0.0f;
				lastFingerIndex=fingerIndex;
				
				// Both positions start equal, so the first swipe delta is zero.
				fingerTapPos=lastFingerTapPos=fingerPos;
				
				mouseDown=true;
				
				// Makes the next Update reinitialise the rope at its current ends and keep it
				// hidden for that frame.
				resetRope=true;
			}
		}
		
		
		
	}
	
	
	void OnFingerUp( int fingerIndex, Vector2 fingerPos, float timeHeldDown )
	{
		if(lastFingerIndex != fingerIndex)
			return;
		
		lastFingerTapPos=fingerPos;
		
		
		// In liquid, releasing stops all movement at once. Out of liquid, Update's grounded and
		// falling checks clear the values instead.
		if(mimpi.motor.isInLiquid())
		{
			_controlDeltaX=0.0f;
			_controlDeltaY=0.0f;
			_velocityX=0.0f;
		}
		
		
		lastFingerIndex=-1;
		mouseDown=false;
	}
	
	
	void OnFingerMove( int fingerIndex, Vector2 fingerPos )
	{
		if(!mouseDown || mimpi==null || lastFingerIndex!=fingerIndex) return;
		
		// For example, with mimpi at x=500, the finger at x=200 and joystickRadiusScreen=100, mag
		// is 3. That is above 1.5, so _controlDeltaX becomes +1. At x=400, mag is 1 and
		// _controlDeltaX becomes 0.
		float mag=(mimpiScreenPos.x-fingerPos.x)/ joystickRadiusScreen;
		float magAbs=Mathf.Abs(mag);
		if(magAbs<deadSpotX*0.5f)
		{
			_controlDeltaX=0.0f;
		}
		else {
			
			_controlDeltaX=-Mathf.Sign(mag);
			
		}
		
		fingerTapPos=fingerPos;
		
	}
	void Update()
	{
		
		if(mimpi==null) return;
		if(mimpi.motor==null) return;
		
		if(mainCamera==null)
			mainCamera=CameraManager.GetCamera( CameraManager.CameraType.main );
		
		if(hudCamera==null)
			hudCamera=CameraManager.GetCamera( CameraManager.CameraType.hud );
		
		float deltaTime=MenuCameraGUI.deltaTime;
		// The clamp keeps the time at or above 1/60 s, so the jump decay factor below never
		// exceeds 1.
		float fixedDeltaTime=Mathf.Clamp(deltaTime, minFrameTime, 1000.0f);
		
		bool isInLiquid=mimpi.motor.isInLiquid();
		
		Vector3 mimpiVelocity=CheckPointManager.MimpiVelocity;
		Vector3 mimpiWorldPos=mimpi.transform.position;
		
		Vector3 mimpiPos=mainCamera.WorldToScreenPoint( mimpiWorldPos );
		
		mimpiScreenPos.x=mimpiPos.x;
		mimpiScreenPos.y=mimpiPos.y;
		
		//update collider position
		touchCollider.transform.position=hudCamera.ScreenToWorldPoint( new Vector3(mimpiScreenPos.x, mimpiScreenPos.y, hudCamera.nearClipPlane+touchCollider.radius) );
		if( mouseDown )
		{
			
			// Saving the previous position before OnFingerMove stores the new one makes
			// fingerTapPos minus lastFingerTapPos the finger's movement in this frame.
			lastFingerTapPos=fingerTapPos;
			OnFingerMove(lastFingerIndex, FingerGestures.GetFinger(lastFingerIndex).Position );
			
			voditkoAnimator.handle1Vector=obojek.transform.position;
			// The depth is the camera-to-mimpi z distance minus 0.1, which puts the rope's finger
			// end just in front of mimpi's plane.
			voditkoAnimator.handle2Vector=mainCamera.ScreenToWorldPoint( new Vector3( fingerTapPos.x, fingerTapPos.y, Mathf.Abs(mainCamera.transform.position.z-mimpi.transform.position.z)-0.1f)); 
			timeHeldDown+=deltaTime;
		}
				
		
		if( !isInLiquid )
		{
			
			//calculate swipe in ground state
			
			CheckSwipeSequence();
			
			
			// CheckSwipeSequence has just turned NONE into START on a held finger. START clears
			// the accumulators and moves to PROGRESS in the same frame, so a held finger starts a
			// new swipe as soon as the last one ends.
			if( swipeSequence==SwipeSequence.START )
			{
				swipeElapsedTime=0;
				swipeVelocity=0.0f;
				_tempVelocityX=0.0f;
				swipeSequence=SwipeSequence.PROGRESS;
				
				
			}
			
			if( swipeSequence==SwipeSequence.PROGRESS )
			{
				// A swipe completes once it has lasted at least 50 ms with velocity of at least
				// 0.05. It is dropped after 150 ms.
				if( swipeVelocity>=swipeMinVelocity && swipeElapsedTime>=swipeMinTime)
				{
					swipeSequence=SwipeSequence.END;
				}
				else if( swipeElapsedTime>=swipeMinTime*3.0f )//cancel swipe progress time is exceeded
				{
					swipeSequence=SwipeSequence.NONE;
				}
				else
				{
					swipeElapsedTime+=deltaTime;
					
					Vector2 swipeDistVec=fingerTapPos-lastFingerTapPos;
					
					// A frame with no finger movement normalises to a zero vector, whose dot
					// product of 0 is below swipeMinAngle, so a pause cancels the swipe.
					float swipeVerticality=Vector2.Dot( swipeDistVec.normalized, Vector2.up );
					
					
					if( swipeVerticality >= swipeMinAngle )
					{
						
						
						
						
						
						
						if( swipeDistVec.y>0.0f )
						{
							// The result is 1 at the steepest allowed angle and 0 straight up. For
							// example, a verticality of 0.55 gives 0.5, and log10(1+4.5) is about
							// 0.74 of the horizontal push.
							float swipeHorizontality=Mathf.Clamp01(1.0f-(swipeVerticality-swipeMinAngle)/(1.0f - swipeMinAngle));
							
							// For example, moving 10% of the screen height in a 1/60 s frame adds
							// 0.1*0.0167*50, about 0.083.
							swipeVelocity+=swipeDistVec.y/Screen.height*deltaTime*50.0f;
							
							_tempVelocityX+=( swipeDistVec.x/Screen.height )*Mathf.Log10(1.0f+(swipeHorizontality*9.0f));
						}
						else if( swipeDistVec.y<0.0f )
						{
													
							swipeSequence=SwipeSequence.NONE;
						}
					}
					else
					{
						swipeSequence=SwipeSequence.NONE;
						
					}
					
				}
			}
			
			if(swipeSequence==SwipeSequence.END)
			{
				if( swipeVelocity>=swipeMinVelocity && swipeElapsedTime>=swipeMinTime )
				{
					// The accumulated swipe velocity is divided by the swipe's duration, so faster
					// swipes produce a stronger jump.
					_controlDeltaY=(swipeVelocity/swipeElapsedTime);
					if(!isInLiquid)
						_velocityX=_tempVelocityX;
					else
					{
						_velocityX=_tempVelocityX=0.0f;
					}
				}
				swipeSequence=SwipeSequence.NONE;
				
			}
			
			
			// resetAfterGrounded is set on every airborne frame, so the first grounded frame after
			// a jump clears the jump values.
			if(mimpi.motor.grounded)
			{
				if(resetAfterGrounded)
				{
					_velocityX=0.0f;
					_controlDeltaY=0.0f;
					JumpPressed=false;
					resetAfterGrounded=false;
				}
				
				if(!mouseDown)
				{
					_velocityX=0.0f;
					_controlDeltaX=0.0f;
				}
			}
			else
			{
				if( !mouseDown)
				{
					// When mimpi falls with no finger held, horizontal drift is cancelled.
					if( mimpiVelocity.y<0.0f)
					{
						_velocityX=0.0f;
						_controlDeltaX=0.0f;
						
					}
				}
				
				resetAfterGrounded=true;
			}
			
			// The factor is at most 0.999 and lower on slower frames: 0.5 at 30 fps. Each frame it
			// shrinks _controlDeltaY and _velocityX until _controlDeltaY drops to 0.2 or less,
			// which ends JumpPressed.
			if(_controlDeltaY>0.2f)
			{
				float factor=Mathf.Clamp( minFrameTime/fixedDeltaTime, 0.001f, 0.999f);
				_controlDeltaY*=factor;
				_velocityX*=factor;
				
				JumpPressed=true;
			}
			else
			{
				_velocityX=0.0f;
				JumpPressed=false;
			}
			
		}
		else
		if(mouseDown)
		{
			// In liquid, the finger must be more than 5% of the screen height above mimpi to hold
			// a jump.
			if(fingerTapPos.y >= (mimpiScreenPos.y)+Screen.height*0.05f)
			{
				JumpPressed=true;
			}
			else
			{
				
				timeHeldDown=0.0f;
				JumpPressed=false;
			}
		}
		else
		{
			JumpPressed=false;
			
		}
		
		
		
		
		
		// In liquid, only the joystick direction steers; swipe momentum is ignored.
		if(!isInLiquid)
		{
			MoveDirectionX=Mathf.Clamp( (_controlDeltaX+_velocityX), -1.0f, 1.0f );
		}
		else
		{
			MoveDirectionX=Mathf.Clamp( (_controlDeltaX), -1.0f, 1.0f );
		}
		
		voditkoAnimator.setLength();
		
		//refresh end position of linerope
		if(resetRope)
		{
			voditkoAnimator.InitPositions();
			resetRope=false;
			voditkoGO.active=false;
		}
		else 
		if( mouseDown )
		{
			voditkoAnimator.refresh();
			
			voditkoGO.active=true;
			
			
		}
		else
		{
			
			voditkoGO.active=false;
		}
		
		
		
		
		
	
	}
	
	
	
	
	
	/// <summary>
	/// Releasing the finger cancels any swipe state. A held finger moves NONE to START and START to
	/// PROGRESS, and leaves PROGRESS and END for Update to resolve.
	/// </summary>
	protected void CheckSwipeSequence()
	{
		
		if(!mouseDown)
		{
			if(swipeSequence == SwipeSequence.START)
			{
				swipeSequence=SwipeSequence.NONE;
			}
			else
			if(swipeSequence == SwipeSequence.PROGRESS)
			{
				swipeSequence=SwipeSequence.NONE;
			}
			else
			if(swipeSequence == SwipeSequence.END)
			{
				swipeSequence=SwipeSequence.NONE;
			}
		}
		else 
		if( swipeSequence == SwipeSequence.NONE  )
		{
			swipeSequence=SwipeSequence.START;
		}
		else
		if(swipeSequence == SwipeSequence.START)
		{
			swipeSequence=SwipeSequence.PROGRESS;
		}
	}
	
	
	
	
	
	
	
	
	
	
}
