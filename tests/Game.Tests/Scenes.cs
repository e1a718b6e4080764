using UnityEngine;
using Screen = MenuCameraGUI.MenuScreen;

// Scene parts that several test classes build: cameras, heroes, clips, checkpoints, input, menu prefabs, taps.
static class Scenes
{
	public static readonly string[] InGameScreens = { "ScreenInGameMenu", "ScreenStore", "ScreenStoreBulbs", "ScreenStoreSkins",
		"ScreenStorePacks", "ScreenComics", "ScreenComicsViewer", "ScreenInfo", "ScreenHints", "ScreenSocial", "ScreenMiniGame" };

	// The level's main camera (tagged MainCamera) and HUD camera (HudCamera, layer 8).
	public static Camera Cameras()
	{
		Camera main = CameraAt("Main Camera", "MainCamera", new Vector3(0f, 0f, -10f));
		CameraAt("HUD Camera", "HudCamera", new Vector3(0f, 0f, -10f)).cullingMask = 1 << 8;
		return main;
	}

	public static Camera CameraAt(string name, string tag, Vector3 position)
	{
		GameObject go = new GameObject(name);
		go.tag = tag;
		go.transform.position = position;
		Camera camera = go.AddComponent<Camera>();
		camera.orthographic = true;
		return camera;
	}

	// A new run of the game: the engine and the game's statics forgotten, the preferences file kept.
	public static void Restart(string dataPath)
	{
		Player.Reset();
		GameStatics.Reset();
		Application.persistentDataPath = dataPath;
	}

	// The level's cameras and the finger events.
	public static Camera TouchLevel()
	{
		Fingers();
		return Cameras();
	}

	public static FingerGestures Fingers()
	{
		return new GameObject("FingerGestures").AddComponent<FingerGestures>();
	}

	// The menu camera and a camera target per screen, 50 units apart.
	public static Camera Menu(params Screen[] screens)
	{
		Camera camera = CameraAt("MenuCamera", "Untagged", new Vector3(0f, 0f, -10f));
		MenuCameraGUI menu = camera.gameObject.AddComponent<MenuCameraGUI>();
		menu.camera = camera;
		menu.transitionMaterial = new Material(Shader.Find("Transition"));
		for (int i = 0; i < screens.Length; i++)
		{
			GameObject target = new GameObject(screens[i].ToString());
			target.transform.position = new Vector3(50f * i, 0f, -10f);
			target.AddComponent<MenuCameraTargetGUI>().menuScreen = screens[i];
		}
		return camera;
	}

	// A Player-tagged body moved by position (no gravity).
	public static GameObject Walker(Vector3 position)
	{
		GameObject go = new GameObject("walker");
		go.transform.position = position;
		go.tag = "Player";
		go.AddComponent<Rigidbody>().useGravity = false;
		go.AddComponent<SphereCollider>().radius = 0.5f;
		return go;
	}

	// The hero's body as the level's CheckPointManager knows it (kinematic).
	public static GameObject Hero(Vector3 at)
	{
		GameObject hero = new GameObject("Mimpi");
		hero.transform.position = at;
		hero.tag = "Player";
		hero.AddComponent<SphereCollider>().radius = 0.3f;
		hero.AddComponent<Rigidbody>().isKinematic = true;
		CheckPointManager.player = hero;
		CheckPointManager.MimpiPosition = at;
		return hero;
	}

	// The hero's scripts on its body: sprite animation, the given bubble, motor and Mimpi.
	public static Mimpi Dog(GameObject body, GameObject bubble)
	{
		MimpiAnimationController anim = body.AddComponent<MimpiAnimationController>();
		anim.sprite = body.AddComponent<tk2dAnimatedSprite>();
		anim.sprite.anim = new tk2dSpriteAnimation();
		bubble.transform.parent = body.transform;
		anim.bubble = bubble;
		BubbleController bc = bubble.AddComponent<BubbleController>();
		bc.hitAnim = bubble.AddComponent<Animation>();
		bubble.AddComponent<tk2dAnimatedSprite>().anim = anim.sprite.anim;
		bubble.AddComponent<MeshRenderer>();
		bc.bCollider = bubble.AddComponent<SphereCollider>();
		MimpiMotorRigid motor = body.AddComponent<MimpiMotorRigid>();
		motor.bubble = bc;
		motor.particles = body.AddComponent<ParticleSystem>();
		Mimpi mimpi = body.AddComponent<Mimpi>();
		mimpi.bubble = bc;
		return mimpi;
	}

	// Scene 0's persistent manager (inside Player.Build: initMenu is set before it wakes).
	public static LvlToLoad Persistent()
	{
		GameObject go = new GameObject("PersistentManager");
		go.tag = "PersistentManager";
		LvlToLoad lvl = go.AddComponent<LvlToLoad>();
		lvl.initMenu = false;
		return lvl;
	}

	public static CheckPoint CheckPoint(int uid, Vector3 at)
	{
		GameObject go = new GameObject("checkpoint" + uid);
		go.transform.position = at;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(2f, 4f, 2f);
		CheckPoint cp = go.AddComponent<CheckPoint>();
		cp.UID = uid;
		cp.resety = new EffectBase[0];
		return cp;
	}

	public static Animation Clips(GameObject go, params string[] names) { return Clips(go, 1f, names); }

	// Legacy clips of the given length, the first the default clip, not played automatically.
	public static Animation Clips(GameObject go, float length, params string[] names)
	{
		Animation anim = go.AddComponent<Animation>();
		anim.playAutomatically = false;
		foreach (string name in names)
		{
			AnimationClip clip = new AnimationClip { name = name };
			clip.SetCurve("", typeof(Transform), "x", AnimationCurve.Linear(0f, 0f, length, 1f));
			anim.AddClip(clip, name);
			if (anim.clip == null) anim.clip = clip;
		}
		return anim;
	}

	// Keyboard input made the active scheme, as InputControlDetector would (outside Player.Build).
	public static KeyboardInput Keyboard()
	{
		KeyboardInput keyboard = new GameObject("KeyboardInput").AddComponent<KeyboardInput>();
		InputControl.SetInputController(InputControl.ControlType.KEYBOARD);
		return keyboard;
	}

	// The popup dialog prefab: ok (middle), ok (right), cancel (left) buttons, progress, text, navigation.
	public static void Popup()
	{
		GameObject root = Player.Prefab("ScreenPopup");
		PopUpManager popup = root.AddComponent<PopUpManager>();
		popup.okButtonMiddle = Button<FunctionButtonGUI>(root, new Vector3(0f, -2f, 0f));
		popup.okButtonRight = Button<FunctionButtonGUI>(root, new Vector3(3f, -2f, 0f));
		popup.cancelButtonLeft = Button<FunctionButtonGUI>(root, new Vector3(-3f, -2f, 0f));
		foreach (FunctionButtonGUI b in new[] { popup.okButtonMiddle, popup.okButtonRight, popup.cancelButtonLeft })
			b.CullingScreen = MenuCameraGUI.MenuScreen.POPUP_DIALOG;
		popup.progressIndicator = Child(root, "progress", Vector3.zero);
		popup.textMesh = Child(root, "text", Vector3.zero).AddComponent<tk2dTextMesh>();
		popup.menuNavigation = root.AddComponent<MenuNavigation>();
		popup.menuNavigation.CullingScreen = MenuCameraGUI.MenuScreen.POPUP_DIALOG;
		Resources.Register("GUIScreens/ScreenPopup", root);
	}

	public static string PopupText()
	{
		PopUpManager popup = (PopUpManager)Object.FindObjectOfType(typeof(PopUpManager));
		return MenuCameraGUI.popupIsVisible ? popup.textMesh.text : null;
	}

	// The assets the in-game menu loads: its transition material and the screen prefabs (blank but for the given ones).
	public static void InGameScreensBut(params GameObject[] screens)
	{
		Resources.Register("GUIMaterial/TransitionMaterial", new Material(Shader.Find("Transition")));
		foreach (string name in InGameScreens)
			Resources.Register(InGameMenuGUI.GUIPREFAB_FOLDER + name, Player.Prefab(name));
		foreach (GameObject screen in screens)
			Resources.Register(InGameMenuGUI.GUIPREFAB_FOLDER + screen.name, screen);
	}

	public static GameObject Child(GameObject parent, string name, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = localPosition;
		go.layer = parent.layer;
		return go;
	}

	// A menu button (layer 13) with its collider, under parent (null: at the scene root).
	public static T Button<T>(GameObject parent, Vector3 localPosition) where T : TouchGUI
	{
		GameObject go = parent != null ? Child(parent, typeof(T).Name, localPosition) : new GameObject(typeof(T).Name);
		if (parent == null) go.transform.position = localPosition;
		go.layer = MenuCameraGUI.MENUGUI_LAYER;
		BoxCollider box = go.AddComponent<BoxCollider>();
		T button = go.AddComponent<T>();
		button._collider = box;
		return button;
	}

	public static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.001f)
	{
		Xunit.Assert.True(Vector3.Distance(expected, actual) < tolerance, expected + " != " + actual);
	}

	// A HUD button: its collider on the HUD camera's layer (8).
	public static T HudButton<T>(Vector3 at) where T : Component
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.transform.position = at;
		go.layer = 8;
		go.AddComponent<BoxCollider>();
		return go.AddComponent<T>();
	}

	public static void Tap(Camera camera, Vector3 world, float dt = 1f / 30f)
	{
		Input.mousePosition = camera.WorldToScreenPoint(world);
		Input.SetMouseButton(0, true);
		Player.Frame(dt);
		Input.SetMouseButton(0, false);
		Player.Frame(dt);
	}

	// A left click on an OnGUI button at a point of the GUI (y from the top of the screen).
	public static void Click(float x, float y, float dt = 1f / 30f)
	{
		Input.mousePosition = new Vector3(x, UnityEngine.Screen.height - y, 0f);
		Input.SetMouseButton(0, true);
		Player.Frame(dt);
		Input.SetMouseButton(0, false);
		Player.Frame(dt);
	}

	// A mouse swipe by move from the middle of the screen.
	public static void Swipe(Vector3 move, float dt = 1f / 30f)
	{
		Input.mousePosition = new Vector3(600f, 400f, 0f);
		Input.SetMouseButton(0, true);
		Player.Frame(dt);
		Input.mousePosition += move;
		Player.Frame(dt);
		Input.SetMouseButton(0, false);
		Player.Frame(dt);
	}

	public static void Press(KeyCode key, float dt = 1f / 30f)
	{
		Input.SetKey(key, true);
		Player.Frame(dt);
		Input.SetKey(key, false);
	}

	public static void PressButton(string name, float dt = 1f / 30f)
	{
		Input.SetButton(name, true);
		Player.Frame(dt);
		Input.SetButton(name, false);
	}
}
