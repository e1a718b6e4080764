/*
 * Exercises scene set pieces (volleyball, oven mitt, sick head, plate, rain filler, level 5
 * finale, mine cart and lift) end to end. Each test builds its objects inside Player.Build and
 * simulates input through Input.mousePosition, SetMouseButton or Scenes.Tap. It then steps frames
 * at the fixed dt and asserts on component state. Gesture helpers such as Drag and TurnWheel, and
 * fixture builders such as Volleyball, Plate, Filler, Level5Finale, Track and Cart, are shared by
 * pairs of tests. Every test finishes by asserting that Player.errors is empty.
 */
using UnityEngine;
using Xunit;

// Set pieces, interludes, minigames and prototypes (fire, bosses and minigames in
// SetPieceTests.FireBossesAndMinigames.cs).
public partial class SetPieceTests : GameTest
{
	/// <summary>
	/// Fixed frame step of 1/30 s, so frame counts below read as time: 30 frames is 1 s, 12 frames
	/// 0.4 s, 330 frames 11 s.
	/// </summary>
	const float dt = 1f / 30f;

	static GameObject Box(string name, Vector3 at, bool trigger = false, bool body = false)
	{
		GameObject go = Make(name, at);
		// The collider is a trigger only when asked, so the same helper makes both solid props and
		// detector zones.
		go.AddComponent<BoxCollider>().isTrigger = trigger;
		// A kinematic body keeps the object out of gravity while still letting it take part in
		// Unity trigger contacts.
		if (body) go.AddComponent<Rigidbody>().isKinematic = true;
		return go;
	}

	static T Solid<T>(string name, Vector3 at, bool trigger = false, bool body = false) where T : Component
	{
		return Box(name, at, trigger, body).AddComponent<T>();
	}

	// An ObjectFingerMover as the inspector leaves it: an empty glue list, moves within the box.
	static T Mover<T>(string name, Vector3 at, float box) where T : ObjectFingerMover
	{
		// Movers are solid (non-trigger) boxes with a kinematic body.
		T mover = Solid<T>(name, at, false, true);
		mover.detriggerGlue = new PlatformGlue[0];
		// The box is a half-extent: a box of 4 gives a range of -4 to 4 on both axes.
		mover.min = new Vector2(-box, -box);
		mover.max = new Vector2(box, box);
		return mover;
	}

	static EffectAudio Sound(string name)
	{
		EffectAudio sound = Make(name, Vector3.zero).AddComponent<EffectAudio>();
		sound.audioClips = new AudioClip[0];
		return sound;
	}

	/// <summary>
	/// Converts a world point to screen space through Camera.main, so a camera must already exist
	/// in the scene.
	/// </summary>
	static void Mouse(Vector3 world) { Input.mousePosition = Camera.main.WorldToScreenPoint(world); }

	static void Drag(Vector3 from, Vector3 to, int steps = 15)
	{
		Mouse(from);
		// The press gets a frame of its own before any movement, so the grab happens at the start
		// point.
		Input.SetMouseButton(0, true);
		Player.Frame(dt);
		// With 15 steps the fraction runs 1/15, 2/15 … 15/15, so the last frame lands exactly on
		// the target.
		for (int i = 1; i <= steps; i++)
		{
			Mouse(Vector3.Lerp(from, to, (float)i / steps));
			Player.Frame(dt);
		}
		Input.SetMouseButton(0, false);
		// One frame after release, so the let-go is processed before the caller asserts.
		Player.Frame(dt);
	}

	static void TurnWheel(WheelRotator wheel, float degrees)
	{
		Vector3 c = wheel.transform.position;
		// The grab point is 0.4 right of the centre, which is angle 0 on the circle the loop
		// follows.
		Mouse(c + Vector3.right * 0.4f);
		Input.SetMouseButton(0, true);
		Player.Frame(dt);
		// Moves counterclockwise in 20° steps while the angle stays within degrees: 400 gives 20
		// steps ending at 400°, and 200 gives 10 steps ending at 200°.
		for (float a = 20f; a <= degrees; a += 20f)
		{
			Mouse(c + new Vector3(Mathf.Cos(a * Mathf.Deg2Rad), Mathf.Sin(a * Mathf.Deg2Rad), 0f) * 0.4f);
			Player.Frame(dt);
		}
		Input.SetMouseButton(0, false);
		// Ten frames after release let the wheel settle before the caller reads its angle or
		// ratio.
		Player.Frames(10, dt);
	}

	static WheelRotator Wheel(Vector3 at)
	{
		WheelRotator wheel = Solid<WheelRotator>("kolo", at);
		wheel.moveSpeed = 720f;
		return wheel;
	}

	static VolleyballGame Volleyball()
	{
		VolleyballGame game = null;
		Player.Build(() =>
		{
			Scenes.Cameras();
			// The hero stands at x = -1.5 and the partner at +1.5, so x < 0 is the hero's half,
			// which Rally relies on.
			Scenes.Hero(new Vector3(-1.5f, -0.7f, 0f));
			GameObject court = Make("volleyball", Vector3.zero);
			game = court.AddComponent<VolleyballGame>();
			game.counterAnimation = Scenes.Clips(court, "Totem");
			game.onBounceEffects = new EffectBase[0];
			game.onStartEffects = new EffectBase[0];
			game.netTopHeight = -1f; // no net: the test's hits are not aimed
			VolleyballPartner partner = Scenes.Child(court, "partner", new Vector3(1.5f, -0.7f, 0f)).AddComponent<VolleyballPartner>();
			VolleyballBall ball = Scenes.Child(court, "ball", Vector3.zero).AddComponent<VolleyballBall>();
			// Ball, partner and game each reference the other two, so the links are set in both
			// directions.
			game.ball = partner.ball = ball;
			game.partner = ball.partner = partner;
			ball.game = partner.game = game;
			ball.initialBallPosition = new Vector3(-1f, 0.5f, 0f);
			// The start effect switches to the same counter animation the game uses.
			game.startEffect = court.AddComponent<EffectAnimation>();
			((EffectAnimation)game.startEffect).animationToSwitch = game.counterAnimation;
		});
		// One frame after the build lets components initialise before the test starts the game.
		Player.Frame(dt);
		return game;
	}

	// The hero jumps into the ball from below, a little behind it.
	static void Hit(VolleyballBall ball, float jump, float near = 1f)
	{
		GameObject hero = CheckPointManager.player;
		// With near = 1 the hero sits 0.15 left of and 0.4 below the ball; near = 0.8 gives
		// (-0.12, -0.32).
		hero.transform.position = ball.transform.position + new Vector3(-0.15f, -0.4f, 0f) * near;
		hero.rigidbody.velocity = new Vector3(0f, jump, 0f);
		Player.Frame(dt);
	}

	// The hero hits every ball dropping on his side until the game counts the returns.
	static void Rally(VolleyballGame game, int returns)
	{
		VolleyballBall ball = game.ball;
		// Capped at 3000 frames (100 s), so a broken rally ends the loop and the following
		// assertions fail instead of hanging.
		for (int i = 0; i < 3000 && game.bounces < returns; i++)
		{
			// Hits only a ball that is on the hero's half, falling, and below y = 0; otherwise it
			// just waits a frame.
			if (ball.transform.position.x < 0f && ball.Velocity().y < 0f && ball.transform.position.y < 0f) Hit(ball, 0f);
			else Player.Frame(dt);
		}
	}

	[Fact]
	public void VolleyballTenReturnsSolveTheRallyAndHideTheBall()
	{
		VolleyballGame game = Volleyball();
		VolleyballBall ball = game.ball;
		game.startEffect.effectStart();
		// Right after the start effect it is not yet the player's turn.
		Assert.False(game.playersTurn);
		Rally(game, 10);
		Assert.True(game.IsSolved());
		Assert.Equal(10, game.bounces);
		// 40 frames (about 1.33 s) after the tenth return, the ball must be deactivated.
		Player.Frames(40, dt);
		Assert.False(ball.gameObject.activeSelf);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void VolleyballCountsOneTouchPerReturnAndStartsOverWhenTheBallLands()
	{
		VolleyballGame game = Volleyball();
		VolleyballBall ball = game.ball;
		game.startEffect.effectStart();
		Rally(game, 1);
		// A second, stronger touch straight after a counted return must leave the count at 1.
		Hit(ball, 10f, 0.8f);
		Assert.Equal(1, game.bounces);

		// Moves the hero far above his half so nothing returns the ball and it lands.
		CheckPointManager.player.transform.position = new Vector3(-2.5f, 5f, 0f);
		// Waits up to 600 frames (20 s) for the count to drop back to 0.
		for (int i = 0; i < 600 && game.bounces > 0; i++) Player.Frame(dt);
		Assert.Equal(0, game.bounces);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void OvenMittDraggedIntoTheDetectorStaysThereAndTheMermaidSnaps()
	{
		OvenMittenController mitt = null;
		OvenMittenReset reset = null;
		MorskaPannaController panna = null;
		Vector3 start = new Vector3(-2f, 0f, 0f), detector = new Vector3(2f, 0f, 0f);
		Player.Build(() =>
		{
			Scenes.TouchLevel();
			panna = Make("panna", new Vector3(3f, 2f, 0f)).AddComponent<MorskaPannaController>();
			panna.anim = Scenes.Clips(panna.gameObject, "anim_panna", "anim_panna_chnapka");
			Box("detector-rukavice", detector, true);
			mitt = Mover<OvenMittenController>("rukavice", start, 4f);
			mitt.Anim = Scenes.Clips(mitt.gameObject, "chnapka-float", "chnapka-stop");
			mitt.panna = panna;
			reset = Make("reset", Vector3.zero).AddComponent<OvenMittenReset>();
			reset.mitten = mitt;
		});
		Player.Frame(dt);
		// The drag ends 1 unit past the detector, so the mitt is carried through the zone rather
		// than stopping at its edge.
		Drag(start, detector + Vector3.right);
		Assert.False(mitt.movable);
		Assert.True(panna.anim["anim_panna_chnapka"].enabled);
		// After 30 frames (1 s) the mitt must sit within 0.01 of the detector centre, even though
		// the drag overshot it.
		Player.Frames(30, dt);
		Assert.True(Vector3.Distance(detector, mitt.transform.position) < 0.01f);

		// Once locked, a drag back toward the start must not move the mitt.
		Drag(detector, start);
		Assert.True(Vector3.Distance(detector, mitt.transform.position) < 0.01f);
		// The reset effect makes the mitt movable again and returns it exactly to its start.
		reset.effectStart();
		Assert.True(mitt.movable);
		Assert.Equal(start, mitt.transform.position);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void SickHeadOpensOnceWhenTheCureArrivesAndAgainAfterAReset()
	{
		NemocnyMimpiController head = null;
		GameObject cure = null;
		Player.Build(() =>
		{
			TagDetector detector = Solid<TagDetector>("detector", Vector3.zero, true);
			// The detector reacts only to objects carrying the "Krupka" tag, which the cure gets
			// below.
			detector.tags = new[] { "Krupka" };
			head = Make("hlava", Vector3.up).AddComponent<NemocnyMimpiController>();
			head.anim = Scenes.Clips(head.gameObject, "anim_hlava", "anim_hlava_opening");
			head.krupkaDetector = detector;
			// The cure has a kinematic body so that its entry into the trigger is reported.
			cure = Box("krupka", new Vector3(0f, 3f, 0f), false, true);
			cure.tag = "Krupka";
		});
		AnimationState opening = head.anim["anim_hlava_opening"];
		// Holds the cure away for 3 frames and then inside the detector for 3 frames, so every
		// call makes a fresh entry.
		System.Action bring = () =>
		{
			cure.transform.position = new Vector3(0f, 3f, 0f);
			Player.Frames(3, dt);
			cure.transform.position = Vector3.zero;
			Player.Frames(3, dt);
		};
		bring();
		Assert.True(opening.enabled);
		// After 40 frames the opening clip has finished, and a second arrival must not replay it
		// until head.effectStart.
		Player.Frames(40, dt);
		Assert.False(opening.enabled);
		bring();
		Assert.False(opening.enabled);

		head.effectStart();
		bring();
		Assert.True(opening.enabled);
		Assert.Empty(Player.errors);
	}

	static PlateController Plate(out GameObject rain)
	{
		PlateController plate = null;
		GameObject r = null;
		Player.Build(() =>
		{
			Scenes.Cameras();
			ObjectFingerMoverGrav whole = Mover<ObjectFingerMoverGrav>("talir", Vector3.zero, 1f);
			// The plate's mover is made a trigger so rain and soap drops pass into it; its box of
			// 1 limits it to -1 to 1.
			whole.collider.isTrigger = true;
			plate = whole.gameObject.AddComponent<PlateController>();
			plate.wholePlate = whole;
			plate.indicatorObsahu = Make("obsah", Vector3.zero).AddComponent<MeshFilter>();
			plate.meshVoda = new Mesh();
			plate.meshMydlo = new Mesh();
			plate.particlesPena = plate.gameObject.AddComponent<ParticleSystem>();
			plate.audioPena = Sound("pena");
			plate.audioKapkaMydla = Sound("kapka");
			// The rain trigger starts 10 units up, away from the plate.
			r = Solid<Rain>("dest", new Vector3(0f, 10f, 0f), true).gameObject;
		});
		rain = r;
		return plate;
	}

	static void Fall(GameObject drop, Vector3 onto)
	{
		drop.transform.position = onto;
		// Three frames inside, then 2 frames 10 units above, so the exit is seen and the next Fall
		// counts as a new entry.
		Player.Frames(3, dt);
		drop.transform.position = onto + new Vector3(0f, 10f, 0f);
		Player.Frames(2, dt);
	}

	[Fact]
	public void PlateWithRainWaterAndASoapDropFoams()
	{
		GameObject rain;
		PlateController plate = Plate(out rain);
		Player.Frame(dt);
		Fall(rain, Vector3.zero);
		Assert.Equal(PlateController.Obsah.water, plate.obsah);
		Assert.Same(plate.meshVoda, plate.indicatorObsahu.sharedMesh);

		GameObject soap = Box("kapka-mydla", new Vector3(0f, 5f, 0f), false, true);
		// The soap drop is recognised by its tag.
		soap.tag = "Kapka-Mydla";
		Fall(soap, Vector3.zero);
		Assert.Equal(PlateController.Obsah.bubbles, plate.obsah);
		Assert.True(plate.particlesPena.isPlaying);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void PlateTakesRainOnlyInViewAndOncePerResetWhichEmptiesItAndPutsItBack()
	{
		GameObject rain;
		PlateController plate = Plate(out rain);
		// The camera is moved 100 units aside so the plate is off-screen, and the rain must then
		// be ignored.
		Camera.main.transform.position = new Vector3(100f, 0f, -10f);
		Player.Frame(dt);
		Fall(rain, Vector3.zero);
		Assert.Equal(PlateController.Obsah.empty, plate.obsah);

		Camera.main.transform.position = new Vector3(0f, 0f, -10f);
		Player.Frame(dt);
		Fall(rain, Vector3.zero);
		// WaterCheck turns false once rain has been taken, so more rain is refused until a reset.
		Assert.False(plate.WaterCheck);
		// The plate is moved inside its range to check that effectStart returns it to the origin.
		plate.transform.position = new Vector3(0.5f, 0.5f, 0f);
		plate.effectStart();
		Assert.Equal(PlateController.Obsah.empty, plate.obsah);
		Assert.True(plate.WaterCheck);
		Assert.Null(plate.indicatorObsahu.sharedMesh);
		Assert.Equal(Vector3.zero, plate.transform.position);
		Assert.Empty(Player.errors);
	}

	static MultiLiquidFillerRainController Filler(out GameObject rain)
	{
		MultiLiquidFillerRainController filler = null;
		GameObject r = null;
		Player.Build(() =>
		{
			Scenes.TouchLevel();
			filler = Solid<MultiLiquidFillerRainController>("filler", Vector3.zero, true);
			filler.wheel = Wheel(new Vector3(3f, 0f, 0f));
			filler.liquidFillers = new LiquidFiller[2];
			for (int i = 0; i < 2; i++)
				filler.liquidFillers[i] = new LiquidFiller { target = Make("hladina" + i, Vector3.zero).transform, start = new Vector3(i, -1f, 0f), end = new Vector3(i, 0f, 0f) };
			r = Solid<Rain>("dest", new Vector3(0f, 10f, 0f), true, true).gameObject;
		});
		rain = r;
		return filler;
	}

	[Fact]
	public void RainFillsTheFillersOnceTheWheelIsTurnedAndCallsComplete()
	{
		GameObject rain;
		MultiLiquidFillerRainController filler = Filler(out rain);
		int completed = 0;
		filler.OnCompleteHandler += () => completed++;
		Player.Frame(dt);
		// A 400° turn must give a rotation ratio of 1 to three decimals before any rain falls.
		TurnWheel(filler.wheel, 400f);
		Assert.Equal(1f, filler.wheel.getRotationRatio(), 3);
		rain.transform.position = Vector3.zero;
		// Eleven seconds of rain with the wheel turned must bring progress to exactly 1 and fire
		// OnCompleteHandler.
		Player.Frames(330, dt);
		Assert.Equal(1f, filler.progress);
		Assert.True(completed > 0);
		Assert.Equal(new Vector3(1f, 0f, 0f), filler.liquidFillers[1].target.position);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void RainWithoutTheWheelStaysShallowAndResetEmptiesTheFiller()
	{
		GameObject rain;
		MultiLiquidFillerRainController filler = Filler(out rain);
		int resets = 0;
		filler.OnResetHandler += () => resets++;
		rain.transform.position = Vector3.zero;
		Player.Frames(330, dt);
		// The same 11 s of rain without the wheel must leave progress only between 0.01 and 0.06.
		Assert.InRange(filler.progress, 0.01f, 0.06f);

		// Rain is lifted away first, so only the wheel turn and the reset affect the values
		// checked below.
		rain.transform.position = new Vector3(0f, 10f, 0f);
		TurnWheel(filler.wheel, 200f);
		// Reset must zero both the progress and the wheel angle, and fire OnResetHandler exactly
		// once.
		filler.effectReset();
		Assert.Equal(0f, filler.progress);
		Assert.Equal(0f, filler.wheel.angle);
		Assert.Equal(1, resets);
		Assert.Empty(Player.errors);
	}

	static void Event(Animation anim, string clip, float t, string info)
	{
		// Adds an event on the clip that calls OnAnimationEvent with info at time t; the finale
		// uses it to send DOOR_HIT_GROUND at 0.5 s into the rip clip.
		anim[clip].clip.AddEvent(new AnimationEvent { functionName = "OnAnimationEvent", stringParameter = info, time = t });
	}

	static void Tap(Vector3 world) { Scenes.Tap(Camera.main, world, dt); }

	static lvl5EndPuzzleControl Level5Finale()
	{
		lvl5EndPuzzleControl p = null;
		Player.Build(() =>
		{
			Scenes.TouchLevel();
			p = Make("puzzle", Vector3.zero).AddComponent<lvl5EndPuzzleControl>();
			p.grateActivator = Solid<SwitchTouch>("mrizka", new Vector3(-3f, 2f, 0f));
			p.fan = Mover<MachinePart>("vrtule", new Vector3(-3f, -2f, 0f), 5f);
			// The fan's trigger slot is 3 units right of the fan, and the mandl's slot is 2 units
			// above the mandl.
			p.fan.slot = Box("slot-vrtule", new Vector3(0f, -2f, 0f), true).transform;
			p.mandl = Mover<MachinePart>("mandl", new Vector3(3f, -3f, 0f), 5f);
			p.mandl.slot = Box("slot-mandl", new Vector3(3f, -1f, 0f), true).transform;
			p.machine = Make("stroj", Vector3.zero).AddComponent<MachineManager>();
			p.machine.parts = new[] { p.fan, p.mandl };
			// Clip names come from the puzzle's own fields, so the clips created match the ones
			// the controller plays.
			p.fanAnim = Scenes.Clips(p.fan.gameObject, p.animClipWork, p.animClipStop, p.animClipFall);
			p.grateAnim = p.grateActivator.gameObject.AddComponent<EffectAnimation>();
			p.grateAnim.animationToSwitch = Scenes.Clips(p.grateActivator.gameObject, "mrizka-open");
			p.svetla = new EffectLight[0];
			GameObject door = Make("dvere", new Vector3(0f, 1f, 0f));
			p.doorAnim = Scenes.Clips(door, p.animClipRip, p.animClipReset);
			Event(p.doorAnim, p.animClipRip, 0.5f, "DOOR_HIT_GROUND");
			p.doorListener = door.AddComponent<AnimationEventListener>();
			p.doorBlock = Make("zaber", new Vector3(0f, 1f, 0f)).AddComponent<EffectFall>();
			p.doorBlock.to = new Vector3(0f, -3f, 0f);
			p.doorDodgeSwitch = Box("uhyb", new Vector3(0f, 0f, 0f), true).collider;
			p.stringMan = Make("lano", Vector3.zero).AddComponent<StringPuzzleManager>();
			p.wheel = Wheel(new Vector3(3f, 3f, 0f));
			p.stringEnd = Solid<StringNodeEnd>("kotva", new Vector3(-3f, 4f, 0f));
			p.stringEnd.radius = 0f;
			p.uzelPuller = Make("uzel", new Vector3(0f, 4f, 0f)).AddComponent<ObjectPuller>();
			p.uzelPuller.wheel = p.wheel;
		});
		// The finale starts from its reset state, plus one frame, before any test input.
		p.effectStart();
		Player.Frame(dt);
		return p;
	}

	[Fact]
	public void Level5FinaleGrateMachineAndWheelRipTheDoorOut()
	{
		lvl5EndPuzzleControl p = Level5Finale();
		// Three taps open the grate and enable the fan.
		for (int i = 0; i < 3; i++) Tap(p.grateActivator.transform.position);
		Assert.True(p.grateAnim.animationToSwitch.isPlaying);
		Assert.True(p.fan.enabled);
		Drag(p.fan.transform.position, p.fan.slot.position);
		Drag(p.mandl.transform.position, p.mandl.slot.position);
		Assert.True(p.fan.placed && p.mandl.placed);
		// With both parts placed, the string end moves to layer 0 and the wheel collider is
		// enabled.
		Assert.Equal(0, p.stringEnd.gameObject.layer);
		Assert.True(p.wheel.collider.enabled);

		// The full wheel turn starts the rip clip, disables the puller and moves the door block
		// out of ready.
		TurnWheel(p.wheel, 400f);
		Assert.True(p.doorAnim[p.animClipRip].enabled);
		Assert.False(p.uzelPuller.enabled);
		Assert.NotEqual(EffectFall.Faze.ready, p.doorBlock.faze);
		// Twenty frames (about 0.67 s) run past the 0.5 s door event, after which the dodge switch
		// is disabled.
		Player.Frames(20, dt);
		Assert.False(p.doorDodgeSwitch.enabled);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void Level5FinaleTakesThreeGrateTapsAndEachStageWaitsForTheOneBefore()
	{
		lvl5EndPuzzleControl p = Level5Finale();
		Vector3 fanStart = p.fan.transform.position;
		// Before the grate opens, dragging the fan onto its slot must fail and leave the fan where
		// it was.
		Drag(fanStart, p.fan.slot.position);
		Assert.False(p.fan.placed);
		Assert.Equal(fanStart, p.fan.transform.position);
		TurnWheel(p.wheel, 400f);
		// The wheel must not turn yet, and the string end stays on layer 2.
		Assert.Equal(0f, p.wheel.angle);
		Assert.Equal(2, p.stringEnd.gameObject.layer);

		// Five taps still leave the count at 3.
		for (int i = 0; i < 5; i++) Tap(p.grateActivator.transform.position);
		Assert.Equal(3, p.grateTapCount);
		Drag(fanStart, p.fan.slot.position);
		Assert.True(p.fan.placed);
		// effectStart clears the tap count and returns the fan to its start, unplaced and
		// disabled.
		p.effectStart();
		Assert.Equal(0, p.grateTapCount);
		Assert.False(p.fan.placed || p.fan.enabled);
		Assert.Equal(fanStart, p.fan.transform.position);
		Assert.Empty(Player.errors);
	}

	// A downhill track of 101 points 0.1 apart, dropping by drop.
	static BezierSegmentation Track(float drop)
	{
		GameObject go = Make("trat", Vector3.zero);
		BezierSegmentation track = go.AddComponent<BezierSegmentation>();
		track.trackSpline = go.AddComponent<BezierSplineComponent>();
		track.bounds = new Bounds(Vector3.zero, new Vector3(40f, 40f, 10f));
		track.segments = new Vector3[101];
		// x runs from 0 to 10; with drop = 2, point 50 is at (5, -1) and point 100 at (10, -2).
		for (int i = 0; i <= 100; i++) track.segments[i] = new Vector3(i * 0.1f, -drop * i / 100f, 0f);
		return track;
	}

	// A cart at progress 0.1 of the track with its seat (the glue the hero sits in).
	static MineCartController Cart(BezierSegmentation track)
	{
		// The cart is placed at the track position for progress 0.1, matching its progress field.
		MineCartController cart = Make("vozik", track.GetPosition(0.1f)).AddComponent<MineCartController>();
		cart.track = track;
		cart.progress = 0.1f;
		GameObject seat = Scenes.Child(cart.gameObject, "sedadlo", new Vector3(0f, 0.5f, 0f));
		// The seat is a trigger 0.5 above the cart, carrying the PlatformGlue the hero boards.
		seat.AddComponent<BoxCollider>().isTrigger = true;
		cart.platform = seat.AddComponent<PlatformGlue>();
		return cart;
	}

	[Fact]
	public void MineCartSetsOffHalfASecondAfterTheHeroBoardsAndCrashesPastTheEnd()
	{
		BezierSegmentation track = null;
		MineCartController cart = null;
		GameObject hero = null;
		Player.Build(() =>
		{
			Scenes.Cameras();
			hero = Scenes.Hero(new Vector3(-5f, 5f, 0f));
			track = Track(2f);
			cart = Cart(track);
		});
		MineCartController crashed = null;
		track.OnPassEndHandler += c => crashed = c;
		Player.Frames(10, dt);
		Assert.True(cart.locked);
		hero.transform.position = cart.platform.transform.position;
		// After 12 frames (0.4 s) on the seat the cart is still locked; 6 more frames (0.6 s in
		// all) must release it.
		Player.Frames(12, dt);
		Assert.True(cart.locked);
		Player.Frames(6, dt);
		Assert.False(cart.locked);
		// Boarding parents the hero to the seat.
		Assert.Same(cart.platform.transform, hero.transform.parent);

		// Waits up to 600 frames for the cart to pass the track end, which OnPassEndHandler
		// reports with the cart.
		for (int i = 0; i < 600 && crashed == null; i++) Player.Frame(dt);
		Assert.Same(cart, crashed);
		Assert.True(cart.crashed);
		float y = cart.transform.position.y;
		Player.Frames(10, dt);
		// After the crash, the cart must fall more than 0.1 within 10 frames.
		Assert.True(cart.transform.position.y < y - 0.1f);
		Assert.Empty(Player.errors);
	}

	// The lift's brake holds the cart until the accelerator, armed once the cart is boarded, swaps it for the gas.
	[Fact]
	public void LiftButtonPlaysItsAnimationAndTheAcceleratorSwapsBrakeForGas()
	{
		ZvedaciPlosinaTlacitko lift = null;
		MineCartController cart = null;
		GameObject hero = null;
		Player.Build(() =>
		{
			Scenes.TouchLevel();
			hero = Scenes.Hero(new Vector3(-5f, 5f, 0f));
			BezierSegmentation track = Track(2f);
			cart = Cart(track);
			lift = Make("plosina", Vector3.zero).AddComponent<ZvedaciPlosinaTlacitko>();
			lift.tlacitko = Solid<SwitchCollision>("tlacitko", new Vector3(-5f, 0f, 0f));
			lift.effectAnimation = lift.gameObject.AddComponent<EffectAnimation>();
			lift.effectAnimation.animationToSwitch = Scenes.Clips(lift.gameObject, "plosina-up");
			lift.acceleratorButton = Solid<SwitchTouch>("plyn", new Vector3(-3f, 3f, 0f));
			lift.vozik = cart.platform;
			lift.brakeTrigger = Make("brzda", Vector3.zero).AddComponent<TrackTrigger>();
			lift.gasTrigger = Make("plyn", Vector3.zero).AddComponent<TrackTrigger>();
			foreach (TrackTrigger t in new[] { lift.brakeTrigger, lift.gasTrigger }) t.track = track;
			VelocityTrackTrigger brake = lift.brakeTrigger.gameObject.AddComponent<VelocityTrackTrigger>();
			brake.trigger = lift.brakeTrigger;
			brake.friction = 1f;
			VelocityTrackTrigger gas = lift.gasTrigger.gameObject.AddComponent<VelocityTrackTrigger>();
			gas.trigger = lift.gasTrigger;
			gas.velocity = 0.01f;
		});
		lift.effectStart();
		// After effectStart only the brake is on, and the accelerator ignores taps.
		Assert.True(lift.brakeTrigger.enabled);
		Assert.False(lift.gasTrigger.enabled || lift.acceleratorButton.enabled);
		Tap(lift.acceleratorButton.transform.position);
		Assert.False(lift.gasTrigger.enabled);

		// A non-kinematic hero dropped from y = 2 lands on the button at (-5, 0) and starts the
		// lift animation.
		hero.GetComponent<Rigidbody>().isKinematic = false;
		hero.transform.position = new Vector3(-5f, 2f, 0f);
		Player.Frames(30, dt);
		Assert.True(lift.effectAnimation.animationToSwitch.isPlaying);

		// The hero is made kinematic again and placed in the seat to board the cart.
		hero.GetComponent<Rigidbody>().isKinematic = true;
		hero.transform.position = cart.platform.transform.position;
		Player.Frames(30, dt);
		Assert.False(cart.locked);
		Assert.True(lift.acceleratorButton.enabled);
		float held = cart.progress;
		Player.Frames(30, dt);
		// With friction 1 on the brake, progress must not change over 30 frames.
		Assert.Equal(held, cart.progress);

		// The tap swaps brake for gas, and the gas velocity of 0.01 must raise progress by more
		// than 0.05 in 30 frames.
		Tap(lift.acceleratorButton.transform.position);
		Assert.False(lift.brakeTrigger.enabled);
		Assert.True(lift.gasTrigger.enabled);
		Player.Frames(30, dt);
		Assert.True(cart.progress > held + 0.05f);
		Assert.Empty(Player.errors);
	}
}
