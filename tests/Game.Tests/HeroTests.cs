/*
 * Tests the hero through a test player that steps fixed 1/60 s frames, setting input between steps
 * and then checking the state of the motor, deaths, animation, skins and cut-scenes. Hero builds
 * the player object with its motor, animation controller, sprite child, skin holder and bubble
 * child, and gives one bubble controller to both Mimpi and the motor. Scene builds a one-off scene
 * with cameras and keyboard input and lets it settle for 30 frames. Level registers and starts
 * "lvl1" and lets it run 10 frames. Tests that count deaths subscribe to the static
 * Mimpi.MimpiDiedHandler after building, and most end by requiring Player.errors to be empty.
 */
using System;
using UnityEngine;
using Xunit;

// The hero.
public class HeroTests : GameTest
{
	/// <summary>
	/// One frame step. For example, 30 frames are 0.5 s and 120 frames are 2 s.
	/// </summary>
	const float dt = 1f / 60f;

	/// <summary>
	/// Each clip gets two empty frames at 10 fps with the Once wrap mode, so at these settings a
	/// clip lasts 0.2 s, or 12 frames of 1/60 s. With no names the clip array is empty.
	/// </summary>
	static tk2dSpriteAnimation Clips(params string[] names)
	{
		tk2dSpriteAnimation anim = new tk2dSpriteAnimation();
		anim.clips = new tk2dSpriteAnimationClip[names.Length];
		for (int i = 0; i < names.Length; i++)
			anim.clips[i] = new tk2dSpriteAnimationClip { name = names[i], frames = new[] { new tk2dSpriteAnimationFrame(), new tk2dSpriteAnimationFrame() }, fps = 10f, wrapMode = tk2dSpriteAnimationClip.WrapMode.Once };
		return anim;
	}

	internal static Mimpi Hero(Vector3 at)
	{
		// The "Player" tag and the collider let triggers and zones in other tests recognise the
		// hero. Rigidbody gravity is switched off on this object.
		GameObject go = Make("Mimpi", at);
		go.tag = "Player";
		go.AddComponent<SphereCollider>();
		go.AddComponent<Rigidbody>().useGravity = false;
		MimpiMotorRigid motor = go.AddComponent<MimpiMotorRigid>();
		motor.particles = go.AddComponent<ParticleSystem>();
		MimpiAnimationController anim = go.AddComponent<MimpiAnimationController>();
		// The sprite sits 0.2 to the right of the root. The direction test expects this offset to
		// mirror to -0.2 when the hero faces left.
		anim.sprite = Scenes.Child(go, "sprite", new Vector3(0.2f, 0f, 0f)).AddComponent<tk2dAnimatedSprite>();
		// These clip names are the values the tests later read back from curAnim, such as "walk",
		// "bark_standing" and "piss".
		anim.sprite.anim = Clips("stand", "walk", "jump_vert_up", "jump_vert_down", "hit_sitting", "piss", "bark_standing");
		anim.skinHolder = Scenes.Child(go, "skinHolder", Vector3.zero);
		// The bubble sits 0.1 to the right of the root and is expected to mirror to -0.1 when the
		// hero faces left.
		GameObject bubble = Scenes.Child(go, "bubble", new Vector3(0.1f, 0f, 0f));
		anim.bubble = bubble;
		BubbleController bc = bubble.AddComponent<BubbleController>();
		bc.bCollider = bubble.AddComponent<SphereCollider>();
		bc.bCollider.radius = 0.7f;
		GameObject look = Scenes.Child(bubble, "look", Vector3.zero);
		look.AddComponent<MeshRenderer>();
		// The bubble's visible child has its own library with the "bubble" and "break" clips.
		look.AddComponent<tk2dAnimatedSprite>().anim = Clips("bubble", "break");
		bc.hitAnim = look.AddComponent<Animation>();
		Mimpi mimpi = go.AddComponent<Mimpi>();
		// Mimpi and the motor hold the same BubbleController instance.
		mimpi.bubble = motor.bubble = bc;
		return mimpi;
	}

	/// <summary>
	/// The box is centred on at and extends half its size each way. For example, a 20x1 floor at
	/// the origin spans y -0.5 to 0.5, so its top is at 0.5. The box is solid unless trigger is
	/// set.
	/// </summary>
	static GameObject Box(Vector3 at, Vector3 size, bool trigger = false)
	{
		GameObject go = Make("box", at);
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
		return go;
	}

	/// <summary>
	/// mimpi is only assigned when the build callback runs. Cameras come first, then the extra
	/// geometry from more, then the hero, so the hero spawns among colliders that already exist.
	/// </summary>
	static Mimpi Scene(Action more, Vector3 at)
	{
		Mimpi mimpi = null;
		Scenes.Keyboard();
		Player.Build(() =>
		{
			Scenes.Cameras();
			more();
			mimpi = Hero(at);
		});
		// These 30 frames (0.5 s) let the hero drop onto whatever more built before the test
		// starts asserting.
		Player.Frames(30, dt);
		return mimpi;
	}

	// Level 1 ("lvl1"): checkpoints 101 at x 0 and 102 at x 6 on a floor up to x 10, water beyond it, the hero at 101.
	static Mimpi Level(Action more = null)
	{
		// The floor box centred at x 4 with width 12 spans x -2 to 10 and has its top at y 0.5.
		// The water trigger centred at x 14 with width 8 spans x 10 to 18 and y -4 to 0. The hero
		// is created before more runs, unlike in Scene.
		Mimpi mimpi = null;
		Scenes.Keyboard();
		Player.RegisterScene("lvl1", () =>
		{
			Scenes.TouchLevel();
			Make("Dpad", Vector3.zero).AddComponent<DpadInput>();
			Make("Level", Vector3.zero).AddComponent<CheckPointManager>();
			Box(new Vector3(4f, 0f, 0f), new Vector3(12f, 1f, 1f));
			Scenes.CheckPoint(101, new Vector3(0f, 1.5f, 0f));
			Scenes.CheckPoint(102, new Vector3(6f, 1.5f, 0f));
			Box(new Vector3(14f, -2f, 0f), new Vector3(8f, 4f, 1f), true).AddComponent<SwimableLiquid>();
			mimpi = Hero(new Vector3(0f, 1f, 0f));
			if (more != null) more();
		});
		Scenes.InGameScreensBut();
		Player.Start("lvl1");
		// Ten frames let the level's components start before the test begins.
		Player.Frames(10, dt);
		return mimpi;
	}

	/// <summary>
	/// The button is released only after stepping, so it stays down for exactly the given number of
	/// frames.
	/// </summary>
	static void Hold(string button, int frames)
	{
		Input.SetButton(button, true);
		Player.Frames(frames, dt);
		Input.SetButton(button, false);
	}

	[Fact]
	public void MotorWalksOnInputAndJumpsFromTheBoxItStandsOn()
	{
		// The floor's top is at 0.5 and a default SphereCollider has radius 0.5, so the resting
		// centre is 0.5 + 0.5 = 1. The spawn point at 1.2 drops the hero 0.2 onto the floor.
		Mimpi mimpi = Scene(() => Box(Vector3.zero, new Vector3(20f, 1f, 1f)), new Vector3(0f, 1.2f, 0f));
		Assert.True(mimpi.motor.grounded);
		Assert.Equal(1f, mimpi.transform.position.y, 2);

		// Thirty frames (0.5 s) of full right input must carry the hero more than 1 unit.
		Input.SetAxis("Horizontal", 1f);
		Player.Frames(30, dt);
		Input.SetAxis("Horizontal", 0f);
		Assert.True(mimpi.transform.position.x > 1f, "walked " + mimpi.transform.position.x);

		Hold("Jump", 15);
		Assert.True(mimpi.transform.position.y > 1.5f, "jumped " + mimpi.transform.position.y);
		// After a 0.25 s jump, 90 frames (1.5 s) are allowed for landing back at the resting
		// height of 1.
		Player.Frames(90, dt);
		Assert.True(mimpi.motor.grounded);
		Assert.Equal(1f, mimpi.transform.position.y, 2);
		Assert.Empty(Player.errors);
	}

	// Walked off a ledge: a jump within 0.2 s, none later; nothing while input is disabled.
	[Fact]
	public void JumpsOnlyShortlyAfterLeavingTheGroundAndIgnoresInputWhileDisabled()
	{
		// The upper box spans x -2 to 2, so the hero starting at x 1 walks off its right edge. The
		// lower box at y -10 spans x -4 to 26 and catches the fall.
		Mimpi mimpi = Scene(() =>
		{
			Box(Vector3.zero, new Vector3(4f, 1f, 1f));
			Box(new Vector3(11f, -10f, 0f), new Vector3(30f, 1f, 1f));
		}, new Vector3(1f, 1f, 0f));
		// The hero walks right until it is no longer grounded, with a cap of 600 frames, then
		// waits the given number of frames and holds Jump for 3. It returns the vertical velocity,
		// which is positive only if a jump happened.
		Func<int, float> walkOffAndJump = wait =>
		{
			Input.SetAxis("Horizontal", 1f);
			for (int i = 0; i < 600 && mimpi.motor.grounded; i++) Player.Frame(dt);
			Input.SetAxis("Horizontal", 0f);
			Player.Frames(wait, dt);
			Hold("Jump", 3);
			return mimpi.rigidbody.velocity.y;
		};
		// A wait of 2 frames is about 0.033 s, which is inside the 0.2 s window, so the jump takes
		// effect.
		Assert.True(walkOffAndJump(2) > 0f);

		// Three seconds of falling bring the hero down onto the lower box.
		Player.Frames(180, dt);
		Assert.True(mimpi.motor.grounded);
		Vector3 landed = mimpi.transform.position;
		mimpi.motor.disableInput();
		Input.SetAxis("Horizontal", 1f);
		// While input is disabled, holding right and Jump for 20 frames must leave the position
		// exactly unchanged.
		Hold("Jump", 20);
		Assert.Equal(landed, mimpi.transform.position);
		mimpi.motor.enableInput();

		// A wait of 20 frames is about 0.33 s, which is past the 0.2 s window. The hero is still
		// falling after walking off the lower box's right end at x 26.
		Assert.True(walkOffAndJump(20) < 0f);
		Assert.Empty(Player.errors);
	}

	// The older character-controller motor: reversed gravity lifts it, the mega jump goes higher; both set back.
	[Fact]
	public void GravityAndJumpEffectsChangeTheMotorAndRestoreIt()
	{
		GameObject dog = null;
		// A default CharacterController has height 2, so on a floor with its top at 0.5 the dog
		// rests with its centre at 1.5, which is where it is placed.
		Player.Build(() =>
		{
			Box(Vector3.zero, new Vector3(10f, 1f, 1f));
			dog = Make("Mimpi", new Vector3(0f, 1.5f, 0f));
			dog.AddComponent<CharacterController>();
			dog.AddComponent<MimpiAnimationController>().sprite = dog.AddComponent<tk2dAnimatedSprite>();
			dog.GetComponent<tk2dAnimatedSprite>().anim = Clips();
			dog.AddComponent<MimpiMotor>();
		});
		MimpiMotor motor = dog.GetComponent<MimpiMotor>();
		Effect reverse = new EffectGravityReverse(dog, 1f);
		reverse.aplyFirst();
		Player.Frames(30, dt);
		Assert.True(dog.transform.position.y > 2f);
		// Once the effect is removed, 120 frames (2 s) are enough to return to the resting height
		// of 1.5.
		reverse.aplyLast();
		Player.Frames(120, dt);
		Assert.Equal(1.5f, dog.transform.position.y, 2);

		// Jump is pressed through the motor's inputJump field for 10 frames, without going through
		// Input. The height above rest is measured right after that, so it is not the peak. The
		// loop then waits, up to 1000 frames, until the dog is back within 0.01 of rest so the
		// next call starts from the floor.
		Func<float> rise = () =>
		{
			motor.inputJump = true;
			Player.Frames(10, dt);
			motor.inputJump = false;
			float height = dog.transform.position.y - 1.5f;
			for (int i = 0; i < 1000 && dog.transform.position.y > 1.51f; i++) Player.Frame(dt);
			return height;
		};
		Effect mega = new EffectMegaJump(dog, 1f);
		mega.aplyFirst();
		float high = rise();
		mega.aplyLast();
		// After aplyLast the motor's jumpPower is expected to be back at 10.
		Assert.Equal(10f, motor.jumpPower);
		float low = rise();
		Assert.True(high > low + 1f, high + " " + low);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void WalkingIntoWaterWithoutTheBubbleKillsAndRespawnsAtTheLastCheckpoint()
	{
		// The hero walks right from checkpoint 101 at x 0, passes checkpoint 102 at x 6 and enters
		// the water at x 10. The loop stops at the first death or after 300 frames (5 s).
		Mimpi mimpi = Level();
		int died = 0;
		// Subscribing after Level has run means any death during its settling frames is not
		// counted.
		Mimpi.MimpiDiedHandler += () => died++;
		Input.SetAxis("Horizontal", 1f);
		for (int i = 0; i < 300 && died == 0; i++) Player.Frame(dt);
		Input.SetAxis("Horizontal", 0f);
		Assert.Equal(1, died);
		Assert.True(mimpi.dying);
		Assert.True(SaveManager.HasCheckpoint(102));
		// On the frame the death is reported, the hero is already at checkpoint 102's position.
		Assert.Equal(new Vector3(6f, 1.5f, 0f), mimpi.transform.position);
		// After two more seconds the hero has left the dying state, input is enabled again and no
		// second death has happened.
		Player.Frames(120, dt);
		Assert.False(mimpi.dying);
		Assert.False(mimpi.motor.isInputDisabled());
		Assert.Equal(1, died);
		Assert.Empty(Player.errors);
	}

	// A bubble picked up saves the hero in water and a jump swims up; a first rock hit wounds it, a later one breaks it and kills.
	[Fact]
	public void APickedUpBubbleSurvivesWaterAndOneHitButASecondHitKills()
	{
		// The activator sits at the hero's spawn point (0, 12), so the bubble is on after the
		// settling frames. The water trigger spans y -10 to 10, so the hero falls into it. The
		// solid box at y 5 spans y 4.5 to 5.5 and is the only solid collider in this scene.
		Mimpi mimpi = Scene(() =>
		{
			Box(new Vector3(0f, 12f, 0f), new Vector3(2f, 2f, 1f), true).AddComponent<BubbleActivator>();
			Box(Vector3.zero, new Vector3(20f, 20f, 1f), true).AddComponent<SwimableLiquid>();
			Box(new Vector3(0f, 5f, 0f), new Vector3(4f, 1f, 1f));
		}, new Vector3(0f, 12f, 0f));
		int died = 0;
		Mimpi.MimpiDiedHandler += () => died++;
		Assert.True(mimpi.bubble.isOn);
		Player.Frames(30, dt);
		Assert.True(mimpi.motor.isInLiquid());
		Assert.False(mimpi.dying);
		// Inside the water with the bubble on, a 2-frame jump must give an upward speed above 2.
		Hold("Jump", 2);
		Assert.True(mimpi.rigidbody.velocity.y > 2f);

		// The loop runs until the bubble reports a wound, up to 300 frames (5 s).
		for (int i = 0; i < 300 && !mimpi.bubble.wounded; i++) Player.Frame(dt);
		Assert.True(mimpi.bubble.wounded);
		Assert.False(mimpi.dying);
		// Half a second after the wound there is still no death. The following 240 frames (4 s)
		// must bring exactly one death.
		Player.Frames(30, dt);
		Assert.Equal(0, died);
		Player.Frames(240, dt);
		Assert.Equal(1, died);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void DeathRunsOnceWhileDyingAndNotAtAllWhilePaused()
	{
		Mimpi mimpi = Scene(() => Box(Vector3.zero, new Vector3(20f, 1f, 1f)), new Vector3(0f, 1f, 0f));
		int died = 0;
		Mimpi.MimpiDiedHandler += () => died++;
		// While paused, die counts no death and the rigidbody is kinematic.
		mimpi.pause();
		mimpi.die();
		Assert.Equal(0, died);
		Assert.True(mimpi.rigidbody.isKinematic);
		mimpi.unpause();
		// The second call changes nothing while the hero is dying. Passing true to die counts a
		// death even then.
		mimpi.die();
		mimpi.die();
		Assert.Equal(1, died);
		Assert.True(mimpi.motor.isInputDisabled());
		mimpi.die(true);
		Assert.Equal(2, died);
		Assert.Empty(Player.errors);
	}

	// The hero walking in dies; a free bubble floating in forces the death even while dying.
	[Fact]
	public void ADeathZoneKillsTheHeroAndAFreeBubbleEnteringIt()
	{
		GameObject bubble = null;
		Mimpi mimpi = Level(() =>
		{
			// The zone trigger spans x 2.5 to 3.5 and y 0.5 to 2.5, across the hero's path from x
			// 0.
			Box(new Vector3(3f, 1.5f, 0f), new Vector3(1f, 2f, 1f), true).AddComponent<DeathZone>();
			// The "Bubble"-tagged box starts at y 6, outside the zone. Its kinematic rigidbody
			// lets trigger contacts be reported when it is moved by setting its transform, because
			// the zone itself has no rigidbody.
			bubble = Box(new Vector3(3f, 6f, 0f), Vector3.one, true);
			bubble.tag = "Bubble";
			bubble.AddComponent<Rigidbody>().isKinematic = true;
		});
		int died = 0;
		Mimpi.MimpiDiedHandler += () => died++;
		Input.SetAxis("Horizontal", 1f);
		for (int i = 0; i < 120 && died == 0; i++) Player.Frame(dt);
		Input.SetAxis("Horizontal", 0f);
		Assert.Equal(1, died);
		Assert.True(mimpi.dying);
		// Moving the bubble into the zone while the hero is still dying must add a second death
		// within two frames.
		bubble.transform.position = new Vector3(3f, 1.5f, 0f);
		Player.Frames(2, dt);
		Assert.Equal(2, died);
		Assert.Empty(Player.errors);
	}

	// A crusher kills only falling onto the hero; a clam eats only while hungry.
	[Fact]
	public void CrushingOnlyFromAboveAndEatingOnlyWhileHungry()
	{
		GameObject crusher = null;
		FishController clam = null;
		Mimpi mimpi = Scene(() =>
		{
			Box(Vector3.zero, new Vector3(20f, 1f, 1f));
			// The crusher is a 1x1 solid box at (-3, 1) with no gravity, so it moves only with the
			// velocities the test sets.
			crusher = Box(new Vector3(-3f, 1f, 0f), Vector3.one);
			crusher.AddComponent<Rigidbody>().useGravity = false;
			crusher.AddComponent<DeathBySpeed>();
			clam = Box(new Vector3(6f, 1.5f, 0f), new Vector3(1f, 2f, 1f), true).AddComponent<FishController>();
			clam.hunger = 0;
			clam.eatAnim = clam.gameObject.AddComponent<Animation>();
			clam.gameObject.AddComponent<ClamEatController>().fishControl = clam;
		}, new Vector3(0f, 1f, 0f));
		int died = 0;
		Mimpi.MimpiDiedHandler += () => died++;
		// Over 60 frames at 3 units/s the crusher travels 3 units sideways into the hero at x 0. A
		// side hit must not kill.
		crusher.rigidbody.velocity = new Vector3(3f, 0f, 0f);
		Player.Frames(60, dt);
		Assert.Equal(0, died);

		// The crusher starts 2 units above the hero and falls at 3 units/s, so it reaches the hero
		// well within 30 frames.
		crusher.transform.position = new Vector3(0f, 3f, 0f);
		crusher.rigidbody.velocity = new Vector3(0f, -3f, 0f);
		Player.Frames(30, dt);
		Assert.Equal(1, died);

		// The dying flag is cleared by hand because, as the pause test shows, die counts nothing
		// while the hero is dying.
		mimpi.dying = false;
		mimpi.transform.position = new Vector3(6f, 1f, 0f);
		Player.Frames(5, dt);
		Assert.Equal(1, died);
		// The hero is moved out to x 9 first, so that its return with hunger at 1 is a fresh entry
		// into the clam's trigger.
		mimpi.transform.position = new Vector3(9f, 1f, 0f);
		Player.Frames(5, dt);
		clam.hunger = 1;
		mimpi.transform.position = new Vector3(6f, 1f, 0f);
		Player.Frames(5, dt);
		Assert.Equal(2, died);
		Assert.Empty(Player.errors);
	}

	// A jet pushes the hero in it, not while input is off; an obstacle shortens the jet.
	[Fact]
	public void AJetPushesTheHeroUnlessInputIsOffAndShortensWhenBlocked()
	{
		BoxCollider jet = null;
		GameObject rock = null;
		Mimpi mimpi = Level(() =>
		{
			// With size 6 and centre offset 3, the jet trigger spans y 0.5 to 6.5. The force is
			// zero while the level settles and is set only after the hero has been placed.
			GameObject go = Box(new Vector3(3f, 0.5f, 0f), new Vector3(1f, 6f, 1f), true);
			jet = go.GetComponent<BoxCollider>();
			jet.center = new Vector3(0f, 3f, 0f);
			go.AddComponent<DirectionalForce>().force = new Vector3(0f, 0f, 0f);
			go.AddComponent<WaterStreamBlockerNew>().pSystem = go.AddComponent<ParticleSystem>();
			// The blocker's raycast mask is layer 9, the rock's layer. The 1x1 rock at y 4.5 has
			// its bottom at 4.0, so the expected jet length is 4.0 - 0.5 = 3.5.
			go.GetComponent<WaterStreamBlockerNew>().raycastMask = 1 << 9;
			rock = Box(new Vector3(3f, 4.5f, 0f), Vector3.one);
			rock.layer = 9;
		});
		jet.GetComponent<DirectionalForce>().force = new Vector3(4f, 0f, 0f);
		mimpi.transform.position = new Vector3(3f, 1f, 0f);
		// The hero at (3, 1) is inside the jet. With input disabled, 10 frames must leave x at 3.
		mimpi.motor.disableInput();
		Player.Frames(10, dt);
		Assert.Equal(3f, mimpi.transform.position.x, 2);
		mimpi.motor.enableInput();
		Player.Frames(10, dt);
		Assert.True(mimpi.transform.position.x > 3.2f);
		Assert.Equal(3.5f, jet.size.y, 2);

		// With the rock inactive, the jet returns to its full length of 6.
		rock.SetActive(false);
		Player.Frames(10, dt);
		Assert.Equal(6f, jet.size.y);
		// At y 9 the rock's bottom is at 8.5, beyond the jet's reach of 6.5, so the length stays
		// 6.
		rock.transform.position = new Vector3(3f, 9f, 0f);
		rock.SetActive(true);
		Player.Frames(10, dt);
		Assert.Equal(6f, jet.size.y);
		Assert.Empty(Player.errors);
	}

	/// <summary>
	/// Three skin prefabs are created, each with "Stand" and "Walk" clips, and each is registered
	/// under the "Skins/" resource path with its own name.
	/// </summary>
	static void Skins()
	{
		foreach (string name in new[] { "SkinDefault", "SkinPack1A", "SkinPack1B" })
		{
			GameObject skin = Player.Prefab(name);
			Scenes.Clips(skin, "Stand", "Walk");
			Resources.Register("Skins/" + name, skin);
		}
	}

	/// <summary>
	/// The helper returns the single child's name, or a count such as "0 skins" or "2 skins" when
	/// there is not exactly one child.
	/// </summary>
	static string Skin(Mimpi mimpi)
	{
		Transform holder = mimpi.animControl.skinHolder.transform;
		return holder.childCount == 1 ? holder.GetChild(0).name : holder.childCount + " skins";
	}

	[Fact]
	public void TheSavedSkinIsWornAndAChangeSwapsItUnderTheSkinHolder()
	{
		Skins();
		// UID 3 is expected to load SkinPack1B. Later, UID 2 gives SkinPack1A and the unknown UID
		// 99 falls back to SkinDefault. StartsWith allows the instance name to carry a suffix.
		SaveManager.GetCurrentSlot().activeSkinUID = 3;
		Mimpi mimpi = Scene(() => Box(Vector3.zero, new Vector3(20f, 1f, 1f)), new Vector3(0f, 1f, 0f));
		Assert.StartsWith("SkinPack1B", Skin(mimpi));

		mimpi.animControl.ChangeSkin(2);
		Assert.StartsWith("SkinPack1A", Skin(mimpi));
		Input.SetAxis("Horizontal", 1f);
		Player.Frames(10, dt);
		// The sprite clip is "walk" while the skin's legacy clip is "Walk", and both must switch
		// together.
		Assert.Equal("walk", mimpi.animControl.curAnim);
		Assert.True(mimpi.animControl.skinAnimation["Walk"].enabled);

		mimpi.animControl.ChangeSkin(99);
		Assert.StartsWith("SkinDefault", Skin(mimpi));
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void ASkinLoadedAfterATurnFacesTheWayOfTheSprite()
	{
		Skins();
		Mimpi mimpi = null;
		Scenes.Keyboard();
		Player.Build(() => { Scenes.Cameras(); mimpi = Hero(Vector3.zero); });
		Input.SetAxis("Horizontal", -1f);
		Player.Frames(5, dt);
		// After five frames of left input, the sprite and the skin holder are both mirrored, with
		// an x scale of -1.
		Assert.Equal(-1f, mimpi.animControl.sprite.scale.x);
		Assert.Equal(-1f, mimpi.animControl.skinHolder.transform.localScale.x);
	}

	// A clip that may not be interrupted holds until the sprite completes it, unless forced; direction flips the sprite.
	[Fact]
	public void ALockedClipWaitsForItsEndUnlessForcedAndDirectionFlipsTheSprite()
	{
		MimpiAnimationController anim = Scene(() => { }, Vector3.zero).animControl;
		// The controller is disabled so its own updates do not replace the activities set by hand
		// below.
		anim.enabled = false;
		anim.setActivity(MimpiAnimationController.activity.bark, false, false);
		// The bark was started with false as its second argument, so a plain walk request does not
		// replace it.
		anim.setActivity(MimpiAnimationController.activity.walk);
		Assert.Equal("bark_standing", anim.curAnim);
		// True as the second argument replaces the running bark at once.
		anim.setActivity(MimpiAnimationController.activity.piss, true, false);
		Assert.Equal("piss", anim.curAnim);
		// Each clip lasts 0.2 s, so after 30 frames (0.5 s) the piss clip is complete and walk can
		// take over.
		Player.Frames(30, dt);
		anim.setActivity(MimpiAnimationController.activity.walk);
		Assert.Equal("walk", anim.curAnim);

		anim.setDirection(MimpiAnimationController.dirs.left);
		Assert.Equal(-1f, anim.sprite.scale.x);
		// Facing left negates the sprite's 0.2 offset and the bubble's 0.1 offset from Hero.
		Assert.Equal(-0.2f, anim.sprite.transform.localPosition.x, 3);
		Assert.Equal(-0.1f, anim.bubble.transform.localPosition.x, 3);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void MorfingFadesOneSpriteIntoTheOtherAndHandsItToTheAnimation()
	{
		CharacterMorfingController morf = null;
		Mimpi mimpi = Scene(() => { }, Vector3.zero);
		tk2dAnimatedSprite to = null;
		// The second build adds the target sprite and the morfing controller to the hero that
		// Scene already made.
		Player.Build(() =>
		{
			to = Scenes.Child(mimpi.gameObject, "other", Vector3.zero).AddComponent<tk2dAnimatedSprite>();
			morf = mimpi.gameObject.AddComponent<CharacterMorfingController>();
			morf.spriteFrom = mimpi.animControl.sprite;
			morf.spriteTo = to;
		});
		Assert.Equal(0f, to.color.a);
		morf.morf();
		Player.Frames(60, dt);
		// After 60 frames (1 s) the target's alpha is about 0.5. After 70 more frames the target
		// sprite has been handed to the animation controller and has become the new source.
		Assert.Equal(0.5f, to.color.a, 1);
		Player.Frames(70, dt);
		Assert.Same(to, mimpi.animControl.sprite);
		Assert.Same(to, morf.spriteFrom);
		Assert.Empty(Player.errors);
	}

	/// <summary>
	/// The legacy clip animates localPosition.x linearly from 0 to 1 over length, which gives the
	/// clip that duration. The events are then added at their own times.
	/// </summary>
	static AnimationClip Clip(float length, params AnimationEvent[] events)
	{
		AnimationClip clip = new AnimationClip();
		clip.SetCurve("", typeof(Transform), "localPosition.x", AnimationCurve.Linear(0f, 0f, length, 1f));
		foreach (AnimationEvent e in events) clip.AddEvent(e);
		return clip;
	}

	[Fact]
	public void ACutSceneHoldsTheHeroOnItsMoverAndFreesItAtTheEnd()
	{
		EffectCharacterAnimatorNew cut = null;
		Mimpi mimpi = Level(() =>
		{
			cut = Make("cutscene", Vector3.zero).AddComponent<EffectCharacterAnimatorNew>();
			// Both events fire at 0.5 s: one calls enableRotation and the other switches the
			// activity to piss.
			cut.animationToPlay = Clip(1f, new AnimationEvent { functionName = "enableRotation", time = 0.5f },
				new AnimationEvent { functionName = "characterActivity", intParameter = (int)MimpiAnimationController.activity.piss, time = 0.5f });
			cut.animationAnchor = Make("anchor", new Vector3(4f, 2f, 0f));
			cut.activity = MimpiAnimationController.activity.bark;
			cut.dir = MimpiAnimationController.dirs.left;
		});
		int finished = 0;
		cut.onEffectFinished += e => finished++;
		cut.effectStart();
		// Five frames after the start, the hero is kinematic, invincible, has input disabled, sits
		// at the anchor under an "Animator" parent, the letterbox is cinematic, and the effect's
		// bark and left direction are applied.
		Player.Frames(5, dt);
		Assert.True(mimpi.rigidbody.isKinematic && mimpi.invincible && mimpi.motor.isInputDisabled());
		Assert.Equal(new Vector3(4f, 2f, 0f), mimpi.transform.position);
		Assert.Equal("Animator", mimpi.transform.parent.name);
		Assert.True(LetterBoxController.cinematic);
		Assert.Equal("bark_standing", mimpi.animControl.curAnim);
		Assert.Equal(MimpiAnimationController.dirs.left, mimpi.animControl.dir);

		// Thirty-five frames (about 0.58 s) are past the 0.5 s events.
		Player.Frames(30, dt);
		Assert.Equal("piss", mimpi.animControl.curAnim);
		// Sixty-five frames (about 1.08 s) are past the 1 s clip. The effect is expected to have
		// finished once and to have undone everything it set at the start, including removing the
		// "Animator" object.
		Player.Frames(30, dt);
		Assert.False(mimpi.motor.rotuj);
		Assert.Equal(1, finished);
		Assert.Null(mimpi.transform.parent);
		Assert.False(mimpi.rigidbody.isKinematic || mimpi.invincible || mimpi.motor.isInputDisabled());
		Assert.False(LetterBoxController.cinematic);
		Assert.Null(GameObject.Find("Animator"));
		Assert.Empty(Player.errors);
	}

	// A cut-scene that ends the level loads it through the paywall; the older animator and the attractor slide the hero in.
	[Fact]
	public void ACutSceneCanEndTheLevelAndTheOlderOneAttractsTheHero()
	{
		EffectCharacterAnimatorNew last = null;
		EffectCharacterAnimator old = null;
		GameObject spot = null;
		// "LoadScene" is registered empty so that the level load can land on a scene that exists.
		Player.RegisterScene("LoadScene", () => { });
		Mimpi mimpi = Level(() =>
		{
			Scenes.Persistent();
			spot = Make("spot", new Vector3(2f, 3f, 0f));
			// The spot stays inactive while the level builds and is activated just before the
			// older animator starts.
			spot.SetActive(false);
			old = spot.AddComponent<EffectCharacterAnimator>();
			old.animationToPlay = Clip(1f);
			old.objectToParentTo = spot;
			last = Make("cutscene", Vector3.zero).AddComponent<EffectCharacterAnimatorNew>();
			last.animationToPlay = Clip(1f);
			last.charBinding = EffectCharacterAnimatorNew.Binding.Attract;
			last.AttractionTime = 0.5f;
			last.loadLevel = true;
			last.levelName = "lvl2";
		});
		spot.SetActive(true);
		old.effectStart();
		Player.Frames(5, dt);
		// The older animator moves the hero to the spot at (2, 3) and makes it kinematic. After 60
		// more frames it has released the hero.
		Assert.Equal(new Vector3(2f, 3f, 0f), mimpi.transform.position);
		Assert.True(mimpi.rigidbody.isKinematic);
		Player.Frames(60, dt);
		Assert.Null(mimpi.transform.parent);
		Assert.False(mimpi.rigidbody.isKinematic);

		// In Attract mode with AttractionTime 0.5, the hero moves from x -2 toward the cut-scene
		// at the origin. After 15 frames (0.25 s, halfway) it is at about x -1, and after 20 more
		// frames it is at the origin.
		mimpi.transform.position = new Vector3(-2f, 1f, 0f);
		last.effectStart();
		Player.Frames(15, dt);
		Assert.Equal(-1f, mimpi.transform.position.x, 1);
		Player.Frames(20, dt);
		Assert.Equal(Vector3.zero, mimpi.transform.position);
		// Once the clip ends, the load goes to "LoadScene". A LvlToLoad object then names
		// "payWall" as the next level and "lvl2" as the level after it.
		Player.Frames(40, dt);
		Assert.Equal("LoadScene", Application.loadedLevelName);
		LvlToLoad lvl = (LvlToLoad)UnityEngine.Object.FindObjectOfType(typeof(LvlToLoad));
		Assert.Equal("payWall", lvl.levelToLoad);
		Assert.Equal("lvl2", lvl.levelToLoadAfterPaywall);
		Assert.Empty(Player.errors);
	}
}
