using UnityEngine;

// Scene parts that several test classes build: level cameras, keyboard input, menu prefabs, taps.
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
		return ((PopUpManager)Object.FindObjectOfType(typeof(PopUpManager))).textMesh.text;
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

	// Finger down and up over a world point as the camera shows it.
	public static void Tap(Camera camera, Vector3 world, float dt = 1f / 30f)
	{
		Input.mousePosition = camera.WorldToScreenPoint(world);
		Input.SetMouseButton(0, true);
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
