/*
 * Drives scene flow inside the simulated player. It covers booting into the menu, the persistent
 * manager's hand-off to levels, checkpoint spawning and saving, and level changes through timers,
 * triggers, buttons and the menu timeline. It also covers the loading scene and additive chunk
 * loading. Scenes are registered as build callbacks with Player.RegisterScene and are started or
 * loaded by name. The persistent LvlToLoad carries levelToLoad and checkPointToLoadUID from one
 * scene to the next, and tests assert on the loaded scene name, the save slot and those fields.
 */
using UnityEngine;
using Xunit;

// Start and level flow.
public class LevelFlowTests : GameTest
{
	/// <summary>
	/// Fixed step of one thirtieth of a second; the timer test's two seconds are 60 frames of it.
	/// </summary>
	const float dt = 1f / 30f;

	/// <summary>
	/// Gives an object what the persistent manager carries: the tag, LvlToLoad with the initMenu
	/// flag, InputControl, DpadInput and FingerGestures. It is used both on a scene object and on a
	/// prefab.
	/// </summary>
	static LvlToLoad Manager(GameObject go, bool initMenu)
	{
		go.tag = "PersistentManager";
		LvlToLoad lvl = go.AddComponent<LvlToLoad>();
		lvl.initMenu = initMenu;
		go.AddComponent<InputControl>();
		go.AddComponent<DpadInput>();
		go.AddComponent<FingerGestures>();
		return lvl;
	}

	// The hero prefab CheckPointManager spawns.
	static GameObject Hero()
	{
		// Tagged Player so spawned copies can be found with FindWithTag; a 0.5 sphere collider, a
		// Rigidbody and the dog parts with a bubble prefab.
		GameObject go = Player.Prefab("Mimpi");
		go.tag = "Player";
		go.AddComponent<Rigidbody>();
		go.AddComponent<SphereCollider>().radius = 0.5f;
		Scenes.Dog(go, Player.Prefab("bubble"));
		return go;
	}

	[Fact]
	public void BootGoesToTheMenuOnceAndALevelTurnsOnItsObjects()
	{
		int menuLoads = 0;
		GameObject cameraMain = null, cameraHud = null, logic = null;
		// The boot scene holds a manager with initMenu on and the quality settings component.
		Player.RegisterScene("init", () =>
		{
			Manager(Make("PersistentManager", Vector3.zero), true);
			Make("quality", Vector3.zero).AddComponent<PreprocessQualitySettings>();
		});
		// The menu scene only counts how many times it is built.
		Player.RegisterScene("menuScene", () => menuLoads++);
		Player.RegisterScene("lvl1", () =>
		{
			cameraMain = Scenes.Cameras().gameObject;
			cameraHud = GameObject.FindWithTag("HudCamera");
			logic = Make("gameManager", Vector3.zero);
			// The level's cameras and game manager start inactive; the watcher is given them.
			foreach (GameObject go in new[] { cameraMain, cameraHud, logic }) go.SetActive(false);
			PersistentManagerWatcher w = Make("watcher", Vector3.zero).AddComponent<PersistentManagerWatcher>();
			w.cameraMain = cameraMain;
			w.cameraHud = cameraHud;
			w.gameManager = logic;
		});
		Player.Start("init");
		// Three frames after boot the menu has loaded exactly once, and anti-aliasing is set to 2.
		Player.Frames(3, dt);
		Assert.Equal("menuScene", Application.loadedLevelName);
		Assert.Equal(1, menuLoads);
		Assert.Equal(2, QualitySettings.antiAliasing);

		// Loading lvl1 must not load the menu again. Exactly one LvlToLoad exists, the watcher has
		// registered on it, the level objects are active, and a black screen exists.
		Application.LoadLevel("lvl1");
		Player.Frames(2, dt);
		Assert.Equal(1, menuLoads);
		Object[] managers = Object.FindObjectsOfType(typeof(LvlToLoad));
		Assert.Single(managers);
		Assert.NotNull(((LvlToLoad)managers[0]).watcher);
		Assert.True(cameraMain.activeSelf && cameraHud.activeSelf && logic.activeSelf);
		Assert.NotNull(MenuTransition.blackScreen);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void ALevelWithoutManagerSpawnsOneAndAHiddenObjectsSceneWaitsForActivateLevel()
	{
		GameObject cameraMain = null;
		GameObject prefab = Player.Prefab("PersistentManager");
		// This time the manager is only a prefab, with initMenu off.
		Manager(prefab, false);
		Player.RegisterScene("ho1", () =>
		{
			cameraMain = Scenes.Cameras().gameObject;
			cameraMain.SetActive(false);
			Scenes.Fingers();
			HiddenObjects ho = Make("ho", Vector3.zero).AddComponent<HiddenObjects>();
			ho.cam = cameraMain.camera;
			ho.camHud = GameObject.FindWithTag("HudCamera").camera;
			ho.possibleHiddenObjects = ho.possibleHudPrefabs = new GameObject[0];
			PersistentManagerWatcher w = Make("watcher", Vector3.zero).AddComponent<PersistentManagerWatcher>();
			// The scene has no manager; the watcher holds the prefab and a camera that starts off.
			w.persManPrefab = prefab;
			w.cameraMain = cameraMain;
		});
		Player.Start("ho1");
		// After one frame a LvlToLoad exists and knows the watcher. The camera stays off until
		// activateLevel is called.
		Player.Frame(dt);
		LvlToLoad lvl = (LvlToLoad)Object.FindObjectOfType(typeof(LvlToLoad));
		Assert.NotNull(lvl.watcher);
		Assert.False(cameraMain.activeSelf);
		lvl.activateLevel();
		Assert.True(cameraMain.activeSelf);
		Assert.Empty(Player.errors);
	}

	// The persistent manager as scene 0 leaves it, its menu hand-off done.
	static LvlToLoad Persistent()
	{
		// Builds the manager with initMenu off and returns it, so tests can set levelToLoad or
		// checkPointToLoadUID before a scene starts.
		LvlToLoad lvl = null;
		Player.Build(() => lvl = Manager(Make("PersistentManager", Vector3.zero), false));
		return lvl;
	}

	// A level of the game data ("lvl1": checkpoints 101, 102): cameras, floor, the manager with its checkpoints.
	static void Level(GameObject hero, CheckPoint[] checkpoints)
	{
		// Fills slots 0 and 1 of the caller's array, which must hold at least two, with
		// checkpoints 101 at x = 2 and 102 at x = 10. The level gets a 40-wide floor and a
		// CheckPointManager that spawns the given hero.
		Scenes.Cameras();
		checkpoints[0] = Scenes.CheckPoint(101, new Vector3(2f, 0f, 0f));
		checkpoints[1] = Scenes.CheckPoint(102, new Vector3(10f, 0f, 0f));
		Make("floor", new Vector3(0f, -1f, 0f)).AddComponent<BoxCollider>().size = new Vector3(40f, 1f, 2f);
		Make("gameManager", Vector3.zero).AddComponent<CheckPointManager>().playerPrefab = hero;
	}

	/// <summary>
	/// Makes an object named after the component type, with a trigger BoxCollider, and adds the
	/// component; Trigger&lt;PissPoint&gt; is an example.
	/// </summary>
	static T Trigger<T>(Vector3 position) where T : Component
	{
		GameObject go = Make(typeof(T).Name, position);
		go.AddComponent<BoxCollider>().isTrigger = true;
		return go.AddComponent<T>();
	}

	[Fact]
	public void ALevelSpawnsAtItsCheckpointSavesTheNextOneAndRespawnsThere()
	{
		CheckPoint[] cps = new CheckPoint[2];
		GameObject hero = Hero();
		CheckpointBubbleGUI indicator = Player.Prefab("indicator").AddComponent<CheckpointBubbleGUI>();
		indicator.balloon = Player.Prefab("balloon");
		indicator.balloon.transform.parent = indicator.transform;
		// With -1 asked, the hero spawns at checkpoint 101 and 101 is saved as last visited.
		Persistent().checkPointToLoadUID = -1;
		Player.RegisterScene("lvl1", () =>
		{
			Level(hero, cps);
			// Checkpoint 102 gets the save indicator and a piss point trigger at its own position
			// that points back to it.
			cps[1].saveIndicatorPrefab = indicator.gameObject;
			cps[1].pissPoint = Trigger<PissPoint>(new Vector3(10f, 0f, 0f));
			cps[1].pissPoint.chPoint = cps[1];
		});
		Scenes.InGameScreensBut();
		Player.Start("lvl1");
		Player.Frames(10, dt);
		GameObject player = GameObject.FindWithTag("Player");
		Scenes.Near(cps[0].getSpawnPos(), player.transform.position, 0.05f);
		Assert.Equal(101, SaveManager.GetCurrentSlot().lastVisitedCheckpoint);

		// Moving the player onto 102 saves it, adds the balloon indicator under the checkpoint,
		// and sets pissitude. Moving away to x = 20 clears pissitude and leaves the "piss"
		// animation playing.
		player.transform.position = new Vector3(10f, 0f, 0f);
		Player.Frames(5, dt);
		Assert.True(SaveManager.HasCheckpoint(102));
		Assert.NotNull(cps[1].GetComponentInChildren<CheckpointBubbleGUI>());
		Assert.True(cps[1].pissitude);
		player.transform.position = new Vector3(20f, 0f, 0f);
		Player.Frames(5, dt);
		Assert.False(cps[1].pissitude);
		Assert.Equal("piss", player.GetComponent<MimpiAnimationController>().curAnim);

		// Respawn returns the player to 102, the last checkpoint saved.
		CheckPointManager.Respawn();
		Player.Frames(5, dt);
		Scenes.Near(cps[1].getSpawnPos(), player.transform.position, 0.05f);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void ALevelStartsAtTheAskedCheckpointOrElseTheFirstAndRespawnNeedsALevel()
	{
		// Called before any level or manager exists; the final check needs it to log no error.
		CheckPointManager.Respawn();
		CheckPoint[] cps = new CheckPoint[2];
		GameObject hero = Hero();
		LvlToLoad lvl = Persistent();
		// With 102 asked, the hero spawns there and 102 is saved.
		lvl.checkPointToLoadUID = 102;
		Player.RegisterScene("lvl1", () => Level(hero, cps));
		Scenes.InGameScreensBut();
		Player.Start("lvl1");
		Player.Frames(10, dt);
		Scenes.Near(cps[1].getSpawnPos(), GameObject.FindWithTag("Player").transform.position, 0.05f);
		Assert.Equal(102, SaveManager.GetCurrentSlot().lastVisitedCheckpoint);

		// 999 is not in the level, so the reload falls back to 101.
		lvl.checkPointToLoadUID = 999;
		Application.LoadLevel("lvl1");
		Player.Frames(10, dt);
		Scenes.Near(cps[0].getSpawnPos(), GameObject.FindWithTag("Player").transform.position, 0.05f);
		Assert.Equal(101, SaveManager.GetCurrentSlot().lastVisitedCheckpoint);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void FinishingALevelSavesTheNextOnesFirstCheckpointAndGoesThroughThePaywall()
	{
		CheckPoint[] cps = new CheckPoint[2];
		GameObject hero = Hero();
		LvlToLoad lvl = Persistent();
		lvl.checkPointToLoadUID = -1;
		Player.RegisterScene("lvl1", () => Level(hero, cps));
		Player.RegisterScene("LoadScene", () => Make("loader", Vector3.zero).AddComponent<LevelLoader>());
		Player.RegisterScene("payWall", () => { });
		Scenes.InGameScreensBut();
		Player.Start("lvl1");
		Player.Frames(10, dt);
		Assert.False(SaveManager.HasCheckpoint(201));

		// The next frame is in LoadScene. After 45 more frames the loader has gone to payWall,
		// with lvl2 kept for afterwards, checkpoint 201 saved and achievement 1 recorded.
		CharacterAnimatorHolder.GlobalLoadLevel("lvl2");
		Player.Frame(dt);
		Assert.Equal("LoadScene", Application.loadedLevelName);
		Player.Frames(45, dt);
		Assert.Equal("payWall", Application.loadedLevelName);
		Assert.Equal("lvl2", lvl.levelToLoadAfterPaywall);
		Assert.True(SaveManager.HasCheckpoint(201));
		Assert.True(SaveManager.HasAchievement(1));
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void TheTimerChangeLevelAfterItsDelayAndLevelExitLoadTheirScenes()
	{
		LvlToLoad lvl = Persistent();
		CountdownTimer timer = null;
		Player.RegisterScene("lvl1", () =>
		{
			timer = Make("timer", Vector3.zero).AddComponent<CountdownTimer>();
			timer.lvlToChange = "lvl2";
			// Two seconds, which is 60 frames: still lvl1 after 30 frames and in lvl2 by frame 62.
			timer.levelTime = 2;
		});
		Player.RegisterScene("lvl2", () =>
		{
			Scenes.Walker(Vector3.zero);
			Make("gameManager", Vector3.zero);
			// The trigger sits on the walker's spawn point and waits one second. lvl2 is still
			// loaded 15 frames in.
			ChangeLevel change = Trigger<ChangeLevel>(Vector3.zero);
			change.newLevel = "lvl3";
			change.delay = 1f;
		});
		Player.RegisterScene("lvl3", () =>
		{
			Scenes.Walker(Vector3.zero);
			LevelExit exit = Trigger<LevelExit>(Vector3.zero);
			exit.loadScene = "LoadScene";
			exit.newLevelName = "lvl1";
		});
		Player.RegisterScene("LoadScene", () => { });
		Player.Start("lvl1");
		Player.Frames(30, dt);
		Assert.Equal("lvl1", Application.loadedLevelName);
		Assert.False(timer.timeout);
		Player.Frames(32, dt);
		Assert.Equal("lvl2", Application.loadedLevelName);

		Player.Frames(15, dt);
		Assert.Equal("lvl2", Application.loadedLevelName);
		// Within 20 more frames the flow has passed through lvl3, whose LevelExit sends it to
		// LoadScene with lvl1 queued and the checkpoint reset to -1.
		Player.Frames(20, dt);
		Assert.NotNull(GameObject.Find("gameManager"));
		Assert.Equal("LoadScene", Application.loadedLevelName);
		Assert.Equal("lvl1", lvl.levelToLoad);
		Assert.Equal(-1, lvl.checkPointToLoadUID);
		Assert.Empty(Player.errors);
	}

	/// <summary>
	/// The default screen is set to TIMELINE before the menu that shows it is built.
	/// </summary>
	static Camera Timeline()
	{
		MenuCameraGUI.defaultScreen = MenuCameraGUI.MenuScreen.TIMELINE;
		return Scenes.Menu(MenuCameraGUI.MenuScreen.TIMELINE);
	}

	/// <summary>
	/// Builds a timeline balloon under the parent at the given x: a pointer two units below, a
	/// thumbnail sprite in a circle, and a child sphere on the menu GUI layer as the touch
	/// collider. The audio array has one empty slot.
	/// </summary>
	static CheckpointItemGUI Item(GameObject parent, int uid, float x)
	{
		GameObject go = Scenes.Child(parent, "item" + uid, new Vector3(x, 0f, 0f));
		CheckpointItemGUI item = go.AddComponent<CheckpointItemGUI>();
		item.UID = uid;
		item.pointer = Scenes.Child(go, "pointer", new Vector3(0f, -2f, 0f)).transform;
		item.thumbnailCircle = Scenes.Child(go, "circle", Vector3.zero).transform;
		item.thumbnail = Scenes.Child(item.thumbnailCircle.gameObject, "thumb", Vector3.zero).AddComponent<tk2dSprite>();
		GameObject touch = Scenes.Child(go, "touch", Vector3.zero);
		touch.layer = MenuCameraGUI.MENUGUI_LAYER;
		item._collider = touch.AddComponent<SphereCollider>();
		item.bubbleMoveAudioClip = new AudioClip[1];
		return item;
	}

	[Fact]
	public void TappingASavedCheckpointOnTheTimelineLoadsItsLevelThere()
	{
		// Checkpoint 102 is saved before the menu opens, so its balloon counts as saved.
		SaveManager.AddCheckpoint(102);
		LvlToLoad lvl = Persistent();
		Camera camera = null;
		CheckpointItemGUI item = null;
		Player.RegisterScene("menuScene", () => { camera = Timeline(); item = Item(Make("timeline", Vector3.zero), 102, 0f); });
		Player.RegisterScene("LoadScene", () => { });
		Player.Start("menuScene");
		Player.Frames(60, dt);
		// A tap on the balloon's collider, after 60 frames of start-up, leads to LoadScene with
		// lvl1 and checkpoint 102 queued.
		Scenes.Tap(camera, item._collider.transform.position, dt);
		Player.Frames(45, dt);
		Assert.Equal("LoadScene", Application.loadedLevelName);
		Assert.Equal("lvl1", lvl.levelToLoad);
		Assert.Equal(102, lvl.checkPointToLoadUID);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void UnsavedOrDraggedBalloonsDoNothingAndAPaywallBalloonGoesToThePaywall()
	{
		SaveManager.AddCheckpoint(102);
		LvlToLoad lvl = Persistent();
		Camera camera = null;
		CheckpointItemGUI saved = null, unsaved = null;
		Player.RegisterScene("menuScene", () =>
		{
			camera = Timeline();
			GameObject line = Make("line", Vector3.zero);
			saved = Item(line, 102, 0f);
			saved.loadPayWall = true;
			unsaved = Item(line, 201, 4f);
		});
		Player.RegisterScene("LoadScene", () => { });
		Player.Start("menuScene");
		Player.Frames(60, dt);
		// Tapping the unsaved 201 does nothing. So does pressing the saved balloon and moving 30
		// pixels before release; the menu stays loaded.
		Scenes.Tap(camera, unsaved._collider.transform.position, dt);
		Input.mousePosition = camera.WorldToScreenPoint(saved._collider.transform.position);
		Input.SetMouseButton(0, true);
		Player.Frame(dt);
		Input.mousePosition += new Vector3(30f, 0f, 0f);
		Player.Frame(dt);
		Input.SetMouseButton(0, false);
		Player.Frames(45, dt);
		Assert.Equal("menuScene", Application.loadedLevelName);

		// A plain tap on the saved balloon, which is marked for the paywall, queues payWall
		// instead of its level.
		Scenes.Tap(camera, saved._collider.transform.position, dt);
		Player.Frames(45, dt);
		Assert.Equal("LoadScene", Application.loadedLevelName);
		Assert.Equal("payWall", lvl.levelToLoad);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void AWorldButtonScrollsTheTimelineToItsWorldsFirstCheckpoint()
	{
		Camera camera = null;
		ScrollContentGUI scroller = null;
		WorldButtonGUI world = null;
		Player.RegisterScene("menuScene", () =>
		{
			camera = Timeline();
			Scenes.Fingers();
			scroller = Make("scroller", Vector3.zero).AddComponent<ScrollContentGUI>();
			scroller.foreground = Scenes.Child(scroller.gameObject, "foreground", Vector3.zero);
			scroller.foregroundScrollingSpeed = -10f;
			// Items 101, 201 and 301 land at x 0, 5 and 10. Integer division gives 201 / 100 - 1 =
			// 1, so 201 sits at 5.
			foreach (int uid in new[] { 101, 201, 301 }) Item(scroller.foreground, uid, (uid / 100 - 1) * 5f);
			world = Scenes.Button<WorldButtonGUI>(null, new Vector3(0f, 3f, 0f));
			world.CullingScreen = MenuCameraGUI.MenuScreen.TIMELINE;
			world.scroller = scroller;
			// World index 1 is the second of the three. After the tap the scroll position is 0.5
			// and item 201 has come to x = 0.
			world.worldIndex = 1;
		});
		Player.Start("menuScene");
		Player.Frames(10, dt);
		Scenes.Tap(camera, world.transform.position, dt);
		Player.Frames(60, dt);
		Assert.Equal(0.5f, scroller.GetScrollingPosition(), 2);
		Assert.Equal(0f, GameObject.Find("item201").transform.position.x, 1);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void LevelButtonsLoadACheckpointsLevelOrASceneThroughTheLoader()
	{
		LvlToLoad lvl = Persistent();
		Player.RegisterScene("lvl3", () =>
		{
			Scenes.Cameras();
			foreach (int uid in new[] { 999, 202 })
				Scenes.HudButton<ButtonLoadCheckpoint>(new Vector3(uid == 999 ? -3f : 3f, 0f, 0f)).checkpointUID = uid;
		});
		Player.RegisterScene("lvl2", () =>
		{
			Scenes.Cameras();
			ButtonLoadLvl button = Scenes.HudButton<ButtonLoadLvl>(Vector3.zero);
			button.loadScene = "LoadScene";
			button.sceneToLoad = "lvl1";
		});
		Player.RegisterScene("LoadScene", () => { });
		Player.RegisterScene("lvl1", () => { });
		Player.Start("lvl3");
		Camera hud = CameraManager.GetCamera(CameraManager.CameraType.hud);
		// Tapping 999 leaves lvl3 loaded. Tapping 202 loads lvl2 and keeps 202 as the checkpoint
		// to load.
		Scenes.Tap(hud, new Vector3(-3f, 0f, 0f), dt);
		Player.Frames(60, dt);
		Assert.Equal("lvl3", Application.loadedLevelName);
		Scenes.Tap(hud, new Vector3(3f, 0f, 0f), dt);
		Player.Frames(60, dt);
		Assert.Equal("lvl2", Application.loadedLevelName);
		Assert.Equal(202, lvl.checkPointToLoadUID);

		// The level button goes through LoadScene with lvl1 queued.
		Scenes.Tap(hud, Vector3.zero, dt);
		Player.Frames(60, dt);
		Assert.Equal("LoadScene", Application.loadedLevelName);
		Assert.Equal("lvl1", lvl.levelToLoad);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void TheLoaderReportsProgressToItsIndicatorsThenLoadsTheLevel()
	{
		// The level to load is queued before LoadScene starts.
		Persistent().levelToLoad = "lvl1";
		LevelLoader loader = null;
		IndicatorSize size = null;
		Player.RegisterScene("LoadScene", () =>
		{
			loader = Make("loader", Vector3.zero).AddComponent<LevelLoader>();
			size = Make("size", Vector3.zero).AddComponent<IndicatorSize>();
			size.objectWithTarget = loader.gameObject;
			IndicatorRing ring = Make("ring", Vector3.zero).AddComponent<IndicatorRing>();
			ring.objectWithTarget = loader.gameObject;
			ring.line1 = ring.gameObject.AddComponent<LineRenderer>();
		});
		Player.RegisterScene("lvl1", () => { });
		Player.Start("LoadScene");
		System.Collections.Generic.List<Vector2> seen = new System.Collections.Generic.List<Vector2>();
		// Pairs each progress report with the size indicator's x scale at that moment.
		loader.onValueChanged += v => seen.Add(new Vector2(v, size.transform.localScale.x));
		Player.Frames(35, dt);
		Assert.Equal("LoadScene", Application.loadedLevelName);
		Player.Frames(5, dt);
		Assert.Equal("lvl1", Application.loadedLevelName);
		// Exactly three reports: 0, then 0.45 with scale 0.5, then 0.9 with scale 1. In these
		// samples the scale is progress divided by 0.9. lvl1 loads between frames 35 and 40.
		Assert.Equal(new[] { Vector2.zero, new Vector2(0.45f, 0.5f), new Vector2(0.9f, 1f) }, seen);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void AnAdditiveLoadPausesTheGameUntilStartLevelAndChunksLoadAroundTheHero()
	{
		AsyncLevelLoader loader = null;
		Player.RegisterScene("lvl1", () =>
		{
			loader = Make("loader", Vector3.zero).AddComponent<AsyncLevelLoader>();
			// The walker starts at x = 10, away from the chunk at the origin, so no chunk content
			// loads at first.
			Scenes.Walker(new Vector3(10f, 0f, 0f));
			Make("chunk", Vector3.zero).AddComponent<LevelChunk>().sceneName = "chunk1";
		});
		Player.RegisterScene("lvl2", () => Make("lvl2 root", Vector3.zero));
		Player.RegisterScene("chunk1", () => Make("chunk content", Vector3.zero).AddComponent<LevelChunkPrefab>());
		Player.Start("lvl1");
		Player.Frames(5, dt);
		Assert.Empty(Object.FindObjectsOfType(typeof(LevelChunkPrefab)));
		Transform walker = GameObject.Find("walker").transform;
		// Done twice: with the walker at the chunk, one chunk prefab loads within 5 frames; moving
		// it away unloads it within 2.
		for (int i = 0; i < 2; i++)
		{
			walker.position = Vector3.zero;
			Player.Frames(5, dt);
			Assert.Single(Object.FindObjectsOfType(typeof(LevelChunkPrefab)));
			walker.position = new Vector3(10f, 0f, 0f);
			Player.Frames(2, dt);
			Assert.Empty(Object.FindObjectsOfType(typeof(LevelChunkPrefab)));
		}

		// A null name leaves the state at NOT_SELECTED.
		loader.StartLoad(null);
		Assert.Equal(AsyncLevelLoader.LoadingState.NOT_SELECTED, loader.state);
		// lvl2 loads additively: its root appears and lvl1's walker remains. Time stays frozen at
		// 0 until StartLevel sets it back to 1.
		loader.StartLoad("lvl2");
		Player.Frames(5, dt);
		Assert.Equal(AsyncLevelLoader.LoadingState.LOADED, loader.state);
		Assert.NotNull(GameObject.Find("lvl2 root"));
		Assert.NotNull(GameObject.Find("walker"));
		Assert.Equal(0f, Time.timeScale);
		loader.StartLevel();
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(Player.errors);
	}
}
