/*
 * Tests for set pieces and minigames. Each builds a scene inside Player.Build or a registered
 * scene, steps it with the fixed dt, moves the hero or feeds input, and asserts on component
 * state, loaded level names or saved progress, most ending with no errors recorded by Player.
 * Static helpers build shared rigs: a cloud with a solid child, the two-phase level-8 boss with
 * its shrinker, the hidden-objects scene, the cockpit spawner and the three-lane road. Into turns
 * a tagged body into one entry and one exit on a trigger.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Fireballs, lava rain, fire stream, water tilt, boss fights, hidden objects, image puzzle, cockpit, chunk level,
// road (helpers in SetPieceTests.cs).
public partial class SetPieceTests
{
	/// <summary>
	/// A cloud with a 2×1 box whose child "pevny" carries a second 2×1 box and the SolidityControl
	/// listed as the cloud's only solidity control.
	/// </summary>
	static CloudController Cloud(Vector3 at)
	{
		CloudController cloud = Mover<CloudController>("mrak", at, 3f);
		cloud.GetComponent<BoxCollider>().size = new Vector3(2f, 1f, 1f);
		GameObject solid = Scenes.Child(cloud.gameObject, "pevny", Vector3.zero);
		solid.AddComponent<BoxCollider>().size = new Vector3(2f, 1f, 1f);
		cloud.solidControlers = new[] { solid.AddComponent<SolidityControl>() };
		return cloud;
	}

	[Fact]
	public void FireballsBounceOnACloudAndBurnOutOnRock()
	{
		FireballSpawner spawner = null;
		CloudController cloud = null;
		Player.Build(() =>
		{
			Scenes.Cameras();
			GameObject fireball = Player.Prefab("fireball");
			fireball.AddComponent<SphereCollider>().radius = 0.1f;
			fireball.AddComponent<FireballController>();
			spawner = Make("chrlic", new Vector3(0f, 3f, 0f)).AddComponent<FireballSpawner>();
			spawner.prefab = fireball;
			spawner.spawnRadius = 0f;
			spawner.particleLifeMax = 30f;
			cloud = Cloud(Vector3.zero);
			// Rock 4 wide at y −3, below the cloud, so a fireball that misses the cloud lands
			// there.
			Box("skala", new Vector3(0f, -3f, 0f)).GetComponent<BoxCollider>().size = new Vector3(4f, 1f, 1f);
		});
		Player.Frame(dt);
		FireballController ball = spawner.GetComponentInChildren<FireballController>();
		// lowest starts at the spawner's height of 3 and tracks the ball's lowest y over 180
		// frames (6 s). Staying within ±0.5 of the cloud at y 0 means it bounced on the cloud
		// instead of dropping to the rock.
		float lowest = 3f;
		for (int i = 0; i < 180; i++)
		{
			Player.Frame(dt);
			lowest = Mathf.Min(lowest, ball.transform.position.y);
		}
		Assert.True(ball.alive);
		Assert.InRange(lowest, -0.5f, 0.5f);
		Assert.Single(spawner.GetComponentsInChildren<FireballController>());

		// Without the cloud the ball falls to the rock and should be destroyed within 150 frames.
		// The loop condition relies on Unity's null test for destroyed objects.
		cloud.gameObject.SetActive(false);
		for (int i = 0; i < 150 && ball; i++) Player.Frame(dt);
		Assert.True(ball == null);
		// 15 frames later a new fireball is expected near the spawner, above y 2.
		Player.Frames(15, dt);
		FireballController next = spawner.GetComponentInChildren<FireballController>();
		Assert.NotNull(next);
		Assert.True(next.transform.position.y > 2f);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void LavaRainKillsTheHeroUnlessACloudCoversHim()
	{
		Mimpi mimpi = null;
		// Keyboard input is made active before Build, as that helper requires.
		Scenes.Keyboard();
		Player.Build(() =>
		{
			Scenes.Cameras();
			GameObject hero = Scenes.Hero(new Vector3(5f, -1f, 0f));
			mimpi = CheckPointManager.mimpi = Scenes.Dog(hero, Scenes.Child(hero, "bubble", Vector3.zero));
			CloudPuzzleManager clouds = Make("mraky", Vector3.zero).AddComponent<CloudPuzzleManager>();
			clouds.mraky = new[] { Cloud(new Vector3(0f, 1f, 0f)) };
			LavaRainBillboard rain = Make("lavovy-dest", Vector3.zero).AddComponent<LavaRainBillboard>();
			rain.cloudManager = clouds;
			rain.billboardMF = rain.gameObject.AddComponent<MeshFilter>();
			rain.billboardMF.sharedMesh = new Mesh();
			// The rain billboard's mesh bounds are 4 wide about x 0, covering x −2 to 2. The
			// single cloud, a 2-wide box at x 0, covers x −1 to 1 above the hero.
			rain.billboardMF.sharedMesh.bounds = new Bounds(Vector3.zero, new Vector3(4f, 4f, 0f));
			rain.billboardMR = rain.gameObject.AddComponent<MeshRenderer>();
			rain.billboardMR.material = new Material(Shader.Find("LavaRain"));
		});
		int deaths = 0;
		// deaths counts MimpiDiedHandler calls.
		Mimpi.MimpiDiedHandler += () => deaths++;
		// x 5 is outside the rain, while 0.5 and −0.8 are under the cloud, so no deaths occur. x
		// 1.6 is inside the rain but past the cloud's edge at 1, giving one death and mimpi.dying.
		foreach (float x in new[] { 5f, 0.5f, -0.8f })
		{
			CheckPointManager.MimpiPosition = new Vector3(x, -1f, 0f);
			Player.Frames(3, dt);
		}
		Assert.Equal(0, deaths);
		CheckPointManager.MimpiPosition = new Vector3(1.6f, -1f, 0f);
		Player.Frames(3, dt);
		Assert.Equal(1, deaths);
		Assert.True(mimpi.dying);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void FireStreamEruptsOnceTheHeroClimbsAboveIt()
	{
		FireStreamManager stream = null;
		GameObject hero = null;
		Player.Build(() =>
		{
			Scenes.Cameras().gameObject.AddComponent<ObjectShaker>();
			hero = Scenes.Hero(Vector3.zero);
			stream = Make("ohen", new Vector3(0f, -2f, 0f)).AddComponent<FireStreamManager>();
			stream.colider = Box("ohen-kolider", new Vector3(0f, -2f, 0f));
			stream.emitor = stream.gameObject.AddComponent<ParticleSystem>();
		});
		// The emitter is stopped first, so isPlaying afterwards shows that the stream started it.
		stream.emitor.Stop();
		// With the hero at y 0, the stream waits and keeps its collider off for 5 frames.
		Player.Frames(5, dt);
		Assert.True(stream.waiting);
		Assert.False(stream.colider.collider.enabled);
		// Raising the hero to y 1.5 makes the stream erupt within one frame: the emitter plays and
		// the main camera's ObjectShaker shakes.
		hero.transform.position = new Vector3(0f, 1.5f, 0f);
		Player.Frame(dt);
		Assert.False(stream.waiting);
		Assert.True(stream.emitor.isPlaying);
		Assert.True(Camera.main.GetComponent<ObjectShaker>().isShaking());
		Assert.Empty(Player.errors);
	}

	static Mesh Cube()
	{
		Mesh mesh = new Mesh();
		Vector3[] v = new Vector3[8];
		// Corner i takes x, y and z = ±1 from bits 0, 1 and 2; for example, i = 6 (binary 110)
		// gives (−1, 1, 1). The 36 indices make 12 triangles, two per face.
		for (int i = 0; i < 8; i++) v[i] = new Vector3((i & 1) * 2 - 1, (i >> 1 & 1) * 2 - 1, (i >> 2 & 1) * 2 - 1);
		mesh.vertices = v;
		mesh.triangles = new[] { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5 };
		return mesh;
	}

	[Fact]
	public void TiltingTheDeviceTiltsTheWaterByAtMost45DegreesAndCutsTheMeshThere()
	{
		WaterClipByAccelerometer surface = null;
		MeshFilter water = null;
		GameObject hero = null;
		Player.Build(() =>
		{
			hero = Scenes.Hero(new Vector3(0f, 5f, 0f));
			water = Make("voda", Vector3.zero).AddComponent<MeshFilter>();
			water.sharedMesh = Cube();
			surface = Solid<WaterClipByAccelerometer>("hladina", Vector3.zero, true);
			surface.convexObjectToCut = water.gameObject;
		});
		// Tilt input arrives while the hero is far above at y 5, and the surface is expected to
		// stay unrotated with the cube uncut at 8 vertices.
		Input.acceleration = new Vector3(0.6f, 0.6f, 0f);
		Player.Frames(5, dt);
		Assert.Equal(Quaternion.identity, surface.transform.localRotation);
		Assert.Equal(8, water.mesh.vertexCount);

		// With the hero at the water, 10 frames should bring the surface to a 45° tilt, checked to
		// one decimal place. Every vertex of the cut mesh must lie on or below the plane through
		// the origin whose normal is the surface's up.
		hero.transform.position = Vector3.zero;
		Player.Frames(10, dt);
		float angle;
		Vector3 axis;
		surface.transform.localRotation.ToAngleAxis(out angle, out axis);
		Assert.Equal(45f, angle, 1);
		Vector3[] cut = water.mesh.vertices;
		Assert.NotEmpty(water.mesh.triangles);
		foreach (Vector3 v in cut) Assert.True(Vector3.Dot(v, surface.transform.up) < 0.001f);

		// Acceleration straight along −z is a flat device, and the surface is expected back at no
		// rotation, to one decimal place.
		Input.acceleration = new Vector3(0f, 0f, -1f);
		Player.Frames(10, dt);
		Assert.Equal(0f, Quaternion.Angle(Quaternion.identity, surface.transform.localRotation), 1);
		Assert.Empty(Player.errors);
	}

	static Lvl8BossDeformer Deformer(GameObject boss)
	{
		Lvl8BossDeformer d = boss.AddComponent<Lvl8BossDeformer>();
		// All ten face parts share the boss's single MeshFilter, and seven body heights and seven
		// empty mesh sets are supplied.
		d.hlava = d.celo = d.ucho1 = d.ucho2 = d.nos = d.cumak = d.huba = d.zuby = d.pysky = d.brada = boss.AddComponent<MeshFilter>();
		d.telo = Scenes.Child(boss, "telo", Vector3.zero).transform;
		d.teloY = new float[7];
		d.meshSets = new Lvl8BossMeshSet[7];
		for (int i = 0; i < 7; i++) d.meshSets[i] = new Lvl8BossMeshSet();
		return d;
	}

	static TagDetector Detector(string name, Vector3 at, string tag)
	{
		// A 6×4×2 trigger that reacts to one tag.
		TagDetector detector = Solid<TagDetector>(name, at, true);
		detector.GetComponent<BoxCollider>().size = new Vector3(6f, 4f, 2f);
		detector.tags = new[] { tag };
		return detector;
	}

	// The level-8 boss after the machine phase: the wave fight (phase 2, on) and the jumping boss (phase 3, off), with the shrinker.
	static BossFightControler2 Boss()
	{
		BossFightControler2 two = null;
		Scenes.TouchLevel();
		// The hero starts at (−20, 10), outside the phase-two dog detector, which spans x −13 to
		// −7 and y −2 to 2, so the wave fight waits until a test moves him.
		Scenes.Hero(new Vector3(-20f, 10f, 0f));
		GameObject boss = Box("boss", new Vector3(3f, 0f, 0f), false, true);
		Lvl8BossDeformer deformer = Deformer(boss);
		two = Make("faze2", Vector3.zero).AddComponent<BossFightControler2>();
		// Clips gives every clip length 1 and makes the first the default.
		two.animationBoss = Scenes.Clips(boss, "boss_unplugged_idle", "boss_utok_vlny", "boss_unplugged_hit", "boss_flushdown");
		two.dogDetector = Detector("pes2", new Vector3(-10f, 0f, 0f), "Player");
		two.bossHitzone = Detector("zasah", new Vector3(10f, 10f, 0f), "Vlna");
		two.deformer = deformer;
		GameObject wave = Make("vlna", Vector3.zero);
		two.waveBoss = Scenes.Clips(wave, "vlna-boss");
		two.waveBossSent = wave.AddComponent<AnimationEventListener>();
		two.waveMimpi = Scenes.Clips(Make("vlna-mimpi", Vector3.zero), "vlna-mimpi");
		two.granuleSwitch = Solid<SwitchTouch>("granule", new Vector3(-3f, -3f, 0f));
		two.granuleAnim = Scenes.Clips(two.granuleSwitch.gameObject, "granule3-idle", "granule3-jumped");
		two.granuleMove = Scenes.Clips(Make("granule-pohyb", Vector3.zero), "granule3-wavePush", "granule3-transport");

		BossFightControler3 three = two.bossPhase3 = Make("faze3", Vector3.zero).AddComponent<BossFightControler3>();
		GameObject boss2 = Box("boss2", new Vector3(3f, 0f, 0f), false, true);
		three.bossTransform = boss2.transform;
		three.cameraShaker = Make("otres", Vector3.zero).AddComponent<BossDropCameraShake>();
		three.bossAnimation = Scenes.Clips(boss2, "boss_02_idle_real", "boss_02_jump", "boss_02_hit", "boss_02_death", "boss2-run", "coss2-resetor");
		// The one-second jump clip is given BOSS_JUMP_INITIATED at 0.2 and BOSS_JUMP_IMPACT at
		// 0.8. The final-fight test waits for the impact state between acid hits.
		Event(three.bossAnimation, "boss_02_jump", 0.2f, "BOSS_JUMP_INITIATED");
		Event(three.bossAnimation, "boss_02_jump", 0.8f, "BOSS_JUMP_IMPACT");
		three.bossListener = boss2.AddComponent<AnimationEventListener>();
		three.deformer = deformer;
		three.dogDetector = Detector("pes3", Vector3.zero, "Player");
		// The acid detector sits far off at (10, −10), so hits come only from bodies that Into
		// places on it.
		three.acidDetector = Detector("kyselina-zasah", new Vector3(10f, -10f, 0f), "Kyselina");
		three.acidSpawners = new Lvl8BossAcidSpawner[2];
		for (int i = 0; i < 2; i++)
		{
			three.acidSpawners[i] = Make("kapka" + i, new Vector3(i, 3f, 0f)).AddComponent<Lvl8BossAcidSpawner>();
			three.acidSpawners[i].acidAnimation = Scenes.Clips(three.acidSpawners[i].gameObject, "kapka_kyselina", "kyselina_kapka_kap", "acid-fall", "acid-reset");
		}
		three.firstJumpPosition = new Vector3(1f, 0f, 0f);
		// Phase three starts disabled; the tests expect BOSS_RUN_AWAY on phase two's wave listener
		// to enable it.
		three.enabled = false;
		Lvl8BossShrinker shrinker = three.shrinker = Solid<Lvl8BossShrinker>("shrinker", new Vector3(-3f, 3f, 0f));
		shrinker.telo = Make("telo", Vector3.zero);
		shrinker.spodek = Make("spodek", Vector3.zero);
		shrinker.spodek2 = Scenes.Clips(Make("spodek2", Vector3.zero), "shrink2");
		shrinker.spodek3 = Scenes.Clips(Make("spodek3", Vector3.zero), "shrink3");
		return two;
	}

	/// <summary>
	/// A box tagged with tag appears at the trigger for 2 frames, is destroyed, and 2 more frames
	/// pass, so each call gives one entry and one exit.
	/// </summary>
	static void Into(Component trigger, string tag)
	{
		GameObject body = Box(tag, trigger.transform.position, false, true);
		body.tag = tag;
		Player.Frames(2, dt);
		Object.Destroy(body);
		Player.Frames(2, dt);
	}

	[Fact]
	public void FinalBossTakesThreeAcidHitsThenTwoShrinkerTapsCompleteTheGameAndLoadTheOutro()
	{
		BossFightControler2 two = null;
		Player.RegisterScene("lvl8", () => two = Boss());
		Player.RegisterScene("OutroScene", () => { });
		Player.Start("lvl8");
		BossFightControler3 three = two.bossPhase3;
		Player.Frame(dt);
		// A tap on the shrinker before phase three should register nothing.
		Tap(three.shrinker.transform.position);
		Assert.Equal(0, three.shrinker.touchCount);

		two.waveBossSent.OnAnimationEvent("BOSS_RUN_AWAY");
		Assert.True(three.enabled);
		// Moving the hero to the origin puts him inside phase three's dog detector.
		CheckPointManager.player.transform.position = CheckPointManager.MimpiPosition = Vector3.zero;
		for (int hit = 1; hit <= 3; hit++)
		{
			// Each round waits up to 200 frames for the impact state, then drops acid in. Health
			// goes 2, 1, 0, and the boss ends dying with the shrinker responsive.
			for (int i = 0; i < 200 && three.state != BossFightControler3.State.impact; i++) Player.Frame(dt);
			Into(three.acidDetector, "Kyselina");
			Assert.Equal(3 - hit, three.bossHealth);
		}
		Assert.Equal(BossFightControler3.State.dying, three.state);
		Assert.True(three.shrinker.responsive);

		// Two shrinker taps should show spodek3 and mark the game completed; 80 frames later
		// OutroScene is loaded.
		Tap(three.shrinker.transform.position);
		Tap(three.shrinker.transform.position);
		Assert.Equal(2, three.shrinker.touchCount);
		Assert.True(three.shrinker.spodek3.gameObject.activeSelf);
		Assert.True(SaveManager.GetCurrentSlot().completedGame);
		Player.Frames(80, dt);
		Assert.Equal("OutroScene", Application.loadedLevelName);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void BossWaveFightCountsHitsOnlyOnceItIsOutAndBetweenRecoveriesThenRunsAway()
	{
		BossFightControler2 two = null;
		Player.Build(() => two = Boss());
		Player.Frame(dt);
		// A wave hit before BOSS_PULLED_OUT leaves life at 3.
		Into(two.bossHitzone, "Vlna");
		Assert.Equal(3, two.bossLife);

		two.waveBossSent.OnAnimationEvent("BOSS_PULLED_OUT");
		Assert.Equal(BossFightControler2.State.waiting, two.state);
		// Putting the hero in the dog detector turns waiting into attacking within 3 frames.
		CheckPointManager.player.transform.position = two.dogDetector.transform.position;
		Player.Frames(3, dt);
		Assert.Equal(BossFightControler2.State.attacking, two.state);
		// Two hits back to back count once (life 2, deformer stage 1), so the boss needs time
		// between hits.
		Into(two.bossHitzone, "Vlna");
		Into(two.bossHitzone, "Vlna");
		Assert.Equal(2, two.bossLife);
		Assert.Equal(1, two.deformer.index);
		// Two more hits 40 frames apart bring life to 0 and the running state with the
		// boss_flushdown clip. Phase three stays off until BOSS_RUN_AWAY arrives.
		for (int hit = 0; hit < 2; hit++)
		{
			Player.Frames(40, dt);
			Into(two.bossHitzone, "Vlna");
		}
		Assert.Equal(0, two.bossLife);
		Assert.Equal(BossFightControler2.State.running, two.state);
		Assert.True(two.animationBoss["boss_flushdown"].enabled);
		Assert.False(two.bossPhase3.enabled);
		two.waveBossSent.OnAnimationEvent("BOSS_RUN_AWAY");
		Assert.True(two.bossPhase3.enabled);
		Assert.Empty(Player.errors);
	}

	static HiddenObjects HiddenObjectsScene(out LvlToLoad lvl)
	{
		HiddenObjects ho = null;
		// The lambda fills the local l because C# forbids using an out parameter inside a lambda;
		// lvl is assigned after Build.
		LvlToLoad l = null;
		Player.RegisterScene("LoadScene", () => { });
		Scenes.Keyboard();
		Player.Build(() =>
		{
			Camera cam = Scenes.TouchLevel();
			l = Scenes.Persistent();
			ho = Make("HiddenObjects", Vector3.zero).AddComponent<HiddenObjects>();
			ho.cam = cam;
			ho.camHud = GameObject.FindWithTag("HudCamera").camera;
			ho.skipButton = Box("skip", new Vector3(4f, 3f, -5f)).collider;
			// Layer 8 is the HUD camera's culling layer, and the skip test taps this button
			// through that camera.
			ho.skipButton.gameObject.layer = 8;
			// Three candidate objects at x −2, 0 and 2, each with its own HUD prefab; two of them
			// must be tapped.
			ho.objectsToTap = 2;
			ho.possibleHiddenObjects = new GameObject[3];
			ho.possibleHudPrefabs = new GameObject[3];
			for (int i = 0; i < 3; i++)
			{
				ho.possibleHiddenObjects[i] = Box("predmet" + i, new Vector3(2f * i - 2f, 1f, 0f));
				ho.possibleHudPrefabs[i] = Player.Prefab("hud" + i);
			}
			ho.smokePrefab = Player.Prefab("dym");
			ho.smokeHudPrefab = Player.Prefab("dym-hud");
			ho.nextLevel = "lvl2";
		});
		lvl = l;
		return ho;
	}

	static GameObject NextHidden(HiddenObjects ho)
	{
		GameObject hidden, hud;
		// Asks HiddenObjects which object is currently sought, discarding its HUD icon.
		ho.GetHiddenObject(out hidden, out hud);
		return hidden;
	}

	[Fact]
	public void HiddenObjectsAllFoundGiveTheAchievementAndLoadTheNextLevel()
	{
		LvlToLoad lvl;
		HiddenObjects ho = HiddenObjectsScene(out lvl);
		// Waits 40 frames before tapping; the next test shows taps made earlier are ignored.
		Player.Frames(40, dt);
		for (int i = 0; i < 2; i++)
		{
			GameObject hidden = NextHidden(ho);
			Tap(hidden.transform.position);
			Assert.True(hidden == null);
		}
		// Finding both gives achievement 42. Forty frames later LoadScene is running and the
		// persistent LvlToLoad holds lvl2 with checkpoint −1.
		Assert.True(SaveManager.HasAchievement(42));
		Player.Frames(40, dt);
		Assert.Equal("LoadScene", Application.loadedLevelName);
		Assert.Equal("lvl2", lvl.levelToLoad);
		Assert.Equal(-1, lvl.checkPointToLoadUID);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void HiddenObjectsIgnoreTapsUntilShownPinchZoomsWithinLimitsAndSkipLeavesWithoutAchievement()
	{
		LvlToLoad lvl;
		HiddenObjects ho = HiddenObjectsScene(out lvl);
		GameObject first = NextHidden(ho);
		Tap(first.transform.position);
		Assert.True(first != null);
		Player.Frames(40, dt);
		// A tap at (0, −3), where no candidate stands, should remove nothing.
		Tap(new Vector3(0f, -3f, 0f));
		Assert.True(System.Array.TrueForAll(ho.possibleHiddenObjects, o => o != null));

		// Pinch: two fingers 80 px apart spread to 880 px apart in one frame, then lift. The zoom
		// is expected to stop at the orthographic size limit of 1.
		Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(600f, 360f) }, new Touch { fingerId = 1, position = new Vector2(680f, 360f) });
		Player.Frame(dt);
		Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(200f, 360f) }, new Touch { fingerId = 1, position = new Vector2(1080f, 360f) });
		Player.Frame(dt);
		Input.SetTouches();
		Player.Frame(dt);
		Assert.Equal(1f, ho.cam.orthographicSize);

		// Skip, tapped through the HUD camera, leaves for LoadScene without the achievement.
		Scenes.Tap(ho.camHud, ho.skipButton.transform.position, dt);
		Player.Frames(40, dt);
		Assert.Equal("LoadScene", Application.loadedLevelName);
		Assert.False(SaveManager.HasAchievement(42));
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void ImagePuzzleStartsTheLoadedLevelOnceEveryPieceIsSnappedAndTheButtonPressed()
	{
		ImagePuzzle puzzle = null;
		Vector3[] home = { new Vector3(-2f, 0f, 0f), new Vector3(2f, 0f, 0f) };
		Player.RegisterScene("lvl1", () => Make("lvl1-root", Vector3.zero));
		Player.Build(() =>
		{
			Scenes.TouchLevel();
			Scenes.Persistent();
			puzzle = Make("puzzle", Vector3.zero).AddComponent<ImagePuzzle>();
			puzzle.rootObject = Make("puzzle-root", Vector3.zero);
			puzzle.pieces = new List<GameObject>();
			foreach (Vector3 at in home)
			{
				GameObject piece = Box("dilek", at);
				piece.AddComponent<MeshFilter>().sharedMesh = new Mesh();
				piece.AddComponent<MeshRenderer>();
				puzzle.pieces.Add(piece);
			}
			puzzle.button = Solid<TouchButton>("dalsi", new Vector3(0f, -3f, 0f));
			puzzle.loader = Make("loader", Vector3.zero).AddComponent<AsyncLevelLoader>();
			puzzle.nextLevel = "lvl1";
		});
		// After 40 frames the next level is loaded in the background, its root already present,
		// while time is paused at scale 0.
		Player.Frames(40, dt);
		Assert.Equal(AsyncLevelLoader.LoadingState.LOADED, puzzle.loader.state);
		Assert.NotNull(GameObject.Find("lvl1-root"));
		Assert.Equal(0f, Time.timeScale);
		foreach (GameObject piece in puzzle.pieces.ToArray())
		{
			Assert.False(puzzle.button.gameObject.activeSelf);
			// Each piece is dragged to the home slot on its own side of x 0, keeping its z; the
			// button stays hidden until the last piece aligns.
			Vector3 at = piece.transform.position, to = home[piece.transform.position.x < 0f ? 0 : 1];
			Drag(at, new Vector3(to.x, to.y, at.z));
			Assert.True(piece.GetComponent<ImagePuzzlePiece>().aligned);
		}
		// One frame after the last alignment the button appears. Tapping it restores time scale 1,
		// hides the puzzle and destroys its root.
		Player.Frame(dt);
		Assert.True(puzzle.button.gameObject.activeSelf);
		Tap(puzzle.button.transform.position);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(puzzle.gameObject.activeSelf);
		Assert.True(puzzle.rootObject == null);
		Assert.Empty(Player.errors);
	}

	static GameObject Cockpit()
	{
		GameObject c = null;
		Player.Build(() =>
		{
			Camera cam = Scenes.Cameras();
			cam.gameObject.AddComponent<GravityByAccelerometer>();
			cam.gameObject.AddComponent<ObjectRotator>();
			c = Make("kokpit", Vector3.zero);
			c.AddComponent<ObjectShaker>();
			c.AddComponent<ObjectShaker>();
			c.AddComponent<GUICockpit>();
			CosmicObjectSpawner spawner = Make("spawner", Vector3.zero).AddComponent<CosmicObjectSpawner>();
			// Spawner limits: at most 2 objects at once, a 0.5 s spawn interval, a 2 s planet
			// interval and 3 moons in all. The sector is a 4×4 area at z 20.
			spawner.maxNumObject0 = 2;
			spawner.spawnInterval0 = 0.5f;
			spawner.spawnIntervalPlanet0 = 2f;
			spawner.maxNumMoons0 = 3;
			spawner.moonPrefab0 = Player.Prefab("mesic");
			spawner.planetPrefab0 = Player.Prefab("planeta");
			foreach (GameObject body in new[] { spawner.moonPrefab0, spawner.planetPrefab0 })
			{
				CosmicObjectManager manager = body.AddComponent<CosmicObjectManager>();
				manager.colider = Scenes.Child(body, "kolider", Vector3.zero);
			}
			spawner.spawnSector0 = Make("sektor", new Vector3(0f, 0f, 20f));
			spawner.spawnSector0.transform.localScale = new Vector3(4f, 4f, 1f);
			spawner.space0 = Make("vesmir", Vector3.zero);
			spawner.cockpit0 = c;
			CockpitIntegrity integrity = Make("integrita", Vector3.zero).AddComponent<CockpitIntegrity>();
			integrity.cockpit0 = c;
			// Three crack windows, each hidden at the start.
			integrity.cracks = new GameObject[3];
			for (int i = 0; i < 3; i++)
			{
				integrity.cracks[i] = Make("praskl" + i, Vector3.zero);
				integrity.cracks[i].AddComponent<MeshRenderer>().enabled = false;
			}
		});
		return c;
	}

	[Fact]
	public void CockpitMinigameSpawnsMoonsWithinItsLimitsThenThePlanet()
	{
		GameObject cockpit = Cockpit();
		int most = 0;
		// Runs up to 300 frames (10 s) until planet mode; most records the highest number of
		// objects alive at once, expected to be 2.
		for (int i = 0; i < 300 && !CosmicObjectSpawner.planetMode; i++)
		{
			Player.Frame(dt);
			most = Mathf.Max(most, CosmicObjectSpawner.objekty.Count);
		}
		Assert.Equal(2, most);
		Assert.Equal(3, CosmicObjectSpawner.numMoons);
		Assert.True(CosmicObjectSpawner.planetMode);
		// Planet mode should turn off the cockpit GUI and the tilt control, and 60 more frames
		// spawn no further moons.
		Assert.False(cockpit.GetComponent<GUICockpit>().enabled);
		Assert.False(Camera.main.GetComponent<GravityByAccelerometer>().naklonAktivni);
		Player.Frames(60, dt);
		Assert.Equal(3, CosmicObjectSpawner.numMoons);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void CockpitCracksAWindowPerHitAndBreaksIntoGameOver()
	{
		Player.RegisterScene("gameOver", () => { });
		GameObject cockpit = Cockpit();
		// Three hits of 1 show all three cracks and shake the cockpit, yet one frame later no
		// level has been loaded.
		for (int i = 0; i < 3; i++) CockpitIntegrity.damage(1);
		Assert.True(System.Array.TrueForAll(CockpitIntegrity.crackIndicators, c => c.GetComponent<MeshRenderer>().enabled));
		Assert.True(cockpit.GetComponent<ObjectShaker>().isShaking());
		Player.Frame(dt);
		Assert.Equal("", Application.loadedLevelName);
		// A fourth call, with damage's default amount, loads gameOver on the next frame.
		CockpitIntegrity.damage();
		Player.Frame(dt);
		Assert.Equal("gameOver", Application.loadedLevelName);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void ChunkLevelStacksItsChunksAndSetsTheCameraLimit()
	{
		CameraFollow follow = null;
		Player.Build(() =>
		{
			follow = Scenes.Cameras().gameObject.AddComponent<CameraFollow>();
			ChunkSpawner spawner = Make("spawner", Vector3.zero).AddComponent<ChunkSpawner>();
			spawner.startChunkPrefab = Player.Prefab("start");
			spawner.chunkPrefabs = new[] { Player.Prefab("a"), Player.Prefab("b") };
			spawner.endChunkPrefab = Player.Prefab("konec");
			foreach (GameObject chunk in new[] { spawner.startChunkPrefab, spawner.chunkPrefabs[0], spawner.chunkPrefabs[1], spawner.endChunkPrefab })
				chunk.AddComponent<LevelChunkPrefab>();
			CameraMaxMovement limit = Make("limit", Vector3.zero).AddComponent<CameraMaxMovement>();
			limit.camFollow = follow;
			limit.spawner = spawner;
			limit.addHeight = 2f;
		});
		List<float> heights = new List<float>();
		// The sorted heights are the start chunk at 0, then chunks stacked at 25, 41, 57 and 73:
		// one gap of 25 followed by gaps of 16.
		foreach (LevelChunkPrefab chunk in Object.FindObjectsOfType(typeof(LevelChunkPrefab))) heights.Add(chunk.transform.position.y);
		heights.Sort();
		Assert.Equal(new[] { 0f, 25f, 41f, 57f, 73f }, heights);
		// The camera limit is the top chunk's 73 plus addHeight 2, i.e. 75, expected in
		// follow.max.x.
		Assert.Equal(75f, follow.max.x);
		Assert.Empty(Player.errors);
	}

	static RoadLevel Road()
	{
		RoadLevel road = null;
		// Seven car prefabs, each 40 wide, registered as resources RoadCar1 to RoadCar7.
		for (int i = 1; i <= 7; i++)
		{
			GameObject car = Player.Prefab("RoadCar" + i);
			car.AddComponent<RoadVehicle>();
			car.transform.localScale = new Vector3(40f, 1f, 1f);
			Resources.Register("RoadCar" + i, car);
		}
		Player.Build(() =>
		{
			road = Make("silnice", Vector3.zero).AddComponent<RoadLevel>();
			road.cam = Scenes.TouchLevel();
			road.cam.orthographicSize = 60f;
			road.lanes = new RoadLane[3];
			for (int i = 0; i < 3; i++)
			{
				road.lanes[i] = Make("pruh" + i, Vector3.zero).AddComponent<RoadLane>();
				// Lane i runs from x 0 to 2000 at y −10·i and z 10, so the lanes sit at y 0, −10
				// and −20.
				road.lanes[i].path = new[] { Make("a", new Vector3(0f, -10f * i, 10f)).AddComponent<RoadWaypoint>(), Make("b", new Vector3(2000f, -10f * i, 10f)).AddComponent<RoadWaypoint>() };
			}
			road.player = Make("sanitka", Vector3.zero).AddComponent<RoadVehiclePlayer>();
			road.buttonUP = Box("nahoru", new Vector3(-80f, 30f, 0f)).collider;
			road.buttonDOWN = Box("dolu", new Vector3(-80f, -30f, 0f)).collider;
			// The up and down buttons, at y ±30, are parented to the camera and move with it.
			foreach (Collider b in new[] { road.buttonUP, road.buttonDOWN }) b.transform.parent = road.cam.transform;
			road.finishPoint = Make("cil", new Vector3(1900f, 0f, 0f));
		});
		// 15 frames let the level set up and spawn before the tests read it.
		Player.Frames(15, dt);
		return road;
	}

	[Fact]
	public void RoadPlayerSwitchesLanesByKeysButtonsAndSwipesWithinTheRoadAndRestartReloads()
	{
		RoadLevel road = Road();
		RoadVehiclePlayer player = road.player;
		Assert.Same(road.lanes[0], player.lane);
		Assert.Equal(3, Object.FindObjectsOfType(typeof(RoadVehicle)).Length);
		// Up from lane 0 keeps lane 0, the road's top edge. Down moves to lane 1, and two
		// down-button taps stop at lane 2.
		Scenes.Press(KeyCode.UpArrow);
		Assert.Same(road.lanes[0], player.lane);
		Scenes.Press(KeyCode.DownArrow);
		Assert.Same(road.lanes[1], player.lane);
		Tap(road.buttonDOWN.transform.position);
		Tap(road.buttonDOWN.transform.position);
		Assert.Same(road.lanes[2], player.lane);
		Player.Frames(15, dt);
		// After 15 frames the player sits at lane 2's y of −20, to one decimal place.
		Assert.Equal(-20f, player.transform.position.y, 1);

		// A 40-pixel upward mouse swipe that starts on the player moves it one lane up, to lane 1.
		Vector3 at = Camera.main.WorldToScreenPoint(player.transform.position);
		Input.mousePosition = at;
		Input.SetMouseButton(0, true);
		Player.Frame(dt);
		Input.mousePosition = at + new Vector3(0f, 40f, 0f);
		Player.Frame(dt);
		Input.SetMouseButton(0, false);
		Player.Frame(dt);
		Assert.Same(road.lanes[1], player.lane);

		Player.RegisterScene("sanitka", () => { });
		Scenes.Click(Screen.width - 60f, 40f); // the RESTART button
		// The click reloads the level named sanitka.
		Assert.Equal("sanitka", Application.loadedLevelName);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void RoadPlayerPastTheFinishIsSentToTheThirdLaneAndIgnoresInput()
	{
		RoadLevel road = Road();
		// The finish is placed 100 units ahead. Sixty frames later the player is in lane 2, and
		// neither the up key nor the up button moves it.
		road.finishPoint.transform.position = new Vector3(road.player.transform.position.x + 100f, 0f, 0f);
		Player.Frames(60, dt);
		Assert.Same(road.lanes[2], road.player.lane);
		Scenes.Press(KeyCode.UpArrow);
		Tap(road.buttonUP.transform.position);
		Assert.Same(road.lanes[2], road.player.lane);
		Assert.Empty(Player.errors);
	}
}
