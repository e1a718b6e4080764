/*
 * Builds small Unity scenes through Player.Build and drives them frame by frame with a fixed step,
 * faking one finger with the mouse: Press, Drag, Turn and Tap turn world points into screen points
 * through Camera.main and advance Player frames. Builders such as Cloud, Portal, Boat and Turbine
 * wire components and set their fields inside the Build lambda, before the first frame runs. Level
 * has to be built first in each scene, because every input helper reads Camera.main. Each test
 * checks puzzle state after a set number of frames, calls the reset entry point directly where one
 * is tested, and ends by asserting Player.errors is empty.
 */
using UnityEngine;
using Xunit;

// Puzzles and set pieces: clouds, cable car, oven portal, boat and turbine here with the shared scene parts,
// creatures and mechanisms in PuzzleTests.CreaturesAndMechanisms.cs.
public partial class PuzzleTests : GameTest
{
	/// <summary>
	/// Every frame count in the tests is in these steps, so 30 frames is one second of game time
	/// and 60 frames is two.
	/// </summary>
	const float dt = 1f / 30f;

	// The level's dispatcher (updated before the input, so scripts a gesture creates start first), cameras, fingers.
	static Camera Level()
	{
		Make("CentralDispatch", Vector3.zero).AddComponent<CentralDispatch>();
		Camera main = Scenes.TouchLevel();
		main.gameObject.AddComponent<AudioListener>();
		return main;
	}

	static void Press(Vector3 world)
	{
		// The world point becomes a screen point, so tests can aim at objects in world units; the
		// frame that follows sees the button go down before any move.
		Input.mousePosition = Camera.main.WorldToScreenPoint(world);
		Input.SetMouseButton(0, true);
		Player.Frame(dt);
	}

	static void Release()
	{
		// The button goes up before the frame, so that frame is the one in which the release is
		// seen.
		Input.SetMouseButton(0, false);
		Player.Frame(dt);
	}

	/// <summary>
	/// Two calls in a row make the double tap that splits a cloud.
	/// </summary>
	static void Tap(Vector3 world) { Scenes.Tap(Camera.main, world, dt); }

	/// <summary>
	/// The pointer jumps from start to end on the first held frame rather than sliding, and the
	/// remaining frames give the dragged object time to catch up; the turbine tests pass 60 frames
	/// for that reason.
	/// </summary>
	static void Drag(Vector3 from, Vector3 to, int frames = 30)
	{
		Press(from);
		Input.mousePosition = Camera.main.WorldToScreenPoint(to);
		Player.Frames(frames, dt);
		Release();
	}

	static BoxCollider Box(GameObject parent, string name, Vector3 local, Vector3 size, bool trigger)
	{
		// With a null parent the box is a root object and local is its position; otherwise local
		// is an offset from the parent.
		BoxCollider box = (parent != null ? Scenes.Child(parent, name, local) : Make(name, local)).AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	// The hero without input.
	static Mimpi Hero(Vector3 at)
	{
		GameObject hero = Scenes.Hero(at);
		// The motor is added but disabled before Mimpi is added.
		hero.AddComponent<MimpiMotorRigid>().enabled = false;
		return hero.AddComponent<Mimpi>();
	}

	static EffectAudio Sound(GameObject parent, string name)
	{
		EffectAudio audio = Scenes.Child(parent, name, Vector3.zero).AddComponent<EffectAudio>();
		// The clip list is empty rather than unset.
		audio.audioClips = new AudioClip[0];
		return audio;
	}

	// Wind: a particle flow whose particles linger around at.
	static FlowController Wind(Vector3 at, bool on)
	{
		GameObject go = Make("wind", at);
		// The particle system is on the object before FlowController is added, so the two are side
		// by side from the start.
		go.AddComponent<ParticleSystem>();
		FlowController flow = go.AddComponent<FlowController>();
		flow.density = 300;
		flow.emitterRadius = 0.3f;
		flow.isOn = on;
		flow.bounds = new Bounds(Vector3.zero, new Vector3(10f, 10f, 10f));
		return flow;
	}

	// A draggable cloud: its collider, a solid platform child, a merger trigger; splits into split, merges into merged.
	static CloudController Cloud(GameObject go, GameObject split, GameObject merged)
	{
		// The go may be a prefab from Player.Prefab or a scene child, so prefabs and scene clouds
		// get the same wiring; the kinematic body means code moves it, not physics.
		go.AddComponent<BoxCollider>().size = new Vector3(2f, 1f, 1f);
		go.AddComponent<Rigidbody>().isKinematic = true;
		CloudController cloud = go.AddComponent<CloudController>();
		cloud.min = new Vector2(-5f, -5f);
		cloud.max = new Vector2(5f, 5f);
		cloud.detriggerGlue = new PlatformGlue[0];
		// The solid child is the only non-trigger part; the first test checks that its isTrigger
		// flag flips while the cloud is held.
		cloud.solidControlers = new[] { Box(go, "solid", Vector3.zero, new Vector3(2f, 0.5f, 1f), false).gameObject.AddComponent<SolidityControl>() };
		cloud.slucovac = Box(go, "merger", Vector3.zero, new Vector3(2f, 1f, 1f), true).gameObject.AddComponent<SlucovacMraku>();
		cloud.slucovac.mergedPrefab = merged;
		ObjectFingerPincher pincher = go.AddComponent<ObjectFingerPincher>();
		// The pincher holds the split prefab; a null split or merged prefab leaves that side
		// unset.
		pincher.mrak = cloud;
		pincher.splitPrefab = split;
		return cloud;
	}

	// A cloud puzzle with one cloud at the origin: its halves merge back into a whole cloud.
	static CloudPuzzleManager Clouds()
	{
		// The two prefabs point at each other: a half merges into a whole, and a whole splits into
		// halves.
		GameObject half = Player.Prefab("cloudHalf"), whole = Player.Prefab("cloudWhole");
		Cloud(half, null, whole);
		Cloud(whole, half, null);
		CloudPuzzleManager manager = Make("clouds", Vector3.zero).AddComponent<CloudPuzzleManager>();
		// The scene cloud starts whole, so one double tap gives two halves and a merge gives back
		// a whole.
		manager.mraky = new[] { Cloud(Scenes.Child(manager.gameObject, "cloud", Vector3.zero), half, whole) };
		return manager;
	}

	[Fact]
	public void CloudIsPassThroughWhileHeldSplitsOnADoubleTapAndResetReclones()
	{
		CloudPuzzleManager manager = null;
		Player.Build(() => { Level(); manager = Clouds(); });
		// Twenty frames pass before kopie is read, and Assert.Single both checks that it has
		// exactly one cloud and returns that cloud.
		Player.Frames(20, dt);
		CloudController cloud = Assert.Single(manager.kopie);
		Collider solid = cloud.solidControlers[0].collider;

		// The solid child is already a trigger on the press frame itself.
		Press(Vector3.zero);
		Assert.True(solid.isTrigger);
		// Thirty screen pixels up, held for 20 frames, must lift the cloud above y = 0.2.
		Input.mousePosition += new Vector3(0f, 30f, 0f);
		Player.Frames(20, dt);
		Assert.True(cloud.transform.position.y > 0.2f);
		Release();
		// One more frame after the release passes before the solid child is checked again.
		Player.Frame(dt);
		Assert.False(solid.isTrigger);

		Tap(cloud.transform.position);
		Tap(cloud.transform.position);
		Player.Frame(dt);
		Assert.Equal(2, manager.kopie.Count);
		// Unity's overloaded == makes a destroyed object equal null, so the held cloud is gone and
		// two halves replaced it.
		Assert.True(cloud == null);

		// effectStart is the reset; one frame later there is again a single copy and a single
		// CloudController in the scene.
		manager.effectStart();
		Player.Frame(dt);
		Assert.Single(manager.kopie);
		Assert.Single(Object.FindObjectsOfType(typeof(CloudController)));
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void SplitHalvesMergeOnlyOnceTheyHavePartedAndMetAgain()
	{
		CloudPuzzleManager manager = null;
		Player.Build(() => { Level(); manager = Clouds(); });
		Player.Frames(20, dt);
		Tap(Vector3.zero);
		Tap(Vector3.zero);
		Player.Frames(10, dt);
		Assert.Equal(2, manager.kopie.Count);
		// The drag starts at x = 0.5 so it grabs one half and parks it at x = 3.5; kopie still
		// holding two shows the halves did not merge while they overlapped at the split.
		Drag(new Vector3(0.5f, 0f, 0f), new Vector3(3.5f, 0f, 0f));
		CloudController moved = manager.kopie.Find(c => c.transform.position.x > 2f);
		Assert.Equal(2, manager.kopie.Count);
		// Dragging the far half back to x = 0.5 makes them meet again, and the name check shows
		// the result is a cloudWhole instance.
		Drag(moved.transform.position, new Vector3(0.5f, 0f, 0f));
		Player.Frames(5, dt);
		CloudController merged = Assert.Single(manager.kopie);
		Assert.StartsWith("cloudWhole", merged.name);
		Assert.Single(Object.FindObjectsOfType(typeof(CloudController)));
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void LightningFromADraggedCloudStartsTheCableCarOncePerReset()
	{
		CloudPuzzleManager manager = null;
		LanovkaController car = null;
		Player.Build(() =>
		{
			Level();
			manager = Make("clouds", Vector3.zero).AddComponent<CloudPuzzleManager>();
			// Null prefabs mean this cloud neither splits nor merges.
			CloudController storm = Cloud(Scenes.Child(manager.gameObject, "storm", Vector3.zero), null, null);
			// The flash sits one unit below the storm, so dragging the storm to (3, -1) puts the
			// flash at (3, -2), the cabin's position.
			Box(storm.gameObject, "flash", new Vector3(0f, -1f, 0f), Vector3.one, true).gameObject.AddComponent<Flash>();
			manager.mraky = new[] { storm };
			GameObject cabin = Make("cabin", new Vector3(3f, -2f, 0f));
			car = cabin.AddComponent<LanovkaController>();
			car.cabinCollider = Box(cabin, "body", Vector3.zero, Vector3.one, false);
			car.startSwitch = cabin.AddComponent<SwitchCollisionStay>();
			car.cabin_light = Scenes.Child(cabin, "light", Vector3.zero);
			car.pathAnimation = cabin.AddComponent<EffectAnimationCycled>();
			car.pathAnimation.animationToSwitch = Scenes.Clips(cabin, "jizda");
			car.pathAnimation.cycleStates = new[] { "jizda" };
			car.cloudManager = manager;
		});
		Player.Frames(5, dt);
		// The start switch stays off until lightning reaches the cabin.
		Assert.False(car.startSwitch.enabled);
		Drag(Vector3.zero, new Vector3(3f, -1f, 0f));
		Assert.True(car.startSwitch.enabled);
		Assert.True(car.cabin_light.activeSelf);

		// effectStart turns the switch and light off at once, with no frame run; the storm still
		// stands over the cabin, and within three frames the switch is on again.
		car.effectStart();
		Assert.False(car.startSwitch.enabled);
		Assert.False(car.cabin_light.activeSelf);
		Player.Frames(3, dt);
		Assert.True(car.startSwitch.enabled);
		Assert.Empty(Player.errors);
	}

	// The portal: tap, water run, cloud spawner, oven with its door, motor, teleport; 40 frames run.
	static PortalPuzzle Portal(int maxClouds)
	{
		PortalPuzzle portal = null;
		Player.Build(() =>
		{
			Level();
			GameObject cloud = Player.Prefab("cloud");
			Cloud(cloud, null, null);
			portal = Portal(cloud);
			// maxClouds is set inside the Build lambda, so it already holds when the first frame
			// runs.
			portal.maxClouds = maxClouds;
		});
		Player.Frames(40, dt);
		return portal;
	}

	static PortalPuzzle Portal(GameObject cloudPrefab)
	{
		GameObject go = Make("portal", Vector3.zero);
		PortalPuzzle portal = go.AddComponent<PortalPuzzle>();
		portal.recDel = go.AddComponent<ReceiverDelegate>();
		portal.recDel.bounds = new Bounds(Vector3.zero, Vector3.one);
		portal.liquidFillerControllerLarge = Scenes.Child(go, "large", Vector3.zero).AddComponent<MultiLiquidFillerController>();
		portal.liquidFillerControllerSmall = Scenes.Child(go, "small", Vector3.zero).AddComponent<MultiLiquidFillerController>();
		portal.liquidFillerControllerLarge.wheel = Scenes.Child(go, "wheelL", Vector3.zero).AddComponent<WheelRotator>();
		portal.liquidFillerControllerSmall.wheel = Scenes.Child(go, "wheelS", Vector3.zero).AddComponent<WheelRotator>();
		GameObject drop = Scenes.Child(go, "drop", Vector3.zero);
		EffectParticleSystem water = drop.AddComponent<EffectParticleSystem>();
		water.particles = drop.AddComponent<ParticleSystem>();
		water.delayBeforeComplete = 0.5f;
		// One EffectParticleSystem serves as both waterDrop and particleSystem.
		portal.waterDrop = portal.particleSystem = water;
		portal.waterTrigger = Scenes.Child(go, "waterTrigger", Vector3.zero).AddComponent<SwitchTrigger>();
		portal.kohoutekButton = Box(go, "tap", new Vector3(-4f, 2f, 0f), Vector3.one, false).gameObject.AddComponent<TouchButton>();
		// The animation holds both clips, and the two fields take them out of it by name.
		portal.kohoutekAnimation = Scenes.Clips(portal.kohoutekButton.gameObject, "zaseknut", "spadl");
		portal.kohoutekZaseknut = portal.kohoutekAnimation["zaseknut"].clip;
		portal.kohoutekSpadl = portal.kohoutekAnimation["spadl"].clip;
		// The oven is a 2-unit trigger box at (4, 0); the door slider sits 3 units below it.
		portal.cloudDetector = Box(go, "oven", new Vector3(4f, 0f, 0f), new Vector3(2f, 2f, 2f), true).gameObject.AddComponent<CloudDetector>();
		portal.ovenDoor = Box(go, "door", new Vector3(4f, -3f, 0f), Vector3.one, false).gameObject.AddComponent<TouchSlider>();
		portal.ovenDoor.thumb = Scenes.Child(portal.ovenDoor.gameObject, "thumb", Vector3.zero).transform;
		portal.cloudPrefab = cloudPrefab;
		// The first portal test asserts that a new cloud appears exactly here.
		portal.cloudOrigin = new Vector3(0f, 2f, 0f);
		portal.cloudMin = new Vector2(-6f, -4f);
		portal.cloudMax = new Vector2(6f, 1f);
		portal.motorAnimation = Scenes.Clips(Scenes.Child(go, "motor", Vector3.zero), "motor");
		portal.motorAnimation.clip = portal.motorAnimation["motor"].clip;
		portal.energyOutEffect = Scenes.Child(go, "energy", Vector3.zero).AddComponent<ParticleSystem>();
		portal.jacobsLadder = Scenes.Child(go, "ladder", new Vector3(100f, 0f, 0f)).AddComponent<JacobsLadder>();
		portal.teleportTrigger = Scenes.Child(go, "teleport", Vector3.zero);
		portal.audioCableSparks = new EffectAudio[0];
		return portal;
	}

	[Fact]
	public void TapWaterMakesACloudChargedInTheShutOvenUntilTheTeleportOpens()
	{
		PortalPuzzle portal = Portal(4);
		Tap(portal.kohoutekButton.transform.position);
		Player.Frames(20, dt);
		Assert.Equal(1, portal.createdClouds);
		CloudController cloud = (CloudController)Object.FindObjectOfType(typeof(CloudController));
		Assert.Equal(new Vector3(0f, 2f, 0f), cloud.transform.position);

		// The door slider is set to (1, 0) for one frame while the cloud is dragged into the oven,
		// then set back to zero.
		portal.ovenDoor.sliderValue = new Vector2(1f, 0f);
		Player.Frame(dt);
		Drag(cloud.transform.position, new Vector3(4f, 0f, 0f));
		portal.ovenDoor.sliderValue = Vector2.zero;
		Player.Frames(20, dt);
		// After 20 frames the charged cloud can no longer be moved, but the teleport stays shut
		// until 30 more frames have passed.
		Assert.False(cloud.movable);
		Assert.False(portal.teleportTrigger.activeSelf);
		Player.Frames(30, dt);
		Assert.True(portal.teleportTrigger.activeSelf);
		Assert.True(portal.motorAnimation.isPlaying);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void TapBreaksPastMaxCloudsAndResetRestoresThePortal()
	{
		PortalPuzzle portal = Portal(1);
		Vector3 tap = portal.kohoutekButton.transform.position;
		// With maxClouds at 1 the first tap makes the one allowed cloud.
		Tap(tap);
		Player.Frames(40, dt);
		Tap(tap);
		// The second tap plays the spadl state instead of making a cloud, and a third tap plays
		// nothing.
		Assert.True(portal.kohoutekAnimation["spadl"].enabled);
		Player.Frames(40, dt);
		Tap(tap);
		Assert.False(portal.kohoutekAnimation.isPlaying);
		Player.Frames(40, dt);
		Assert.Equal(1, portal.createdClouds);

		// effectStart sets the count back to 0 and removes the cloud within one frame, after which
		// a tap makes a cloud again.
		portal.effectStart();
		Player.Frame(dt);
		Assert.Equal(0, portal.createdClouds);
		Assert.Null(Object.FindObjectOfType(typeof(CloudController)));
		Player.Frames(40, dt);
		Tap(tap);
		Player.Frames(20, dt);
		Assert.Equal(1, portal.createdClouds);
		Assert.Empty(Player.errors);
	}

	// A boat whose sails (lowered) stand in the wind; 10 frames run.
	static BoatFlowSignal Boat(out FlowController wind)
	{
		BoatFlowSignal sails = null;
		FlowController flow = null;
		Player.Build(() =>
		{
			Level();
			// The wind and the sails both stand at x = 2, the sails as a child of the boat at the
			// origin.
			flow = Wind(new Vector3(2f, 0f, 0f), true);
			GameObject boat = Make("boat", Vector3.zero);
			sails = Scenes.Child(boat, "sails", new Vector3(2f, 0f, 0f)).AddComponent<BoatFlowSignal>();
			sails.bounds = new Bounds(Vector3.zero, new Vector3(2f, 2f, 1f));
			sails.boatMover = boat.AddComponent<EffectBoatMover>();
			sails.boatMover.posTo = new Vector3(10f, 0f, 0f);
		});
		// Ten frames run before the test takes over; flow is handed out through wind only after
		// Build has filled it.
		Player.Frames(10, dt);
		wind = flow;
		return sails;
	}

	[Fact]
	public void RaisedSailsInTheWindMoveTheBoat()
	{
		FlowController wind;
		BoatFlowSignal sails = Boat(out wind);
		Assert.Equal(0f, sails.boatMover.progress);
		// Dragging from y = -0.5 to 0.5 raises the sails, and within 30 frames progress passes
		// 0.09.
		Drag(new Vector3(2f, -0.5f, 0f), new Vector3(2f, 0.5f, 0f), 5);
		Player.Frames(30, dt);
		Assert.True(sails.boatMover.progress > 0.09f);
		Assert.True(sails.boatMover.transform.position.x > 0.05f);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void SailsAtHalfOrWithoutWindLeaveTheBoatStill()
	{
		FlowController wind;
		BoatFlowSignal sails = Boat(out wind);
		// Stopping at y = -0.05 leaves the sails at half, and the boat does not move.
		Drag(new Vector3(2f, -0.5f, 0f), new Vector3(2f, -0.05f, 0f), 5);
		Player.Frames(30, dt);
		Assert.Equal(0f, sails.boatMover.progress);
		wind.turnOff();
		Drag(new Vector3(2f, -0.5f, 0f), new Vector3(2f, 0.5f, 0f), 5);
		Player.Frames(30, dt);
		Assert.Equal(0f, sails.boatMover.progress);
		// Once the wind is back, five frames are enough to move the fully raised boat.
		wind.turnOn();
		Player.Frames(5, dt);
		Assert.True(sails.boatMover.progress > 0f);
		Assert.Empty(Player.errors);
	}

	static void Turn(Vector3 centre, float degrees)
	{
		// The press starts on a circle of radius 0.4 around the centre.
		Press(centre + Vector3.right * 0.4f);
		// Each step turns the pointer 10 degrees about the z axis, counter-clockwise from +x
		// toward +y, one frame per step; a 350-degree turn is 35 steps.
		for (float a = 10f; a <= degrees; a += 10f)
		{
			Input.mousePosition = Camera.main.WorldToScreenPoint(centre + Quaternion.AngleAxis(a, Vector3.forward) * Vector3.right * 0.4f);
			Player.Frame(dt);
		}
		Release();
	}

	// A turbine on the floor at the origin, its holder at (3, 0) with the wheel above it.
	static TurbinaController Turbine(FlowController wind)
	{
		// The floor's top face is at y = -1.
		Box(null, "floor", new Vector3(0f, -1.5f, 0f), new Vector3(20f, 1f, 2f), false);
		// The holder is a 0.5-unit trigger at (3, 0).
		GameObject holder = Box(null, "holder", new Vector3(3f, 0f, 0f), new Vector3(0.5f, 0.5f, 0.5f), true).gameObject;
		holder.AddComponent<TurbinaHolder>().holdEnabled = true;
		GameObject go = Make("turbine", Vector3.zero);
		go.AddComponent<BoxCollider>();
		go.AddComponent<Rigidbody>();
		TurbinaController turbine = go.AddComponent<TurbinaController>();
		turbine.moveSpeed = 500f;
		turbine.min = new Vector2(-5f, -5f);
		turbine.max = new Vector2(5f, 5f);
		turbine.detriggerGlue = new PlatformGlue[0];
		turbine.snapPoint = holder.GetComponent<TurbinaHolder>();
		turbine.snapAudio = Sound(go, "snap");
		turbine.rotorAudio = Sound(go, "rotor");
		turbine.shakeAnimator = Scenes.Clips(go, "shake");
		turbine.rotorAnimator = Scenes.Clips(Scenes.Child(go, "rotor", Vector3.zero), "turbina_vrtule_idle", "turbina_vrtule_rotate");
		// The wheel is a child of the holder, not the turbine, so it sits at (3, 2) whether or not
		// the turbine is there.
		turbine.rotator = Box(holder, "wheel", new Vector3(0f, 2f, 0f), Vector3.one, false).gameObject.AddComponent<WheelRotator>();
		turbine.rotator.moveSpeed = 720f;
		// The wind starts off at x = 20; the first turbine test checks that starting the motor
		// switches it on.
		turbine.vitr = new[] { wind };
		turbine.particles = new ParticleSystem[0];
		turbine.camTriggerA = Box(null, "camA", Vector3.zero, Vector3.one, true).gameObject.AddComponent<CameraTrigger>();
		turbine.camTriggerB = Box(null, "camB", Vector3.zero, Vector3.one, true).gameObject.AddComponent<CameraTrigger>();
		return turbine;
	}

	[Fact]
	public void TurbineDraggedOntoItsHolderSnapsAndItsWheelStartsTheMotorOnce()
	{
		TurbinaController turbine = null;
		FlowController wind = null;
		Player.Build(() => { Level(); wind = Wind(new Vector3(20f, 0f, 0f), false); turbine = Turbine(wind); });
		Player.Frames(10, dt);
		Drag(turbine.transform.position, new Vector3(3f, 0f, 0f), 60);
		// After 60 frames the turbine hangs under the holder and can no longer be dragged.
		Assert.Equal(turbine.snapPoint.transform, turbine.transform.parent);
		Assert.False(turbine.movable);

		Turn(turbine.rotator.transform.position, 350f);
		Player.Frames(5, dt);
		Assert.True(turbine.motorIsOn);
		Assert.True(turbine.rotorAnimator["turbina_vrtule_rotate"].enabled);
		Assert.True(wind.isOn);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void TurbineSnapsOnlyToAnOpenHolderAndResetTakesItBack()
	{
		TurbinaController turbine = null;
		FlowController wind = null;
		Player.Build(() => { Level(); wind = Wind(new Vector3(20f, 0f, 0f), false); turbine = Turbine(wind); });
		// holdEnabled is cleared after Build but before the first frame.
		turbine.snapPoint.holdEnabled = false;
		Player.Frames(10, dt);
		Drag(turbine.transform.position, new Vector3(3f, 0f, 0f), 60);
		Assert.Null(turbine.transform.parent);
		turbine.snapPoint.holdEnabled = true;
		// The turbine is dragged away and back, so it leaves the holder and enters it again after
		// the holder is opened.
		Drag(turbine.transform.position, new Vector3(0f, 0f, 0f), 60);
		Drag(turbine.transform.position, new Vector3(3f, 0f, 0f), 60);
		Assert.NotNull(turbine.transform.parent);
		Turn(turbine.rotator.transform.position, 350f);
		Player.Frames(5, dt);
		Assert.True(turbine.motorIsOn);

		// reset acts at once, with no frame run: the turbine is unparented and back at the origin,
		// the motor and the wind are off, and the wheel's collider is disabled.
		turbine.reset();
		Assert.Null(turbine.transform.parent);
		Assert.Equal(Vector3.zero, turbine.transform.position);
		Assert.False(turbine.motorIsOn || wind.isOn);
		Assert.False(turbine.rotator.collider.enabled);
		Assert.Empty(Player.errors);
	}
}
