/*
 * Tests for the game's switches and effects. Each test builds a small scene inside Player.Build
 * and hooks counters onto effect events. It then advances the game with Player.Frame or
 * Player.Frames at a fixed step and checks object state, event counts and that Player.errors stays
 * empty. EffectScene supplies the shared scene parts: a falling hero, sized box colliders, lamps
 * that carry an EffectToggle, and switches wired to effect arrays. The locals captured by each
 * build lambda start as null and are read only after Build returns.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Scene parts of the switch and effect tests.
public abstract class EffectScene : GameTest
{
	/// <summary>
	/// Fixed step of one thirtieth of a second, so 30 frames span one second of game time; the
	/// frame counts below are chosen against it.
	/// </summary>
	protected const float dt = 1f / 30f;

	/// <summary>
	/// Hero tagged Player, with a unit box collider and a rigidbody, so gravity drops it and Unity
	/// raises trigger events when it enters a trigger zone.
	/// </summary>
	protected static GameObject Hero(Vector3 at)
	{
		GameObject hero = Make("Mimpi", at);
		hero.tag = "Player";
		hero.AddComponent<BoxCollider>();
		hero.AddComponent<Rigidbody>();
		return hero;
	}

	/// <summary>
	/// Adds a further box collider of the given size; passing trigger as true makes it a zone that
	/// is entered rather than a solid.
	/// </summary>
	protected static BoxCollider Box(GameObject go, Vector3 size, bool trigger = false)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	/// <summary>
	/// Lamp at the given point with a Diffuse material, a unit collider and an EffectToggle; the
	/// toggle is returned so tests can start it or wire it into switches.
	/// </summary>
	protected static EffectToggle Lamp(Vector3 at)
	{
		GameObject go = Make("lamp", at);
		go.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse"));
		go.AddComponent<BoxCollider>();
		return go.AddComponent<EffectToggle>();
	}

	/// <summary>
	/// Adds switch type T and hands it the effects to start; params lets a call list them inline.
	/// </summary>
	protected static T Switch<T>(GameObject go, params EffectBase[] effects) where T : SwitchBase
	{
		T s = go.AddComponent<T>();
		s.effect = effects;
		return s;
	}

	/// <summary>
	/// Taps through the main camera at the component's world position, passing the test step.
	/// </summary>
	protected static void Tap(Component c) { Scenes.Tap(Camera.main, c.transform.position, dt); }
}

// Switches, state effects, animations and particles.
public class EffectTests : EffectScene
{
	// The hero drops into a one-shot trigger; its delayed chain shows a bridge; the checkpoint's resetter hides it.
	[Fact]
	public void TriggerSwitchStartsDelayedChainAndCheckpointRespawnResetsIt()
	{
		GameObject bridge = null;
		SwitchTrigger trigger = null;
		EffectActivateGameobject show = null;
		CheckPoint checkPoint = null;
		// The floor box is centred at y -1.5, so its top is at -1; the hero, dropped from y 3,
		// comes to rest overlapping the unit trigger zone at the origin.
		Player.Build(() =>
		{
			Box(Make("floor", new Vector3(0f, -1.5f, 0f)), new Vector3(20f, 1f, 1f));
			bridge = Make("bridge", new Vector3(5f, 0f, 0f));
			GameObject chain = Make("chain", Vector3.zero);
			show = chain.AddComponent<EffectActivateGameobject>();
			show.go = bridge;
			EffectDelay delay = chain.AddComponent<EffectDelay>();
			delay.delay = 1f;
			delay.resetting = false;
			delay.effect = new EffectBase[] { show };
			GameObject zone = Make("zone", Vector3.zero);
			Box(zone, Vector3.one, true);
			trigger = Switch<SwitchTrigger>(zone, delay);
			trigger.resetting = false;
			// The hide switch is not wired to the trigger; only the checkpoint's resety list
			// starts it.
			ActivateGoSwitch hide = chain.AddComponent<ActivateGoSwitch>();
			hide.target = bridge;
			checkPoint = Make("checkpoint", new Vector3(-5f, 0f, 0f)).AddComponent<CheckPoint>();
			checkPoint.resety = new EffectBase[] { hide };
			Hero(new Vector3(0f, 3f, 0f));
		});
		float startedAt = -1f;
		int shown = 0;
		// Records when the trigger fires; the wait loop below also stops at 3 s of game time in
		// case the hero never enters the zone.
		trigger.onSwitchEffectsStarted += e => startedAt = Time.time;
		show.onEffectStarted += e => shown++;
		Assert.False(bridge.activeSelf);
		while (startedAt < 0f && Time.time < 3f) Player.Frame(dt);
		// The hero's bottom falls from 2.5 to the zone top at 0.5, which takes about
		// sqrt(2·2/9.81) ≈ 0.64 s under default gravity, inside the asserted window.
		Assert.InRange(startedAt, 0.5f, 1f);

		// The 1 s delay counts from the trigger: after 27 frames (0.9 s) the bridge is still
		// hidden, and after 5 more (about 1.07 s) it is shown.
		Player.Frames(27, dt);
		Assert.False(bridge.activeSelf);
		Player.Frames(5, dt);
		Assert.True(bridge.activeSelf);
		// Thirty more frames confirm that the non-resetting chain shows the bridge exactly once.
		Player.Frames(30, dt);
		Assert.Equal(1, shown);

		// The checkpoint runs its reset effects at once, so no frame is stepped before the bridge
		// is checked.
		checkPoint.resetLevelPart();
		Assert.False(bridge.activeSelf);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void DelayStartsOnlyFromReadyAndResetRearmsIt()
	{
		EffectDelay delay = null;
		EffectToggle lamp = null;
		Player.Build(() =>
		{
			lamp = Lamp(Vector3.zero);
			delay = lamp.gameObject.AddComponent<EffectDelay>();
			delay.delay = 1f;
			delay.effect = new EffectBase[] { lamp };
		});
		int started = 0, reset = 0;
		lamp.onEffectStarted += e => started++;
		lamp.onEffectRestarted += e => reset++;

		// The second start comes at 0.5 s, while the delay is still counting, and is ignored:
		// after 31 frames (about 1.03 s) the lamp has started once and is on.
		delay.effectStart();
		Player.Frames(15, dt);
		delay.effectStart();
		Player.Frames(16, dt);
		Assert.Equal(1, started);
		Assert.True(lamp.IsOn());

		// Resetting, the delay rearms itself when its effect finishes, even at once; else only a reset rearms it.
		delay.effectStart();
		// 31 frames pass the 1 s delay by one step, so the lamp's second start has landed before
		// the count is checked.
		Player.Frames(31, dt);
		Assert.Equal(2, started);

		// With resetting off, the third start fires after 1 s; the fourth is refused, so 40 more
		// frames add no start.
		delay.resetting = false;
		delay.effectStart();
		Player.Frames(31, dt);
		delay.effectStart();
		Player.Frames(40, dt);
		Assert.Equal(3, started);

		// The reset is forwarded to the lamp; the restart counter accumulates across the whole
		// test and is expected to stand at 3 here.
		delay.effectReset();
		Assert.Equal(3, reset);
		delay.effectStart();
		Player.Frames(31, dt);
		// Rearmed by the reset, the delay starts the lamp a fourth time; four toggles from off
		// leave the lamp off.
		Assert.Equal(4, started);
		Assert.False(lamp.IsOn());
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void TouchSwitchTakesTapsOnlyWhileEnabledAndLooperRestartsItsEffect()
	{
		EffectToggle lamp = null;
		SwitchTouch touch = null;
		EffectShake shake = null;
		Player.Build(() =>
		{
			Scenes.TouchLevel();
			lamp = Lamp(Vector3.zero);
			touch = Switch<SwitchTouch>(lamp.gameObject, lamp);
			shake = Make("shaker", new Vector3(3f, 0f, 0f)).AddComponent<EffectShake>();
			shake.timeout = 0.5f;
			Switch<SwitchLooper>(shake.gameObject, shake);
		});
		int shakes = 0;
		shake.onEffectStarted += e => shakes++;

		Tap(lamp);
		Assert.True(lamp.IsOn());
		Tap(lamp);
		Assert.False(lamp.IsOn());
		// A tap 3 units left of the lamp at the origin hits nothing, so the lamp stays off.
		Scenes.Tap(Camera.main, new Vector3(-3f, 0f, 0f), dt);
		Assert.False(lamp.IsOn());
		// Once the touch switch component is disabled, taps no longer reach the lamp.
		touch.enabled = false;
		Tap(lamp);
		Assert.False(lamp.IsOn());

		// 60 frames are 2 s; with a 0.5 s shake restarted by the looper that gives 4 starts, or 5
		// if one lands on the boundary, and the shake is still running at the end.
		Player.Frames(60, dt);
		Assert.InRange(shakes, 4, 5);
		Assert.True(shake.isShaking());
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void ObstacleSequenceTakesItsPartsOnlyInOrder()
	{
		EffectObstacleSequence sequence = null;
		EffectToggle[] parts = new EffectToggle[3];
		Player.Build(() =>
		{
			Scenes.TouchLevel();
			for (int i = 0; i < parts.Length; i++)
			{
				// The parts sit at x -2, 0 and 2, each with its own touch switch.
				parts[i] = Lamp(new Vector3(2f * i - 2f, 0f, 0f));
				Switch<SwitchTouch>(parts[i].gameObject, parts[i]);
			}
			sequence = Make("sequence", Vector3.zero).AddComponent<EffectObstacleSequence>();
			sequence.effects = parts;
		});
		int solved = 0;
		sequence.onEffectFinished += e => solved++;

		// Tapping part 1 first is refused; then part 0 is accepted, but part 2, tapped out of
		// turn, is not.
		Tap(parts[1]);
		Assert.False(parts[1].IsOn());
		Tap(parts[0]);
		Tap(parts[2]);
		Assert.True(parts[0].IsOn() && !parts[2].IsOn());
		// Tapping part 1 and then part 2 completes the order: the sequence finishes once and the
		// last part's collider is switched off.
		Tap(parts[1]);
		Tap(parts[2]);
		Assert.True(parts[2].IsOn());
		Assert.Equal(1, solved);
		Assert.False(parts[2].collider.enabled);

		// After the reset only the first part's collider is enabled again; part 1's stays off
		// until its turn.
		sequence.effectReset();
		Assert.True(parts[0].collider.enabled && !parts[1].collider.enabled);
		Assert.Empty(Player.errors);
	}

	// Each show/hide and enable effect flips its target on start and puts it back on reset.
	[Fact]
	public void ShowAndEnableEffectsFlipStateAndResetRestoresIt()
	{
		GameObject shown = null, hidden = null;
		Camera view = null;
		MeshRenderer mesh = null;
		EffectShake script = null;
		// Collects every EffectBase on the shared object plus the camera's, so a single loop can
		// start or reset them all.
		List<EffectBase> effects = new List<EffectBase>();
		Player.Build(() =>
		{
			GameObject go = Make("effects", Vector3.zero);
			shown = Make("shown", Vector3.zero);
			// shown starts inactive and hidden starts active, so a start has to swap both.
			shown.SetActive(false);
			hidden = Make("hidden", Vector3.zero);
			ActivateGOEffect activate = go.AddComponent<ActivateGOEffect>();
			activate.activate = new GameObject[] { shown };
			activate.deactivate = new GameObject[] { hidden };
			script = go.AddComponent<EffectShake>();
			// The shake script starts disabled so that EffectEnable has something to switch on.
			script.enabled = false;
			go.AddComponent<EffectEnable>().scriptToSwitch = script;
			view = Make("camera", Vector3.zero).AddComponent<Camera>();
			view.gameObject.AddComponent<EffectCameraEnable>();
			mesh = go.AddComponent<MeshRenderer>();
			go.AddComponent<EffectRendererSwitch>();
			effects.AddRange(go.GetComponents<EffectBase>());
			effects.Add(view.GetComponent<EffectBase>());
		});
		// Before any start, the camera and the renderer are expected off, the same state that
		// reset returns them to.
		Assert.False(view.enabled || mesh.enabled);

		foreach (EffectBase e in effects) e.effectStart();
		Assert.True(shown.activeSelf && !hidden.activeSelf && script.enabled && view.enabled && mesh.enabled);

		foreach (EffectBase e in effects) e.effectReset();
		Assert.True(!shown.activeSelf && hidden.activeSelf && !script.enabled && !view.enabled && !mesh.enabled);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void ResetRestoresAnExplosiveButNeitherUnspawnsNorRespawns()
	{
		EffectInstantiate spawn = null;
		EffectDestroy destroy = null;
		EffectExplosive bomb = null;
		GameObject crate = null;
		Player.Build(() =>
		{
			spawn = Make("spawner", new Vector3(1f, 2f, 0f)).AddComponent<EffectInstantiate>();
			spawn.prefab = Player.Prefab("spark");
			// With parent set, the spawned copy is expected as the spawner's child at the
			// spawner's position, (1, 2, 0).
			spawn.parent = true;
			crate = Make("crate", Vector3.zero);
			destroy = Make("destroyer", Vector3.zero).AddComponent<EffectDestroy>();
			destroy.itemToDestroy = crate;
			GameObject barrel = Make("barrel", new Vector3(3f, 0f, 0f));
			barrel.AddComponent<MeshRenderer>();
			barrel.AddComponent<BoxCollider>();
			bomb = barrel.AddComponent<EffectExplosive>();
			// The clone of the explosion prefab is found by the (Clone) suffix that Unity adds to
			// instantiated names.
			bomb.explosionPrefab = Player.Prefab("explosion").AddComponent<ParticleSystem>();
		});
		foreach (EffectBase e in new EffectBase[] { spawn, destroy, bomb }) e.effectStart();
		Player.Frame(dt);
		Assert.Equal(new Vector3(1f, 2f, 0f), spawn.transform.GetChild(0).position);
		// A destroyed GameObject equals null only through Unity's overloaded ==, so the check uses
		// == and not Assert.Null.
		Assert.True(crate == null);
		Assert.NotNull(GameObject.Find("explosion(Clone)"));
		Assert.False(bomb.renderer.enabled || bomb.collider.enabled);

		// Reset keeps the spawned child and leaves the crate gone, but it removes the explosion
		// clone and turns the barrel's renderer and collider back on.
		foreach (EffectBase e in new EffectBase[] { spawn, destroy, bomb }) e.effectReset();
		// One frame passes so that any deferred Destroy has taken effect before Find runs.
		Player.Frame(dt);
		Assert.Equal(1, spawn.transform.childCount);
		Assert.True(crate == null);
		Assert.Null(GameObject.Find("explosion(Clone)"));
		Assert.True(bomb.renderer.enabled && bomb.collider.enabled);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void DisappearTurnsNonSolidBelowThresholdAndSolidAgainOnTheWayBack()
	{
		EffectDisappear ghost = null;
		Player.Build(() =>
		{
			GameObject go = Make("ghost", Vector3.zero);
			// The Transparent shader makes the alpha of the material colour visible while it
			// fades.
			go.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Transparent"));
			go.AddComponent<BoxCollider>();
			ghost = go.AddComponent<EffectDisappear>();
		});
		int finished = 0;
		ghost.onEffectFinished += e => finished++;
		// While fading out, the collider is still on at 18 frames (0.6 s) and off by 24 (0.8 s),
		// before the fade finishes; the finish event arrives by 34 frames, with alpha at 0.
		ghost.effectStart();
		Player.Frames(18, dt);
		Assert.True(ghost.collider.enabled);
		Player.Frames(6, dt);
		Assert.False(ghost.collider.enabled);
		Assert.Equal(0, finished);
		Player.Frames(10, dt);
		Assert.Equal(1, finished);
		Assert.Equal(0f, ghost.renderer.material.color.a);

		// Reset fades the object back: the collider is still off at 15 frames (0.5 s) and on again
		// by 21 (0.7 s), and 60 more frames leave the effect ready with alpha 1.
		ghost.effectReset();
		Player.Frames(15, dt);
		Assert.False(ghost.collider.enabled);
		Player.Frames(6, dt);
		Assert.True(ghost.collider.enabled);
		Player.Frames(60, dt);
		Assert.Equal(EffectDisappear.Faze.ready, ghost.faze);
		Assert.Equal(1f, ghost.renderer.material.color.a);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void CycleEffectsWrapToTheirFirstEntryAndIgnoreReset()
	{
		EffectLightCycle light = null;
		EffectMeshChange shape = null;
		EffectSpriteSwitch picture = null;
		Mesh[] meshes = { new Mesh(), new Mesh() };
		Player.Build(() =>
		{
			light = Make("light", Vector3.zero).AddComponent<EffectLightCycle>();
			// The light cycle colours a sprite, so the object is given one.
			light.gameObject.AddComponent<tk2dSprite>();
			light.colors = new Color[] { Color.red, Color.green, Color.blue };
			shape = Make("shape", Vector3.zero).AddComponent<EffectMeshChange>();
			shape.gameObject.AddComponent<MeshFilter>();
			shape.meshes = meshes;
			tk2dSprite sprite = Make("picture", Vector3.zero).AddComponent<tk2dSprite>();
			// Two named definitions, so the names off and on map to sprite ids 0 and 1.
			sprite.collection = new tk2dSpriteCollectionData { spriteDefinitions = new tk2dSpriteDefinition[] {
				new tk2dSpriteDefinition { name = "off" }, new tk2dSpriteDefinition { name = "on" } } };
			picture = sprite.gameObject.AddComponent<EffectSpriteSwitch>();
			picture.spriteImgs = new string[] { "off", "on" };
		});
		Player.Frame(dt);
		light.effectStart();
		shape.effectStart();
		picture.effectStart();
		// One start moves each cycle from entry 0 to entry 1: green, the second mesh, and sprite
		// id 1.
		Assert.Equal(Color.green, light.sprite.color);
		Assert.Same(meshes[1], shape.filter.sharedMesh);
		Assert.Equal(1, picture.sprite.spriteId);

		// The light steps twice, 1 to 2 to 0 (red), while shape and picture step once, 1 to 0, so
		// all three wrap to their first entry.
		light.effectStart();
		light.effectStart();
		shape.effectStart();
		picture.effectStart();
		Assert.Equal(Color.red, light.sprite.color);
		Assert.Same(meshes[0], shape.filter.sharedMesh);
		Assert.Equal(0, picture.sprite.spriteId);

		// The light steps to index 1, and the reset below leaves it there.
		light.effectStart();
		foreach (EffectBase e in new EffectBase[] { light, shape, picture }) e.effectReset();
		Assert.Equal(1, light.getCurrentIndex());
		Assert.Empty(Player.errors);
	}

	// The tint and the grayscale fade finish, and colour the mesh, only as UpdateColor runs past the change time.
	[Fact]
	public void MeshTintAndGrayscaleFinishOnlyThroughUpdateColor()
	{
		EffectTintMesh tint = null;
		EffectGrayscaleMesh gray = null;
		Color red = new Color(1f, 0f, 0f, 1f);
		Player.Build(() =>
		{
			foreach (string name in new[] { "tinted", "grayed" })
			{
				// Three vertices with red vertex colours give both effects colours to change.
				Mesh mesh = new Mesh { vertices = new Vector3[3], colors = new Color[] { red, red, red } };
				Make(name, Vector3.zero).AddComponent<MeshFilter>().mesh = mesh;
			}
			tint = GameObject.Find("tinted").AddComponent<EffectTintMesh>();
			gray = GameObject.Find("grayed").AddComponent<EffectGrayscaleMesh>();
		});
		System.Func<Color> Tinted = () => tint.GetComponent<MeshFilter>().mesh.colors[0];
		int finished = 0, restarted = 0;
		tint.onEffectFinished += e => finished++;
		tint.onEffectRestarted += e => restarted++;
		Assert.Equal(red, Tinted());
		// The grayscale effect is expected to have grayed the mesh already: Color.grayscale of
		// pure red is 0.299, so 0.1 + 0.45·0.299 ≈ 0.2346, compared to 3 decimals.
		Assert.Equal(0.1f + 0.45f * red.grayscale, gray.GetComponent<MeshFilter>().mesh.colors[0].r, 3);

		// While disabled, the tint gets no updates, so after 0.5 s it has neither finished nor
		// changed colour; one direct UpdateColor call past the change time then finishes it.
		tint.enabled = false;
		tint.effectStart();
		gray.effectStart();
		Player.Frames(15, dt);
		Assert.Equal(0, finished);
		Assert.Equal(red, Tinted());
		tint.UpdateColor();
		Assert.Equal(1, finished);
		Assert.Equal(EffectTintMesh.Phase.ON, tint.phase);
		// The finished tint is red moved 90% of the way to white, while the still-enabled gray
		// effect has brought the red channel to 1 on its own.
		Assert.Equal(Color.Lerp(red, Color.white, 0.9f), Tinted());
		Assert.Equal(EffectGrayscaleMesh.Phase.ON, gray.phase);
		Assert.Equal(1f, gray.GetComponent<MeshFilter>().mesh.colors[0].r);

		// Enabled again, the tint's reset runs through its updates and restores red within 15
		// frames.
		tint.enabled = true;
		tint.effectReset();
		Player.Frames(15, dt);
		Assert.Equal(1, restarted);
		Assert.Equal(red, Tinted());
		Assert.Empty(Player.errors);
	}

	// A burst of particles, then its completion effect's animation; reset clears both and rewinds to frame 0.
	[Fact]
	public void ParticleEffectPlaysThenItsAnimationAndResetRewindsBoth()
	{
		EffectParticleSystem burst = null;
		EffectPlayVideo video = null;
		Animation lid = null;
		Player.Build(() =>
		{
			GameObject geyser = Make("geyser", Vector3.zero);
			ParticleSystem particles = geyser.AddComponent<ParticleSystem>();
			particles.playOnAwake = false;
			lid = Scenes.Clips(Make("lid", Vector3.zero), 2f, "lift");
			EffectAnimation lift = lid.gameObject.AddComponent<EffectAnimation>();
			lift.animationToSwitch = lid;
			burst = geyser.AddComponent<EffectParticleSystem>();
			burst.particles = particles;
			// The particles wait 0.2 s after the start, and the completion effect follows 0.5 s
			// after that, at about 0.7 s.
			burst.delayBeforeStart = 0.2f;
			burst.delayBeforeComplete = 0.5f;
			burst.OnCompleteEffect = lift;
			video = geyser.AddComponent<EffectPlayVideo>();
			video.movieFileName = "outro.mp4";
		});
		// After 3 frames (0.1 s) nothing plays; by 9 frames (0.3 s) the particles play but the lid
		// does not; by 27 frames (0.9 s) the lid plays too.
		burst.effectStart();
		Player.Frames(3, dt);
		Assert.False(burst.particles.isPlaying);
		Player.Frames(6, dt);
		Assert.True(burst.particles.isPlaying);
		Assert.False(lid.isPlaying);
		Player.Frames(18, dt);
		Assert.True(lid.isPlaying);
		Player.Frames(9, dt);
		// Nine more frames (0.3 s) put the 2 s lift clip between 0.2 s and 0.5 s in.
		Assert.InRange(lid["lift"].time, 0.2f, 0.5f);
		Assert.True(burst.particles.particleCount > 0);

		// Reset stops and clears the particles at once, and stops the lid and rewinds it to time
		// 0.
		burst.effectReset();
		Assert.False(burst.particles.isPlaying);
		Assert.Equal(0, burst.particles.particleCount);
		Assert.False(lid.isPlaying);
		Assert.Equal(0f, lid["lift"].time);

		video.effectStart();
		// The movie call is checked through the file names recorded in Handheld.playedMovies.
		Assert.Equal(new[] { "outro.mp4" }, Handheld.playedMovies);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void AlternatorPlaysItsFinalClipOnlyAfterThreeQuickHits()
	{
		EffectAnimationAlternator lever = null;
		Animation anim = null;
		Player.Build(() =>
		{
			anim = Scenes.Clips(Make("lever", Vector3.zero), "wobble", "fall");
			lever = anim.gameObject.AddComponent<EffectAnimationAlternator>();
			lever.animationToSwitch = anim;
			lever.clip0 = "wobble";
			lever.clip1 = "fall";
		});
		Player.Frames(30, dt);
		// Hits 18 frames (0.6 s) apart are too slow: the click count is back at 1 after the last
		// one, and fall never plays.
		for (int i = 0; i < 3; i++)
		{
			lever.effectStart();
			Player.Frames(18, dt);
		}
		Assert.Equal(1, lever.clickCount);
		Assert.False(anim["fall"].enabled);

		// Three hits 3 frames (0.1 s) apart play fall and stop wobble; a further hit leaves fall
		// playing.
		for (int i = 0; i < 3; i++)
		{
			lever.effectStart();
			Player.Frames(3, dt);
		}
		Assert.True(anim["fall"].enabled);
		Assert.False(anim["wobble"].enabled);
		lever.effectStart();
		Assert.True(anim["fall"].enabled);

		// Reset zeroes the click count and stops the animation.
		lever.effectReset();
		Assert.Equal(0, lever.clickCount);
		Assert.False(anim.isPlaying);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void TargetsAppearAtNinetyPercentOfTheirSourceOncePerReset()
	{
		Animation door = null;
		ActivateGOByAnimation byDoor = null;
		ParticleSystem jet = null, follower = null;
		GameObject room = null, steam = null, laser = null;
		Player.Build(() =>
		{
			door = Scenes.Clips(Make("door", Vector3.zero), "open");
			room = Make("room", Vector3.zero);
			byDoor = door.gameObject.AddComponent<ActivateGOByAnimation>();
			byDoor.source = door;
			byDoor.target = room;
			jet = Make("jet", Vector3.zero).AddComponent<ParticleSystem>();
			// The jet does not loop and lasts 2 s, so 90% of its run falls at 1.8 s.
			jet.playOnAwake = jet.loop = false;
			jet.duration = 2f;
			steam = Make("steam", Vector3.zero);
			ActivateGOByPsystem bySteam = jet.gameObject.AddComponent<ActivateGOByPsystem>();
			bySteam.source = jet;
			bySteam.target = steam;
			laser = Make("laser", Vector3.zero);
			ActivateElevatorsByPsystem lifts = jet.gameObject.AddComponent<ActivateElevatorsByPsystem>();
			lifts.source = jet;
			lifts.laser = laser;
			follower = Make("follower", Vector3.zero).AddComponent<ParticleSystem>();
			follower.playOnAwake = false;
			PlayPSystemByPsystem chain = jet.gameObject.AddComponent<PlayPSystemByPsystem>();
			chain.source = jet;
			chain.target = follower;
		});
		Assert.False(room.activeSelf || steam.activeSelf || laser.activeSelf);
		door.Play();
		jet.Play();
		// The room appears between 24 and 30 frames (0.8 s and 1 s) into the door clip.
		Player.Frames(24, dt);
		Assert.False(room.activeSelf);
		Player.Frames(6, dt);
		Assert.True(room.activeSelf);
		// At 51 frames (1.7 s) the jet's targets are still off; by 57 (1.9 s), past 1.8 s, the
		// steam and the laser are shown and the follower plays.
		Player.Frames(21, dt);
		Assert.False(steam.activeSelf || laser.activeSelf || follower.isPlaying);
		Player.Frames(6, dt);
		Assert.True(steam.activeSelf && laser.activeSelf && follower.isPlaying);

		// Hiding the room and replaying the door does not show it again; only effectStart rearms
		// the trigger for one more show.
		room.SetActive(false);
		door.Play();
		Player.Frames(30, dt);
		Assert.False(room.activeSelf);
		byDoor.effectStart();
		door.Play();
		Player.Frames(30, dt);
		Assert.True(room.activeSelf);

		// Stopping the source stops the follower and clears its particles within one frame.
		jet.Stop();
		Player.Frame(dt);
		Assert.False(follower.isPlaying);
		Assert.Equal(0, follower.particleCount);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void TriggeredAnimationRunsOnlyWhileItsBoundsAreInView()
	{
		Camera view = null;
		Animation fan = null;
		ActivateGoTrigger zone = null;
		GameObject hero = null;
		Player.Build(() =>
		{
			// The returned camera is moved below to take the fan in and out of view.
			view = Scenes.Cameras();
			fan = Scenes.Clips(Make("fan", new Vector3(2f, 0f, 0f)), "spin");
			fan.wrapMode = WrapMode.Loop;
			AnimationBoundsTrigger inView = fan.gameObject.AddComponent<AnimationBoundsTrigger>();
			inView.animation = fan;
			GameObject go = Make("zone", new Vector3(-2f, 0f, 0f));
			Box(go, Vector3.one, true);
			zone = go.AddComponent<ActivateGoTrigger>();
			zone.target = fan;
			zone.animationBounds = inView;
			hero = Hero(new Vector3(-2f, 5f, 0f));
			// The kinematic body ignores gravity, so the hero stays at y 5, outside the zone,
			// until it is moved in by hand.
			hero.rigidbody.isKinematic = true;
		});
		Player.Frames(5, dt);
		Assert.False(fan.isPlaying);
		// Placing the hero in the zone starts the looping fan within 3 frames.
		hero.transform.position = zone.transform.position;
		Player.Frames(3, dt);
		Assert.True(fan.isPlaying);

		// Moving the camera 50 units along x puts the fan's bounds out of view and stops it;
		// moving the camera back resumes it.
		view.transform.position = new Vector3(50f, 0f, -10f);
		Player.Frames(2, dt);
		Assert.False(fan.isPlaying);
		view.transform.position = new Vector3(0f, 0f, -10f);
		Player.Frames(2, dt);
		Assert.True(fan.isPlaying);

		// Starting the trigger's own effect stops the fan even though it is in view.
		zone.effectStart();
		Player.Frames(2, dt);
		Assert.False(fan.isPlaying);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void CycledAnimationAndFramesStepOnAndResetToTheStart()
	{
		EffectAnimationCycled cycle = null;
		EffectSwitchFrames flipbook = null;
		GameObject[] frames = new GameObject[3];
		Player.Build(() =>
		{
			Animation anim = Scenes.Clips(Make("wheel", Vector3.zero), "a", "b", "c");
			cycle = anim.gameObject.AddComponent<EffectAnimationCycled>();
			cycle.animationToSwitch = anim;
			cycle.cycleStates = new[] { "a", "b", "c" };
			for (int i = 0; i < frames.Length; i++) frames[i] = Make("frame" + i, Vector3.zero);
			flipbook = Make("flipbook", Vector3.zero).AddComponent<EffectSwitchFrames>();
			flipbook.frames = frames;
			flipbook.fps = 10f;
		});
		List<string> played = new List<string>();
		// After each of four starts, the single enabled state is recorded: a, b, c, then a again
		// after the wrap.
		for (int i = 0; i < 4; i++)
		{
			cycle.effectStart();
			foreach (AnimationState s in cycle.animationToSwitch) if (s.enabled) played.Add(s.name);
		}
		Assert.Equal(new[] { "a", "b", "c", "a" }, played);
		cycle.effectReset();
		// Reset sets the index to -1, before the first state, and stops the animation.
		Assert.Equal(-1, cycle.currentState);
		Assert.False(cycle.animationToSwitch.isPlaying);

		// The flipbook shows frame 0 without any start; at 10 fps frame 2 is reached at 0.2 s and
		// is still the one shown after 15 frames (0.5 s).
		Assert.True(frames[0].activeSelf);
		Player.Frames(15, dt);
		Assert.True(frames[2].activeSelf);
		Assert.False(frames[0].activeSelf || frames[1].activeSelf);
		// Reset hides the frame that was shown, and a new start shows frame 0 again.
		flipbook.effectReset();
		Assert.False(frames[2].activeSelf);
		flipbook.effectStart();
		Assert.True(frames[0].activeSelf);
		Assert.Empty(Player.errors);
	}
}
