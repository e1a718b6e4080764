/*
 * Shows a three-panel comic from one texture by moving the material's UV window to one of three
 * vertical thirds, chosen by swipes. The texture path is set through the static comicsTexture
 * property, and setting it resets the live viewer. The texture is loaded when a menu transition
 * prerenders this viewer's screen and unloaded when a transition lands on any other screen. Each
 * frame on its screen, the offset eases toward the chosen panel.
 */
using UnityEngine;

public class ComicsViewerGUI : MonoBehaviour 
{
	// Private Static Const Variables
	private const float SPEED = 10f;
	
	// Private Static Vector2 Variables
	static private Vector2 uvOffset0 = new Vector2( 0, 0.668f );
	static private Vector2 uvOffset1 = new Vector2( 0, 0.334f );
	static private Vector2 uvOffset2 = new Vector2( 0, 0 );
	static private Vector2 uvScale = new Vector2( 1, 0.332f );
	
	// Private Static Variables
	static private ComicsViewerGUI Instance = null;
	static private Texture2D _texture = null;
	static private string _comicsTexture = null;
	
	public static string comicsTexture
	{
		get
		{
			return _comicsTexture;
		}
		set
		{
			// Assigning while a viewer exists re-applies the currently loaded texture and snaps
			// back to the first panel; the new path itself is loaded on the next prerender of this
			// screen.
			_comicsTexture = value;
			if ( Instance != null )
			{
				Instance.ResetGraphics();
			}
		}
	}
	
	// Public Variables
	public MenuCameraGUI.MenuScreen CullingScreen;
	public int index;
	public SwipeGestureRecognizer swipeRecognizer;
	
	// Private Variables
	private Vector2 currentOffset = uvOffset0;
	private MeshRenderer mr;
	
	// Protected Virtual Functions
	protected virtual void OnMenuTransitionPrerender( MenuCameraGUI.MenuScreen renderScreen )
	{
		if ( renderScreen == CullingScreen )
		{
			LoadTexture();
			ResetGraphics();
			
			enabled = true;
		}
		else
		{
			enabled = false;
		}
	}
	
	protected virtual void OnMenuTransitionChanged( MenuCameraGUI.MenuScreen renderScreen )
	{
		if ( renderScreen != CullingScreen )
		{
			UnloadTexture();
		}
	}
	
	protected virtual void Awake()
	{
		// Index 0 is the top panel.
		index = 0;
		
		Instance = this;
		
		mr = GetComponent<MeshRenderer>();
		// Subscribed in Awake and removed in OnDestroy rather than tied to enable state, because
		// the prerender handler is what turns the component back on.
		MenuCameraGUI.OnMenuTransitionPrerenderHandler += new MenuCameraGUI.OnMenuTransitionChangedDelegate( OnMenuTransitionPrerender );
		MenuCameraGUI.OnMenuTransitionChangedHandler += new MenuCameraGUI.OnMenuTransitionChangedDelegate( OnMenuTransitionChanged );
	}
	
	protected virtual void OnEnable()
	{
		// Swipes count only while enabled, which follows whether this viewer's screen is being
		// shown.
		swipeRecognizer.OnSwipe += new FGComponent.EventDelegate<SwipeGestureRecognizer>( OnSwipe );
	}
	
	protected virtual void OnDisable()
	{
		swipeRecognizer.OnSwipe -= new FGComponent.EventDelegate<SwipeGestureRecognizer>( OnSwipe );
	}
	
	protected virtual void OnSwipe( SwipeGestureRecognizer swipeRecognizer )
	{
		// The swipe event is shared, so only this viewer's recognizer moves the index; Left and Up
		// step back, Right and Down step forward, and range is enforced in Update.
		if ( swipeRecognizer == this.swipeRecognizer )
		{
			if ( swipeRecognizer.Direction == FingerGestures.SwipeDirection.Left )
			{
				index--;
			}
			else if ( swipeRecognizer.Direction == FingerGestures.SwipeDirection.Right )
			{
				index++;
			}
			else if ( swipeRecognizer.Direction == FingerGestures.SwipeDirection.Up )
			{
				index--;
			}
			else if ( swipeRecognizer.Direction == FingerGestures.SwipeDirection.Down )
			{
				index++;
			}
		}
	}
	
	// Protected Functions
	protected virtual void LoadTexture()
	{
		// Unloads first so at most one comic texture is held; the as-cast gives null if the path
		// does not load as a Texture2D.
		UnloadTexture();
		if ( _comicsTexture != null )
		{
			Debug.Log ("Load Texture " + _comicsTexture );
			_texture = (Resources.Load( _comicsTexture ) as Texture2D);
			
		}
	}
	
	protected virtual void UnloadTexture()
	{
		if ( _texture != null )
		{
			Debug.Log ("Unload Texture " + _comicsTexture );
			Resources.UnloadAsset( _texture );
			_texture = null;
			// Clears the material so it does not keep showing the unloaded asset.
			if ( mr != null && mr.material != null )
			{
				mr.material.mainTexture = null;
			}
		}
	}
	
	protected virtual void ResetGraphics()
	{
		// Also called from the comicsTexture setter, so mr must already be set by Awake.
		index = 0;
		
		currentOffset = uvOffset0;
		
		mr.material.mainTexture = _texture;
		
		mr.material.SetTextureOffset( "_MainTex", currentOffset );
		mr.material.SetTextureScale( "_MainTex", uvScale );
	}
	
	// Update
	void Update()
	{
		if ( CullingScreen != MenuCameraGUI.currentScreen )
		{
			return;
		}
		
		// Extra swipes past either end don't pile up; for example three Right swipes give 3,
		// clamped to 2, the bottom panel.
		index = Mathf.Clamp( index, 0, 2 );
		
		Vector2 targetOffset = uvOffset0;
		
		if ( index == 1 )
		{
			targetOffset = uvOffset1;
		}
		else if ( index >= 2 )
		{
			targetOffset = uvOffset2;
		}
		
		if ( comicsTexture != null )
		{
			// Each frame closes deltaTime × 10 of the remaining gap; at a deltaTime of 0.016 that
			// is 16%, so the scroll eases out toward the panel.
			currentOffset = Vector2.Lerp( currentOffset, targetOffset, MenuCameraGUI.deltaTime * SPEED );
			
			mr.material.SetTextureOffset( "_MainTex", currentOffset );
			mr.material.SetTextureScale( "_MainTex", uvScale );
		}
	}
	
	void OnDestroy()
	{
		MenuCameraGUI.OnMenuTransitionPrerenderHandler -= new MenuCameraGUI.OnMenuTransitionChangedDelegate( OnMenuTransitionPrerender );
		MenuCameraGUI.OnMenuTransitionChangedHandler -= new MenuCameraGUI.OnMenuTransitionChangedDelegate( OnMenuTransitionChanged );
		
		// Drops the shared texture reference without calling UnloadAsset.
		_texture = null;
		
		Instance = null;
	}
}
