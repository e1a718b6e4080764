/*
 * Adds creature and mechanism puzzles to PuzzleTests. Helpers such as Fish, Mussel, Pendulum,
 * Switches, Piano, Matrix and Part build each puzzle's objects and wire them together inside the
 * scene that Level() sets up. Each test builds its scene with Player.Build, then drives it with
 * frames, taps, drags or direct position changes, and checks states, counters, save statistics and
 * effect results. Several tests also call the puzzle's start or reset, or move pieces back, to
 * show that it can be solved again. Every test ends with no logged errors.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Fish, bird, mussel, pendulum, granule, switches, piano, rhino, diodes, totem.
public partial class PuzzleTests
{
	static FishController Fish(int hunger)
	{
		GameObject go = Make("fish", Vector3.zero);
		FishController fish = go.AddComponent<FishController>();
		// The fish starts fully hungry, and each fly eaten lowers hunger. With hunger 1, one fly
		// is enough to feed it.
		fish.hunger = fish.maxHunger = hunger;
		fish.eatAnim = Scenes.Clips(go, "open", "close");
		fish.animClipOpen = "open";
		fish.animClipClose = "close";
		// One empty array is shared by both swarm lists, so this fish has no swarms to react to.
		fish.swarmEat = fish.swarmDontEat = new InteractiveMeshSwarmControl[0];
		Box(go, "mouth", Vector3.zero, Vector3.one, true).gameObject.AddComponent<FishEatController>().fishControl = fish;
		GameObject fly = Player.Prefab("fly");
		fly.tag = "fly";
		fly.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
		// The fly is kinematic, so it moves only under its scripts and can be tapped while it
		// wanders.
		fly.AddComponent<Rigidbody>().isKinematic = true;
		fly.AddComponent<ObjectRandomMover>();
		SwitchTouch touch = fly.AddComponent<SwitchTouch>();
		touch.effect = new EffectBase[] { fly.AddComponent<FlyController>() };
		// Flies spawn 3 units above the fish, and the spawner knows the fish so it can stop once
		// the fish is fed.
		FlySpawner spawner = Make("flies", new Vector3(0f, 3f, 0f)).AddComponent<FlySpawner>();
		spawner.flyPrefab = fly;
		spawner.fish = fish;
		return fish;
	}

	[Fact]
	public void ATappedFlyFallsIntoTheFishUntilItIsFed()
	{
		// Registers level 7 so the feeding can be counted in that level's saved stats.
		AnalyticsManager.AddLevel(7);
		Player.Build(() => { Level(); Fish(1); });
		Player.Frames(5, dt);
		FlyController fly = (FlyController)Object.FindObjectOfType(typeof(FlyController));
		Tap(fly.transform.position);
		Player.Frames(60, dt);
		// A destroyed Unity object compares equal to null, which is how the eaten fly is detected.
		Assert.True(fly == null);
		Assert.Equal(0, ((FishController)Object.FindObjectOfType(typeof(FishController))).hunger);
		Assert.Equal(1, SaveManager.GetLevelStats(7).fishFeeded);
		// 30 more frames keep the count at 1 and no new fly appears, because spawning stops once
		// the fish is fed.
		Player.Frames(30, dt);
		Assert.Equal(1, SaveManager.GetLevelStats(7).fishFeeded);
		Assert.Null(Object.FindObjectOfType(typeof(FlyController)));
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void TheDogInAFishMouthOrAMusselDies()
	{
		Mimpi dog = null;
		MusleController mussel = null;
		Player.Build(() => { Level(); Fish(1).transform.position = new Vector3(-4f, 0f, 0f); mussel = Mussel(); dog = Hero(new Vector3(0f, 3f, 0f)); });
		Player.Frame(dt);
		// The dog is put straight into the fish's mouth trigger at x -4. It dies, and the fish's
		// hunger stays at 1.
		dog.transform.position = new Vector3(-4f, 0f, 0f);
		Player.Frames(2, dt);
		Assert.True(dog.dying);
		Assert.Equal(1, ((FishController)Object.FindObjectOfType(typeof(FishController))).hunger);

		dog.dying = false;
		// x 1.5 is inside the mussel's 4-wide catch box but outside its 0.5-wide snap box.
		// Reaching the catch box kills the dog and shuts the mussel.
		dog.transform.position = new Vector3(1.5f, 0f, 0f);
		Player.Frames(2, dt);
		Assert.True(dog.dying);
		Assert.False(mussel.mouthOpen);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void RideableFishSwimsToFoodInTheWaterOnlyWithTheDogOnIt()
	{
		AnalyticsManager.AddLevel(7);
		FishControllerRider fish = null;
		Mimpi dog = null;
		Player.Build(() =>
		{
			Level();
			InteractiveMeshSwarmControl swarm = Make("swarm", new Vector3(4f, 2f, 0f)).AddComponent<InteractiveMeshSwarmControl>();
			// A single swarm member with radius 0 places the food exactly at the swarm's position.
			swarm.count = 1;
			swarm.radius = 0f;
			GameObject go = Make("fish", Vector3.zero);
			fish = go.AddComponent<FishControllerRider>();
			fish.moveSpeed = 4f;
			fish.min = new Vector3(-10f, -10f, -10f);
			fish.max = new Vector3(10f, 10f, 10f);
			fish.swarmEat = new[] { swarm };
			fish.sleepParticle = go.AddComponent<ParticleSystem>();
			fish.oko = Scenes.Clips(Scenes.Child(go, "eye", Vector3.zero), "FishEye_open", "FishEye_close", "FishEye_reset");
			fish.anim = Scenes.Clips(go, "fish-open-new", "fish-close-new", "fish-eat", "fish-swim", "fish-reset");
			fish.eventListener = go.AddComponent<AnimationEventListener>();
			fish.colliderGlue = Box(go, "back", new Vector3(0f, 0.5f, 0f), new Vector3(1f, 0.5f, 1f), true).gameObject.AddComponent<PlatformGlue>();
			fish.detector = Box(go, "eyes", new Vector3(3f, 0f, 0f), new Vector3(8f, 2f, 1f), true).gameObject.AddComponent<FishFoodDetector>();
			fish.detector.swarmDetect = new[] { swarm };
			fish.eatCollider = Box(go, "mouth", new Vector3(0.5f, 0f, 0f), Vector3.one, true);
			dog = Hero(new Vector3(-5f, 0f, 0f));
		});
		Player.Frames(5, dt);
		Tap(new Vector3(4f, 2f, 0f));
		Player.Frames(40, dt);
		// The tapped food is detected, but the fish stays at x 0 while nobody rides it.
		Assert.True(fish.detector.gotFood());
		Assert.Equal(0f, fish.transform.position.x);

		// The dog is placed on the fish's back glue. Within 45 frames it is parented there, and
		// the fish swims past x 3 and eats, which counts as one feeding for level 7.
		dog.transform.position = new Vector3(0f, 0.5f, 0f);
		Player.Frames(45, dt);
		Assert.Equal(fish.colliderGlue.transform, dog.transform.parent);
		Assert.Equal(FishControllerRider.Faze.eating, fish.faze);
		Assert.True(fish.transform.position.x > 3f);
		Assert.Equal(1, SaveManager.GetLevelStats(7).fishFeeded);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void TheSwordfishHuntsTheDogIntoTheBirdWhichEatsItAndResetRewindsTheBird()
	{
		BirdController bird = null;
		SwordfishLauncher launcher = null;
		GameObject dog = null;
		Player.Build(() =>
		{
			Level();
			dog = Scenes.Hero(new Vector3(-6f, -2f, 0f));
			GameObject go = Make("bird", new Vector3(0f, -2f, 0f));
			bird = go.AddComponent<BirdController>();
			bird.detector = Box(go, "beak", Vector3.zero, new Vector3(2f, 2f, 1f), true).gameObject.AddComponent<TagDetector>();
			bird.detector.tags = new[] { "Enemy" };
			bird.birdAnim = Scenes.Clips(go, "ptak_jap_idle", "ptak_jap_attack_02");
			// The event halfway through the attack clip is where the bird takes the caught fish.
			bird.birdAnim["ptak_jap_attack_02"].clip.AddEvent(new AnimationEvent { functionName = "parentFish", time = 0.5f });
			bird.bodyHelper = go.AddComponent<BirdBodyHelper>();
			bird.bodyHelper.fishHolder = Scenes.Child(go, "claws", new Vector3(0f, 1f, 0f));
			bird.bodyHelper.splines = new LineStraight[0];
			GameObject fish = Make("swordfish", new Vector3(-3f, -3.5f, 0f));
			fish.tag = "Enemy";
			fish.AddComponent<SphereCollider>().radius = 0.2f;
			fish.AddComponent<Rigidbody>().useGravity = false;
			FishController3 fc = fish.AddComponent<FishController3>();
			fc.heartSystem = fish.AddComponent<ParticleSystem>();
			// A mask of -1 lets the swordfish's raycasts hit every layer.
			fc.raycastMask = -1;
			fc.speed = 1f;
			launcher = Make("launcher", fish.transform.position).AddComponent<SwordfishLauncher>();
			launcher.fish = fc;
			EffectSolveBird solve = go.AddComponent<EffectSolveBird>();
			solve.bird = bird;
			solve.fish = launcher;
			fc.OnSwordfishDie = solve;
		});
		GameObject swordfish = launcher.fish.gameObject;
		for (int i = 0; i < 30; i++)
		{
			// 30 steps of 0.3 carry the dog 9 units, from x -6 to x 3.
			dog.transform.position += new Vector3(0.3f, 0f, 0f); // runs past, above the fish, to the bird's far side
			Player.Frame(dt);
		}
		Player.Frames(90, dt);
		Assert.Equal(bird.bodyHelper.fishHolder.transform, swordfish.transform.parent);
		Assert.Equal(SwordfishLauncher.State.killed, launcher.state);
		// Afterwards the swordfish hangs from the bird's claws and its launcher is in the killed
		// state.
		Assert.False(launcher.fish.getStihani());

		// Starting the bird again rewinds its attack clip to time 0 and disables it.
		bird.effectStart();
		AnimationState attack = bird.birdAnim["ptak_jap_attack_02"];
		Assert.False(attack.enabled);
		Assert.Equal(0f, attack.time);
		Assert.Empty(Player.errors);
	}

	static MusleController Mussel()
	{
		GameObject go = Make("mussel", Vector3.zero);
		MusleController mussel = go.AddComponent<MusleController>();
		// The tap target is a solid shell 1.5 below the mussel's centre. The two detectors sit at
		// the centre.
		mussel.tapCollider = Box(go, "shell", new Vector3(0f, -1.5f, 0f), Vector3.one, false).gameObject;
		mussel.anim = Scenes.Clips(go, "open", "close");
		mussel.animClipOpen = "open";
		mussel.animClipClose = "close";
		TagDetector outer = Box(go, "catch", Vector3.zero, new Vector3(4f, 1f, 1f), true).gameObject.AddComponent<TagDetector>();
		TagDetector inner = Box(go, "snap", Vector3.zero, new Vector3(0.5f, 1f, 1f), true).gameObject.AddComponent<TagDetector>();
		outer.tags = inner.tags = new[] { "Player", "Enemy" };
		// The wide catch box comes first and the narrow snap box second. The tests read
		// detectors[0] as the one that holds a caught fish.
		mussel.detectors = new[] { outer, inner };
		return mussel;
	}

	[Fact]
	public void MusselShutsOnATapAndEatsAFishCaughtTwice()
	{
		MusleController mussel = null;
		Rigidbody fish = null;
		Player.Build(() =>
		{
			Level();
			mussel = Mussel();
			GameObject go = Make("fish", new Vector3(-4f, 0f, 0f));
			go.tag = "Enemy";
			go.AddComponent<SphereCollider>().radius = 0.2f;
			fish = go.AddComponent<Rigidbody>();
			fish.useGravity = false;
			go.AddComponent<FishController3>().heartSystem = go.AddComponent<ParticleSystem>();
		});
		Player.Frame(dt);
		Tap(mussel.tapCollider.transform.position);
		// A tap shuts the mussel at once, and it opens again within 40 frames.
		Assert.False(mussel.mouthOpen);
		Player.Frames(40, dt);
		Assert.True(mussel.mouthOpen);

		// At 5 units/s the fish from x -4 reaches the catch box edge at x -2 after 0.4 s (12
		// frames), well inside the 20 frames.
		fish.velocity = new Vector3(5f, 0f, 0f);
		Player.Frames(20, dt);
		Assert.False(mussel.mouthOpen);
		Assert.Equal(mussel.detectors[0].transform, fish.transform.parent);
		Player.Frames(40, dt);
		// Within 40 more frames the caught fish is eaten and destroyed.
		Assert.True(mussel.mecounEaten);
		Assert.True(fish == null);
		Player.Frames(40, dt);
		// Once it has eaten, the mussel is still shut 40 frames later.
		Assert.False(mussel.mouthOpen);
		Assert.Empty(Player.errors);
	}

	static BonePendulumController Pendulum()
	{
		GameObject go = Make("pendulum", Vector3.zero);
		BonePendulumController bone = go.AddComponent<BonePendulumController>();
		bone.pendulum = Scenes.Child(go, "rope", new Vector3(0f, 3f, 0f)).AddComponent<PendulumAnimator>();
		// The bone hangs 5 below the rope's pivot, which puts it at y -2, level with the wall 3 to
		// the right.
		bone.pendulum.target = Scenes.Child(bone.pendulum.gameObject, "bone", new Vector3(0f, -5f, 0f)).transform;
		bone.boneHole = Scenes.Child(go, "wall", new Vector3(3f, 0f, 0f)).AddComponent<BoneHoleController>();
		// One child per wall state, indexed by the faze values that the tests read: 0 whole, 1
		// cracked, 2 broken.
		bone.boneHole.fazeDiry = new[] { Scenes.Child(go, "whole", Vector3.zero), Scenes.Child(go, "cracked", Vector3.zero), Scenes.Child(go, "broken", Vector3.zero) };
		bone.smoke = go.AddComponent<ParticleSystem>();
		bone.shadow = Scenes.Child(go, "shadow", new Vector3(0f, -3f, 0f)).transform;
		return bone;
	}

	[Fact]
	public void HardPendulumHitsCrackTheWallUntilItBreaks()
	{
		BonePendulumController bone = null;
		Player.Build(() => { Level(); bone = Pendulum(); });
		// Within 2 s the swinging bone cracks the wall (faze 1) and raises smoke. Four more
		// seconds break it (faze 2), showing only the broken child.
		Player.Frames(60, dt);
		Assert.Equal(1, bone.boneHole.faze);
		Assert.True(bone.boneHole.fazeDiry[1].activeSelf);
		Assert.True(bone.smoke.particleCount > 0);
		Player.Frames(120, dt);
		Assert.Equal(2, bone.boneHole.faze);
		Assert.True(bone.boneHole.fazeDiry[2].activeSelf);
		Assert.False(bone.boneHole.fazeDiry[0].activeSelf);
		Assert.Equal(132f, bone.pendulum.maxAngle);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void SoftPendulumHitsLeaveTheWallAndResetMendsIt()
	{
		BonePendulumController bone = null;
		Player.Build(() => { Level(); bone = Pendulum(); });
		Player.Frames(60, dt);
		// Starting the effect restores the whole wall and clears the smoke. After that, a minimum
		// hit speed of 10 makes every hit too soft to crack it in 180 frames.
		bone.effectStart();
		Assert.Equal(0, bone.boneHole.faze);
		Assert.True(bone.boneHole.fazeDiry[0].activeSelf);
		Assert.Equal(0, bone.smoke.particleCount);
		bone.minHitVelocity = 10f;
		Player.Frames(180, dt);
		Assert.Equal(0, bone.boneHole.faze);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void GranuleFallsOnATapThenSlidesEachTimeTheDogLandsOnIt()
	{
		GranuleControl granule = null;
		Rigidbody dog = null;
		Player.Build(() =>
		{
			Level();
			GameObject go = Box(null, "granule", Vector3.zero, new Vector3(2f, 1f, 1f), false).gameObject;
			granule = go.AddComponent<GranuleControl>();
			granule.anim = Scenes.Clips(go, "fall", "slide1", "slide2");
			granule.animClip1 = "fall";
			granule.animClip2 = "slide1";
			granule.animClip3 = "slide2";
			// Each clip's event at 1 s calls setState with the done state passed as its int
			// parameter.
			granule.anim["fall"].clip.AddEvent(new AnimationEvent { functionName = "setState", intParameter = (int)GranuleControl.State.fallDone, time = 1f });
			granule.anim["slide1"].clip.AddEvent(new AnimationEvent { functionName = "setState", intParameter = (int)GranuleControl.State.slide1Done, time = 1f });
			granule.glue = Box(go, "top", new Vector3(0f, 0.6f, 0f), new Vector3(2f, 0.2f, 1f), true).gameObject.AddComponent<PlatformGlue>();
			dog = Scenes.Hero(new Vector3(-4f, 3f, 0f)).rigidbody;
		});
		Player.Frame(dt);
		Tap(granule.transform.position);
		Assert.Equal(GranuleControl.State.fall, granule.state);
		Assert.True(granule.anim["fall"].enabled);
		Player.Frames(35, dt);
		// 35 frames pass the fall clip's event at 1 s (30 frames).
		Assert.Equal(GranuleControl.State.fallDone, granule.state); // the fall clip's end event

		// The hero body is released to physics and dropped onto the granule's top glue. Landing
		// starts the first slide.
		dog.isKinematic = false;
		dog.position = new Vector3(0f, 2f, 0f);
		Player.Frames(30, dt);
		Assert.Equal(GranuleControl.State.slide1, granule.state);
		Assert.True(granule.anim["slide1"].enabled);
		Player.Frames(20, dt);
		Assert.Equal(GranuleControl.State.slide1Done, granule.state);
		// After slide1 is done, a second drop starts slide2. The slide2 clip has no end event, so
		// only the state is checked.
		dog.position = new Vector3(0f, 2f, 0f);
		Player.Frames(30, dt);
		Assert.Equal(GranuleControl.State.slide2, granule.state);
		Assert.Empty(Player.errors);
	}

	// Two glowing buttons over two lights; variant 0: button 1 lights both, variant 1: button 2 does.
	static MultipleSwitchesButtons Switches(GameObject door)
	{
		GameObject go = Make("switches", Vector3.zero);
		MultipleSwitchesButtons multi = go.AddComponent<MultipleSwitchesButtons>();
		multi.variants = new[] { "12,2", "1,12" };
		multi.switches = new SwitchTouch[2];
		multi.buttonSprites = new EffectSpriteSwitch[2];
		multi.lights = new EffectLightCycle[2];
		for (int i = 0; i < 2; i++)
		{
			// Buttons are at x -2 and 1, below the lights placed at the same x positions.
			GameObject button = Box(go, "button" + i, new Vector3(3f * i - 2f, -2f, 0f), Vector3.one, false).gameObject;
			multi.buttonSprites[i] = button.AddComponent<EffectSpriteSwitch>();
			multi.buttonSprites[i].sprite = button.AddComponent<tk2dSprite>();
			multi.buttonSprites[i].spriteImgs = new[] { "off", "on" };
			multi.switches[i] = button.AddComponent<SwitchTouch>();
			multi.switches[i].effect = new EffectBase[] { multi.buttonSprites[i] };
			multi.lights[i] = Scenes.Child(go, "light" + i, new Vector3(3f * i - 2f, 2f, 0f)).AddComponent<EffectLightCycle>();
			multi.lights[i].sprite = multi.lights[i].gameObject.AddComponent<tk2dSprite>();
			multi.lights[i].colors = new[] { Color.black, Color.yellow };
		}
		EffectAppear open = go.AddComponent<EffectAppear>();
		open.tgt = door;
		multi.effect = new EffectBase[] { open };
		// With resetting off, the switches stay in their solved state.
		multi.resetting = false;
		return multi;
	}

	[Fact]
	public void TheVariantsButtonLightsEveryLampAndSolvesTheSwitchesWithMatchingHints()
	{
		MultipleSwitchesButtons multi = null;
		GameObject door = null;
		HintTrigger hints = null;
		GameObject[] prefabs = { Player.Prefab("hintA"), Player.Prefab("hintB") };
		Player.Build(() =>
		{
			Level();
			door = Make("door", Vector3.zero);
			multi = Switches(door);
			hints = Box(null, "hintZone", Vector3.zero, Vector3.one, true).gameObject.AddComponent<HintTrigger>();
			hints.hints = new[] { new HintDef() };
			MultipleSwitchesHint hint = multi.gameObject.AddComponent<MultipleSwitchesHint>();
			hint.hintTrigger = hints;
			hint.multiswitch = multi;
			hint.variants = new[] { new MultipleSwitchesHintVariant { hintPrefabs = new[] { prefabs[0] } }, new MultipleSwitchesHintVariant { hintPrefabs = new[] { prefabs[1] } } };
		});
		Player.Frame(dt);
		// The hint shown is the prefab of whichever variant the component picked.
		Assert.Same(prefabs[multi.variantIndex], hints.hints[0].hint);
		Assert.False(door.activeSelf);

		// Tapping the picked variant's button lights both lamps (index 1, yellow) and makes the
		// door appear.
		Tap(multi.switches[multi.variantIndex].transform.position);
		Assert.True(door.activeSelf);
		Assert.Equal(new[] { 1, 1 }, new[] { multi.lights[0].getCurrentIndex(), multi.lights[1].getCurrentIndex() });
		Assert.Equal(Color.yellow, multi.lights[1].sprite.color);
		// The button's own effect list still holds only its sprite switch.
		Assert.Single(multi.switches[0].effect);
		Assert.Empty(Player.errors);
	}

	static T Switched<T>(GameObject go) where T : EffectBase
	{
		T effect = go.AddComponent<T>();
		// The trigger starts the new effect when something enters the object's collider.
		go.AddComponent<SwitchTrigger>().effect = new EffectBase[] { effect };
		return effect;
	}

	// Six note triggers on the floor (x 0..5) and three note platforms above (x 0..2, y 3).
	static PianoPuzzleManager Piano()
	{
		GameObject go = Make("piano", Vector3.zero);
		PianoPuzzleManager piano = go.AddComponent<PianoPuzzleManager>();
		// The reset trigger is 20 below the floor.
		piano.noteResetTrigger = Box(go, "reset", new Vector3(0f, -20f, 0f), Vector3.one, true).gameObject.AddComponent<SwitchTrigger>();
		piano.noteTriggers = new NoteTriggerController[6];
		for (int i = 0; i < 6; i++)
		{
			NoteTriggerController note = Switched<NoteTriggerController>(Box(go, "note" + i, new Vector3(i, 0f, 0f), new Vector3(0.8f, 0.5f, 1f), true).gameObject);
			note.visualNormal = Scenes.Child(note.gameObject, "normal", Vector3.zero);
			note.visualCorrect = Scenes.Child(note.gameObject, "correct", Vector3.zero);
			note.visualWrong = Scenes.Child(note.gameObject, "wrong", Vector3.zero);
			piano.noteTriggers[i] = note;
		}
		piano.notePlatforms = new NotePlatformController[3];
		for (int i = 0; i < 3; i++)
		{
			GameObject step = Scenes.Child(go, "platform" + i, new Vector3(i, 3f, 0f));
			NotePlatformController platform = step.AddComponent<NotePlatformController>();
			platform.anim = Scenes.Clips(step, "lvl4-piano-nota-prileti", "lvl4-piano-nota-odleti");
			platform.redSkin = Scenes.Child(step, "red", Vector3.zero);
			platform.redSkin.AddComponent<MeshRenderer>();
			platform.switchTrigger = Switched<ResetterBase>(Box(step, "top", Vector3.zero, new Vector3(0.8f, 0.5f, 1f), true).gameObject);
			piano.notePlatforms[i] = platform;
		}
		return piano;
	}

	[Fact]
	public void NotesRaisePlatformsInOrderAndACollapsingOneResetsThePiano()
	{
		PianoPuzzleManager piano = null;
		Mimpi dog = null;
		Player.Build(() => { Level(); piano = Piano(); dog = Hero(new Vector3(-3f, 0f, 0f)); });
		Player.Frame(dt);
		// The notes that collapse come from the piano. The good note is taken as any note that is
		// neither the first nor one of these.
		List<NoteTriggerController> wrong = new List<NoteTriggerController>(piano.collapsingTriggers);
		NoteTriggerController good = System.Array.Find(piano.noteTriggers, n => n != piano.noteTriggers[0] && !wrong.Contains(n));
		// Three frames on each note in turn (the first, the good one, then a wrong one) raise one
		// platform per note. The wrong note's platform, the third, is marked as collapsing.
		foreach (NoteTriggerController note in new[] { piano.noteTriggers[0], good, wrong[0] })
		{
			dog.transform.position = note.transform.position;
			Player.Frames(3, dt);
		}
		Assert.True(piano.notePlatforms[0].raised && piano.notePlatforms[1].raised && piano.notePlatforms[2].raised);
		Assert.True(good.visualCorrect.activeSelf);
		Assert.True(wrong[0].visualWrong.activeSelf);
		Assert.False(piano.notePlatforms[1].collapsing);
		Assert.True(piano.notePlatforms[2].collapsing);

		// Standing on platform 1 leaves the others raised. Stepping onto the collapsing platform 2
		// drops platforms 0 and 2 and shows its red skin.
		dog.transform.position = piano.notePlatforms[1].transform.position;
		Player.Frames(6, dt);
		Assert.True(piano.notePlatforms[2].raised);
		dog.transform.position = piano.notePlatforms[2].transform.position;
		Player.Frames(6, dt);
		Assert.False(piano.notePlatforms[0].raised || piano.notePlatforms[2].raised);
		Assert.True(piano.notePlatforms[2].redSkin.renderer.enabled);
		// After the collapse, the good note raises platform 0 again and platform 1 stays down.
		dog.transform.position = good.transform.position;
		Player.Frames(3, dt);
		Assert.True(piano.notePlatforms[0].raised);
		Assert.False(piano.notePlatforms[1].raised);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void TappingTheWalkmanTogglesTheRhinosMusic()
	{
		NosorozciPuzzle rhino = null;
		Player.Build(() =>
		{
			Level();
			GameObject go = Make("rhino", Vector3.zero);
			EffectAudio walkman = Sound(go, "walkman");
			// 44100 × 60 samples at 44100 Hz is a 60 s mono clip, which keeps playing for the
			// whole test.
			walkman.audioClips = new[] { AudioClip.Create("song", 44100 * 60, 1, 44100, false, false) };
			rhino = go.AddComponent<NosorozciPuzzle>();
			rhino.audioWalkman = walkman;
			rhino.animNosorozec = go.AddComponent<EffectAnimationCycled>();
			rhino.animNosorozec.animationToSwitch = Scenes.Clips(go, "dance", "stand");
			// The rhino plays its first clip on its own, so the music and the dance are running
			// from the start.
			rhino.animNosorozec.animationToSwitch.playAutomatically = true;
			rhino.animNosorozec.cycleStates = new[] { "dance", "stand" };
			rhino.icoNote = Scenes.Child(go, "note", Vector3.zero);
			rhino.switchTouch = Box(go, "walkman", new Vector3(2f, 0f, 0f), Vector3.one, false).gameObject.AddComponent<SwitchTouch>();
			rhino.switchTouch.effect = new EffectBase[0];
		});
		Player.Frame(dt);
		Assert.True(rhino.audioWalkman.isPlaying);
		// Each tap on the walkman toggles the state. Music off hides the note icon and switches
		// the rhino to stand; on again brings back the note and the dance.
		Tap(rhino.switchTouch.transform.position);
		Assert.False(rhino.audioWalkman.isPlaying);
		Assert.False(rhino.icoNote.activeSelf);
		Assert.True(rhino.animNosorozec.animationToSwitch["stand"].enabled);
		Tap(rhino.switchTouch.transform.position);
		Assert.True(rhino.audioWalkman.isPlaying);
		Assert.True(rhino.icoNote.activeSelf);
		Assert.True(rhino.animNosorozec.animationToSwitch["dance"].enabled);
		Assert.Empty(Player.errors);
	}

	// A 2x2 diode grid (a 2x2 collider at the origin) whose solution is the top row.
	static TouchMatrix Matrix(GameObject door)
	{
		GameObject go = Make("matrix", Vector3.zero);
		TouchMatrix matrix = go.AddComponent<TouchMatrix>();
		matrix.collisionBox = go.AddComponent<BoxCollider>();
		matrix.collisionBox.size = new Vector3(2f, 2f, 1f);
		matrix.gridSize = 2;
		matrix.reseni = new[] { true, true, false, false };
		matrix.diods = new EffectMeshChange[4];
		for (int i = 0; i < 4; i++)
		{
			// Integer division lays out the diodes row by row. Index 0 is at (-0.5, 0.5), 1 at
			// (0.5, 0.5), 2 at (-0.5, -0.5) and 3 at (0.5, -0.5).
			GameObject diode = Scenes.Child(go, "diode" + i, new Vector3(i % 2 - 0.5f, 0.5f - i / 2, -1f));
			diode.AddComponent<MeshFilter>();
			matrix.diods[i] = diode.AddComponent<EffectMeshChange>();
			matrix.diods[i].meshes = new[] { new Mesh(), new Mesh() };
		}
		EffectAppear open = go.AddComponent<EffectAppear>();
		open.tgt = door;
		matrix.effect = new EffectBase[] { open };
		return matrix;
	}

	[Fact]
	public void DrawingTheDiodePatternSolvesTheMatrix()
	{
		TouchMatrix matrix = null;
		GameObject door = null;
		Player.Build(() => { Level(); door = Make("door", Vector3.zero); matrix = Matrix(door); });
		Player.Frame(dt);
		// Dragging across the top row lights diodes 0 and 1, matching the solution.
		Drag(new Vector3(-0.5f, 0.5f, 0f), new Vector3(0.5f, 0.5f, 0f), 2);
		Assert.True(matrix.solved);
		Assert.True(door.activeSelf);
		Assert.Equal(new[] { 1, 1, 0, 0 }, System.Array.ConvertAll(matrix.diods, d => d.getCurrentIndex()));
		Assert.Empty(Player.errors);
	}

	static ObjectFingerMoverGrav Part(string name, Vector3 at)
	{
		GameObject go = Make(name, at);
		go.AddComponent<BoxCollider>();
		go.AddComponent<Rigidbody>();
		ObjectFingerMoverGrav part = go.AddComponent<ObjectFingerMoverGrav>();
		part.moveSpeed = 500f;
		part.min = new Vector2(-5f, -5f);
		part.max = new Vector2(5f, 5f);
		part.detriggerGlue = new PlatformGlue[0];
		return part;
	}

	[Fact]
	public void TotemPartsStackedInOrderLockAndStartTheEffects()
	{
		TotemController totem = null;
		GameObject door = null;
		Player.Build(() =>
		{
			Level();
			// The floor's top is at y -3, so the unit-sized parts at y -2.5 rest on it.
			Box(null, "floor", new Vector3(0f, -3.5f, 0f), new Vector3(20f, 1f, 2f), false);
			door = Make("door", Vector3.zero);
			totem = Make("totem", Vector3.zero).AddComponent<TotemController>();
			// The container spans y -1 to 3 and x -1 to 1.
			totem.container = new Bounds(new Vector3(0f, 1f, 0f), new Vector3(2f, 4f, 2f));
			totem.parts = new[] { Part("head", new Vector3(-3f, -2.5f, 0f)), Part("body", new Vector3(3f, -2.5f, 0f)) };
			EffectAppear open = totem.gameObject.AddComponent<EffectAppear>();
			open.tgt = door;
			totem.effects = new EffectBase[] { open };
		});
		Player.Frames(10, dt);
		Drag(totem.parts[0].transform.position, new Vector3(0f, 1f, 0f), 60);
		Player.Frames(5, dt);
		// The head, dropped at the container point (0, 1), stays there. With one part in place the
		// door stays shut.
		Assert.Equal(new Vector3(0f, 1f, 0f), totem.parts[0].transform.position);
		Assert.False(door.activeSelf);
		Drag(totem.parts[1].transform.position, new Vector3(0f, 2.5f, 0f), 60);
		Player.Frames(5, dt);
		// The body is dropped at y 2.5 and ends at y 3. With both parts placed, the effect runs,
		// and both parts lock.
		Assert.Equal(3f, totem.parts[1].transform.position.y, 3);
		Assert.True(door.activeSelf);
		Assert.False(totem.parts[0].movable || totem.parts[1].movable);
		Assert.False(totem.parts[1].enabled);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void SwitchesStayUnsolvedUntilEveryLampIsLitAndResetDarkensThem()
	{
		MultipleSwitchesButtons multi = null;
		GameObject door = null;
		Player.Build(() => { Level(); door = Make("door", Vector3.zero); multi = Switches(door); });
		Player.Frame(dt);
		// The right button is the picked variant's button and the other is the second one. Other
		// then right lights only some lamps; a second tap on other completes them.
		Vector3 right = multi.switches[multi.variantIndex].transform.position, other = multi.switches[1 - multi.variantIndex].transform.position;
		Tap(other);
		Tap(right);
		Assert.False(door.activeSelf);
		Tap(other);
		Assert.True(door.activeSelf);

		// Reset darkens both lights, puts the button sprites back to image 0 and hides the door,
		// after which the right button alone solves it again.
		multi.Reset();
		Assert.False(door.activeSelf);
		Assert.Equal(new[] { 0, 0 }, new[] { multi.lights[0].getCurrentIndex(), multi.lights[1].getCurrentIndex() });
		Assert.Equal(0, multi.buttonSprites[0].curImg);
		Tap(right);
		Assert.True(door.activeSelf);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void AWrongDiodePatternIsNotSolvedAndResetClearsTheGrid()
	{
		TouchMatrix matrix = null;
		GameObject door = null;
		Player.Build(() => { Level(); door = Make("door", Vector3.zero); matrix = Matrix(door); });
		Player.Frame(dt);
		// Dragging down the left column lights diodes 0 and 2, which is not the top row.
		Drag(new Vector3(-0.5f, 0.5f, 0f), new Vector3(-0.5f, -0.5f, 0f), 2);
		Assert.False(matrix.solved);
		// Taps toggle single diodes. Clearing diode 2 and lighting diode 1 gives the top row.
		Tap(new Vector3(-0.5f, -0.5f, 0f));
		Tap(new Vector3(0.5f, 0.5f, 0f));
		Assert.True(matrix.solved);
		// Once solved, the grid ignores taps, so diode 3 stays dark.
		Tap(new Vector3(0.5f, -0.5f, 0f));
		Assert.Equal(0, matrix.diods[3].getCurrentIndex());

		// Starting the matrix effect clears the grid, marks it unsolved and hides the door.
		matrix.effectStart();
		Assert.False(matrix.solved);
		Assert.All(matrix.diods, d => Assert.Equal(0, d.getCurrentIndex()));
		Assert.False(door.activeSelf);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void SnappedTotemCompletesOnlyInSequenceOrder()
	{
		TotemPuzzleManager totem = null;
		GameObject done = null;
		Player.Build(() =>
		{
			Level();
			done = Make("done", Vector3.zero);
			totem = Make("totem", Vector3.zero).AddComponent<TotemPuzzleManager>();
			totem.sequence = new Snapper[3];
			for (int i = 0; i < 3; i++)
			{
				GameObject piece = Box(null, "piece" + i, new Vector3(2f * i, -3f, 0f), new Vector3(1.2f, 1.2f, 1f), true).gameObject;
				piece.AddComponent<Rigidbody>().isKinematic = true;
				piece.AddComponent<ResetPosition>();
				totem.sequence[i] = piece.AddComponent<Snapper>();
			}
			// The bottom piece starts at the origin, where the others are stacked on it.
			totem.sequence[0].transform.position = Vector3.zero;
			EffectAppear appear = totem.gameObject.AddComponent<EffectAppear>();
			appear.tgt = done;
			totem.effects = new EffectBase[] { appear };
		});
		Transform bottom = totem.sequence[0].transform, middle = totem.sequence[1].transform, top = totem.sequence[2].transform;
		Player.Frame(dt);
		// Placed near the top of the bottom piece, the top piece snaps to y 1.
		top.position = new Vector3(0f, 0.8f, 0f);
		Player.Frames(2, dt);
		Assert.Equal(new Vector3(0f, 1f, 0f), top.position);
		middle.position = new Vector3(0f, 1.8f, 0f);
		Player.Frames(2, dt);
		// The middle piece snaps onto the top piece. Stacked out of sequence order, this does not
		// complete the totem.
		Assert.Same(totem.sequence[1], totem.sequence[2].snappedTop);
		Assert.False(done.activeSelf);

		// Starting the manager sends the pieces back to their start positions (the top piece to
		// (4,-3)) and clears the bottom piece's snap.
		totem.effectStart();
		Player.Frames(2, dt);
		Assert.Equal(new Vector3(4f, -3f, 0f), top.position);
		Assert.Null(totem.sequence[0].snappedTop);
		// Stacking the middle piece and then the top piece, in sequence order, shows the done
		// object.
		middle.position = new Vector3(0f, 0.8f, 0f);
		Player.Frames(2, dt);
		top.position = new Vector3(0f, 1.8f, 0f);
		Player.Frames(2, dt);
		Assert.True(done.activeSelf);
		Assert.Empty(Player.errors);
	}
}
