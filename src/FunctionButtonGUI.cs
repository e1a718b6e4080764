/*
 * Base for menu buttons built on TouchGUI. A press fires DoAction only if the finger that went
 * down lifts while still over the button's collider, and an outer ring fades and grows with hover.
 * Buttons listen for menu prerender events from Awake to OnDestroy. When their CullingScreen is
 * about to render they reset touch and ring state and enable themselves, and for any other screen
 * they disable themselves, which also unhooks finger-move tracking. Update does nothing unless the
 * current menu screen is the CullingScreen.
 */
using UnityEngine;
using System;

public class FunctionButtonGUI : TouchGUI 
{
	// Protected Const Variables
	protected const float SPEED = 10f;
	
	// Public Variables
	public MenuCameraGUI.MenuScreen CullingScreen;
	
	public MeshFilter outerRing;
	
	// Protected Variables
	protected bool hover = false;
	
	protected float hoverProgress;
	protected float lastHoverProgress = -1;
	
	// Protected Functions
	protected virtual void OnMenuTransitionPrerender( MenuCameraGUI.MenuScreen renderScreen )
	{
		if ( renderScreen == CullingScreen )
		{
			ResetGraphics();
			
			enabled = true;
		}
		else
		{
			enabled = false;
		}
	}
	
	protected virtual void ResetGraphics()
	{
		// Reset Touch Vars
		mouseDown = false;
		// -1 means no finger owns the press.
		fingerDown = -1;
		hover = false;
		hoverProgress = 0;
		lastHoverProgress = -1;
		
		if ( outerRing != null )
		{
			GeometryUtils.ChangeMeshColor( outerRing.mesh, GeometryUtils.ColorChannel.ALPHA, hoverProgress );
			
			// Scale runs from 0.9 with no hover to 1.1 at full hover; a progress of 0.5 gives 1.0.
			outerRing.transform.localScale = Vector3.one * ( 0.9f + hoverProgress * 0.2f );
		}
	}
	
	// Monobehaviour Functions
	protected virtual void Awake()
	{
		// Subscribed here rather than in OnEnable because this handler is what re-enables a
		// disabled button.
		MenuCameraGUI.OnMenuTransitionPrerenderHandler += new MenuCameraGUI.OnMenuTransitionChangedDelegate( OnMenuTransitionPrerender );
	}
	
	// Protected Override Functions
	protected override void OnEnable()
	{
		base.OnEnable();
		
		FingerGestures.OnFingerMove += new FingerGestures.FingerMoveEventHandler( OnFingerMove );
		
		hoverProgress = 0;
		lastHoverProgress = -1;
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();
		
		FingerGestures.OnFingerMove -= new FingerGestures.FingerMoveEventHandler( OnFingerMove );
	}
	
	protected override void onFingerDown( int finger, Vector2 coords )
	{
		base.onFingerDown( finger, coords );
	
		if ( mouseDown && finger == fingerDown )
		{
			hover = true;
		}
	}
	
	protected virtual void OnFingerMove( int finger, Vector2 coords )
	{
		// Hover is cleared on every finger move and set again only while the owning finger is over
		// this collider, so dragging off the button fades the ring.
		hover = false;
		
		if ( mouseDown && fingerDown == finger )
		{
			bool validTouch = true;
			// With multitouch off, a second finger on screen cancels hover.
			if ( _multitouch == false && FingerGestures.Touches.Count > 1 )
			{
				validTouch = false;
			}
			
			RaycastHit hit;
			if ( validTouch && MenuCameraGUI.raycast( coords, out hit ) )
			{
				if ( _collider == hit.collider )
				{
					hover = true;
					LastScreenTouch = coords;
				}
			}
		}
	}
	
	protected override void onFingerUp( int finger, Vector2 coords, float time )
	{
		bool validTouch = true;
		// Ownership is dropped first and restored only if the lift point is still on this
		// collider, so releasing off the button cancels the press.
		if ( mouseDown && finger == fingerDown )
		{
			fingerDown = -1;
			mouseDown = false;
			
			if ( _multitouch == false && FingerGestures.Touches.Count > 1 )
			{
				validTouch = false; 
			}
			
			if ( validTouch )
			{
				if ( _fakeCollider == false )
				{
					RaycastHit hit = new RaycastHit();
					if ( MenuCameraGUI.raycast( coords, out hit ) )
					{
						if ( _collider == hit.collider )
						{
							fingerDown = finger;
							mouseDown = true;
							LastScreenTouch = coords;
						}
					}
				}
				else
				{
					// With a fake collider there is no raycast: the touch is projected to the
					// collider's depth and tested against the radius for spheres or the bounds for
					// boxes. Any other collider type never re-claims the press.
					Camera cam = MenuCameraGUI.GetCamera();
					
					// Uses only the z difference between collider and camera as the projection
					// depth.
					float screenDistance = _collider.transform.position.z - cam.transform.position.z;
					Vector3 worldTouch = cam.ScreenToWorldPoint( new Vector3( coords.x, coords.y, screenDistance ) );
					
					if ( _collider is SphereCollider )
					{
						SphereCollider sCollider = (SphereCollider)_collider;
						
						if ( Vector3.Distance( _collider.transform.position, worldTouch ) <= sCollider.radius )
						{
							fingerDown = finger;
							mouseDown = true;
							LastScreenTouch = coords;
						}
					}
					else if ( _collider is BoxCollider )
					{
						BoxCollider bCollider = (BoxCollider)_collider;
						
						if ( bCollider.bounds.Contains( worldTouch ) == true )
						{
							fingerDown = finger;
							mouseDown = true;
							LastScreenTouch = coords;
						}
					}
				}
			}
		}
		
		// OnFingerUpHandler fires before DoAction, and both run only when the press was re-claimed
		// above.
		if ( mouseDown && finger == fingerDown )
		{
			if ( OnFingerUpHandler != null )
			{
				OnFingerUpHandler( finger, coords, time );
			}
			
			DoAction();
		}
		
		base.onFingerUp( finger, coords, time );
		
		// Hover is cleared last so the ring fades out after any release.
		hover = false;
	}
	
	protected override void Update()
	{
		if ( MenuCameraGUI.currentScreen != CullingScreen )
		{
			return;
		}
		
		base.Update();
	
		// The factor is deltaTime × 10; hover snaps to exactly 1 above 0.99 and to 0 below 0.01,
		// so it settles and ring updates stop.
		float progress = MenuCameraGUI.deltaTime * SPEED;
		
		lastHoverProgress = hoverProgress;
		
		// A menuNavSelected button is treated as hovered as well.
		if ( hover == true || menuNavSelected )
		{
			if ( hoverProgress < 0.99f )
			{
				hoverProgress = Mathf.Lerp( hoverProgress, 1f, progress );
			}
			else
			{
				hoverProgress = 1;
			}
		}
		else
		{
			if ( hoverProgress > 0.01f )
			{
				hoverProgress = Mathf.Lerp( hoverProgress, 0f, progress );
			}
			else
			{
				hoverProgress = 0;
			}
		}
		
		if ( outerRing != null )
		{
			// Mesh colour and scale are rewritten only on frames where progress changed.
			if ( lastHoverProgress != hoverProgress )
			{
				GeometryUtils.ChangeMeshColor( outerRing.mesh, GeometryUtils.ColorChannel.ALPHA, hoverProgress );
				
				outerRing.transform.localScale = Vector3.one * ( 0.9f + hoverProgress * 0.2f );
			}
		}
	}
	
	protected virtual void OnDestroy()
	{
		MenuCameraGUI.OnMenuTransitionPrerenderHandler -= new MenuCameraGUI.OnMenuTransitionChangedDelegate( OnMenuTransitionPrerender );
	}
		
	public virtual void Reset()
	{
		// Resets touch and ring state as a prerender does, without changing enabled.
		ResetGraphics();
	}
}
