/*
 * Moves one menu camera between registered per-screen target objects and tracks navigation state:
 * the current, last and next screen plus a back-history list. On high quality a screen change
 * renders the old and new screens into two render textures. A billboard just in front of the
 * camera then shows a transition material blending them, while LateUpdate advances the Transition
 * and its completion callback commits the screen and re-enables input; other quality levels jump
 * at once. Popups switch to POPUP_DIALOG over a darkened, optionally blurred background and return
 * to the screen beneath on hide. Most state is static and usable only after Awake has set it.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuCameraGUI : MonoBehaviour {
	
	
	public const int MENUGUI_LAYER = 13;
	/// <summary>
	/// Duration handed to the Transition built in Awake; LateUpdate advances that Transition with
	/// the real-time delta.
	/// </summary>
	private const float TRANS_DURATION = 1;
	
	
	//detect if game is in the background
	static private float _deltaTime;
	/// <summary>
	/// Reference time for _deltaTime, taken from Time.realtimeSinceStartup, so the delta ignores
	/// Time.timeScale.
	/// </summary>
	static private float _lastUpdateTime;
	
	
	//Popup vars
	static private GameObject _lastPopupPrefab;
	/// <summary>
	/// Popup instance and its manager; they are built when a popup is first shown and reused while
	/// _popupIsVisible stays true.
	/// </summary>
	static private PopUpManager _lastPopupManager;
	
	//Camera stuff
	public Camera camera;
	public Material transitionMaterial;
	/// <summary>
	/// rtIn receives the screen being left, rtOut the screen being entered, and rtPopup the blurred
	/// grab behind a popup; Awake creates all three only on high quality.
	/// </summary>
	protected static RenderTexture rtIn;
	protected static RenderTexture rtOut;
	protected static RenderTexture rtPopup;
	static private GameObject PopupBG;
	static private Material PopupMaterial;
	private float cheatBlinkDuration;
	/// <summary>
	/// Far clip plane as set on the camera, restored before each screen render because transitions
	/// shrink the far plane to show only the billboard.
	/// </summary>
	protected static float CameraFarClipPlane;
	
	//Private  Static members
	static private MenuCameraGUI Instance;
	/// <summary>
	/// Awake replaces this list with an empty one, so a target registered before
	/// MenuCameraGUI.Awake is lost.
	/// </summary>
	static protected List<MenuCameraTargetGUI> targets;
	protected static Camera CAMERA;
	/// <summary>
	/// Index 0 is the most recently left screen; NavigateBack reads it and removes it from the
	/// front.
	/// </summary>
	static protected List<MenuScreen> history;//Holds the RenderScreens in order of visit
	static protected Transition transition;
	static protected GameObject transitionGO;
	
	/// <summary>
	/// NONE marks an unset value in the navigation fields, and in ModifyButtonPlatform it means
	/// keep the button's current screen.
	/// </summary>
	public enum MenuScreen {
		NONE,
		START,
		SAVE_SLOT,
		TIMELINE,
		SOCIAL,
		SETTINGS,
		STORE,
		STORE_BULBS,
		STORE_SKINS,
		COMICS,
		INFO,
		INGAME_MENU,
		HINTS,
		COMICS_VIEWER,
		POPUP_DIALOG,
		POPUP_TETRIS,
		STORE_PACKS,
		MINI_GAME,
		PAYWALL
	}
	
	public MenuScreen startScreen = MenuScreen.START;
	static public MenuScreen defaultScreen = MenuScreen.START;
	
	public static Plane[] frustumPlanes;

	
	
	static private bool _popupIsVisible = false;

	static private string cheatString = string.Empty;
	
	public static bool popupIsVisible{
		get{
			return _popupIsVisible;
		}
	}
	
	//Navigation
	static protected MenuScreen _lastScreen = MenuScreen.NONE;
	public static MenuScreen lastScreen{
		get{
			return _lastScreen ;
		}
	}
	static protected MenuScreen _currentScreen = MenuScreen.NONE;
	public static MenuScreen currentScreen{
		get{
			return _currentScreen ;
		}
	}
	
	static protected MenuScreen _nextScreen = MenuScreen.NONE;
	public static MenuScreen nextScreen{
		get{
			return _nextScreen;
		}
	}

	/// <summary>
	/// Switches instantly without a transition or any history change. _nextScreen is set before the
	/// parameterless UpdateCamera, which reads _nextScreen, so the camera lands on the new target;
	/// prerender listeners run before the move, changed listeners after it.
	/// </summary>
	protected static void SetScreenInternal(MenuScreen screen){

		Debug.Log("SetScreenInternal " + screen);
		
		// Analytics and both events are skipped too, so a repeated call changes nothing.
		if(_currentScreen == screen)
			return; // Prevent unnecessary render
		
		AnalyticsManager.ChangeScreen(screen);
		
		_lastScreen = _currentScreen;
		_currentScreen = screen;
		_nextScreen = _currentScreen;
		
		if(OnMenuTransitionPrerenderHandler != null)
			OnMenuTransitionPrerenderHandler(screen);
		
		UpdateCamera();
		
		if(OnMenuTransitionChangedHandler != null)
			OnMenuTransitionChangedHandler(_currentScreen);
	}

	/// <summary>
	/// Transition calls this on each update with its progress, and both screens are re-rendered
	/// every time. The far plane is restored for the two renders and then cut to near+0.02, so the
	/// enabled camera sees only the billboard at near+0.01: with near 0.3 the billboard sits at
	/// 0.31 and the far plane at 0.32. The camera finishes on the _nextScreen target.
	/// </summary>
	protected static void onTransitionUpdate(float progress) {
		Material material = Instance.transitionMaterial;
		material.SetFloat("_Progress", progress);
		CAMERA.farClipPlane = CameraFarClipPlane;
		// Hidden so the billboard does not show up inside the two screen captures.
		transitionGO.SetActive(false);
		// While disabled, the camera draws only through the explicit Render calls below.
		CAMERA.enabled = false;
		if(!rtIn.IsCreated())
			rtIn.Create();
		UpdateCamera(_currentScreen);
		CAMERA.targetTexture = rtIn;
		CAMERA.Render();
		
		if(!rtOut.IsCreated())
			rtOut.Create();
		UpdateCamera(_nextScreen);
		CAMERA.targetTexture = rtOut;
		CAMERA.Render();
		
		CAMERA.farClipPlane = CAMERA.nearClipPlane + 0.02f;
		CAMERA.enabled = true;
		CAMERA.targetTexture = null;
		transitionGO.SetActive(true);
	}
	
	
	/// <summary>
	/// Completion handler for a forward SetScreen: it commits _nextScreen, unhooks both callbacks
	/// so the next transition does not call them again, and pushes the screen just left onto
	/// history. Analytics was already reported when the transition started.
	/// </summary>
	protected static void onClassicTransitionComplete(){
		DestroyTransition();
		
		_lastScreen = _currentScreen;
		_currentScreen = _nextScreen;
		
		transition.OnTransitionUpdateHandler -= onTransitionUpdate;
		transition.OnTransitionCompleteHandler -= onClassicTransitionComplete;
		history.Insert(0,_lastScreen);
		
		FingerGestures.Instance.enabled = true;
		AbstractInput.enableInput = true;
		
		if(OnMenuTransitionChangedHandler != null)
			OnMenuTransitionChangedHandler(_currentScreen);
	}
	
	/// <summary>
	/// Completion handler for NavigateBack: it commits the screen taken from history[0] and removes
	/// that entry only now, so history[0] stays in place while the transition plays.
	/// </summary>
	protected static void onHistoryTransitionComplete(){
		DestroyTransition();
		
		_lastScreen = _currentScreen;
		_currentScreen = _nextScreen;
		
		AnalyticsManager.ChangeScreen(_currentScreen);
		
		transition.OnTransitionUpdateHandler -= onTransitionUpdate;
		transition.OnTransitionCompleteHandler -= onHistoryTransitionComplete;
		string text = string.Empty;
		foreach(MenuScreen menu in history){
			text += menu + " ";
		}
		history.RemoveAt(0);
		FingerGestures.Instance.enabled = true;
		AbstractInput.enableInput = true;
		
		if(OnMenuTransitionChangedHandler != null)
			OnMenuTransitionChangedHandler(_currentScreen);
	}
	
	public delegate void OnMenuTransitionChangedDelegate(MenuScreen renderScreen);
	
	/// <summary>
	/// Prerender fires before the camera moves to a screen, in SetScreenInternal and in
	/// PrepareTransition, so listeners run before that screen is rendered; Changed fires after the
	/// screen is committed.
	/// </summary>
	public static OnMenuTransitionChangedDelegate OnMenuTransitionPrerenderHandler;
	public static OnMenuTransitionChangedDelegate OnMenuTransitionChangedHandler;
	
	
	/// <summary>
	/// Builds the quad that displays the transition material, parented to the camera at near+0.01
	/// so it lies inside the shortened clip range. Its scale is twice orthographicSize, and the
	/// quad is aspect wide by 1 high with quadWidth = round(100*aspect) passed to
	/// PrimitiveUtils.Quad, e.g. 178 at aspect 1.777.
	/// </summary>
	protected static void CreateTransitionBillboard(){
		transitionGO = new GameObject("Transition Billboard");
		transitionGO.layer = MENUGUI_LAYER;
		transitionGO.transform.parent = CAMERA.transform;
		transitionGO.transform.localPosition = new Vector3(0, 0, CAMERA.nearClipPlane + 0.01f);
		transitionGO.transform.localScale = new Vector3(CAMERA.orthographicSize * 2, CAMERA.orthographicSize * 2, 1);
		
		MeshFilter meshFilter = transitionGO.AddComponent<MeshFilter>() as MeshFilter;
		MeshRenderer meshRenderer  = transitionGO.AddComponent<MeshRenderer>() as MeshRenderer;
		int quadHeight = 100;
		int quadWidth = Mathf.RoundToInt(quadHeight * CAMERA.aspect);
		meshFilter.mesh = PrimitiveUtils.Quad(new Vector2(1 * CAMERA.aspect, 1), quadWidth, quadHeight);
		meshRenderer.material = Instance.transitionMaterial;
		transitionGO.SetActive(false);
	}
	
	/// <summary>
	/// Captures both ends of a transition before it plays. rtIn receives whatever the camera shows
	/// now, so this must run before the camera moves; _nextScreen is then set and the camera moved
	/// to render rtOut. The billboard stays inactive here until the first onTransitionUpdate turns
	/// it on.
	/// </summary>
	protected static void PrepareTransition(MenuScreen screen){
		CAMERA.farClipPlane = CameraFarClipPlane;
		if(transitionGO != null)
			transitionGO.SetActive(false);
		
		if(OnMenuTransitionPrerenderHandler != null)
			OnMenuTransitionPrerenderHandler(screen);
		
		Material material = Instance.transitionMaterial;
		material.SetTexture("_IN",rtIn);
		material.SetTexture("_OUT",rtOut);
		// _Data.xy maps the last touch to the range -1..1 with the sign flipped: a touch at the
		// left edge gives x = 1, the centre 0 and the right edge -1. z carries the aspect.
		material.SetVector("_Data",new Vector4(1-(TouchGUI.LastScreenTouch.x/Screen.width)*2, 1-(TouchGUI.LastScreenTouch.y/Screen.height)*2, CAMERA.aspect, 1f));
		
		//Render The current menu screen
		CAMERA.enabled = false;
		CAMERA.targetTexture = rtIn;
		CAMERA.Render();
		
		//Render the next menu screen
		_nextScreen = screen;
		UpdateCamera(screen);
		CAMERA.targetTexture = rtOut;
		CAMERA.Render();

		CAMERA.targetTexture = null;
		CAMERA.enabled = true;
		CAMERA.farClipPlane = CAMERA.nearClipPlane + 0.02f;
	}
	
	/// <summary>
	/// Puts the camera back to normal rendering and releases the texture memory; onTransitionUpdate
	/// creates the textures again when the next transition needs them.
	/// </summary>
	protected static void DestroyTransition() {
		CAMERA.farClipPlane = CameraFarClipPlane;
		CAMERA.targetTexture = null;
		CAMERA.enabled = true;
		if(transitionGO != null)
			transitionGO.SetActive(false);
		
		if(rtIn != null && rtIn.IsCreated())
			rtIn.Release();
		if(rtOut != null && rtOut.IsCreated())
			rtOut.Release();
	}
	
	// Set to a new menu screen
	public static void SetScreen(MenuScreen screen, bool forceUpdate){
		
		Debug.Log("Set Screen " + screen + " forceUpdate: " + forceUpdate);

		if(forceUpdate)
		{
			SetScreenInternal(screen);
		}
		else
		{
			if(QualitySettingsManager.GetQuality() == QualitySettingsManager.Quality.HIGH){
				if(!transition.isPlaying && _currentScreen != screen){
					AnalyticsManager.ChangeScreen(screen);
					// Input stays off until a completion handler turns it back on.
					FingerGestures.Instance.enabled = false;
					AbstractInput.enableInput = false;
					PrepareTransition(screen);
					transition.OnTransitionUpdateHandler += onTransitionUpdate;
					transition.OnTransitionCompleteHandler += onClassicTransitionComplete;
					transition.Play();
				}
			} else {
				if(_currentScreen != screen)
					history.Insert(0,_currentScreen);
				SetScreenInternal(screen);
			}
		}

	}
	
	public static void SetScreen(MenuScreen screen)
	{
		SetScreen(screen, false);
	}
	
	/// <summary>
	/// Returns true when a back step was started or done. During a transition it returns false and
	/// changes nothing; with empty history it only closes the in-game menu if open and still
	/// returns false.
	/// </summary>
	public static bool NavigateBack(){
		Debug.Log("Navigate Back");
		
		if(transition.isPlaying){
			return false;
		}
		
		if(history.Count > 0){
			if(QualitySettingsManager.GetQuality() == QualitySettingsManager.Quality.HIGH){
				FingerGestures.Instance.enabled = false;
				AbstractInput.enableInput = false;
				PrepareTransition(history[0]);
				transition.OnTransitionUpdateHandler += onTransitionUpdate;
				transition.OnTransitionCompleteHandler += onHistoryTransitionComplete;
				transition.Play();
			} else {
				SetScreenInternal(history[0]);
				history.RemoveAt(0);
			}
			return true;
		}
		if(InGameMenuGUI.visible){
			InGameMenuGUI.HideInGameMenu();
		}
		
		return false;
	}
	
	
	/// <summary>
	/// Builds the popup once per showing; while it is visible, further calls only reconfigure
	/// buttons, progress and text on the existing one. Two handlers give right OK plus left cancel,
	/// okButton alone gives the middle OK, and neither hides every button; a cancel handler without
	/// okButton falls into that last case. Null text hides the text mesh.
	/// </summary>
	public static void ShowPopup(TouchGUI.OnActionDelegate okButton, TouchGUI.OnActionDelegate cancelButton, bool showProgress, string text){
		
		if(!_popupIsVisible)
		{
			ClearPopup();
			//Make Copy of screen
			if(QualitySettingsManager.GetQuality() == QualitySettingsManager.Quality.HIGH){
				
				// The 32-bit display buffer is forced on only around the grab and blur, then set
				// back to its previous value.
				bool use32Bit = Handheld.use32BitDisplayBuffer;
				Handheld.use32BitDisplayBuffer = true;
				
				if(!rtPopup.IsCreated())
					rtPopup.Create();
				InGameMenuGUI.GrabTexture(CAMERA, rtPopup);
				InGameMenuGUI.BlurTexture(rtPopup, 5, .0025f);
				
				Handheld.use32BitDisplayBuffer = use32Bit;
			}
			
			// Entering POPUP_DIALOG makes lastScreen the screen under the popup, which HidePopup
			// returns to.
			SetScreenInternal(MenuScreen.POPUP_DIALOG);
			
			//Make screen go dark
			CreatePopupBG();
			
			//Load the popup
			_lastPopupPrefab = (GameObject) Instantiate((GameObject) Resources.Load("GUIScreens/ScreenPopup"), new Vector3(0,0,0),Quaternion.identity);
			// Because the popup is parented under PopupBG, DestroyPopupBG removes it as well.
			_lastPopupPrefab.transform.parent = PopupBG.transform;
			_lastPopupPrefab.transform.localPosition = new Vector3(0,0,0);
			_lastPopupManager = _lastPopupPrefab.GetComponent<PopUpManager>();
			
		}
		//configure the popup
		_lastPopupManager.Reset();
		if(okButton != null && cancelButton != null)
		{
			_lastPopupManager.okButtonMiddle.gameObject.SetActive(false);
			_lastPopupManager.okButtonMiddle.OnActionHandler = null;
			_lastPopupManager.okButtonMiddle.menuNavCanSelect = false;
			
			_lastPopupManager.okButtonRight.gameObject.SetActive(true);
			_lastPopupManager.okButtonRight.OnActionHandler = okButton;
			_lastPopupManager.okButtonRight.menuNavCanSelect = true;
			
			_lastPopupManager.cancelButtonLeft.gameObject.SetActive(true);
			_lastPopupManager.cancelButtonLeft.OnActionHandler = cancelButton;
			_lastPopupManager.cancelButtonLeft.menuNavCanSelect = true;
		}
		else if(okButton != null)
		{
			_lastPopupManager.okButtonMiddle.gameObject.SetActive(true);
			_lastPopupManager.okButtonMiddle.OnActionHandler = okButton;
			_lastPopupManager.okButtonMiddle.menuNavCanSelect = true;
			
			_lastPopupManager.okButtonRight.gameObject.SetActive(false);
			_lastPopupManager.okButtonRight.OnActionHandler = null;
			_lastPopupManager.okButtonRight.menuNavCanSelect = false;
			
			_lastPopupManager.cancelButtonLeft.gameObject.SetActive(false);
			_lastPopupManager.cancelButtonLeft.OnActionHandler = null;
			_lastPopupManager.cancelButtonLeft.menuNavCanSelect = false;
		}
		else
		{
			_lastPopupManager.okButtonMiddle.gameObject.SetActive(false);
			_lastPopupManager.okButtonMiddle.OnActionHandler = null;
			_lastPopupManager.okButtonMiddle.menuNavCanSelect = false;
			
			_lastPopupManager.okButtonRight.gameObject.SetActive(false);
			_lastPopupManager.okButtonRight.OnActionHandler = null;
			_lastPopupManager.okButtonRight.menuNavCanSelect = false;
			
			_lastPopupManager.cancelButtonLeft.gameObject.SetActive(false);
			_lastPopupManager.cancelButtonLeft.OnActionHandler = null;
			_lastPopupManager.cancelButtonLeft.menuNavCanSelect = false;
		}
		
		_lastPopupManager.progressIndicator.SetActive(showProgress);
		
		if(text != null)
		{
			_lastPopupManager.textMesh.text = text;
			_lastPopupManager.textMesh.Commit();
			_lastPopupManager.textMesh.gameObject.SetActive(true);
		}
		else
		{
			_lastPopupManager.textMesh.gameObject.SetActive(false);
		}
		// Buttons are cached after the activation and menuNavCanSelect changes above, so the
		// selection matches them.
		_lastPopupManager.menuNavigation.CacheTouchButtons();
		_lastPopupManager.menuNavigation.SelectSomething();
		
		_popupIsVisible = true;
	}
	
	/// <summary>
	/// Returns to lastScreen through SetScreenInternal, with no history change or transition;
	/// lastScreen is the screen under the popup only while no other screen change happens during
	/// the popup.
	/// </summary>
	public static void HidePopup(){
		_popupIsVisible = false;
		ClearPopup();
		if(rtPopup != null && rtPopup.IsCreated())
			rtPopup.Release();
		Debug.Log(lastScreen);
		SetScreenInternal(lastScreen);
	}
	
	/// <summary>
	/// Detaches the handlers first so a popup that is still pending destruction cannot fire them.
	/// It then hides and destroys the instance and the dark background; Destroy takes effect at the
	/// end of the frame.
	/// </summary>
	protected static void ClearPopup(){
		if(_lastPopupManager != null){
			_lastPopupManager.okButtonMiddle.OnActionHandler = null;
			_lastPopupManager.okButtonMiddle.menuNavCanSelect = false;
			_lastPopupManager.okButtonRight.OnActionHandler = null;
			_lastPopupManager.okButtonRight.menuNavCanSelect = false;
			_lastPopupManager.cancelButtonLeft.OnActionHandler = null;
			_lastPopupManager.cancelButtonLeft.menuNavCanSelect = false;
			
			_lastPopupManager.gameObject.SetActive(false);
			
			_lastPopupManager = null;
		}
		
		if(_lastPopupPrefab != null){
			Destroy(_lastPopupPrefab);
			_lastPopupPrefab = null;
		}
		DestroyPopupBG();
	}
	
	/// <summary>
	/// This form follows _nextScreen; both forms leave the camera where it is when no target is
	/// registered for the screen.
	/// </summary>
	public static void UpdateCamera(){
		MenuCameraTargetGUI target = GetCameraTarget(_nextScreen);
		if(target == null || CAMERA == null) return;
		CAMERA.transform.position = target.transform.position;
	}
	
	public static void UpdateCamera(MenuScreen screen){
		MenuCameraTargetGUI target = GetCameraTarget(screen);
		if(target == null || CAMERA == null) return;
		CAMERA.transform.position = target.transform.position;
	}
	
	/// <summary>
	/// Keeps one target per screen: a second target for a screen already registered is rejected
	/// with a warning, so the first one registered wins.
	/// </summary>
	public static void AddCameraTarget(MenuCameraTargetGUI target){
		
		if(target == null) return;
		
		bool canAdd = true;
		for(var i=0; i < targets.Count; ++i){
			if(targets[i].menuScreen == target.menuScreen) {
				Debug.LogWarning("MenuCameraGUI / Duplicit camera target / " + target.name);
				canAdd = false;
				break;
			}
		}
		if(!targets.Contains(target) && canAdd) targets.Add(target);
	}
	
	public static void AddHistory(MenuScreen screen){
		// Inserts at the front, the slot NavigateBack reads next; nothing happens before history
		// exists.
		if(history != null)	history.Insert(0, screen);
	}
	
	public static void ClearHistory(){
		if(history != null) history.Clear();
	}
	
	/// <summary>
	/// Linear search that returns the first match, or null when no target is registered for the
	/// screen or after OnDestroy has dropped the list.
	/// </summary>
	public static MenuCameraTargetGUI GetCameraTarget(MenuScreen screen){
		if(targets == null) return null;
		for(var i=0; i < targets.Count; ++i){
			if(targets[i].menuScreen == screen) return targets[i] as MenuCameraTargetGUI;
		}
		return null;
	}
	
	//returns delta time of the curren GUI scene
	public static float deltaTime{
		get{
			return _deltaTime;
		}
	}
	
	//return current GUI camera
	public static Camera GetCamera(){
		return CAMERA ;
	}
	
	
	//////////////////////////////////////////////////////////////////////////////////////
	//////////////////////////////////////////////////////////////////////////////////////
	
	static Bounds temporalBounds = new Bounds(Vector3.zero, Vector3.zero);
	
	//////////////////////////////////////////////////////////////////////////////////////
	//////////////////////////////////////////////////////////////////////////////////////
	
	//Link to other API utils/////////////////////////////////////////////////////////////
	
	
	//Returns hit data from a mouse position
	public static bool raycast (Vector2 coords, out RaycastHit hit) {
		hit = new RaycastHit();
		
		Ray ray;
		bool hitted = false;
		
		Camera CAMERA = MenuCameraGUI.CAMERA;
		
		if(CAMERA!=null && CAMERA.enabled) {
			ray = CAMERA.ScreenPointToRay(coords);
			hitted = Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << MenuCameraGUI.MENUGUI_LAYER);
			if(hitted) return hitted;
		}
		
		return hitted;
	}
	
	//Returns if the mouse positions hits the parameter
	public static bool hitTest(Collider collider, Vector2 mousePos){
		if(CAMERA == null || collider == null) return false;
		float z = collider.transform.position.z - CAMERA.transform.position.z;
		Vector3 mouseWorld = CAMERA.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y, z));
		if (collider is SphereCollider)	{
			SphereCollider s = (SphereCollider)collider;
			if((Vector3.Distance(collider.transform.position, mouseWorld) <= s.radius)) 	return true;
		}else if( collider is BoxCollider){
			BoxCollider b = (BoxCollider)collider;
			if((b.bounds.Contains(mouseWorld))) return true;
		}
		return false;
	}
	
	//////////////////////////////////////////////////////////////////////////////////////
	//////////////////////////////////////////////////////////////////////////////////////
	
	void Awake(){
		
		// touch the SaveManager for initialization
		SaveManager.Init();
		
		// Static references come from the last instance to awake. history survives if it already
		// exists, so back navigation carries across instances, while targets always starts empty.
		Instance = this;
		CAMERA = camera;
		CameraFarClipPlane = camera.farClipPlane;
		if(history == null) history = new List<MenuScreen>();
		targets = new List<MenuCameraTargetGUI>();
		
		transition = new Transition(TRANS_DURATION, false);
		
		int width = Mathf.RoundToInt(Screen.width);
		int height = Mathf.RoundToInt(Screen.height);
		
		if(transitionMaterial == null)
			transitionMaterial = (Material) Resources.Load("GUIMaterial/TransitionMaterial");
		//The background material for the screen
		if(PopupMaterial == null)
			PopupMaterial = new Material(Shader.Find("Mimpy/UnlitTexture"));
		
		// Render textures exist only on high quality, and the transition and popup blur paths
		// check the same setting before using them.
		if(QualitySettingsManager.GetQuality() == QualitySettingsManager.Quality.HIGH){
			rtIn = new RenderTexture(width,height,16,RenderTextureFormat.Default,RenderTextureReadWrite.sRGB);
			rtIn.filterMode = FilterMode.Bilinear;
			rtIn.wrapMode = TextureWrapMode.Clamp;
			
			rtOut = new RenderTexture(width,height,16,RenderTextureFormat.Default,RenderTextureReadWrite.sRGB);
			rtOut.filterMode = FilterMode.Bilinear;
			rtOut.wrapMode = TextureWrapMode.Clamp;
			
			// Height is DEFAULT_BLUR_RESOLUTION and width is that value times the camera aspect,
			// e.g. 1.5 times as wide at aspect 1.5.
			rtPopup = new RenderTexture(Mathf.RoundToInt(InGameMenuGUI.DEFAULT_BLUR_RESOLUTION * camera.aspect),InGameMenuGUI.DEFAULT_BLUR_RESOLUTION,16,RenderTextureFormat.Default,RenderTextureReadWrite.sRGB);
			rtPopup.filterMode = FilterMode.Bilinear;
			rtPopup.wrapMode = TextureWrapMode.Clamp;
			PopupMaterial.mainTexture = rtPopup;
		}
		
		CreateTransitionBillboard();
	}
	
	/// <summary>
	/// Builds the background quad once and reuses it until DestroyPopupBG. It sits 1 unit in front
	/// of the camera, scaled by orthographicSize, and its mesh colour differs between high and
	/// other quality levels.
	/// </summary>
	protected static void CreatePopupBG(){
		//If we have already created it, return
		if(PopupBG != null) return;
		
		PopupBG = new GameObject("PopupBG");
		PopupBG.transform.parent = CAMERA.transform;
		PopupBG.transform.localPosition = new Vector3(0, 0, 1f);
		PopupBG.transform.localScale = new Vector3(CAMERA.orthographicSize * 1, CAMERA.orthographicSize * 1, 1);
		PopupBG.layer = MENUGUI_LAYER;
		
		MeshFilter meshFilter = PopupBG.AddComponent<MeshFilter>() as MeshFilter;
		MeshRenderer meshRenderer  = PopupBG.AddComponent<MeshRenderer>() as MeshRenderer;
		meshFilter.mesh = PrimitiveUtils.Quad(new Vector2(1 * CAMERA.aspect, 1));
		if(QualitySettingsManager.GetQuality() == QualitySettingsManager.Quality.HIGH)
			GeometryUtils.ChangeMeshColor(meshFilter.mesh, new Color32(59,38,113,255));
		else 
			GeometryUtils.ChangeMeshColor(meshFilter.mesh, new Color(0.22265625f,0.13671875f,0.40625f,1));
		meshRenderer.material = PopupMaterial;
	}
	
	protected static void DestroyPopupBG(){
		if(PopupBG == null) return;
		Destroy(PopupBG);
		PopupBG = null;
	}
	
	
	
	//Frustum
	//////////////////////////////////////////////////////////////////////////////////////
	//////////////////////////////////////////////////////////////////////////////////////
	public static bool IsInFrustum(Bounds bounds){
		// Every overload returns false until LateUpdate has computed frustumPlanes.
		if(frustumPlanes == null) return false;
		return GeometryUtility.TestPlanesAABB(frustumPlanes,bounds);
	}
	
	public static bool IsInFrustum(Vector3 position, Vector3 size){
		if(frustumPlanes == null) return false;
		
		// Fills the shared temporalBounds in place of creating a new Bounds on each call.
		temporalBounds.center = position;
		temporalBounds.size = size;
		return GeometryUtility.TestPlanesAABB(frustumPlanes, temporalBounds);
	}
	
	public static bool IsInFrustum(Transform transform, Bounds bounds){
		if(frustumPlanes == null) return false;
		
		// Offsets by the transform's position only; its rotation and scale are not applied.
		temporalBounds.center = transform.position + bounds.center;
		temporalBounds.size = bounds.size;
		return GeometryUtility.TestPlanesAABB(frustumPlanes, temporalBounds);
	}
	
	public static bool isTransitionPlaying{ 
		get { 
			// False before Awake and after OnDestroy, when transition is null.
			return transition == null ? false : transition.isPlaying;
		}
	}
	
	void Start(){
		Debug.Log(Application.loadedLevelName);
		// The loaded scene name picks the first screen; other scenes set none here.
		if(Application.loadedLevelName == "menuScene"){
			SetScreenInternal(defaultScreen);
		}
		else if (Application.loadedLevelName == "payWall"){
			SetScreenInternal(MenuScreen.PAYWALL);
		}
	}
	
	void Update(){
		_deltaTime = Time.realtimeSinceStartup - _lastUpdateTime;
		_lastUpdateTime = Time.realtimeSinceStartup;
		
		
		// Publishes the real time scaled by 0.05, 1, 2 and 3 to all shaders as
		// _RealtimeSinceStartup.
		Shader.SetGlobalVector("_RealtimeSinceStartup", new Vector4(Time.realtimeSinceStartup*0.05f, Time.realtimeSinceStartup, Time.realtimeSinceStartup*2, Time.realtimeSinceStartup*3));
		
		if(cheatBlinkDuration>0) {
			cheatBlinkDuration-=_deltaTime;
		}
	}
	
	
	void OnEnable() {
		// Resets the reference time so the first delta after re-enabling leaves out the time spent
		// disabled.
		_lastUpdateTime = Time.realtimeSinceStartup;
	}
	void OnDisable() {
		_lastUpdateTime = Time.realtimeSinceStartup;
	}
	
	
	
	/// <summary>
	/// Runs after every Update, so the frustum uses this frame's camera position; the transition
	/// then advances by real time, which drives onTransitionUpdate and the completion handlers.
	/// </summary>
	void LateUpdate(){
		if(CAMERA != null) frustumPlanes = GeometryUtility.CalculateFrustumPlanes(CAMERA);
		transition.Update(deltaTime);
	}
	
	/// <summary>
	/// Releases the transition textures and the billboard and drops targets and transition; history
	/// is static and stays for the next instance.
	/// </summary>
	void OnDestroy() {
		Instance = null;
		if(targets!=null){
			targets.Clear(); targets = null;
		}
		if(transition!=null) {
			transition.Stop();
			transition = null;
		}
		
		if(rtIn != null)
		{
			if(rtIn.IsCreated())
				rtIn.Release();
			rtIn = null;
		}
		if(rtOut != null)
		{
			if(rtOut.IsCreated())
				rtOut.Release();
			rtOut = null;
		}
		
		if(transitionGO != null)
			Destroy(transitionGO);
		transitionGO = null;
	}
	
	void OnApplicationPause(bool pause)
	{
		// Resets the reference time on pause and on resume, so the next Update does not count the
		// paused period.
		_deltaTime = Time.realtimeSinceStartup - _lastUpdateTime;
		_lastUpdateTime = Time.realtimeSinceStartup;
	}
}
