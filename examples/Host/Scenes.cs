// The game's scenes and prefabs, built in code as Unity's scene files and prefabs would hold them.
using UnityEngine;
using MenuScreen = MenuCameraGUI.MenuScreen;

namespace Host
{
	/// <summary>
	/// Play calls Register before Player.Start(0), so every scene name below is known by the time
	/// the first scene loads; each scene is a builder that runs on load.
	/// </summary>
	public static class Scenes
	{
		/// <summary>
		/// The HUD camera culls only this layer and the joystick and jump stand on it, so
		/// CameraManager.raycast, which tries the HUD camera with its culling mask first, reaches
		/// them before any world object.
		/// </summary>
		const int HudLayer = 8;
		static readonly string[] inGameScreens = { "ScreenInGameMenu", "ScreenStore", "ScreenStoreBulbs", "ScreenStoreSkins", "ScreenStorePacks",
			"ScreenComics", "ScreenComicsViewer", "ScreenInfo", "ScreenHints", "ScreenSocial", "ScreenMiniGame" };

		/// Registers scene 0 (the persistent manager), the menu, the loading scene, the paywall and a scene per level of the game's data.
		public static void Register()
		{
			// The manager and the hero are built once here, before any scene loads, and are
			// captured by the builders, so every level gets the same two prefab objects.
			GameObject manager = PersistentManager(), hero = Hero();
			foreach (string screen in inGameScreens) Resources.Register("GUIScreens/" + screen, Player.Prefab(screen));
			Player.RegisterScene("init", () => Object.Instantiate(manager));
			Player.RegisterScene("menuScene", Menu);
			Player.RegisterScene("LoadScene", () => Go("LevelLoader").AddComponent<LevelLoader>());
			Player.RegisterScene("payWall", PayWall);
			LevelData[] levels = GameData.data.GetLevels();
			for (int i = 0; i < levels.Length; i++)
			{
				// The loop body declares level and next afresh on each pass, so each lambda keeps
				// its own pair rather than the values of the final pass.
				LevelData level = levels[i];
				// The last level gets an empty name: with three levels, level 0 gets
				// levels[1].SceneName and level 2 gets "", and Level then builds no finish for it.
				string next = i + 1 < levels.Length ? levels[i + 1].SceneName : "";
				Player.RegisterScene(level.SceneName, () => Level(level.UID, next, manager, hero));
			}
		}

		// A scene object, or a prefab's part.
		static GameObject Go(string name, float x = 0, float y = 0, float z = 0, GameObject parent = null, int layer = 0, bool prefab = false)
		{
			// Parts built with prefab set come from Player.Prefab, which keeps the hero's sprite,
			// skin and bubble as parts of its prefab rather than as live scene objects.
			GameObject go = prefab ? Player.Prefab(name) : new GameObject(name);
			// The parent is set before localPosition, so x, y and z are relative to the parent, or
			// world coordinates when there is none.
			if (parent != null) go.transform.parent = parent.transform;
			go.transform.localPosition = new Vector3(x, y, z);
			go.layer = layer;
			return go;
		}

		/// <summary>
		/// A box takes w by h with a depth of 1; a sphere takes w as its diameter and ignores h, so
		/// Shape&lt;SphereCollider&gt;(bubble, 1.4f, 1.4f) gives a radius of 0.7.
		/// </summary>
		static T Shape<T>(GameObject go, float w, float h, bool trigger = false) where T : Collider
		{
			T c = go.AddComponent<T>();
			BoxCollider box = c as BoxCollider;
			if (box != null) box.size = new Vector3(w, h, 1);
			else (c as SphereCollider).radius = w / 2;
			c.isTrigger = trigger;
			return c;
		}

		/// <summary>
		/// Cameras stand at z -10 looking at objects near z 0; the tag is what
		/// CameraManager.GetCamera searches for, through Camera.main for MainCamera and FindWithTag
		/// for HudCamera.
		/// </summary>
		static Camera Camera(string name, string tag, float x, float y, int mask)
		{
			GameObject go = Go(name, x, y, -10);
			go.tag = tag;
			Camera c = go.AddComponent<Camera>();
			c.orthographic = true;
			c.cullingMask = mask;
			return c;
		}

		static tk2dAnimatedSprite Sprite(GameObject go)
		{
			tk2dAnimatedSprite s = go.AddComponent<tk2dAnimatedSprite>();
			s.anim = new tk2dSpriteAnimation();
			return s;
		}

		// LvlToLoad sends the first run to the menu; the input schemes and the finger events live through every scene.
		static GameObject PersistentManager()
		{
			GameObject go = Player.Prefab("PersistentManager");
			go.tag = "PersistentManager";
			go.AddComponent<LvlToLoad>();
			go.AddComponent<InputControl>();
			go.AddComponent<DpadInput>();
			go.AddComponent<KeyboardInput>();
			go.AddComponent<ShieldPadInput>();
			go.AddComponent<FingerGestures>();
			return go;
		}

		static GameObject Hero()
		{
			GameObject go = Player.Prefab("Mimpi");
			go.tag = "Player";
			go.AddComponent<Rigidbody>();
			Shape<SphereCollider>(go, 1, 1);
			// The bubble is made before the controllers because the animation controller, Mimpi
			// and the motor all take its BubbleController.
			GameObject bubble = Go("bubble", 0, 0, 0, go, 0, true);
			MimpiAnimationController anim = go.AddComponent<MimpiAnimationController>();
			anim.sprite = Sprite(Go("sprite", 0, 0, 0, go, 0, true));
			anim.skinHolder = Go("skin", 0, 0, 0, go, 0, true);
			anim.bubble = bubble;
			BubbleController bc = bubble.AddComponent<BubbleController>();
			bc.hitAnim = bubble.AddComponent<Animation>();
			bubble.AddComponent<MeshRenderer>();
			Sprite(bubble);
			bc.bCollider = Shape<SphereCollider>(bubble, 1.4f, 1.4f);
			go.AddComponent<Mimpi>().bubble = bc;
			MimpiMotorRigid motor = go.AddComponent<MimpiMotorRigid>();
			motor.bubble = bc;
			motor.particles = go.AddComponent<ParticleSystem>();
			return go;
		}

		// A menu button live on its screen, at x on that screen.
		static T Button<T>(string name, MenuScreen screen, float x) where T : TouchGUI
		{
			// The button stands on its screen's strip, at ScreenX plus x, and on the menu GUI
			// layer, which is the only layer the menu camera culls.
			GameObject go = Go(name, ScreenX(screen) + x, 0, 0, null, MenuCameraGUI.MENUGUI_LAYER);
			T button = go.AddComponent<T>();
			button._collider = Shape<BoxCollider>(go, 0.3f, 0.3f);
			if (button is FunctionButtonGUI) (button as FunctionButtonGUI).CullingScreen = screen;
			if (button is ChangeScreenButtonGUI) (button as ChangeScreenButtonGUI).CullingScreen = screen;
			return button;
		}

		// The menu camera looks at one screen target at a time; each screen's buttons stand in front of its target.
		static void MenuCamera(params MenuScreen[] screens)
		{
			// Untagged keeps the menu camera out of both CameraManager lookups, which search for
			// the MainCamera and HudCamera tags.
			Camera camera = Camera("MenuCamera", "Untagged", 0, 0, 1 << MenuCameraGUI.MENUGUI_LAYER);
			MenuCameraGUI gui = camera.gameObject.AddComponent<MenuCameraGUI>();
			gui.camera = camera;
			gui.transitionMaterial = new Material(Shader.Find("Mimpy/Transition"));
			for (int i = 0; i < screens.Length; i++)
				Go(screens[i].ToString(), ScreenX(screens[i]), 0, -10).AddComponent<MenuCameraTargetGUI>().menuScreen = screens[i];
		}

		/// <summary>
		/// Screens are laid out 20 units apart by enum value: a screen with value 2 sits at x 40,
		/// and a button given x of 2 on it stands at 42.
		/// </summary>
		static float ScreenX(MenuScreen screen) { return 20 * (int)screen; }

		static void Menu()
		{
			MenuCamera(MenuScreen.START, MenuScreen.TIMELINE);
			// Play leads to the timeline screen; the host script taps it whenever the start screen
			// shows.
			Button<ChangeScreenButtonGUI>("Play", MenuScreen.START, 0).menuScreen = MenuScreen.TIMELINE;
			CheckPointData[] checkpoints = GameData.data.checkPointManager.GetItems();
			for (int i = 0; i < checkpoints.Length; i++)
			{
				// Items stand 3 units apart starting 4 left of the timeline's centre: the first at
				// -4, the second at -1, the third at 2.
				GameObject go = Go("Checkpoint" + checkpoints[i].UID, ScreenX(MenuScreen.TIMELINE) - 4 + 3 * i, 0, 0, null, MenuCameraGUI.MENUGUI_LAYER);
				GameObject circle = Go("circle", 0, 0, 0, go, MenuCameraGUI.MENUGUI_LAYER);
				CheckpointItemGUI item = go.AddComponent<CheckpointItemGUI>();
				item.UID = checkpoints[i].UID;
				item.pointer = Go("pointer", 0, -0.2f, 0, go, MenuCameraGUI.MENUGUI_LAYER).transform;
				item.thumbnailCircle = circle.transform;
				// The touch collider sits on the circle child, with a radius of 0.5.
				item._collider = Shape<SphereCollider>(circle, 1, 1);
				item.thumbnail = Go("thumbnail", 0, 0, 0, circle, MenuCameraGUI.MENUGUI_LAYER).AddComponent<tk2dSprite>();
			}
		}

		static void PayWall()
		{
			MenuCamera(MenuScreen.PAYWALL);
			Button<UnlockDemoButtonGUI>("Unlock", MenuScreen.PAYWALL, -2);
			Button<SkipButtonGUI>("Skip", MenuScreen.PAYWALL, 2);
		}

		// A level: the watcher turns on the cameras and the game logic; checkpoints, bones and bulbs of the level's data
		// stand along a floor, and a switch at its end starts the finish cut-scene that loads the next level.
		static void Level(int uid, string next, GameObject manager, GameObject hero)
		{
			// The main camera's mask of -1 takes every layer; the HUD camera sits 100 units down,
			// so the HUD buttons at y -103 are far from the level it films.
			Camera main = Camera("MainCamera", "MainCamera", 0, 2, -1);
			Camera hud = Camera("HudCamera", "HudCamera", 0, -100, 1 << HudLayer);
			GameObject logic = Go("GameManager");
			CheckPointManager cpm = logic.AddComponent<CheckPointManager>();
			cpm.playerPrefab = hero;
			cpm.buttonJoystick = Go("Joystick", -6, -103, 0, null, HudLayer).AddComponent<TouchJoystick>();
			Shape<BoxCollider>(cpm.buttonJoystick.gameObject, 2, 2);
			cpm.buttonJump = Go("Jump", 6, -103, 0, null, HudLayer).AddComponent<TouchButton>();
			Shape<BoxCollider>(cpm.buttonJump.gameObject, 2, 2);
			// These start inactive, so by Unity's rules their Awake does not run until the watcher
			// activates them.
			foreach (GameObject go in new[] { main.gameObject, hud.gameObject, logic }) go.SetActive(false);
			PersistentManagerWatcher watcher = Go("PersistentManagerWatcher").AddComponent<PersistentManagerWatcher>();
			watcher.persManPrefab = manager;
			watcher.gameManager = logic;
			watcher.cameraMain = main.gameObject;
			watcher.cameraHud = hud.gameObject;

			// The floor is 50 wide and centred at x 20, so it runs from -5 to 45, with its top at
			// y 0.
			Shape<BoxCollider>(Go("Floor", 20, -0.5f), 50, 1);
			CheckPointData[] checkpoints = GameData.data.checkPointManager.GetItemsByLevel(uid);
			for (int i = 0; i < checkpoints.Length; i++)
			{
				// Checkpoints stand 12 apart from x 0, each a 1 by 3 trigger, with an empty reset
				// list.
				CheckPoint cp = Go("CheckPoint" + checkpoints[i].UID, 12 * i, 1).AddComponent<CheckPoint>();
				cp.UID = checkpoints[i].UID;
				cp.resety = new EffectBase[0];
				Shape<BoxCollider>(cp.gameObject, 1, 3, true);
			}
			// Bones at 5 + 12i and bulbs at 8 + 12i fall between checkpoints: the first checkpoint
			// is at 0, then a bone at 5, a bulb at 8 and the next checkpoint at 12.
			Pickups<BoneTrigger>(GameData.data.boneManager.GetItemsByLevel(uid), 5);
			Pickups<BulbTrigger>(GameData.data.bulbManager.GetItemsByLevel(uid), 8);
			if (next == "") return;
			// The finish stands 3 past the last checkpoint's slot: with two checkpoints at 0 and
			// 12, it is at 27.
			GameObject finish = Go("Finish", 12 * checkpoints.Length + 3, 1);
			Shape<BoxCollider>(finish, 1, 3, true);
			EffectCharacterAnimatorNew cutscene = finish.AddComponent<EffectCharacterAnimatorNew>();
			cutscene.loadLevel = true;
			cutscene.levelName = next;
			// The clip carries only a name; the anchor is the finish object itself.
			cutscene.animationToPlay = new AnimationClip { name = "finish" };
			cutscene.animationAnchor = finish;
			finish.AddComponent<SwitchTrigger>().effect = new EffectBase[] { cutscene };
		}

		static void Pickups<T>(CoreData[] items, float x) where T : MonoBehaviour, IObjectUID
		{
			for (int i = 0; i < items.Length; i++)
			{
				// Each pickup is named by its type and UID, for instance BoneTrigger followed by
				// the bone's UID, and SetUID comes from the IObjectUID constraint.
				T pickup = Go(typeof(T).Name + items[i].UID, x + 12 * i, 1).AddComponent<T>();
				pickup.SetUID(items[i].UID);
				Shape<SphereCollider>(pickup.gameObject, 1, 1, true);
			}
		}
	}
}
