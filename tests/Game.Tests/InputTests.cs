/*
 * Drives the game's input layer inside the simulated player and checks what each control reports.
 * It covers choosing and saving a scheme through InputControl, the pad and its virtual cursor,
 * touch sticks and d-pads feeding DpadInput, the leash swipe scheme, menu buttons, and draggable
 * or rotatable touch widgets. Each test builds its objects, sets mouse, axis, button or touch
 * state on Input, and advances time at a fixed step with Player.Frame or Player.Frames. It then
 * asserts on component state and on Player.errors staying empty. Pad, On, Drag and Finger let a
 * test describe gestures in world units and turn them into screen input.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Screen = MenuCameraGUI.MenuScreen;

// Input schemes and touch controls.
public class InputTests : GameTest
{
	/// <summary>
	/// Fixed step of one thirtieth of a second, so frame counts in the tests read as time: 30
	/// frames is one second.
	/// </summary>
	const float dt = 1f / 30f;

	/// <summary>
	/// Each call makes a new GameObject named after the scheme type, so every scheme is a distinct
	/// instance that Assert.Same can tell apart.
	/// </summary>
	static T Scheme<T>() where T : AbstractInput
	{
		return new GameObject(typeof(T).Name).AddComponent<T>();
	}

	/// <summary>
	/// Finger gesture support is set up before the menu camera with only the START screen; the
	/// camera is returned so button positions can be projected to screen points.
	/// </summary>
	static Camera Menu()
	{
		Scenes.Fingers();
		return Scenes.Menu(Screen.START);
	}

	/// <summary>
	/// Makes a touch target: a named object on the given layer with a BoxCollider for camera
	/// raycasts to hit. This file uses layer 8 for HUD controls and layer 0 for in-world widgets.
	/// </summary>
	static GameObject Pad(string name, Vector3 at, int layer)
	{
		GameObject go = Make(name, at);
		go.layer = layer;
		go.AddComponent<BoxCollider>();
		return go;
	}

	/// <summary>
	/// The Vector3 screen point is cut to Vector2, dropping its depth.
	/// </summary>
	static Vector2 On(Camera camera, Vector3 world) { return camera.WorldToScreenPoint(world); }

	/// <summary>
	/// Presses the mouse once, then moves it to each point in turn and advances one frame per
	/// point, then releases and runs one more frame so the release is handled. The press is first
	/// seen at the first point; a single point gives a tap on the spot.
	/// </summary>
	static void Drag(Camera camera, params Vector3[] path)
	{
		Input.SetMouseButton(0, true);
		foreach (Vector3 p in path)
		{
			Input.mousePosition = On(camera, p);
			Player.Frame(dt);
		}
		Input.SetMouseButton(0, false);
		Player.Frame(dt);
	}

	/// <summary>
	/// A finger that has not moved this frame. Tests keep a finger down by passing it to
	/// Input.SetTouches on each frame and lift it by leaving it out.
	/// </summary>
	static Touch Finger(int id, Vector2 at) { return new Touch { fingerId = id, position = at, phase = TouchPhase.Stationary }; }

	[Fact]
	public void ChoosingASchemeActivatesAndSavesItAndARefusedOneFallsBackToTheDefault()
	{
		KeyboardInput keys = Scheme<KeyboardInput>();
		DpadInput dpad = Scheme<DpadInput>();
		Scheme<GamePadInput>();
		List<AbstractInput> changed = new List<AbstractInput>();
		// Records activations in order; the last assertion expects exactly keys then dpad, one
		// event per SetInputController call.
		InputControl.OnInputControllerChanged += c => changed.Add(c);

		InputControl.SetInputController(InputControl.ControlType.KEYBOARD);
		Assert.Same(keys, InputControl.activeController);
		Assert.Equal("KEYBOARD", SaveManager.GetCurrentSlot().settings.controller);
		Input.SetAxis("Horizontal", -0.5f);
		Input.SetButton("Jump", true);
		// With the keyboard active, the held axis and button pass straight through the active
		// controller.
		Assert.Equal(-0.5f, InputControl.activeController.getHorizontal());
		Assert.True(InputControl.activeController.GetJumpButton());

		// GAME_PAD_IOS is asked for, yet the DpadInput becomes active and "DPAD" is saved even
		// though a GamePadInput exists; this is the fallback named in the test.
		InputControl.SetInputController(InputControl.ControlType.GAME_PAD_IOS);
		Assert.Same(dpad, InputControl.activeController);
		Assert.Equal("DPAD", SaveManager.GetCurrentSlot().settings.controller);
		Assert.Equal(new AbstractInput[] { keys, dpad }, changed);
		Assert.Empty(Player.errors);
	}

	// Input switched off (a cut-scene, a respawn) reads as nothing; a gamepad at detection hides the touch choices.
	[Fact]
	public void NoInputReadsWhileDisabledAndTheDetectorTakesAPluggedGamepad()
	{
		KeyboardInput keys = Scenes.Keyboard();
		Input.SetAxis("Horizontal", 1f);
		Input.SetButton("Jump", true);
		// With the static flag off, the keyboard reports zero axis and no jump although both are
		// held. The flag is turned back on because it is static and outlives this check.
		AbstractInput.enableInput = false;
		Assert.Equal(0f, keys.getHorizontal());
		Assert.False(keys.GetJumpButton());
		AbstractInput.enableInput = true;

		InputControlDetector detector = null;
		// The controller name is in place before Build, so the detector sees a connected gamepad
		// when it starts.
		Input.joystickNames = new[] { "NVIDIA Corporation NVIDIA Controller" };
		Player.Build(() =>
		{
			detector = Make("detector", Vector3.zero).AddComponent<InputControlDetector>();
			detector.shieldHelp = Make("help", Vector3.zero);
			detector.mimpiIcon = Make("icon", Vector3.zero);
			detector.buttonLeash = Make("leash", Vector3.zero).AddComponent<ControllerInputButtonGUI>();
			detector.buttonTouchscreen = Make("touch", Vector3.zero).AddComponent<ControllerInputButtonGUI>();
			detector.buttonGamepad = Make("pad", Vector3.zero).AddComponent<ControllerInputButtonGUI>();
		});
		// Expected result of detection: the help object shown, the icon and the touchscreen and
		// gamepad choices hidden, the leash choice set to SWIPE, and "SHIELD_PAD" saved.
		Assert.True(detector.shieldHelp.activeSelf);
		Assert.False(detector.mimpiIcon.activeSelf || detector.buttonTouchscreen.gameObject.activeSelf || detector.buttonGamepad.gameObject.activeSelf);
		Assert.Equal(InputControl.ControlType.SWIPE, detector.buttonLeash.controlType);
		Assert.Equal("SHIELD_PAD", SaveManager.GetCurrentSlot().settings.controller);
		Assert.Empty(Player.errors);
	}

	// A plugged pad, as the persistent manager holds the schemes: chosen at start and saved.
	static ShieldPadInput PluggedPad()
	{
		// A joystick name is present before any of the components start.
		Input.joystickNames = new[] { "pad" };
		// One object holds InputControl and three schemes. The ShieldPadInput is returned so tests
		// can compare it with the active controller.
		GameObject manager = Make("PersistentManager", Vector3.zero);
		manager.AddComponent<InputControl>();
		manager.AddComponent<DpadInput>();
		manager.AddComponent<KeyboardInput>();
		return manager.AddComponent<ShieldPadInput>();
	}

	[Fact]
	public void APluggedPadIsTheSchemeAtStartAndItsStickWalksTheHero()
	{
		ShieldPadInput pad = null;
		GameObject hero = null;
		Player.Build(() =>
		{
			Scenes.TouchLevel();
			pad = PluggedPad();
			Make("floor", Vector3.zero).AddComponent<BoxCollider>().size = new Vector3(30f, 1f, 1f);
			hero = HeroTests.Hero(new Vector3(0f, 1f, 0f)).gameObject;
		});
		// One frame after Build lets start-up pick the pad and save it.
		Player.Frame(dt);
		Assert.Same(pad, InputControl.activeController);
		Assert.Equal("SHIELD_PAD", SaveManager.GetCurrentSlot().settings.controller);
		// Full right stick for 30 frames (one second) must move the hero from x = 0 to beyond x =
		// 1 on the 30-unit floor.
		Input.SetAxis("Horizontal", 1f);
		Player.Frames(30, dt);
		Assert.True(hero.transform.position.x > 1f, hero.transform.position.ToString());
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void ThePadsRightStickMovesTheVirtualCursorAndItsButtonTapsAMenuButton()
	{
		VirtualCursor cursor = null;
		ChangeScreenButtonGUI settings = null;
		Player.Build(() =>
		{
			Scenes.Fingers();
			Camera camera = Scenes.Menu(Screen.START, Screen.SETTINGS);
			// The settings button sits at (1, -1) on START and switches to SETTINGS when it acts.
			settings = Scenes.Button<ChangeScreenButtonGUI>(null, new Vector3(1f, -1f, 0f));
			settings.CullingScreen = Screen.START;
			settings.menuScreen = Screen.SETTINGS;
			cursor = Make("cursor", Vector3.zero).AddComponent<VirtualCursor>();
			// The cursor is parented to the menu camera and uses it as its HUD camera.
			cursor.hudCam = camera;
			cursor.transform.parent = camera.transform;
			PluggedPad();
		});
		Player.Frames(20, dt);
		// Right stick held up-right for six frames, then centred; afterwards the cursor must lie
		// within 0.2 of the button at (1, -1) in x and y.
		Input.SetAxis("Horizontal2", 1f);
		Input.SetAxis("Vertical2", 1f);
		Player.Frames(6, dt);
		Input.SetAxis("Horizontal2", 0f);
		Input.SetAxis("Vertical2", 0f);
		Player.Frame(dt);
		Scenes.Near(new Vector3(1f, -1f), new Vector3(cursor.transform.position.x, cursor.transform.position.y), 0.2f);

		// R1 held for one frame acts as a tap at the cursor; the 40 frames after it let the screen
		// change complete.
		Input.SetButton("R1", true);
		Player.Frame(dt);
		Input.SetButton("R1", false);
		Player.Frames(40, dt);
		Assert.Equal(Screen.SETTINGS, MenuCameraGUI.currentScreen);
		Assert.Empty(Player.errors);
	}

	/// <summary>
	/// Shared set-up for the on-screen controls: a stick at (-5, -3) and a jump button at (5, -3),
	/// both on layer 8. The type argument lets the same helper make a TouchJoystick or a TouchDpad.
	/// The controls are assigned after Build returns, and then the DPAD scheme is activated.
	/// </summary>
	static DpadInput Dpad<TStick>(out TStick stick, out TouchButton jump) where TStick : TouchJoystick
	{
		TStick s = null;
		TouchButton j = null;
		DpadInput dpad = null;
		Player.Build(() =>
		{
			Scenes.TouchLevel();
			s = Pad("stick", new Vector3(-5f, -3f, 0f), 8).AddComponent<TStick>();
			j = Pad("jump", new Vector3(5f, -3f, 0f), 8).AddComponent<TouchButton>();
			dpad = Make("dpad", Vector3.zero).AddComponent<DpadInput>();
		});
		dpad.assignScreenComponents(s, j);
		InputControl.SetInputController(InputControl.ControlType.DPAD);
		stick = s;
		jump = j;
		return dpad;
	}

	[Fact]
	public void TheStickSetsTheAxisWithinOneAndTheJumpButtonHoldsTheJump()
	{
		TouchJoystick stick;
		TouchButton jump;
		DpadInput dpad = Dpad(out stick, out jump);
		Camera hud = CameraManager.GetCamera(CameraManager.CameraType.hud);
		Vector2 center = On(hud, stick.transform.position);
		// Finger 0 rests 25 pixels right of the stick centre and finger 1 on the jump button. The
		// axis reads 0.5 and jump is held.
		Input.SetTouches(Finger(0, center + new Vector2(25f, 0f)), Finger(1, On(hud, jump.transform.position)));
		Player.Frame(dt);
		Assert.Equal(0.5f, dpad.getHorizontal(), 3);
		Assert.True(dpad.GetJumpButton());

		// 200 pixels left is past the stick's reach and clamps to -1. Finger 1 is no longer
		// listed, so jump is released.
		Input.SetTouches(Finger(0, center + new Vector2(-200f, 0f)));
		Player.Frame(dt);
		Assert.Equal(-1f, dpad.getHorizontal());
		Assert.False(dpad.GetJumpButton());
		// With no touches the axis returns to 0, and the DPAD scheme stays active throughout.
		Input.SetTouches();
		Player.Frame(dt);
		Assert.Equal(0f, dpad.getHorizontal());
		Assert.Same(dpad, InputControl.activeController);
		Assert.Empty(Player.errors);
	}

	// The d-pad gives whole steps; the accelerated one ramps to them.
	[Fact]
	public void TheDpadStepsAndTheAcceleratedDpadRamps()
	{
		TouchDpad stick;
		TouchButton jump;
		DpadInput dpad = Dpad(out stick, out jump);
		Camera hud = CameraManager.GetCamera(CameraManager.CameraType.hud);
		// Only 10 pixels right of the d-pad gives a full 1, unlike the proportional joystick.
		Input.SetTouches(Finger(0, On(hud, stick.transform.position) + new Vector2(10f, 0f)));
		Player.Frame(dt);
		Assert.Equal(1f, dpad.getHorizontal());

		TouchDpadAccel accel = null;
		// An accelerated d-pad at (0, -3) replaces the stick; the same jump button is kept.
		Player.Build(() => accel = Pad("accel", new Vector3(0f, -3f, 0f), 8).AddComponent<TouchDpadAccel>());
		dpad.assignScreenComponents(accel, jump);
		// A new finger 10 pixels left reads -0.1 after two frames and reaches -1 after 30 more.
		Input.SetTouches(Finger(2, On(hud, accel.transform.position) + new Vector2(-10f, 0f)));
		Player.Frames(2, dt);
		Assert.Equal(-0.1f, dpad.getHorizontal(), 3);
		Player.Frames(30, dt);
		Assert.Equal(-1f, dpad.getHorizontal());
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void DraggingFromTheDogWalksItAndAnUpSwipeJumps()
	{
		Camera main = null;
		LeashControl leash = null;
		// The leash scheme exists and is active before the scene is built.
		LeashInput input = Scheme<LeashInput>();
		InputControl.SetInputController(InputControl.ControlType.SWIPE);
		GameObject dog = null;
		Scenes.InGameScreensBut();
		Player.Build(() =>
		{
			main = Scenes.TouchLevel();
			InGameMenuGUI.Init();
			// The HUD camera is moved down to y = -100, away from the main camera's view of the
			// dog.
			CameraManager.GetCamera(CameraManager.CameraType.hud).transform.position = new Vector3(0f, -100f, -10f);
			Make("floor", Vector3.zero).AddComponent<BoxCollider>().size = new Vector3(30f, 1f, 1f);
			dog = HeroTests.Hero(new Vector3(0f, 1f, 0f)).gameObject;
			// The leash is pointed at the dog's Mimpi component and transform.
			leash = Make("leash", Vector3.zero).AddComponent<LeashControl>();
			leash.mimpi = dog.GetComponent<Mimpi>();
			leash.obojek = dog.transform;
		});
		Player.Frames(10, dt);
		// Press on the dog and drag 216 pixels right. Within five frames the leash reports full
		// right; 40 frames later it reports 0 again, with the dog at x = 3 to whole-unit
		// precision.
		Vector2 at = On(main, dog.transform.position);
		Input.mousePosition = at;
		Input.SetMouseButton(0, true);
		Player.Frame(dt);
		Input.mousePosition = at + new Vector2(216f, 0f);
		Player.Frames(5, dt);
		Assert.Equal(1f, input.getHorizontal());
		Player.Frames(40, dt);
		Assert.Equal(0f, input.getHorizontal());
		Assert.Equal(3f, dog.transform.position.x, 0);
		Input.SetMouseButton(0, false);
		Player.Frames(10, dt);

		// Up swipe: press on the dog, then move up 60 pixels per frame for four frames (60, 120,
		// 180, 240). Jump is sampled on every frame because it only has to be seen once.
		at = On(main, dog.transform.position);
		Input.mousePosition = at;
		Input.SetMouseButton(0, true);
		Player.Frame(dt);
		bool jumped = false;
		for (int i = 1; i <= 4; i++)
		{
			Input.mousePosition = at + new Vector2(0f, 60f * i);
			Player.Frame(dt);
			jumped |= input.GetJumpButton();
		}
		Input.SetMouseButton(0, false);
		Assert.True(jumped);

		// A finger lifted while another scheme is on does not keep walking the dog afterwards.
		Player.Frames(40, dt);
		at = On(main, dog.transform.position);
		Input.mousePosition = at;
		Input.SetMouseButton(0, true);
		Player.Frame(dt);
		Input.mousePosition = at + new Vector2(216f, 0f);
		Player.Frames(3, dt);
		Assert.Equal(1f, input.getHorizontal());
		// The finger lifts while the keyboard is active. After switching back to SWIPE, the leash
		// must read 0, so the release was not lost.
		InputControl.SetInputController(InputControl.ControlType.KEYBOARD);
		Input.SetMouseButton(0, false);
		Player.Frame(dt);
		InputControl.SetInputController(InputControl.ControlType.SWIPE);
		Player.Frames(5, dt);
		Assert.Equal(0f, input.getHorizontal());
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void AMenuButtonActsOnceWhenReleasedOnItselfOnly()
	{
		FunctionButtonGUI button = null, other = null;
		Camera camera = null;
		Player.Build(() =>
		{
			camera = Menu();
			button = Scenes.Button<FunctionButtonGUI>(null, new Vector3(2f, 0f, 0f));
			other = Scenes.Button<FunctionButtonGUI>(null, new Vector3(-2f, 0f, 0f));
			// Both buttons are on START. The counters add 1 and 10, so the total shows which
			// button acted.
			button.CullingScreen = other.CullingScreen = Screen.START;
		});
		int acted = 0;
		button.OnActionHandler += b => acted++;
		other.OnActionHandler += b => acted += 10;
		Player.Frames(20, dt);
		// A plain tap on the button acts once.
		Scenes.Tap(camera, button.transform.position, dt);
		Player.Frames(3, dt);
		Assert.Equal(1, acted);

		// Pressed on the button and released on the other: neither acts, and the total stays 1.
		Drag(camera, button.transform.position, other.transform.position);
		Assert.Equal(1, acted);
		Assert.Empty(Player.errors);
	}

	// Only the finger that pressed releases; a press among two fingers counts only with _multitouch.
	[Fact]
	public void OnlyTheOwningFingerReleasesAndASecondFingerNeedsMultitouch()
	{
		FunctionButtonGUI button = null;
		Camera camera = null;
		Player.Build(() =>
		{
			camera = Menu();
			button = Scenes.Button<FunctionButtonGUI>(null, new Vector3(2f, 0f, 0f));
			button.CullingScreen = Screen.START;
		});
		int acted = 0;
		button.OnActionHandler += b => acted++;
		Player.Frames(20, dt);
		// Two screen points: one on the button, one beside it at x = -3.
		Vector2 on = On(camera, button.transform.position), off = On(camera, new Vector3(-3f, 0f, 0f));
		// In the first sequence finger 0 presses on the button, finger 1 lands beside it, finger 1
		// lifts, then all lift. The second sequence starts with finger 1 beside the button before
		// finger 0 presses.
		Touch[][] press = { new[] { Finger(0, on) }, new[] { Finger(0, on), Finger(1, off) }, new[] { Finger(0, on) }, new Touch[0] };
		Touch[][] second = { new[] { Finger(1, off) }, new[] { Finger(1, off), Finger(0, on) }, new[] { Finger(0, on) }, new Touch[0] };
		// Both sequences run with _multitouch on and then off. Across the four runs the button
		// must act exactly twice.
		foreach (bool multi in new[] { true, false })
			foreach (Touch[][] steps in new[] { press, second })
			{
				button._multitouch = multi;
				foreach (Touch[] fingers in steps)
				{
					Input.SetTouches(fingers);
					Player.Frame(dt);
				}
			}
		Assert.Equal(2, acted);
		Assert.Empty(Player.errors);
	}

	// A HUD button reports its release once; a drag button carries its target; the confirm key acts on the selected one.
	[Fact]
	public void AHudButtonReleasesADragButtonCarriesAndConfirmActs()
	{
		TouchButton hud = null;
		TouchDragGUI drag = null;
		Camera camera = null;
		Player.Build(() =>
		{
			Scenes.TouchLevel();
			camera = Menu();
			// A HUD touch button at (4, 3) on layer 8; it is tapped through the HUD camera, not
			// the menu camera.
			hud = Pad("hud", new Vector3(4f, 3f, 0f), 8).AddComponent<TouchButton>();
			drag = Scenes.Button<TouchDragGUI>(null, new Vector3(-2f, 0f, 0f));
			// The drag target starts behind the button at z = 1.
			drag.dragTarget = Make("target", new Vector3(-2f, 0f, 1f)).transform;
		});
		int released = 0, acted = 0;
		hud.onRelease += () => released++;
		Player.Frames(20, dt);
		Scenes.Tap(CameraManager.GetCamera(CameraManager.CameraType.hud), hud.transform.position, dt);
		Assert.Equal(1, released);

		// After a drag ending at (1, 2), the target follows to (1, 2) and keeps its z of 1.
		Drag(camera, new Vector3(-2f, 0f, 0f), new Vector3(-1f, 1f, 0f), new Vector3(1f, 2f, 0f));
		Scenes.Near(new Vector3(1f, 2f, 1f), drag.dragTarget.position, 0.01f);

		// The keyboard scheme is made active so the Confirm key is read. MenuNavigation and the
		// selected flag make the drag button the selected one.
		Scenes.Keyboard();
		drag.OnActionHandler += b => acted++;
		drag.menuNav = Make("nav", Vector3.zero).AddComponent<MenuNavigation>();
		drag.menuNavSelected = true;
		Scenes.PressButton("Confirm", dt);
		Assert.Equal(1, acted);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void DraggingTheSliderMovesItsThumbWithinItsRangeAndReportsTheValue()
	{
		TouchSlider slider = null;
		Camera main = null;
		Player.Build(() =>
		{
			main = Scenes.TouchLevel();
			GameObject go = Pad("slider", new Vector3(0f, 1f, 0f), 0);
			// The collider spans x from -1 to 1 around the slider at (0, 1). The slide rectangle
			// has width 2 and no height, so only x changes.
			go.GetComponent<BoxCollider>().size = new Vector3(2f, 0.5f, 1f);
			slider = go.AddComponent<TouchSlider>();
			slider.slideRectangle = new Rect(0f, 0f, 2f, 0f);
			slider.thumb = Scenes.Child(go, "thumb", Vector3.zero).transform;
		});
		List<float> values = new List<float>();
		slider.OnValueChangedHandler += v => values.Add(v.x);
		// One frame after start the value is 0.5, the middle of the range.
		Player.Frame(dt);
		Assert.Equal(0.5f, slider.sliderValue.x);
		// The drag passes x = 0.5, giving (0.5 + 1) / 2 = 0.75. It ends at x = 4, past the edge,
		// which clamps to 1 with the thumb at local x 1. The y movement to 1.5 has no effect.
		Drag(main, new Vector3(0f, 1f, 0f), new Vector3(0.5f, 1.5f, 0f), new Vector3(4f, 1f, 0f));
		Player.Frames(5, dt);
		Assert.Equal(1f, slider.sliderValue.x);
		Assert.Equal(new Vector3(1f, 0f, 0f), slider.thumb.localPosition);
		Assert.Contains(values, v => Mathf.Abs(v - 0.75f) < 0.001f);
		Assert.Equal(1f, values[values.Count - 1]);

		// With movable off, a drag to the far left leaves the value at 1; effectStart puts it back
		// to 0.5.
		slider.movable = false;
		Drag(main, new Vector3(1f, 1f, 0f), new Vector3(-4f, 1f, 0f));
		Assert.Equal(1f, slider.sliderValue.x);
		slider.effectStart();
		Assert.Equal(0.5f, slider.sliderValue.x);
		Assert.Empty(Player.errors);
	}

	/// <summary>
	/// Returns steps + 1 points on a circle of the given radius around the origin, with angles
	/// spread evenly from `from` to `to` in degrees. Arc(1, 0, 90, 9) gives a point every 10°, from
	/// (1, 0) to (0, 1).
	/// </summary>
	static Vector3[] Arc(float radius, float from, float to, int steps)
	{
		Vector3[] points = new Vector3[steps + 1];
		for (int i = 0; i <= steps; i++)
		{
			float a = (from + (to - from) * i / steps) * Mathf.Deg2Rad;
			points[i] = new Vector3(Mathf.Cos(a), Mathf.Sin(a), 0f) * radius;
		}
		return points;
	}

	// The knob turns with a circling finger within its angles; the crank wheel reports its maximum and stops when solved.
	[Fact]
	public void TheKnobStaysWithinItsAnglesAndTheWheelReportsItsMaximum()
	{
		TouchRotator knob = null;
		WheelRotator wheel = null;
		Camera main = null;
		Player.Build(() =>
		{
			main = Scenes.TouchLevel();
			// Knob at the origin with a 3×3 collider and a 45° limit. The wheel is directly behind
			// it at z = 5, with a 90° limit.
			knob = Pad("knob", Vector3.zero, 0).AddComponent<TouchRotator>();
			knob.GetComponent<BoxCollider>().size = new Vector3(3f, 3f, 1f);
			knob.maxAngle = 45f;
			wheel = Pad("wheel", new Vector3(0f, 0f, 5f), 0).AddComponent<WheelRotator>();
			wheel.GetComponent<BoxCollider>().size = new Vector3(3f, 3f, 1f);
			wheel.maxAngle = 90f;
			wheel.moveSpeed = 400f;
		});
		// A 90° counter-clockwise circle leaves the knob at its 45° cap. The sweep back from 90°
		// to -90° leaves it at 0.
		Drag(main, Arc(1f, 0f, 90f, 9));
		Player.Frames(10, dt);
		Assert.Equal(45f, knob.currentAngle);
		Drag(main, Arc(1f, 90f, -90f, 18));
		Assert.Equal(0f, knob.currentAngle);

		List<WheelRotator> maxed = new List<WheelRotator>();
		wheel.onMaxValue += w => maxed.Add(w);
		// The knob's collider is disabled so the following drags reach the wheel behind it.
		knob.collider.enabled = false;
		// Turning 120° past the 90° limit gives a ratio of 1, raises onMaxValue, and leaves the
		// wheel at z = 90°.
		Drag(main, Arc(1f, 0f, 120f, 12));
		Player.Frames(10, dt);
		Assert.Equal(1f, wheel.getRotationRatio());
		Assert.NotEmpty(maxed);
		Assert.Equal(90f, wheel.transform.eulerAngles.z, 1);

		// After reset, a 60° turn must leave the ratio at 0.
		wheel.reset();
		Drag(main, Arc(1f, 0f, 60f, 6));
		Player.Frames(10, dt);
		Assert.Equal(0f, wheel.getRotationRatio());
		Assert.Empty(Player.errors);
	}

	// A dragged object follows within its box, not when fixed; the gravity one is held in its box too.
	[Fact]
	public void DraggedObjectsFollowTheFingerWithinTheirBox()
	{
		ObjectFingerMover mover = null;
		ObjectFingerMoverGrav heavy = null;
		Camera main = null;
		Player.Build(() =>
		{
			main = Scenes.TouchLevel();
			mover = Pad("mover", Vector3.zero, 0).AddComponent<ObjectFingerMover>();
			// The mover's box runs from (-1, -1) to (2, 1) around its start at the origin.
			mover.min = new Vector2(-1f, -1f);
			mover.max = new Vector2(2f, 1f);
			mover.moveSpeed = 100f;
			mover.detriggerGlue = new PlatformGlue[0];
			// The gravity mover has a Rigidbody. Its box of y from -2 to 2 is set about the anchor
			// at (4, 0).
			heavy = Pad("heavy", new Vector3(4f, 0f, 0f), 0).AddComponent<ObjectFingerMoverGrav>();
			heavy.gameObject.AddComponent<Rigidbody>();
			heavy.detriggerGlue = new PlatformGlue[0];
			heavy.anchorMinMax = new Vector3(4f, 0f, 0f);
			heavy.min = new Vector2(-1f, -2f);
			heavy.max = new Vector2(1f, 2f);
		});
		Player.Frames(2, dt);
		// Dragging from the origin to (5, 3) leaves the mover clamped at the box corner (2, 1).
		Drag(main, Vector3.zero, new Vector3(1f, 0.5f, 0f), new Vector3(5f, 3f, 0f));
		Player.Frames(10, dt);
		Scenes.Near(new Vector3(2f, 1f, 0f), mover.transform.position, 0.01f);

		// With movable off, a drag back to the origin leaves it at (2, 1).
		mover.movable = false;
		Drag(main, new Vector3(2f, 1f, 0f), new Vector3(0f, 0f, 0f));
		Player.Frames(10, dt);
		Scenes.Near(new Vector3(2f, 1f, 0f), mover.transform.position, 0.01f);

		// Left alone for two seconds, the heavy object falls and comes to rest at y = -2, the
		// bottom of its box.
		Player.Frames(60, dt);
		Assert.Equal(-2f, heavy.transform.position.y, 2);
		Assert.Empty(Player.errors);
	}
}
