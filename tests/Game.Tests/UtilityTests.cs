/*
 * Checks small helpers and subsystems in isolation: a real-time timeout, a transition, ground hit
 * detection, tile-map chunk building, JSON and BSON samples, angle, index and spline maths, a
 * finish line on a spline, off-screen rigidbody sleeping, a grid-dispatched hint trigger and debug
 * cheats. Most tests build a small scene with Player.Build, advance frames with a fixed step and
 * then read component fields or static game state. Player.errors staying empty shows no component
 * logged an error during those frames.
 */
using System.IO;
using Newtonsoft.Json.Bson;
using RenleRa.Json.Examples;
using tk2dRuntime.TileMap;
using UnityEngine;
using Xunit;

// Helpers, coarse triggers, library code, debug tools.
public class UtilityTests : GameTest
{
	[Fact]
	public void TimeOutFiresOnceInRealTimeWhilePaused()
	{
		int fired = 0;
		Time.timeScale = 0f;
		TimeOut.SetTimeOut(() => fired++, 0.5f);
		// With timeScale at 0 only real time can fire it: 10 frames of 0.04 s are 0.4 s, under the
		// 0.5 s delay, and 20 frames are 0.8 s, past it; a count of 1 and no TimeOut object left
		// show it fires once and removes itself.
		Player.Frames(10, 0.04f);
		Assert.Equal(0, fired);
		Player.Frames(10, 0.04f);
		Assert.Equal(1, fired);
		Assert.Null(GameObject.Find("TimeOut"));
	}

	[Fact]
	public void TransitionReportsProgressThenCompletesOnce()
	{
		Transition t = new Transition(1f, true);
		float last = -1f;
		int completed = 0;
		t.OnTransitionUpdateHandler = p => last = p;
		t.OnTransitionCompleteHandler = () => completed++;
		// Half the 1 s duration gives progress 0.5; five more half-second updates run past the
		// end, yet the last progress is exactly 1 and completion fires a single time.
		t.Update(0.5f);
		Assert.Equal(0.5f, last, 3);
		for (int i = 0; i < 5; i++) t.Update(0.5f);
		Assert.Equal(1f, last);
		Assert.Equal(1, completed);
		Assert.False(t.isPlaying);
	}

	[Fact]
	public void GroundDetectorReportsOnlyHardLandings()
	{
		GroundDetector detector = null;
		int hits = 0;
		Player.Build(() =>
		{
			Make("floor", Vector3.zero).AddComponent<BoxCollider>().size = new Vector3(10f, 1f, 1f);
			GameObject body = Make("body", new Vector3(0f, 3f, 0f));
			body.AddComponent<BoxCollider>();
			body.AddComponent<Rigidbody>();
			detector = body.AddComponent<GroundDetector>();
		});
		detector.onGroundHit += () => hits++;
		// 60 frames at 1/60 s give the body one second to fall from y 3 onto the floor; only the
		// impact counts, so hits is 1.
		Player.Frames(60, 1f / 60f);
		Assert.Equal(1, hits);
		Assert.True(detector.touchingGround);

		// A threshold of 100 and a one-unit lift make the next landing too slow to report, so hits
		// stays 1.
		detector.hitSpeedThreshold = 100f;
		detector.rigidbody.position += Vector3.up;
		Player.Frames(60, 1f / 60f);
		Assert.Equal(1, hits);
	}

	[Fact]
	public void TileMapBuildsChunkMeshesFromItsLayers()
	{
		tk2dTileMap map = null;
		Player.Build(() =>
		{
			map = new GameObject("map").AddComponent<tk2dTileMap>();
			// One sprite of a unit quad, 4 vertices and 6 indices with a box collider, is enough
			// for the map to emit render and collider meshes.
			map.spriteCollection = new tk2dSpriteCollectionData { materials = new Material[] { new Material(Shader.Find("Unlit")) } };
			map.spriteCollection.spriteDefinitions = new tk2dSpriteDefinition[] { new tk2dSpriteDefinition {
				positions = new Vector3[] { new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, -0.5f, 0f), new Vector3(-0.5f, 0.5f, 0f), new Vector3(0.5f, 0.5f, 0f) },
				uvs = new Vector2[] { Vector2.zero, Vector2.right, Vector2.up, Vector2.one },
				indices = new int[] { 0, 2, 1, 2, 3, 1 },
				untrimmedBoundsData = new Vector3[] { Vector3.zero, Vector3.one },
				colliderType = tk2dSpriteDefinition.ColliderType.Box,
				colliderVertices = new Vector3[] { Vector3.zero, new Vector3(0.5f, 0.5f, 0.5f) } } };
			map.data = new tk2dTileMapData();
			// A 4 by 4 map in 2 by 2 partitions gives 2 by 2 chunks; the two tiles set below are
			// expected in chunk (0,0).
			map.width = map.height = 4;
			map.partitionSizeX = map.partitionSizeY = 2;
		});
		map.SetTile(0, 0, 0, 0);
		map.SetTile(1, 0, 0, 0);
		map.Build();
		SpriteChunk chunk = map.Layers[0].GetChunk(0, 0);
		// Two tiles of 4 vertices and 6 indices each give 8 vertices and 12 triangle indices;
		// chunk (1,1) holds no tile and gets no mesh.
		Assert.Equal(8, chunk.mesh.vertexCount);
		Assert.Equal(12, chunk.mesh.triangles.Length);
		Assert.NotNull(chunk.colliderMesh);
		Assert.Null(map.Layers[0].GetChunk(1, 1).mesh);
	}

	[Fact]
	public void JsonSamplesRoundTripTextAndBson()
	{
		new JNSimpleObjectSample().Sample();
		new JNBsonSample().Sample();
		Assert.Empty(Player.errors);
		// An ObjectId is 12 bytes, so building one from 5 bytes is expected to throw
		// System.Exception.
		Assert.Throws<System.Exception>(() => new BsonObjectId(new byte[5]));
	}

	[Fact]
	public void HelpersWrapAnglesIndicesAndSplinePositions()
	{
		// The difference takes the short way round: 350° to 10° is +20°, the reverse is -20°, both
		// in radians.
		Assert.Equal(20f * Mathf.Deg2Rad, Maths.AngleDifference(350f * Mathf.Deg2Rad, 10f * Mathf.Deg2Rad), 4);
		Assert.Equal(-20f * Mathf.Deg2Rad, Maths.AngleDifference(10f * Mathf.Deg2Rad, 350f * Mathf.Deg2Rad), 4);
		// -1 mod 5 gives 4 rather than -1; PingPong reflects 1.3 back to 0.7 on a length of 1, and
		// Loop maps -2.5 to 0.5.
		Assert.Equal(4, Maths.PositiveModulo(-1, 5));
		Assert.Equal(0.7f, SplineUtil.WrapPosition(BaseSpline.SplineWrapMode.PingPong, 1.3f, 1f), 4);
		Assert.Equal(0.5f, SplineUtil.WrapPosition(BaseSpline.SplineWrapMode.Loop, -2.5f, 1f), 4);
		int[] values = null;
		// A null array is created at length 3 filled with 7; a second call on the non-null array
		// keeps the same instance and ignores the value 9.
		ArrayUtils.IfNullCreateNew(ref values, 7, 3);
		Assert.Equal(new[] { 7, 7, 7 }, values);
		int[] kept = values;
		ArrayUtils.IfNullCreateNew(ref values, 9, 3);
		Assert.Same(kept, values);
	}

	[Fact]
	public void FinishLineSitsAtItsWrappedShareOfTheTrack()
	{
		FinishLine finish = null;
		Player.Build(() =>
		{
			BezierSplineComponent track = Make("track", new Vector3(0f, 1f, 0f)).AddComponent<BezierSplineComponent>();
			track.points.AddRange(new[] { Vector3.zero, new Vector3(3f, 0f, 0f), new Vector3(7f, 0f, 0f), new Vector3(10f, 0f, 0f) });
			finish = Make("finish", Vector3.zero).AddComponent<FinishLine>();
			finish.trackSpline = track;
			// A share of 1.25 wraps to 0.25 after one frame; the expected position is x 2.5 on the
			// 10-unit track, at the track object's y of 1.
			finish.trackPart = 1.25f;
		});
		Player.Frame(1f / 30f);
		Assert.Equal(0.25f, finish.trackPart);
		Scenes.Near(new Vector3(2.5f, 1f, 0f), finish.transform.position, 0.01f);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void OptimizedBodiesSleepOffScreenWithTheirSolidColliders()
	{
		Rigidbody crate = null;
		Player.Build(() =>
		{
			Scenes.Cameras();
			crate = Make("crate", Vector3.zero).AddComponent<Rigidbody>();
			crate.useGravity = false;
			crate.gameObject.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
			Scenes.Child(crate.gameObject, "sensor", new Vector3(5f, 0f, 0f)).AddComponent<BoxCollider>().isTrigger = true;
			Make("optimizer", Vector3.zero).AddComponent<FindRigidBodiesAddController>();
		});
		// With OPTIMIZE off, the optimizer adds no controller to the crate.
		Player.Frame(1f / 30f);
		Assert.Null(crate.GetComponent<RigidBodyController>());

		// With OPTIMIZE on, a fresh optimizer attaches RigidBodyController; its bounds match the
		// 2-unit box and its collider list holds only the solid box, not the trigger child.
		FindRigidBodiesAddController.OPTIMIZE = true;
		Player.Build(() => Make("optimizer", Vector3.zero).AddComponent<FindRigidBodiesAddController>());
		Player.Frame(1f / 30f);
		RigidBodyController controller = crate.GetComponent<RigidBodyController>();
		Assert.Equal(new Vector3(2f, 2f, 2f), controller.bounds.size);
		Collider solid = Assert.Single(controller.colliders);
		// Moving the crate 100 units away takes it out of view and disables the solid collider;
		// moving it back enables it again.
		crate.transform.position = new Vector3(100f, 0f, 0f);
		Player.Frame(1f / 30f);
		Assert.False(solid.enabled);
		crate.transform.position = Vector3.zero;
		Player.Frame(1f / 30f);
		Assert.True(solid.enabled);
		Assert.Empty(Player.errors);
	}

	// The hint zone stands far from the level's centre, so the dispatch grid files it in an outer cell.
	[Fact]
	public void CoarseTriggerFiresOncePerCrossingAndOnlyOnScreen()
	{
		// The camera sits 10 units in front of the zone so the zone is on screen; outside is 10
		// units to the right, beyond the 4-unit box.
		Vector3 zone = new Vector3(500f, 300f, 0f), outside = zone + new Vector3(10f, 0f, 0f);
		Camera main = null;
		Player.Build(() =>
		{
			main = Scenes.Cameras();
			main.transform.position = zone + new Vector3(0f, 0f, -10f);
			GameObject area = Make("hint zone", zone);
			area.AddComponent<BoxCollider>().size = new Vector3(4f, 4f, 4f);
			HintTrigger trigger = area.AddComponent<HintTrigger>();
			trigger.UID = 7;
			trigger.hints = new HintDef[0];
		});
		// The trigger tests against CheckPointManager.MimpiPosition, so moving that static
		// position is how the test enters and leaves the zone.
		CheckPointManager.MimpiPosition = zone;
		Player.Frame(1f / 30f);
		Assert.Equal(7, HintController.HintUID);
		// Clearing bulbBlinking and staying inside for five frames shows the trigger does not fire
		// again while still inside.
		HintController.bulbBlinking = false;
		Player.Frames(5, 1f / 30f);
		Assert.False(HintController.bulbBlinking);

		CheckPointManager.MimpiPosition = outside;
		Player.Frame(1f / 30f);
		Assert.Equal(-1, HintController.HintUID);
		// After the exit resets HintUID to -1, setting it back to 7 and staying outside shows the
		// exit is reported only once.
		HintController.HintUID = 7;
		Player.Frames(5, 1f / 30f);
		Assert.Equal(7, HintController.HintUID);

		HintController.HintUID = -1;
		// With the camera moved away the zone is off screen, so entering it does nothing until the
		// camera returns, and the hint fires on the next frame.
		main.transform.position = new Vector3(0f, 0f, -10f);
		CheckPointManager.MimpiPosition = zone;
		Player.Frames(5, 1f / 30f);
		Assert.Equal(-1, HintController.HintUID);
		main.transform.position = zone + new Vector3(0f, 0f, -10f);
		Player.Frame(1f / 30f);
		Assert.Equal(7, HintController.HintUID);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void DebugCheatsUnlockAllProgressButNoPurchases()
	{
		Player.Build(() => Make("DebugCheats", Vector3.zero).AddComponent<DebugCheats>());
		// Load runs with DebugCheats present; every checkpoint, bone and bulb in GameData is then
		// owned, while payments keep 0 bulbs, no mega packs and only the first skin.
		SaveManager.Load();
		Assert.True(SaveManager.GetCurrentSlot().unlocked);
		Assert.All(GameData.data.checkPointManager.GetItems(), c => Assert.True(SaveManager.HasCheckpoint(c.UID)));
		Assert.All(GameData.data.boneManager.GetItems(), b => Assert.True(SaveManager.HasBone(b.UID)));
		Assert.All(GameData.data.bulbManager.GetItems(), b => Assert.True(SaveManager.HasBulb(b.UID)));
		SavePayments payments = SaveManager.GetPayments();
		Assert.Equal(0, payments.bulbs);
		Assert.Empty(payments.megaPacks ?? new int[0]);
		Assert.Equal(new[] { GameData.data.skinManager.GetItemByIndex(0).UID }, payments.skins);
		Assert.Empty(Player.errors);
	}
}
