/*
 * Tests hints and tutorials with 1/30 s frames. A hint zone lights the HUD bulb and gives its
 * hints to HintController, and tapping the bulb opens the HINTS menu screen. Hint items are bought
 * with saved bulbs, and a shortage leads to the bulb store or to the mini-game. Other tests cover
 * the sleeping hint creature, the hint carousel and tutorial prompts. Level and TutorialLevel
 * register and start "lvl1" and keep the pieces the tests inspect in instance fields. For hints,
 * the hero's position is set through the static CheckPointManager.MimpiPosition, and no hero
 * object is built.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Screen = MenuCameraGUI.MenuScreen;

// Hints.
public class HintTests : GameTest
{
	/// <summary>
	/// One frame step. For example, 120 frames are 4 s and 40 frames are about 1.33 s.
	/// </summary>
	const float dt = 1f / 30f;
	/// <summary>
	/// A point far outside the hint zone, which spans -2 to 2 on each axis around the origin.
	/// </summary>
	static readonly Vector3 away = new Vector3(0f, 50f, 0f);

	/// <summary>
	/// Set by the scene callback in Level, and read by the tests once the level has started.
	/// </summary>
	HintController controller;
	HintTrigger zone;

	// A level with a hint zone (UID 131, hints priced 1 and 2) at the origin and the HUD's bulb and bone buttons; the
	// in-game menu made as CheckPointManager.Awake makes it. The hero starts away from the zone.
	void Level(params GameObject[] screens)
	{
		Scenes.InGameScreensBut(screens);
		Scenes.Popup();
		Player.RegisterScene("lvl1", () =>
		{
			Scenes.TouchLevel();
			GameObject area = Make("HintZone", Vector3.zero);
			area.AddComponent<BoxCollider>().size = new Vector3(4f, 4f, 4f);
			zone = area.AddComponent<HintTrigger>();
			zone.UID = 131;
			zone.hints = new[] { new HintDef { price = 1 }, new HintDef { price = 2 } };
			GameObject hud = Make("HUD", Vector3.zero);
			hud.AddComponent<Animation>();
			controller = hud.AddComponent<HintController>();
			controller.lightBulb = Make("bulb", Vector3.zero);
			controller.bulbButton = Scenes.HudButton<TouchButton>(new Vector3(6f, 3f, 0f));
			controller.boneButton = Scenes.HudButton<TouchButton>(new Vector3(-6f, 3f, 0f));
		});
		// The position is set before the start, so the hero first counts as outside the zone.
		CheckPointManager.MimpiPosition = away;
		Player.Start("lvl1");
		InGameMenuGUI.Init();
		Player.Frame(dt);
	}

	/// <summary>
	/// The button is tapped through the HUD camera at the button's world position.
	/// </summary>
	static void TapHud(TouchButton button)
	{
		Scenes.Tap(CameraManager.GetCamera(CameraManager.CameraType.hud), button.transform.position, dt);
	}

	[Fact]
	public void HeroInAHintZoneLightsTheBulbWhoseTapOpensTheHints()
	{
		Level();
		Assert.False(controller.lightBulb.activeSelf);
		CheckPointManager.MimpiPosition = Vector3.zero;
		// Two frames after the position moves into the zone, the bulb is lit and the static hints
		// are the zone's own array.
		Player.Frames(2, dt);
		Assert.True(controller.lightBulb.activeSelf);
		Assert.Same(zone.hints, HintController.hints);

		TapHud(controller.bulbButton);
		Assert.True(InGameMenuGUI.visible);
		Assert.Equal(Screen.HINTS, MenuCameraGUI.currentScreen);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void WithoutHintsTheBulbIsDarkAndItsTapDoesNothingWhileTheBoneOpensTheComics()
	{
		Level();
		CheckPointManager.MimpiPosition = Vector3.zero;
		Player.Frames(2, dt);
		// Leaving the zone turns the bulb off and clears the static hints to null, so a later bulb
		// tap opens nothing.
		CheckPointManager.MimpiPosition = away;
		Player.Frames(2, dt);
		Assert.False(controller.lightBulb.activeSelf);
		Assert.Null(HintController.hints);

		TapHud(controller.bulbButton);
		Assert.False(InGameMenuGUI.visible);
		TapHud(controller.boneButton);
		Assert.Equal(Screen.COMICS, MenuCameraGUI.currentScreen);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void TappingTheSleepingHintCreatureWakesItAndShowsItsBubbleForFourSeconds()
	{
		HintakControl creature = null;
		Player.Build(() =>
		{
			Scenes.TouchLevel();
			// The default box collider gives the tap at the origin, made through the main camera,
			// something to hit.
			GameObject go = Make("Hintak", Vector3.zero);
			go.AddComponent<BoxCollider>();
			creature = go.AddComponent<HintakControl>();
			creature.eyeOpen = Make("open", Vector3.zero);
			creature.eyeClosed = Make("closed", Vector3.zero);
			creature.anim = Scenes.Clips(go, "sleep", "hint");
			creature.sleepClip = "sleep";
			creature.hintClip = "hint";
			creature.sleepParticles = go.AddComponent<ParticleSystem>();
			creature.faze = HintakControl.Faze.sleeping;
			EffectShowHint show = go.AddComponent<EffectShowHint>();
			show.bubble = Player.Prefab("bubble");
			show.images = new List<GameObject> { Player.Prefab("image") };
			creature.effect = new EffectBase[] { show };
		});
		Player.Frame(dt);
		Assert.True(creature.eyeClosed.activeSelf);
		Assert.True(creature.anim["sleep"].enabled);

		// The tap wakes the creature: its phase becomes ready, the eyes swap, the "hint" clip
		// plays and the effect instantiates the bubble and image prefabs.
		Scenes.Tap(Camera.main, Vector3.zero, dt);
		Assert.Equal(HintakControl.Faze.ready, creature.faze);
		Assert.True(creature.eyeOpen.activeSelf);
		Assert.False(creature.eyeClosed.activeSelf);
		Assert.True(creature.anim["hint"].enabled);
		Assert.NotNull(GameObject.Find("bubble(Clone)"));
		Assert.NotNull(GameObject.Find("image(Clone)"));
		// At 110 frames (about 3.67 s) the bubble is still shown. By 120 frames (4 s) the bubble
		// and the image are both gone.
		Player.Frames(110, dt);
		Assert.NotNull(GameObject.Find("bubble(Clone)"));
		Player.Frames(10, dt);
		Assert.Null(GameObject.Find("bubble(Clone)"));
		Assert.Null(GameObject.Find("image(Clone)"));
		Assert.Empty(Player.errors);
	}

	static GameObject HintsScreen()
	{
		GameObject screen = Player.Prefab("ScreenHints");
		// The target child registers this prefab as the HINTS screen. The hint item prefab is put
		// on the menu GUI layer so menu-camera taps can reach it.
		Scenes.Child(screen, "target", new Vector3(0f, 0f, -3f)).AddComponent<MenuCameraTargetGUI>().menuScreen = Screen.HINTS;
		GameObject item = Player.Prefab("HintItem");
		item.layer = MenuCameraGUI.MENUGUI_LAYER;
		HintItemGUI hint = item.AddComponent<HintItemGUI>();
		hint._collider = item.AddComponent<BoxCollider>();
		hint.CullingScreen = Screen.HINTS;
		HintControlGUI control = screen.AddComponent<HintControlGUI>();
		control.hintItemPrefab = item;
		control.navigation = screen.AddComponent<MenuNavigation>();
		control.navigation.CullingScreen = Screen.HINTS;
		control.scrollContent = screen.AddComponent<ScrollContentGUI>();
		control.scrollContent.foreground = Scenes.Child(screen, "foreground", Vector3.zero);
		return screen;
	}

	// The hero walks into the zone, the bulb is tapped: the hint items of the HINTS screen.
	HintItemGUI[] OpenHints()
	{
		CheckPointManager.MimpiPosition = Vector3.zero;
		Player.Frames(2, dt);
		TapHud(controller.bulbButton);
		// One more frame after the tap lets the screen fill its scroll content. The items are then
		// cast to HintItemGUI.
		Player.Frame(dt);
		return System.Array.ConvertAll(HintControlGUI.Instance.scrollContent.items, i => (HintItemGUI)i);
	}

	static void Tap(TouchGUI item)
	{
		Scenes.Tap(MenuCameraGUI.GetCamera(), item.transform.position, dt);
	}

	[Fact]
	public void AHintPricedWithinTheBulbsIsBoughtAndSaved()
	{
		Level(HintsScreen());
		// Two bulbs are added under two different IDs. Buying the hint priced 1 leaves one.
		SaveManager.AddBulb(121);
		SaveManager.AddBulb(122);
		HintItemGUI[] items = OpenHints();
		Tap(items[0]);
		Assert.True(items[0].hintDef.unlocked);
		Assert.Equal(1, SaveManager.GetTotalBulbs());
		// The purchase of zone 131's hint must still be there after SaveManager.Reset.
		SaveManager.Reset();
		Assert.Equal(1, SaveManager.GetHint(131).count);
		Assert.False(MenuCameraGUI.popupIsVisible);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void OnlyTheNextHintIsOfferedAndTooFewBulbsLeadToTheStoreOrWithoutPurchasesToTheMiniGame()
	{
		Level(HintsScreen());
		Scenes.Keyboard();
		HintItemGUI[] items = OpenHints();
		// The second hint is tapped before the first has been bought, so nothing is offered and no
		// popup appears.
		Tap(items[1]);
		Assert.False(MenuCameraGUI.popupIsVisible);

		// With no bulbs, the first hint shows the not-enough-bulbs popup. Confirming it leads to
		// the bulb store after 40 frames, and no hint is saved.
		Tap(items[0]);
		Assert.Equal(GlobalMessages.NOT_ENOUGH_BULBS, Scenes.PopupText());
		Scenes.PressButton("Confirm");
		Player.Frames(40, dt);
		Assert.Equal(Screen.STORE_BULBS, MenuCameraGUI.currentScreen);
		Assert.Null(SaveManager.GetHint(131));

		MenuCameraGUI.NavigateBack();
		Player.Frames(40, dt);
		// With in-app purchases switched off, the same tap offers the mini-game instead, and
		// confirming it opens that screen with playRows at 1.
		QualitySettingsManager.supportInAppPurchases = false;
		Tap(items[0]);
		Assert.Equal(GlobalMessages.NOT_ENOUGH_BULBS_MINI_GAME, Scenes.PopupText());
		Scenes.PressButton("Confirm");
		Player.Frames(40, dt);
		Assert.Equal(Screen.MINI_GAME, MenuCameraGUI.currentScreen);
		Assert.Equal(1, TetrisManager.playRows);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void HintCarouselShowsTheBoughtHintsAndOffersTheNextOneAfterScrollsAndDrags()
	{
		HintSelector selector = null;
		Player.Build(() =>
		{
			Scenes.TouchLevel();
			GameObject go = Make("HintSelector", Vector3.zero);
			go.layer = 8;
			// The 12x4 collider on layer 8 is the area that receives the drag below.
			go.AddComponent<BoxCollider>().size = new Vector3(12f, 4f, 1f);
			selector = go.AddComponent<HintSelector>();
			selector.foreground = Scenes.Child(go, "foreground", Vector3.zero);
			selector.hintBGPrefab = Player.Prefab("locked");
			// The renderer on the locked background prefab starts disabled.
			selector.hintBGPrefab.AddComponent<MeshRenderer>().enabled = false;
		});
		Player.Frame(dt);
		// The first hint is bought and has content. The other two are locked.
		selector.hints = new[] { new HintDef { unlocked = true, hint = Player.Prefab("hint") }, new HintDef(), new HintDef() };
		Player.Frames(20, dt);
		Assert.NotNull(GameObject.Find("hint(Clone)"));
		MeshRenderer[] locked = selector.foreground.GetComponentsInChildren<MeshRenderer>();
		Assert.Equal(new[] { true, false }, System.Array.ConvertAll(locked, r => r.enabled));
		Assert.Equal(0, selector.currentIndex);
		Assert.False(selector.canBuy);

		// Moving to the second hint, which is the next one to buy, slides the foreground to about
		// x -4 and allows buying.
		selector.Next();
		Player.Frames(20, dt);
		Assert.Equal(1, selector.currentIndex);
		Assert.True(selector.canBuy);
		Assert.Equal(-4f, selector.foreground.transform.position.x, 1);

		Camera hud = CameraManager.GetCamera(CameraManager.CameraType.hud);
		// The mouse is pressed at the origin, dragged through x 0.5 to x 4 one frame at a time,
		// then released. This rightward drag brings the carousel back to index 0.
		Input.mousePosition = hud.WorldToScreenPoint(Vector3.zero);
		Input.SetMouseButton(0, true);
		Player.Frame(dt);
		foreach (float x in new[] { 0.5f, 4f })
		{
			Input.mousePosition = hud.WorldToScreenPoint(new Vector3(x, 0f, 0f));
			Player.Frame(dt);
		}
		Input.SetMouseButton(0, false);
		Player.Frames(20, dt);
		Assert.Equal(0, selector.currentIndex);
		Assert.False(selector.canBuy);
		Assert.Empty(Player.errors);
	}

	// The mini-game: a 4-wide board of Z pieces. Two upright pieces side by side fill a row.
	[Fact]
	public void WinningTheMiniGameAddsABulbPerLockedHintWithWhichTheNextHintIsBought()
	{
		GameObject game = Player.Prefab("ScreenMiniGame");
		Scenes.Child(game, "target", new Vector3(0f, 0f, -3f)).AddComponent<MenuCameraTargetGUI>().menuScreen = Screen.MINI_GAME;
		TetrisManager tetris = game.AddComponent<TetrisManager>();
		// The board is four cells wide, so two Z pieces placed side by side fill a row.
		tetris.width = 4;
		tetris.swipeRecognizer = game.AddComponent<SwipeGestureRecognizer>();
		Level(HintsScreen(), game);
		Scenes.Keyboard();
		// With no bulbs and in-app purchases off, confirming on the first hint leads to the
		// mini-game.
		QualitySettingsManager.supportInAppPurchases = false;
		HintItemGUI[] items = OpenHints();
		Tap(items[0]);
		Scenes.PressButton("Confirm");
		Player.Frames(40, dt);
		Assert.Equal(Screen.MINI_GAME, MenuCameraGUI.currentScreen);

		Player.Frame(dt);
		// In each pass the screen is tapped, then the piece is swiped to one side and swiped down.
		// One piece goes left and one goes right.
		foreach (float side in new[] { -1f, 1f })
		{
			Scenes.Tap(MenuCameraGUI.GetCamera(), Vector3.zero, dt);
			Scenes.Swipe(new Vector3(200f * side, 0f, 0f));
			Scenes.Swipe(new Vector3(0f, -200f, 0f));
		}
		// Filling the row gives two bulbs. After going back, the first hint can be bought with
		// them.
		Assert.Equal(2, SaveManager.GetTotalBulbs());
		MenuCameraGUI.NavigateBack();
		Player.Frames(40, dt);
		Tap(items[0]);
		Assert.Equal(1, SaveManager.GetHint(131).count);
		Assert.Empty(Player.errors);
	}

	TutorialTrigger tutorial;
	TutorialAnimator animator;
	GameObject hero;

	/// <summary>
	/// Each help gets 12 prompt slots indexed by TutorialStates. Only the JUMP_DPAD and TAP_DOOR
	/// slots are filled, with objects named after the help type and the state; the others stay
	/// null.
	/// </summary>
	static T Help<T>(GameObject holder) where T : HelpManager
	{
		T help = holder.AddComponent<T>();
		help.prompts = new GameObject[12];
		foreach (TutorialAnimator.TutorialStates state in new[] { TutorialAnimator.TutorialStates.JUMP_DPAD, TutorialAnimator.TutorialStates.TAP_DOOR })
			help.prompts[(int)state] = Make(typeof(T).Name + state, Vector3.zero);
		return help;
	}

	// A tutorial zone (UID 7, JUMP_DPAD, pointing at (3, 1)) at the origin, the tutorial animator with its three helps and
	// the hero away from the zone; keyboard and d-pad schemes, keyboard active.
	void TutorialLevel()
	{
		Player.RegisterScene("lvl1", () =>
		{
			Scenes.Cameras();
			GameObject zone = Make("tutorial", Vector3.zero);
			zone.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
			tutorial = zone.AddComponent<TutorialTrigger>();
			tutorial.UID = 7;
			tutorial.tutorialState = TutorialAnimator.TutorialStates.JUMP_DPAD;
			tutorial.target = Make("target", new Vector3(3f, 1f, 0f)).transform;
			GameObject holder = Make("TutorialAnimator", Vector3.zero);
			holder.AddComponent<Animation>();
			animator = holder.AddComponent<TutorialAnimator>();
			animator.cursorHelp = Help<CursorHelpManager>(holder);
			animator.keyboardHelp = Help<KeyboardHelpManager>(holder);
			animator.gamepadHelp = Help<GamepadHelpManager>(holder);
			hero = Make("Mimpi", new Vector3(10f, 0f, 0f));
			hero.AddComponent<SphereCollider>();
			hero.AddComponent<Rigidbody>().useGravity = false;
		});
		Player.Start("lvl1");
		// The d-pad input object is created after the level starts, and keyboard input is then
		// made the active scheme.
		new GameObject("DpadInput").AddComponent<DpadInput>();
		Scenes.Keyboard();
		Player.Frame(dt);
	}

	static GameObject Prompt(HelpManager help, TutorialAnimator.TutorialStates state)
	{
		return help.prompts[(int)state];
	}

	[Fact]
	public void ATutorialZoneShowsItsPromptForTheSchemeOncePerSlotAndClosesOnExit()
	{
		TutorialLevel();
		GameObject prompt = Prompt(animator.keyboardHelp, TutorialAnimator.TutorialStates.JUMP_DPAD);
		hero.transform.position = Vector3.zero;
		// Inside the zone, the keyboard help's prompt is shown at the target's position, the
		// cursor help's prompt stays hidden, and tutorial 7 is stored in the save.
		Player.Frames(3, dt);
		Assert.True(prompt.activeSelf);
		Assert.Equal(new Vector3(3f, 1f, 0f), prompt.transform.position);
		Assert.False(Prompt(animator.cursorHelp, TutorialAnimator.TutorialStates.JUMP_DPAD).activeSelf);
		Assert.True(SaveManager.HasTutorial(7));

		hero.transform.position = new Vector3(10f, 0f, 0f);
		Player.Frames(3, dt);
		Assert.False(prompt.activeSelf);

		// After reloading the level, the trigger for the already-seen tutorial is inactive.
		Application.LoadLevel("lvl1");
		Player.Frames(3, dt);
		Assert.False(tutorial.gameObject.activeSelf);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void TheTutorialPromptFollowsTheSchemeAndClosesWhenItsAnimationPlays()
	{
		TutorialLevel();
		hero.transform.position = Vector3.zero;
		// Under the d-pad scheme the keyboard prompt is hidden. Switching back to the keyboard
		// shows it within one frame.
		InputControl.SetInputController(InputControl.ControlType.DPAD);
		Player.Frames(3, dt);
		GameObject prompt = Prompt(animator.keyboardHelp, TutorialAnimator.TutorialStates.JUMP_DPAD);
		Assert.False(prompt.activeSelf);
		InputControl.SetInputController(InputControl.ControlType.KEYBOARD);
		Player.Frame(dt);
		Assert.True(prompt.activeSelf);

		// The trigger stays active until the door's "open" clip plays. Two frames after the clip
		// starts, both the trigger and its prompt are closed.
		TutorialTriggerAnimationChanged done = tutorial.gameObject.AddComponent<TutorialTriggerAnimationChanged>();
		done.targetAnimation = Scenes.Clips(Make("door", Vector3.zero), "open");
		done.targetClip = done.targetAnimation.clip;
		Player.Frame(dt);
		Assert.True(tutorial.gameObject.activeSelf);
		done.targetAnimation.Play("open");
		Player.Frames(2, dt);
		Assert.False(tutorial.gameObject.activeSelf);
		Assert.False(prompt.activeSelf);
		Assert.Empty(Player.errors);
	}
}
