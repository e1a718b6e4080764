/*
 * Checks camera behaviour and visual helpers on scenes built in test code: camera follow and
 * zones, shake, letterbox bars, background fitting, quality-based trimming, mesh colouring,
 * ribbons with a deformer, flow particles, sparks and water ripples. Quad and Water build meshes
 * by hand so that vertex positions and colours can be read back exactly. Tests that compare HIGH
 * and LOW quality set the static quality before each Build and keep the results in two-element
 * arrays indexed by the enum's integer value.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Camera and visual helpers.
public class CameraTests : GameTest
{
	const float dt = 1f / 30f;

	static MeshFilter Quad(GameObject go, Color color)
	{
		Mesh mesh = new Mesh();
		mesh.vertices = new[] { new Vector3(-1f, -1f, 0f), new Vector3(1f, -1f, 0f), new Vector3(-1f, 1f, 0f), new Vector3(1f, 1f, 0f) };
		mesh.triangles = new[] { 0, 2, 1, 2, 3, 1 };
		mesh.colors = new[] { color, color, color, color };
		MeshFilter filter = go.AddComponent<MeshFilter>();
		filter.sharedMesh = mesh;
		go.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Unlit"));
		return filter;
	}

	[Fact]
	public void CameraFollowsTheHeroWithinTheZoneLimits()
	{
		Camera main = null;
		GameObject hero = null;
		Player.Build(() =>
		{
			main = Scenes.Cameras();
			CameraFollow follow = main.gameObject.AddComponent<CameraFollow>();
			hero = Make("Mimpi", Vector3.zero);
			hero.tag = "Player";
			follow.target = hero;
			follow.offset = new Vector3(0f, 1f, -10f);
			GameObject zone = Make("camera zone", new Vector3(6f, 0f, 0f));
			zone.AddComponent<BoxCollider>().size = new Vector3(4f, 4f, 4f);
			CameraTrigger trigger = zone.AddComponent<CameraTrigger>();
			trigger.offset = new Vector3(0f, 2f, -10f);
			trigger.max = new Vector3(6f, float.PositiveInfinity, float.PositiveInfinity);
		});
		hero.transform.position = new Vector3(3f, 0f, 0f);
		CheckPointManager.MimpiPosition = hero.transform.position;
		Player.Frames(60, dt);
		Scenes.Near(new Vector3(3f, 1f, -10f), main.transform.position);

		hero.transform.position = new Vector3(7f, 0f, 0f);
		CheckPointManager.MimpiPosition = hero.transform.position;
		Player.Frame(dt);
		Assert.InRange(main.transform.position.x, 3.1f, 5.9f);
		CameraFollow.ForceCameraUpdate();
		Scenes.Near(new Vector3(6f, 2f, -10f), main.transform.position);
		Player.Frames(30, dt);
		Scenes.Near(new Vector3(6f, 2f, -10f), main.transform.position);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void ShakeMovesTheMainCameraOnlyWhileTheShakerIsOnScreen()
	{
		Camera main = null;
		EffectCameraShake near = null, far = null;
		Player.Build(() =>
		{
			main = Scenes.Cameras();
			Make("CameraManager", Vector3.zero).AddComponent<CameraManager>();
			near = Make("quake", Vector3.zero).AddComponent<EffectCameraShake>();
			far = Make("far quake", new Vector3(100f, 0f, 0f)).AddComponent<EffectCameraShake>();
		});
		Vector3 rest = main.transform.position;
		// The far shaker is 100 units away and off screen, so 30 frames of it must leave the
		// camera exactly at rest.
		far.effectStart();
		Player.Frames(30, dt);
		Assert.Equal(rest, main.transform.position);

		// The near shake must not move the camera in its first 10 frames, must have moved it by
		// frame 20, and must leave it back near rest after 90 more.
		near.effectStart();
		Player.Frames(10, dt);
		Assert.Equal(rest, main.transform.position);
		Player.Frames(10, dt);
		Assert.NotEqual(rest, main.transform.position);
		Player.Frames(90, dt);
		Scenes.Near(rest, main.transform.position);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void CinematicBarsBlockInputUntilTheyGo()
	{
		Camera hud = null;
		MeshFilter top = null;
		Player.Build(() =>
		{
			Scenes.TouchLevel();
			hud = GameObject.FindWithTag("HudCamera").camera;
			LetterBoxController bars = Make("LetterBox", Vector3.zero).AddComponent<LetterBoxController>();
			bars.top = Quad(Make("top", new Vector3(0f, 0f, 1f)), Color.black);
			bars.bottom = Quad(Make("bottom", new Vector3(0f, 0f, 1f)), Color.black);
			top = bars.top;
		});
		// With cinematic on for 40 frames, input and finger gestures must be off and the top bar
		// at scale 2 and height 5; 40 frames after it is turned off, input is back, the bar is at
		// scale 0 and the HUD camera's far clip plane is 1000.
		LetterBoxController.cinematic = true;
		Player.Frames(40, dt);
		Assert.False(AbstractInput.enableInput);
		Assert.False(FingerGestures.Instance.enabled);
		Assert.Equal(2f, top.transform.localScale.y, 3);
		Assert.Equal(5f, top.transform.position.y, 3);

		LetterBoxController.cinematic = false;
		Player.Frames(40, dt);
		Assert.True(AbstractInput.enableInput);
		Assert.True(FingerGestures.Instance.enabled);
		Assert.Equal(0f, top.transform.localScale.y, 3);
		Assert.Equal(1000f, hud.farClipPlane);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void BackgroundQuadFillsThePerspectiveView()
	{
		Camera camera = null;
		BackgroundQuad background = null;
		Player.Build(() =>
		{
			camera = Scenes.Cameras();
			camera.orthographic = false;
			background = Make("background", Vector3.zero).AddComponent<BackgroundQuad>();
			background.cameraToFit = camera;
			background.mat = new Material(Shader.Find("Unlit"));
		});
		Player.Frame(dt);
		Vector3[] corners = background.GetComponent<MeshFilter>().mesh.vertices;
		Assert.Equal(4, corners.Length);
		// Viewport (0, 1) is the top-left and (1, 0) the bottom-right, so corners 0 and 2 must
		// land on opposite corners of the view, both 10.3 units in front of the camera; the quad
		// must also be parented to the camera.
		Scenes.Near(new Vector3(0f, 1f, 10.3f), camera.WorldToViewportPoint(background.transform.TransformPoint(corners[0])));
		Scenes.Near(new Vector3(1f, 0f, 10.3f), camera.WorldToViewportPoint(background.transform.TransformPoint(corners[2])));
		Assert.Same(camera.transform, background.transform.parent);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void SlowDevicesLoseTheListedObjectsOnlyOnLowQuality()
	{
		// Two slots indexed by (int)quality need HIGH and LOW to have the values 0 and 1; the
		// foreach variable is new on each pass, so each Build lambda sees its own quality.
		GameObject[] decor = new GameObject[2];
		foreach (QualitySettingsManager.Quality quality in new[] { QualitySettingsManager.Quality.HIGH, QualitySettingsManager.Quality.LOW })
		{
			QualitySettingsManager.quality = quality;
			Player.Build(() =>
			{
				DestroyOnSlowDevice trim = Make("trim", Vector3.zero).AddComponent<DestroyOnSlowDevice>();
				decor[(int)quality] = Make("decor " + quality, Vector3.zero);
				trim.targetGameObjects = new[] { decor[(int)quality] };
				trim.targetComponents = new Component[0];
				trim.applyStaticBatching = new GameObject[0];
			});
			Player.Frame(dt);
		}
		// Only the decor built under LOW must be destroyed; these comparisons go through Unity's
		// object equality, which treats a destroyed object as null.
		Assert.True(decor[(int)QualitySettingsManager.Quality.HIGH] != null);
		Assert.True(decor[(int)QualitySettingsManager.Quality.LOW] == null);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void MeshColoursFollowTheirColourAndTheHero()
	{
		MeshColorUpdater tint = null;
		MeshFilter mask = null;
		Player.Build(() =>
		{
			Scenes.Cameras();
			tint = Make("tint", Vector3.zero).AddComponent<MeshColorUpdater>();
			tint.color = Color.red;
			tint.meshes = new[] { Quad(Make("leaf", Vector3.zero), Color.white) };
			GameObject blind = Make("blind", new Vector3(10f, 0f, 0f));
			blind.AddComponent<BoxCollider>().size = new Vector3(4f, 4f, 4f);
			mask = Quad(blind, Color.black);
			blind.AddComponent<BlindMaskTrigger>().animate = false;
		});
		// Red is expected before any frame is stepped, so the colour is applied during Build; a
		// change to blue must show after one frame.
		Assert.Equal(Color.red, tint.meshes[0].mesh.colors[0]);
		tint.color = Color.blue;
		Player.Frame(dt);
		Assert.Equal(Color.blue, tint.meshes[0].mesh.colors[3]);

		// The mask box sits at x = 10, 4 units wide; with the hero inside, its renderer must be on
		// at full alpha at once (animate is off), and off again once the hero leaves.
		Assert.False(mask.renderer.enabled);
		CheckPointManager.MimpiPosition = new Vector3(10f, 0f, 0f);
		Player.Frame(dt);
		Assert.True(mask.renderer.enabled);
		Assert.Equal(1f, mask.mesh.colors[0].a);
		CheckPointManager.MimpiPosition = Vector3.zero;
		Player.Frame(dt);
		Assert.False(mask.renderer.enabled);
		Assert.Empty(Player.errors);
	}

	static LineBillboardRenderer Ribbon(int points)
	{
		GameObject go = Make("ribbon", Vector3.zero);
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Unlit"));
		LineBillboardRenderer line = go.AddComponent<LineBillboardRenderer>();
		// Control points one unit apart along x, each 0.1 wide and white; with one point there is
		// no segment to build.
		line.controlPoints = Enumerable.Range(0, points).Select(i => new LineSegment(new Vector3(i, 0f, 0f), Vector3.zero, 0.1f, Color.white)).ToArray();
		return line;
	}

	[Fact]
	public void DeformerBendsTheRibbonWhereItIsSet()
	{
		LineBillboardRenderer line = null;
		LinearDeformerControl deformer = null;
		Player.Build(() =>
		{
			Scenes.Cameras();
			line = Ribbon(5);
			deformer = line.gameObject.AddComponent<LinearDeformerControl>();
			deformer.line = line;
		});
		Player.Frame(dt);
		Mesh mesh = line.GetComponent<MeshFilter>().mesh;
		Assert.True(mesh.vertexCount > 0);
		float straight = mesh.bounds.min.y;

		// setPoloha(0.5) must lower the middle of the five points (index 2, at x = 2) by 0.2,
		// leave point 1 in place, and make the rebuilt mesh dip more than 0.1 below the straight
		// one.
		deformer.setPoloha(0.5f);
		Scenes.Near(new Vector3(2f, -0.2f, 0f), line.controlPoints[2].position);
		Scenes.Near(new Vector3(1f, 0f, 0f), line.controlPoints[1].position);
		Assert.True(mesh.bounds.min.y < straight - 0.1f);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void RibbonWithOnePointBuildsNothing()
	{
		LineBillboardRenderer line = null;
		Player.Build(() => line = Ribbon(1));
		Player.Frames(2, dt);
		Assert.Equal(0, line.GetComponent<MeshFilter>().mesh.vertexCount);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void FlowParticlesPassThroughTheMagnetOnTheirPathOnScreen()
	{
		FlowController flow = null;
		FlowMagnet magnet = null, aside = null;
		Player.Build(() =>
		{
			Scenes.Cameras();
			flow = Make("flow", Vector3.zero).AddComponent<FlowController>();
			flow.emitterVelocity = new Vector3(1f, 0f, 0f);
			flow.emitterRadius = 0.2f;
			flow.bounds = new Bounds(Vector3.zero, new Vector3(20f, 10f, 10f));
			magnet = Make("magnet", new Vector3(3f, 0f, 0f)).AddComponent<FlowMagnet>();
			magnet.radius = 1.5f;
			aside = Make("aside", new Vector3(0f, 4f, 0f)).AddComponent<FlowMagnet>();
		});
		int most = 0, asideMost = 0;
		for (int i = 0; i < 30; i++)
		{
			Player.Frame(dt);
			most = Mathf.Max(most, magnet.particlesInsideMagnet);
			asideMost = Mathf.Max(asideMost, aside.particlesInsideMagnet);
		}
		// Particles leave at velocity 1 along x through the magnet at x = 3 with radius 1.5; over
		// 30 frames its peak count must be 100, while the magnet 4 units above the path must never
		// count any.
		Assert.Equal(100, most);
		Assert.Equal(0, asideMost);

		// turnOff must clear all particles at once. −1 then serves as a marker: with the camera
		// 100 units away, the magnet must not update its count at all.
		flow.turnOff();
		Assert.Equal(0, flow.particleSystem.particleCount);
		flow.turnOn();
		Camera.main.transform.position = new Vector3(100f, 0f, -10f);
		magnet.particlesInsideMagnet = -1;
		Player.Frames(5, dt);
		Assert.Equal(-1, magnet.particlesInsideMagnet);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void SparksFollowTheirSourceButAreOffOnLowQuality()
	{
		EmitParticleFromParticle[] sparks = new EmitParticleFromParticle[2];
		foreach (QualitySettingsManager.Quality quality in new[] { QualitySettingsManager.Quality.HIGH, QualitySettingsManager.Quality.LOW })
		{
			QualitySettingsManager.quality = quality;
			Player.Build(() =>
			{
				EmitParticleFromParticle spark = Make("sparks " + quality, Vector3.zero).AddComponent<EmitParticleFromParticle>();
				spark.reference = Make("lava", Vector3.zero).AddComponent<ParticleSystem>();
				spark.emitor = Make("spark", Vector3.zero).AddComponent<ParticleSystem>();
				// Emission is off on the spark system, so any spark particles can only come from
				// EmitParticleFromParticle copying the 5 lava particles; on LOW there must be
				// none.
				spark.emitor.enableEmission = false;
				sparks[(int)quality] = spark;
			});
			sparks[(int)quality].reference.Emit(5);
		}
		Player.Frames(3, dt);
		Assert.True(sparks[(int)QualitySettingsManager.Quality.HIGH].emitor.particleCount > 0);
		Assert.Equal(0, sparks[(int)QualitySettingsManager.Quality.LOW].emitor.particleCount);
		Assert.Empty(Player.errors);
	}

	static WaterAnimator Water(int segments)
	{
		GameObject go = Make("water", Vector3.zero);
		Mesh mesh = new Mesh();
		// For 10 segments this is 22 vertices: a top row at y = 2 and a bottom row at y = 0, both
		// from x = −5 to 5 in steps of 1.
		Vector3[] vertices = new Vector3[(segments + 1) * 2];
		for (int i = 0; i <= segments; i++)
		{
			vertices[i] = new Vector3(-5f + 10f * i / segments, 2f, 0f);
			vertices[segments + 1 + i] = new Vector3(-5f + 10f * i / segments, 0f, 0f);
		}
		mesh.vertices = vertices;
		go.AddComponent<MeshFilter>().sharedMesh = mesh;
		go.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Unlit"));
		go.AddComponent<BoxCollider>();
		WaterAnimator water = go.AddComponent<WaterAnimator>();
		water.hSegments = segments;
		water.width = 10f;
		water.height = 2f;
		go.AddComponent<WaterTrigger>().waterAnimator = water;
		return water;
	}

	static float[] Surface(WaterAnimator water)
	{
		// Only the top row lies above 0.5, so this returns the surface heights.
		return water.GetComponent<MeshFilter>().mesh.vertices.Where(v => v.y > 0.5f).Select(v => v.y).ToArray();
	}

	[Fact]
	public void HeroMovingInTheWaterMakesRipplesButNotOnLowQuality()
	{
		WaterAnimator[] waters = new WaterAnimator[2];
		foreach (QualitySettingsManager.Quality quality in new[] { QualitySettingsManager.Quality.HIGH, QualitySettingsManager.Quality.LOW })
		{
			QualitySettingsManager.quality = quality;
			Player.Build(() =>
			{
				if (quality == QualitySettingsManager.Quality.HIGH) Scenes.Cameras();
				waters[(int)quality] = Water(10);
			});
		}
		WaterAnimator high = waters[(int)QualitySettingsManager.Quality.HIGH];
		WaterAnimator low = waters[(int)QualitySettingsManager.Quality.LOW];
		CheckPointManager.player = Make("Mimpi", new Vector3(0f, 1f, 0f));
		CheckPointManager.MimpiPosition = new Vector3(20f, 1f, 0f);
		Player.Frames(5, dt);
		// With the hero 20 units away, the HIGH surface must settle within 0.05 of 1, not the
		// built height of 2; with the hero in the centre and moving, some point must rise above
		// 1.2.
		Assert.All(Surface(high), y => Assert.InRange(y, 0.95f, 1.05f));

		CheckPointManager.MimpiPosition = new Vector3(0f, 1f, 0f);
		CheckPointManager.MimpiVelocity = new Vector3(0.3f, 0.3f, 0f);
		Player.Frames(5, dt);
		Assert.True(Surface(high).Max() > 1.2f);
		// The LOW water must keep the built height of 2 everywhere and have its animator disabled.
		Assert.All(Surface(low), y => Assert.Equal(2f, y));
		Assert.False(low.enabled);
		Assert.Empty(Player.errors);
	}
}
