using System.IO;
using Newtonsoft.Json.Bson;
using RenleRa.Json.Examples;
using tk2dRuntime.TileMap;
using UnityEngine;
using Xunit;

// M1 helpers and M3 library code.
public class UtilityTests : GameTest
{
	[Fact]
	public void TimeOutFiresOnceInRealTimeWhilePaused()
	{
		int fired = 0;
		Time.timeScale = 0f;
		TimeOut.SetTimeOut(() => fired++, 0.5f);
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
		Player.Frames(60, 1f / 60f);
		Assert.Equal(1, hits);
		Assert.True(detector.touchingGround);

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
			map.spriteCollection = new tk2dSpriteCollectionData { materials = new Material[] { new Material(Shader.Find("Unlit")) } };
			map.spriteCollection.spriteDefinitions = new tk2dSpriteDefinition[] { new tk2dSpriteDefinition {
				positions = new Vector3[] { new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, -0.5f, 0f), new Vector3(-0.5f, 0.5f, 0f), new Vector3(0.5f, 0.5f, 0f) },
				uvs = new Vector2[] { Vector2.zero, Vector2.right, Vector2.up, Vector2.one },
				indices = new int[] { 0, 2, 1, 2, 3, 1 },
				untrimmedBoundsData = new Vector3[] { Vector3.zero, Vector3.one },
				colliderType = tk2dSpriteDefinition.ColliderType.Box,
				colliderVertices = new Vector3[] { Vector3.zero, new Vector3(0.5f, 0.5f, 0.5f) } } };
			map.data = new tk2dTileMapData();
			map.width = map.height = 4;
			map.partitionSizeX = map.partitionSizeY = 2;
		});
		map.SetTile(0, 0, 0, 0);
		map.SetTile(1, 0, 0, 0);
		map.Build();
		SpriteChunk chunk = map.Layers[0].GetChunk(0, 0);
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
		Assert.Equal(12, new BsonObjectId(new byte[12]).Value.Length);
		Assert.Throws<System.Exception>(() => new BsonObjectId(new byte[5]));
	}
}
