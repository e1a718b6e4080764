/*
 * Drives the title menu and the in-game menu through registered scenes and simulated frames, taps,
 * key presses, clicks and drags. It then checks MenuCameraGUI's current screen, popups, time
 * scale, saved settings, and side effects such as opened URLs, played movies and analytics events.
 * Scenes are built in lambdas passed to Player.RegisterScene and run by Player.Start or
 * Application.LoadLevel, so the objects they make are captured into locals for the asserts.
 * MenuScene, Level, Comics and MenuOn build the shared setups. Most screen changes get 40 frames
 * before the next check, and each test ends by requiring that Player logged no errors.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.Cloud.Analytics;
using UnityEngine;
using Xunit;
using Screen = MenuCameraGUI.MenuScreen;

// Menus and settings.
public class MenuTests : GameTest
{
	/// <summary>
	/// One simulated frame. 40 frames are about 1.33 s, which the tests allow for each screen
	/// transition.
	/// </summary>
	const float dt = 1f / 30f;

	// The menu camera tagged HudCamera, which CameraManager's HUD lookups find.
	static void MenuScene(params Screen[] screens)
	{
		Camera camera = Scenes.Menu(screens);
		camera.tag = "HudCamera";
		// The far plane at 20 reaches the buttons at z 0 from a camera that, going by the SETTINGS
		// assert, sits at z -10.
		camera.farClipPlane = 20f;
		Scenes.Fingers();
	}

	/// <summary>
	/// Taps go through whatever the menu camera is at that moment, so a tap made after a transition
	/// uses the moved camera.
	/// </summary>
	static void Tap(Vector3 world) { Scenes.Tap(MenuCameraGUI.GetCamera(), world, dt); }

	[Fact]
	public void TappingAScreenButtonShowsItsScreenAndBackReturns()
	{
		ChangeScreenButtonGUI settings = null, back = null;
		Player.RegisterScene("menuScene", () =>
		{
			MenuScene(Screen.START, Screen.SETTINGS);
			settings = Scenes.Button<ChangeScreenButtonGUI>(null, Vector3.zero);
			settings.CullingScreen = Screen.START;
			settings.menuScreen = Screen.SETTINGS;
			// The back button sits at x 50, the x the camera is asserted to reach on SETTINGS, so
			// it is tapped through the moved camera.
			back = Scenes.Button<ChangeScreenButtonGUI>(null, new Vector3(50f, 0f, 0f));
			back.CullingScreen = Screen.SETTINGS;
			// The back button has no menuScreen of its own. With behaveAsHistory it goes to the
			// previous screen, which the test expects to be START.
			back.behaveAsHistory = true;
			// The fade is present so that the final check, that no BlackScreen object is left,
			// covers it.
			Make("fade", Vector3.zero).AddComponent<MenuFadeIn>();
		});
		Player.Start("menuScene");
		List<Screen> shown = new List<Screen>();
		// The handler is attached after Start, yet START is the first entry expected. This means
		// the first screen's transition is raised during the following frames.
		MenuCameraGUI.OnMenuTransitionChangedHandler += s => shown.Add(s);
		Player.Frames(20, dt);
		Assert.Equal(Screen.START, MenuCameraGUI.currentScreen);

		Tap(settings.transform.position);
		Player.Frames(40, dt);
		Assert.Equal(Screen.SETTINGS, MenuCameraGUI.currentScreen);
		Assert.Equal(new Vector3(50f, 0f, -10f), MenuCameraGUI.GetCamera().transform.position);

		Tap(back.transform.position);
		Player.Frames(40, dt);
		Assert.Equal(Screen.START, MenuCameraGUI.currentScreen);
		// One entry per transition: the opening START, the tap to SETTINGS, and the history step
		// back.
		Assert.Equal(new[] { Screen.START, Screen.SETTINGS, Screen.START }, shown);
		Assert.Null(GameObject.Find("BlackScreen"));
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void BackIsRefusedMidTransitionEscOnStartAsksToQuitAndPayWallShowsItsScreen()
	{
		Player.RegisterScene("menuScene", () =>
		{
			MenuScene(Screen.START, Screen.SETTINGS, Screen.INFO);
			Make("nav", Vector3.zero).AddComponent<MenuNavigation>().CullingScreen = Screen.START;
		});
		Player.RegisterScene("payWall", () => MenuScene(Screen.PAYWALL));
		Scenes.Popup();
		Player.Start("menuScene");
		Scenes.Keyboard();
		Player.Frame(dt);
		// SETTINGS is allowed to finish so it becomes history. INFO then gets only one frame,
		// which leaves its transition still running when back is asked.
		MenuCameraGUI.SetScreen(Screen.SETTINGS);
		Player.Frames(40, dt);
		MenuCameraGUI.SetScreen(Screen.INFO);
		Player.Frame(dt);
		// Back is refused while a transition runs, and the screen stays INFO after the transition
		// ends.
		Assert.False(MenuCameraGUI.NavigateBack());
		Player.Frames(40, dt);
		Assert.Equal(Screen.INFO, MenuCameraGUI.currentScreen);
		// Two accepted backs walk the history INFO → SETTINGS → START, with each step allowed to
		// finish.
		for (int i = 0; i < 2; i++)
		{
			Assert.True(MenuCameraGUI.NavigateBack());
			Player.Frames(40, dt);
		}
		Assert.Equal(Screen.START, MenuCameraGUI.currentScreen);

		// Escape on the first screen raises the exit popup instead of navigating. Confirming it
		// requests quit and leaves the screen unchanged.
		Scenes.Press(KeyCode.Escape);
		Assert.Equal(GlobalMessages.EXIT, Scenes.PopupText());
		Scenes.PressButton("Confirm");
		Assert.True(Application.quitRequested);
		Assert.Equal(Screen.START, MenuCameraGUI.currentScreen);

		// The payWall scene shows only PAYWALL, and two frames are enough for it to become
		// current.
		Application.LoadLevel("payWall");
		Player.Frames(2, dt);
		Assert.Equal(Screen.PAYWALL, MenuCameraGUI.currentScreen);
		Assert.Empty(Player.errors);
	}

	// A level whose in-game menu (made as CheckPointManager.Awake makes it) holds an exit and a close button.
	static void Level()
	{
		// The exit button is placed 3 below the menu's origin and the close button 3 above, so
		// each can be tapped separately.
		GameObject menu = Player.Prefab("ScreenInGameMenu");
		Scenes.Button<InGameMenuButtonGUI>(menu, new Vector3(0f, -3f, 0f)).CullingScreen = Screen.INGAME_MENU;
		Scenes.Button<InGameMenuPauseButtonGUI>(menu, new Vector3(0f, 3f, 0f)).CullingScreen = Screen.INGAME_MENU;
		Scenes.InGameScreensBut(menu);
		Scenes.Popup();
		Player.RegisterScene("lvl1", () =>
		{
			Scenes.Cameras();
			Make("LevelMenu", Vector3.zero).AddComponent<LevelMenu>();
			Scenes.Fingers();
		});
		// This empty scene is the target the exit button loads.
		Player.RegisterScene("menuScene", () => { });
		Player.Start("lvl1");
		// Initialised after the level has started, with the menu prefab already registered.
		InGameMenuGUI.Init();
		Scenes.Keyboard();
		Player.Frame(dt);
	}

	[Fact]
	public void EscPausesTheLevelAndExitConfirmedLoadsTheMenu()
	{
		Level();
		Scenes.Press(KeyCode.Escape);
		Assert.True(InGameMenuGUI.visible);
		// Pausing sets the time scale to 0 and turns off the main camera while the menu screen is
		// shown.
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(Screen.INGAME_MENU, MenuCameraGUI.currentScreen);
		Assert.False(CameraManager.GetCamera(CameraManager.CameraType.main).enabled);

		InGameMenuButtonGUI exit = (InGameMenuButtonGUI)Object.FindObjectOfType(typeof(InGameMenuButtonGUI));
		Tap(exit.transform.position);
		Assert.Equal(GlobalMessages.EXIT_TO_MAIN_MENU, Scenes.PopupText());
		Scenes.PressButton("Confirm");
		Player.Frames(40, dt);
		Assert.Equal("menuScene", Application.loadedLevelName);
		// Leaving a level through the menu makes TIMELINE the screen the title menu opens on, and
		// restores the time scale to 1.
		Assert.Equal(Screen.TIMELINE, MenuCameraGUI.defaultScreen);
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void DebugMenuOpensWithAClickAndItsButtonUnlocksEveryCheckpoint()
	{
		// Set before Level() builds and starts the scene.
		StartMenu.ShowDebugMenu = true;
		Level();
		InGameMenuGUI.ShowInGameMenu(false);
		Player.Frame(dt);
		LevelMenu menu = (LevelMenu)Object.FindObjectOfType(typeof(LevelMenu));
		// A click 40 pixels in from the top-right corner opens the debug settings.
		Scenes.Click(UnityEngine.Screen.width - 40f, UnityEngine.Screen.height - 40f);
		Assert.True(menu.showSettings);
		Scenes.Click(640f, 96f + 230.4f + 86.4f + 14f); // "Unlock all checkpoints": under four buttons and two rows
		// The current save slot must list every checkpoint UID from the game data, in the same
		// order.
		Assert.Equal(GameData.data.checkPointManager.GetItems().Select(c => c.UID), SaveManager.GetCurrentSlot().checkpoints);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void PauseMenuIsRefusedInCinematicsAndTransitionsAndCloseRestoresTheGame()
	{
		Level();
		// With a cinematic running, the request to open the menu is ignored.
		LetterBoxController.cinematic = true;
		InGameMenuGUI.ShowInGameMenu(false);
		Assert.False(InGameMenuGUI.visible);
		LetterBoxController.cinematic = false;
		// A running HUD transition also blocks the menu. The 40 frames afterwards let that
		// transition end.
		MenuTransition.CreateTransition(MenuTransition.TransitionState.IN, CameraManager.GetCamera(CameraManager.CameraType.hud), null);
		InGameMenuGUI.ShowInGameMenu(false);
		Assert.False(InGameMenuGUI.visible);
		Player.Frames(40, dt);

		// A time scale other than 1 is set before opening, so closing must restore 0.5 rather than
		// 1.
		Time.timeScale = 0.5f;
		InGameMenuGUI.ShowInGameMenu(false);
		Player.Frame(dt);
		Tap(((InGameMenuPauseButtonGUI)Object.FindObjectOfType(typeof(InGameMenuPauseButtonGUI))).transform.position);
		Assert.False(InGameMenuGUI.visible);
		Assert.Equal(0.5f, Time.timeScale);
		Assert.True(CameraManager.GetCamera(CameraManager.CameraType.main).enabled);
		Assert.True(CameraManager.GetCamera(CameraManager.CameraType.hud).enabled);

		// The application losing focus opens the pause menu by itself.
		Player.Broadcast("OnApplicationPause", true);
		Assert.True(InGameMenuGUI.visible);
		Assert.Empty(Player.errors);
	}

	// The menu with a comics gallery (COMICS) and its viewer (COMICS_VIEWER); owned bones as given.
	static ComicsControlGUI Comics(int bones, out ComicsViewerGUI viewer)
	{
		ComicsControlGUI gallery = null;
		ComicsViewerGUI shown = null;
		// The gallery instantiates one item per comic from this prefab. Putting it on the menu GUI
		// layer with a collider lets taps reach it.
		GameObject item = Player.Prefab("ComicsItem");
		item.layer = MenuCameraGUI.MENUGUI_LAYER;
		ComicsItemGUI comics = item.AddComponent<ComicsItemGUI>();
		comics._collider = item.AddComponent<BoxCollider>();
		comics.thumbnail = Scenes.Child(item, "thumbnail", Vector3.zero).AddComponent<tk2dSprite>();
		comics.priceTag = Scenes.Child(item, "price", Vector3.zero);
		Scenes.Popup();
		Player.RegisterScene("menuScene", () =>
		{
			MenuScene(Screen.START, Screen.COMICS, Screen.COMICS_VIEWER);
			// The gallery is at x 50 and the viewer at x 100, which matches the 50-unit screen
			// spacing shown by the first test's camera assert.
			GameObject holder = Make("comics", new Vector3(50f, 0f, 0f));
			gallery = holder.AddComponent<ComicsControlGUI>();
			gallery.comicsItemPrefab = item;
			gallery.navigation = holder.AddComponent<MenuNavigation>();
			gallery.scrollContent = holder.AddComponent<ScrollContentGUI>();
			gallery.scrollContent.foreground = Scenes.Child(holder, "foreground", Vector3.zero);
			GameObject page = Make("viewer", new Vector3(100f, 0f, 0f));
			page.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Unlit"));
			shown = page.AddComponent<ComicsViewerGUI>();
			shown.CullingScreen = Screen.COMICS_VIEWER;
			shown.swipeRecognizer = page.AddComponent<SwipeGestureRecognizer>();
		});
		Player.Start("menuScene");
		// Adds that many distinct bone ids, counting up from 111. For 3 bones that is 111, 112 and
		// 113.
		for (int i = 0; i < bones; i++)
			SaveManager.AddBone(111 + i);
		Player.Frame(dt);
		// The gallery screen is entered and allowed to finish, so its items exist and can be
		// tapped.
		MenuCameraGUI.SetScreen(Screen.COMICS);
		Player.Frames(40, dt);
		viewer = shown;
		return gallery;
	}

	[Fact]
	public void AnOwnedComicsOpensInTheViewerWhoseSwipesTurnItsThreePages()
	{
		ComicsViewerGUI viewer;
		ComicsControlGUI gallery = Comics(3, out viewer);
		Tap(gallery.scrollContent.items[0].transform.position);
		Player.Frames(40, dt);
		Assert.Equal(Screen.COMICS_VIEWER, MenuCameraGUI.currentScreen);
		// The first comic is owned, so tapping it sets the static texture path and loads a texture
		// onto the viewer's material.
		Assert.Equal("Comics/Comics1", ComicsViewerGUI.comicsTexture);
		Assert.NotNull(viewer.GetComponent<MeshRenderer>().material.mainTexture);

		// From page 0, the first two right swipes reach 1 and 2. The third leaves the index at 2,
		// the last of three pages.
		for (int i = 0; i < 3; i++)
			Scenes.Swipe(new Vector3(200f, 0f, 0f));
		Assert.Equal(2, viewer.index);
		Scenes.Swipe(new Vector3(-200f, 0f, 0f));
		Assert.Equal(1, viewer.index);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void AComicsDearerThanTheOwnedBonesIsLocked()
	{
		ComicsViewerGUI viewer;
		ComicsControlGUI gallery = Comics(3, out viewer);
		ComicsItemGUI locked = (ComicsItemGUI)gallery.scrollContent.items[1];
		// Item 1 costs 4, more than the 3 bones owned, so tapping it only shows the locked popup
		// and sets no texture.
		Assert.Equal(4, locked.price);
		Tap(locked.transform.position);
		Player.Frames(40, dt);
		Assert.Equal(GlobalMessages.ITEM_LOCKED, Scenes.PopupText());
		Assert.Null(ComicsViewerGUI.comicsTexture);
		// The keyboard and one frame are set up before Confirm is pressed, and confirming closes
		// the popup without leaving COMICS.
		Scenes.Keyboard();
		Player.Frame(dt);
		Scenes.PressButton("Confirm");
		Assert.False(MenuCameraGUI.popupIsVisible);
		Assert.Equal(Screen.COMICS, MenuCameraGUI.currentScreen);
		Assert.Empty(Player.errors);
	}

	static void MenuOn(Screen screen, System.Action build)
	{
		// Set before Start so the menu opens directly on that screen. One frame lets it settle.
		MenuCameraGUI.defaultScreen = screen;
		Player.RegisterScene("menuScene", () => { MenuScene(screen); build(); });
		Player.Start("menuScene");
		Player.Frame(dt);
	}

	[Fact]
	public void SettingsButtonsCycleAntiAliasingSaveTheSchemeAndToggleMusic()
	{
		AAAButtonGUI aa = null;
		ControllerInputButtonGUI keyboard = null;
		MusicButtonGUI music = null;
		MenuOn(Screen.SETTINGS, () =>
		{
			aa = Scenes.Button<AAAButtonGUI>(null, new Vector3(-3f, 0f, 0f));
			keyboard = Scenes.Button<ControllerInputButtonGUI>(null, Vector3.zero);
			keyboard.controlType = InputControl.ControlType.KEYBOARD;
			music = Scenes.Button<MusicButtonGUI>(null, new Vector3(3f, 0f, 0f));
			foreach (FunctionButtonGUI b in new FunctionButtonGUI[] { aa, keyboard, music })
				b.CullingScreen = Screen.SETTINGS;
			Make("KeyboardInput", Vector3.zero).AddComponent<KeyboardInput>();
		});
		int changed = 0;
		SaveManager.onMasterMusicVolumeChanged += () => changed++;
		// Each tap moves anti-aliasing one step, 2 → 4 → 0, and the cycle wraps to 0 after 4.
		foreach (int expected in new[] { 2, 4, 0 })
		{
			Tap(aa.transform.position);
			Assert.Equal(expected, QualitySettings.antiAliasing);
		}
		Tap(keyboard.transform.position);
		Tap(music.transform.position);
		Assert.Equal(InputControl.ControlType.KEYBOARD, InputControl.getActiveControlType());
		// One music tap raises the volume event once and, as the later check shows, leaves the
		// saved music volume at 0.
		Assert.Equal(1, changed);
		// The values are read after SaveManager.Reset, so the asserts show that the controller
		// scheme and music volume survive it.
		SaveManager.Reset();
		Assert.Equal("KEYBOARD", SaveManager.GetSettings().controller);
		Assert.Equal(0f, SaveManager.GetSettings().musicVolume);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void VolumeSliderDragSetsTheVolumeAndTellsTheListeners()
	{
		TouchSlider slider = null;
		MenuOn(Screen.SETTINGS, () =>
		{
			GameObject go = Make("slider", Vector3.zero);
			go.layer = MenuCameraGUI.MENUGUI_LAYER;
			go.AddComponent<BoxCollider>().size = new Vector3(1f, 4f, 1f);
			slider = go.AddComponent<TouchSlider>();
			slider.slideRectangle = new Rect(0f, 0f, 0f, 4f);
			slider.thumb = Scenes.Child(go, "thumb", Vector3.zero).transform;
			slider.useHudCamera = slider.useNonScaleDeltaTime = true;
			VolumeSlider volume = go.AddComponent<VolumeSlider>();
			volume.touchSlider = slider;
			volume.volumeType = VolumeType.SOUND;
		});
		// The thumb starts halfway up the 4-unit slide rectangle.
		Assert.Equal(new Vector3(0f, 2f, 0f), slider.thumb.localPosition);
		int changed = 0;
		SaveManager.onMasterSoundVolumeChanged += () => changed++;
		Camera camera = MenuCameraGUI.GetCamera();
		Input.mousePosition = camera.WorldToScreenPoint(Vector3.zero);
		Input.SetMouseButton(0, true);
		Player.Frame(dt);
		// The mouse is pressed at the origin and dragged 1 unit down, a quarter of the rectangle's
		// 4-unit height. After release the sound volume reads 0.25.
		Input.mousePosition = camera.WorldToScreenPoint(new Vector3(0f, -1f, 0f));
		Player.Frames(3, dt);
		Input.SetMouseButton(0, false);
		Player.Frame(dt);
		Assert.Equal(0.25f, SaveManager.GetSettings().soundVolume, 3);
		Assert.True(changed > 0);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void LinkButtonsOpenTheirPagesCallThePlugInPlayTheVideoAndRecordTheActions()
	{
		FunctionButtonGUI[] buttons = null;
		// Console output is redirected so that log lines written with logToConsole on can be
		// searched. The finally block restores it even if a tap throws.
		TextWriter console = System.Console.Out;
		StringWriter log = new StringWriter();
		System.Console.SetOut(log);
		Debug.logToConsole = true;
		try
		{
			MenuOn(Screen.SOCIAL, () =>
			{
				buttons = new FunctionButtonGUI[] { Scenes.Button<FacebookButtonGUI>(null, Vector3.zero), Scenes.Button<TwitterButtonGUI>(null, Vector3.zero),
					Scenes.Button<URLButtonGUI>(null, Vector3.zero), Scenes.Button<MoreGamesButtonGUI>(null, Vector3.zero),
					Scenes.Button<DownloadSequelButtonGUI>(null, Vector3.zero), Scenes.Button<EmailButtonGUI>(null, Vector3.zero),
					Scenes.Button<VideoButtonGUI>(null, Vector3.zero) };
				for (int i = 0; i < buttons.Length; i++)
				{
					// The buttons are spaced 1.5 apart from x -4.5 to 4.5, so each tap hits only
					// its own button.
					buttons[i].transform.position = new Vector3(1.5f * i - 4.5f, 0f, 0f);
					buttons[i].CullingScreen = Screen.SOCIAL;
				}
				((URLButtonGUI)buttons[2]).url = "http://example.org/page";
				((VideoButtonGUI)buttons[6]).movieFileName = "intro.mp4";
				Make("review", Vector3.zero).AddComponent<AskForReview>();
			});
			foreach (FunctionButtonGUI button in buttons)
				Tap(button.transform.position);
		}
		finally { System.Console.SetOut(console); }

		// Only four of the seven taps open a page. The email and video buttons are checked instead
		// through the log and the played-movie list.
		Assert.Equal(new[] { GlobalMessages.FB_URL, GlobalMessages.TW_URL, "http://example.org/page",
			"https://play.google.com/store/apps/details?id=com.brarelia.mimpi2" }, Application.openedURLs);
		Assert.Equal(new[] { "intro.mp4" }, Handheld.playedMovies);
		// Six Action events are recorded, none of them for the download-sequel button.
		Assert.Equal(new[] { "click facebook", "click twitter", "click url", "click more games", "click email friend", "click video" },
			UnityAnalytics.events.Where(e => e.Key == "Action").Select(e => e.Value["Type"]));
		Assert.Contains("EtceteraAndroid.showEmailComposer", log.ToString());
		Assert.Contains("EtceteraAndroid.askForReview " + GlobalMessages.ASK_REVIEW_TITLE, log.ToString());
		Assert.Empty(Player.errors);
	}
}
