/*
 * Pauses the game behind an overlay menu that is built on first use and kept in static fields.
 * ShowInGameMenu stops time and muffles audio through a low-pass filter. It also switches off the
 * main and HUD cameras and turns on a private orthographic camera that sees only the menu layer.
 * On HIGH quality it first renders the main camera into a texture and blurs it in place; that
 * texture is the menu background. HideInGameMenu reverses these steps and frees the texture's GPU
 * memory, and PauseButton toggles between the two.
 */
using UnityEngine;
using System;

public class PauseButton : TouchButton
{
    protected override void onFingerUp(int finger, Vector2 coords, float time)
    {
        // A press was tracked on this button; the check runs before the base release handling.
        if (fingerDown != -1)
        {
			if (!InGameMenuGUI.visible) {
				InGameMenuGUI.ShowInGameMenu(false);
			}
			else {
				InGameMenuGUI.HideInGameMenu();
			}
        }
		
		base.onFingerUp(finger,coords,time);
    }
}

/// <summary>
/// Screen In game menu GUI.
/// </summary>
public class InGameMenuGUI : MonoBehaviour 
{
	public	const	string GUIPREFAB_FOLDER				= "GUIScreens/";
	
	public	const	int DEFAULT_BLUR_ITERATIONS			= 10;
	public	const	float DEFAULT_BLUR_RADIUS			= 0.005f;
	/// <summary>
	/// With HIGH quality and a 16:9 camera, CreateRT uses this to make a 455×256 texture (256 ×
	/// 1.78, rounded).
	/// </summary>
	public static int DEFAULT_BLUR_RESOLUTION
	{
		get {
			if (QualitySettingsManager.GetQuality() == QualitySettingsManager.Quality.HIGH) {
				return 256;
			}
			else {
				return 64;
			}
		}
	}
	
	/// <summary>
	/// These are the scene cameras switched off while the menu shows; both are looked up again on
	/// each show and hide.
	/// </summary>
	protected	static	Camera		MainCamera			= null;
	protected	static	Camera		HudCamera			= null;
	
	protected	static	Camera		InGameCamera		= null;
	
	protected	static	GameObject 	menuPrefab			= null;
	protected	static	GameObject 	storePrefab			= null;
	protected	static	GameObject 	storeBulbsPrefab	= null;
	protected	static	GameObject 	storeSkinsPrefab	= null;
	protected	static	GameObject 	storeMegaPackPrefab	= null;
	protected	static	GameObject 	comicsPrefab		= null;
	protected	static	GameObject 	comicsViewerPrefab	= null;
	protected	static	GameObject 	infoPrefab			= null;
	protected   static	GameObject 	hintsPrefab         = null;
    protected   static	GameObject 	socialPrefab        = null;	
    protected   static	GameObject 	miniGamePrefab      = null;	

	/// <summary>
	/// Non-null once Init has built the menu; Init and DestroyInGameMenu both depend on it.
	/// </summary>
	protected static	InGameMenuGUI Instance			= null;
	protected static	MenuCameraGUI menuCameraGUI		= null;
	
	protected static	GameObject InGameBg;
	
	protected	static	Material bgMaterial				= null;	
	protected	static	Material blurMaterial			= null;
	
	protected   static RenderTexture rt  				= null;
    
	protected static bool 				_visible 		= false;
	public	static bool visible {
		get { return _visible; }
	}
	
	/// <summary>
	/// Set while the application is paused; ShowInGameMenu then skips the capture and blur.
	/// </summary>
	protected static bool aplicationPaused = false;
	
	protected static AudioLowPassFilter lowPassFilter = null;
	/// <summary>
	/// The time scale in force before the menu stopped time, restored on hide and in
	/// DestroyInGameMenu.
	/// </summary>
	protected static float lastTimeScale = 1;
	
	#region Mono
	void Awake () {
		aplicationPaused = false;
		_visible = false;
		MainCamera = CameraManager.GetCamera(CameraManager.CameraType.main);
		// A filter already on the main camera is reused as it is. Only a newly added one gets
		// these settings, and it starts disabled until the menu shows.
		lowPassFilter = MainCamera.GetComponent<AudioLowPassFilter>();
		if(lowPassFilter == null){
			lowPassFilter = MainCamera.gameObject.AddComponent<AudioLowPassFilter>();
			lowPassFilter.cutoffFrequency = 1200;
			lowPassFilter.lowpassResonaceQ = 1;
			lowPassFilter.enabled = false;
		}
	}
	
	/// <summary>
	/// Needs bgMaterial and InGameCamera from Init. On HIGH quality it makes the texture once and
	/// binds it as the background texture; its GPU storage is created in ShowInGameMenu.
	/// </summary>
	static void CreateRT(){
		if(QualitySettingsManager.GetQuality() == QualitySettingsManager.Quality.HIGH){
			if(rt == null){
				rt = new RenderTexture( Mathf.RoundToInt((float)DEFAULT_BLUR_RESOLUTION * InGameCamera.aspect ), Mathf.RoundToInt((float)DEFAULT_BLUR_RESOLUTION), 16, RenderTextureFormat.Default);
				rt.filterMode = FilterMode.Bilinear;
				rt.useMipMap = false;
				rt.wrapMode = TextureWrapMode.Clamp;
				bgMaterial.mainTexture = rt;
			}
		}
	}
	
	/// <summary>
	/// Frees only the GPU storage. rt stays bound to the background material, and ShowInGameMenu
	/// recreates the storage through its IsCreated check.
	/// </summary>
	static void ReleaseRT(){
		if(rt != null){
			if (rt.IsCreated()){
				rt.Release();
			}
		}
	}
	
	/// <summary>
	/// Going to the background while the menu is hidden opens it without forcing, so the call is
	/// refused during a transition or cinematic.
	/// </summary>
	void OnApplicationPause(bool paused) {
		aplicationPaused = paused;
		if(!_visible && paused){
			ShowInGameMenu(false);
		}
	}
	
	void OnDestroy() {
		DestroyInGameMenu();
		if(lowPassFilter != null){
			lowPassFilter.enabled = false;
			Destroy(lowPassFilter);
			lowPassFilter = null;
		}
	}
	
	/// <summary>
	/// Runs only if the menu was built. It drops the static references so the next Init rebuilds
	/// everything, and it restores the saved time scale. The texture is released and dropped only
	/// on HIGH quality.
	/// </summary>
	protected static void DestroyInGameMenu(){
		if(Instance != null){
			if(QualitySettingsManager.GetQuality() == QualitySettingsManager.Quality.HIGH){
				if(rt != null){
					if (rt.IsCreated()){
						rt.Release();
					}
					rt = null;
				}
			}

			Instance = null;
			InGameCamera = null;
			InGameBg = null;
			
			menuPrefab = null;
			storePrefab = null;
			storeBulbsPrefab = null;
			storeSkinsPrefab = null;
			storeMegaPackPrefab = null;
			comicsPrefab = null;
			comicsViewerPrefab = null;
			infoPrefab = null;
		    hintsPrefab = null;
		    socialPrefab = null;
		    miniGamePrefab = null;
			_visible = false;
			Time.timeScale = lastTimeScale;
        }
	}
	
	/// <summary>
	/// Builds the menu once; later calls do nothing while Instance is set. Objects are created
	/// inactive and activated together after the camera, background and material are set up.
	/// </summary>
	public static void Init()
    {
        if (Instance == null)
        {
			Debug.Log("Init InGameMenu");
            bgMaterial = new Material(Shader.Find("Mimpy/UnlitTexture"));
			
            GameObject parent = new GameObject("InGameMenuGUI");
			parent.active = false;
			Instance = parent.AddComponent<InGameMenuGUI>();
			parent.layer = MenuCameraGUI.MENUGUI_LAYER;
			
			GameObject cameraHolder = new GameObject("InGameMenuGUICamera");
			cameraHolder.active = false;
			cameraHolder.transform.parent = parent.transform;
			cameraHolder.transform.localPosition = new Vector3(0, 0, -3);
			cameraHolder.layer = MenuCameraGUI.MENUGUI_LAYER;
			
			InGameCamera = cameraHolder.AddComponent<Camera>();
			InGameCamera.orthographic = true;
			// Sees only the menu layer, which the parent, camera holder and background all use.
			InGameCamera.cullingMask = (1 << MenuCameraGUI.MENUGUI_LAYER);
			InGameCamera.orthographicSize = 7.7F;
			InGameCamera.nearClipPlane = 0.2F;
			InGameCamera.farClipPlane = 5F;
			InGameCamera.enabled = false;
			
			menuCameraGUI = cameraHolder.AddComponent<MenuCameraGUI>() as MenuCameraGUI;
			menuCameraGUI.camera = InGameCamera;
			menuCameraGUI.startScreen = MenuCameraGUI.MenuScreen.NONE;
			
			// Create our background
			InGameBg = new GameObject("InGameMenuBG");
			InGameBg.active = false;
			InGameBg.transform.parent = cameraHolder.transform;
			// At local z 4.99 the background sits just inside the 5-unit far plane, behind
			// anything nearer on the menu layer.
			InGameBg.transform.localPosition = new Vector3(0, 0, 4.99F);
			InGameBg.transform.localScale = new Vector3(InGameCamera.orthographicSize * 1, InGameCamera.orthographicSize * 1, 1);
			InGameBg.layer = MenuCameraGUI.MENUGUI_LAYER;
			
			// Create Our Geometry Bg
			MeshFilter mFilter = InGameBg.AddComponent<MeshFilter>();
			MeshRenderer mRenderer = InGameBg.AddComponent<MeshRenderer>();
        	mFilter.mesh = PrimitiveUtils.Quad(new Vector2(1 * InGameCamera.aspect, 1));
       		
			// On HIGH the vertex colour is a light grey, since the blurred capture is bound as the
			// texture. Other levels get no texture and a fixed darker colour.
			if(QualitySettingsManager.GetQuality() == QualitySettingsManager.Quality.HIGH){
				GeometryUtils.ChangeMeshColor(mFilter.mesh, new Color(0.8f, 0.8f, 0.8f, 1.0f));
			}
			else {
				GeometryUtils.ChangeMeshColor(mFilter.mesh, new Color(0.22265625f, 0.13671875f, 0.40625f, 1.0f));
			}
			
			mRenderer.material = bgMaterial;

			//Init all screen prefabs
			parent.active = true;
			cameraHolder.active = true;
			InGameBg.active = true;
			
			// Each screen is placed 50 or more units from the others along x or y, so the screens
			// do not overlap.
			menuPrefab = (GameObject) GameObject.Instantiate(Resources.Load(GUIPREFAB_FOLDER + "ScreenInGameMenu"), new Vector3(0, 0, 0), Quaternion.identity);
			menuPrefab.transform.parent = parent.transform;

			storePrefab = (GameObject) GameObject.Instantiate(Resources.Load(GUIPREFAB_FOLDER + "ScreenStore"), new Vector3(50, 0, 0), Quaternion.identity);
			storePrefab.transform.parent = parent.transform;
			
			storeBulbsPrefab = (GameObject) GameObject.Instantiate(Resources.Load(GUIPREFAB_FOLDER + "ScreenStoreBulbs"), new Vector3(100, 0, 0), Quaternion.identity);
			storeBulbsPrefab.transform.parent = parent.transform;
			
			storeSkinsPrefab = (GameObject) GameObject.Instantiate(Resources.Load(GUIPREFAB_FOLDER + "ScreenStoreSkins"), new Vector3(0, 50, 0), Quaternion.identity);
			storeSkinsPrefab.transform.parent = parent.transform;
			
			storeMegaPackPrefab = (GameObject) GameObject.Instantiate(Resources.Load(GUIPREFAB_FOLDER + "ScreenStorePacks"), new Vector3(150, 0, 0), Quaternion.identity);
			storeMegaPackPrefab.transform.parent = parent.transform;

			comicsPrefab = (GameObject) GameObject.Instantiate(Resources.Load(GUIPREFAB_FOLDER + "ScreenComics"), new Vector3(0, -50, 0), Quaternion.identity);
			comicsPrefab.transform.parent = parent.transform;
			
			comicsViewerPrefab = (GameObject) GameObject.Instantiate(Resources.Load(GUIPREFAB_FOLDER + "ScreenComicsViewer"), new Vector3(0, -100, 0), Quaternion.identity);
			comicsViewerPrefab.transform.parent = parent.transform;
			
			infoPrefab = (GameObject) GameObject.Instantiate(Resources.Load(GUIPREFAB_FOLDER + "ScreenInfo"), new Vector3(-50, 0, 0), Quaternion.identity);
			infoPrefab.transform.parent = parent.transform;

            hintsPrefab = (GameObject)GameObject.Instantiate(Resources.Load(GUIPREFAB_FOLDER + "ScreenHints"), new Vector3(0, 100, 0), Quaternion.identity);
            hintsPrefab.transform.parent = parent.transform;

            socialPrefab = (GameObject)GameObject.Instantiate(Resources.Load(GUIPREFAB_FOLDER + "ScreenSocial"), new Vector3(0, 150, 0), Quaternion.identity);
            socialPrefab.transform.parent = parent.transform;			
			
			miniGamePrefab = (GameObject) GameObject.Instantiate(Resources.Load(GUIPREFAB_FOLDER + "ScreenMiniGame"), new Vector3(-50, 150, 0), Quaternion.identity);
			miniGamePrefab.transform.parent = parent.transform;
			
			// Must follow the material and camera setup above, because it reads the camera aspect
			// and binds to bgMaterial.
			CreateRT();
			
			parent.transform.position = new Vector3(0, 0, -100);
        }
    }
		
	/// <summary>
	/// Copia la textura actual de la camara en la textura de salida especificada
	/// </summary>
	public static void GrabTexture (Camera camera, RenderTexture rt)
	{
		//grab the current texture
		bool enabled = camera.enabled;
		// Redirects the camera's output to rt for one manual Render, then restores the previous
		// target; Render works even while the camera is disabled.
		RenderTexture orig = camera.targetTexture;
		camera.targetTexture = rt;
		camera.Render();
		camera.targetTexture = orig;
		camera.enabled = enabled;
	}
	
	public static void BlurTexture(RenderTexture inRT, int iterations, float radius){
		// Blurs inRT in place. Each iteration blits through pass 0 into a temporary texture of the
		// same size and back through pass 1, so 10 iterations are 20 blits and the result ends in
		// inRT.
		RenderTexture dst = RenderTexture.GetTemporary(inRT.width, inRT.height, 0, RenderTextureFormat.Default, RenderTextureReadWrite.sRGB);
		dst.filterMode = FilterMode.Bilinear;
		dst.wrapMode = TextureWrapMode.Clamp;
		dst.Create();
		
		// Created once and kept across calls.
		if(blurMaterial == null){
			blurMaterial = new Material(Shader.Find("Filters/GaussianBlur"));
		}
		
		blurMaterial.SetFloat("_Radius", radius);
		for (int i=0; i < iterations; i++){
			Graphics.Blit(inRT, dst, blurMaterial, 0);
			Graphics.Blit(dst, inRT, blurMaterial, 1);
		}
		dst.DiscardContents();
		RenderTexture.ReleaseTemporary(dst);
		dst = null;
	}
	
	public static void ShowInGameMenu(MenuCameraGUI.MenuScreen screen, bool force=false){
		if(!force){
			// Unless forced, showing is refused while any menu transition, screen transition or
			// cinematic is running.
			if(MenuTransition.isPlaying || ScreenTransitionControl.isPlaying || MenuCameraGUI.isTransitionPlaying || LetterBoxController.cinematic){
				return;
			}
		}
		
		if(lowPassFilter != null){
			lowPassFilter.enabled = true;
		}

		_visible = true;
		Init();
		CameraPostProcess.EnablePostProcess(false);
		MenuCameraGUI.SetScreen(screen, true);
		// Saved before time is zeroed, because HideInGameMenu restores this value.
		lastTimeScale = Time.timeScale;
		Time.timeScale = 0;
		
		InGameCamera.enabled = true;
						
		MainCamera = CameraManager.GetCamera(CameraManager.CameraType.main);
		HudCamera = CameraManager.GetCamera(CameraManager.CameraType.hud);
				
		if( MainCamera != null)
			MainCamera.enabled = false;
		
		if( HudCamera != null)
			HudCamera.enabled = false;
			
		// rt exists only on HIGH quality, and the capture is skipped while the application is
		// paused.
		if(rt != null){
			if(QualitySettingsManager.GetQuality() == QualitySettingsManager.Quality.HIGH && !aplicationPaused){
				// The display buffer setting is forced on for the capture and put back afterwards.
				Boolean use32BitDisplayBuffer = Handheld.use32BitDisplayBuffer;
				Handheld.use32BitDisplayBuffer = true;
				if(!rt.IsCreated()){
					rt.Create();
				}
				
				// The main camera, already disabled above, is rendered once into rt and blurred to
				// give the menu its background.
				GrabTexture( MainCamera, rt);
				BlurTexture(rt, DEFAULT_BLUR_ITERATIONS, DEFAULT_BLUR_RADIUS);
				Handheld.use32BitDisplayBuffer = use32BitDisplayBuffer;
			}
		}
	}
	
	public static void ShowInGameMenu(bool force=false){
		ShowInGameMenu(MenuCameraGUI.MenuScreen.INGAME_MENU, force);
	}
	
	public static void HideInGameMenu(){
		Debug.Log("Hide In Game Menu");
		// Refused when the menu is hidden or when any transition or cinematic is running.
		if(!_visible || MenuTransition.isPlaying || ScreenTransitionControl.isPlaying || MenuCameraGUI.isTransitionPlaying || LetterBoxController.cinematic){
			return;
		}
		
		if(lowPassFilter != null){
			lowPassFilter.enabled = false;
		}
		
		CameraPostProcess.EnablePostProcess(true);
		_visible = false;
		MenuCameraGUI.SetScreen(MenuCameraGUI.MenuScreen.NONE, true);
		MenuCameraGUI.ClearHistory();
		Time.timeScale = lastTimeScale;
		InGameCamera.enabled = false;
		
		MainCamera = CameraManager.GetCamera(CameraManager.CameraType.main);
		HudCamera = CameraManager.GetCamera(CameraManager.CameraType.hud);
		
		if( MainCamera != null)
			MainCamera.enabled = true;
		
		if( HudCamera != null)
			HudCamera.enabled = true;
		
		// Frees the capture's GPU memory; the next show recreates it.
		ReleaseRT();
	}
	#endregion
}
