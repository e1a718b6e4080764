// Stand-in for 2D Toolkit: a tile map (its data asset, layers of chunks of sprite ids, a colour channel). Build makes
// an object per chunk and fills its render and collider meshes with the builders in src/tk2dRuntime/TileMap.
using System;
using UnityEngine;
using tk2dRuntime.TileMap;

public class tk2dTileMap : MonoBehaviour
{
	public tk2dTileMapData data;
	public tk2dSpriteCollectionData spriteCollection;
	public int width = 128, height = 128;
	public int partitionSizeX = 32, partitionSizeY = 32;
	public bool serializeRenderData;
	public Layer[] Layers;
	public ColorChannel ColorChannel = new ColorChannel();

	public Mesh GetOrCreateMesh() { return new Mesh(); }

	// The editor marks the mesh for saving; nothing to do here.
	public void TouchMesh(Mesh mesh) { }

	public void SetTile(int x, int y, int layer, int tile)
	{
		CreateLayers();
		Layers[layer].SetTile(x, y, tile);
	}

	void CreateLayers()
	{
		if (Layers != null && Layers.Length == data.NumLayers)
			return;
		Layers = new Layer[data.NumLayers];
		for (int i = 0; i < Layers.Length; i++)
			Layers[i] = new Layer(width, height, partitionSizeX, partitionSizeY);
	}

	/// Builds the meshes of the chunks changed since the last build.
	public void Build()
	{
		CreateLayers();
		int sprites = spriteCollection.spriteDefinitions.Length;
		if (data.tilePrefabs.Length < sprites)
			Array.Resize(ref data.tilePrefabs, sprites);
		for (int l = 0; l < Layers.Length; l++) {
			Layer layer = Layers[l];
			for (int y = 0; y < layer.numRows; y++)
				for (int x = 0; x < layer.numColumns; x++) {
					SpriteChunk chunk = layer.GetChunk(x, y);
					if (chunk.gameObject != null || chunk.IsEmpty)
						continue;
					chunk.gameObject = new GameObject("Chunk " + l + " " + x + " " + y);
					chunk.gameObject.layer = data.Layers[l].unityLayer;
					chunk.gameObject.AddComponent<MeshFilter>();
					chunk.gameObject.AddComponent<MeshRenderer>();
					chunk.gameObject.transform.parent = transform;
					chunk.gameObject.transform.localPosition = new Vector3(x * layer.divX * data.tileSize.x, y * layer.divY * data.tileSize.y, 0f);
				}
		}
		RenderMeshBuilder.Build(this, false, false);
		ColliderBuilder.Build(this);
		foreach (Layer layer in Layers)
			layer.ClearDirty();
		foreach (ColorChunk chunk in ColorChannel.chunks)
			chunk.Dirty = false;
	}
}

// An asset: kept by reference when a map is instantiated.
public class tk2dTileMapData : UnityEngine.Object
{
	public enum SortMethod { BottomLeft, TopLeft, BottomRight, TopRight }
	public enum TileType { Rectangular, Isometric }

	public Vector3 tileSize = Vector3.one;
	public TileType tileType;
	public SortMethod sortMethod;
	/// Indexed by sprite id: tiles with a prefab get no mesh.
	public GameObject[] tilePrefabs = new GameObject[0];
	public LayerInfo[] Layers = { new LayerInfo() };

	public int NumLayers { get { return Layers.Length; } }

	/// Odd rows of an isometric map are shifted by half a tile.
	public void GetTileOffset(out float x, out float y)
	{
		x = tileType == TileType.Isometric ? 0.5f : 0f;
		y = 0f;
	}
}

namespace tk2dRuntime.TileMap
{
	public class Layer
	{
		public int numColumns, numRows, divX, divY;
		readonly SpriteChunk[] chunks;

		public Layer(int width, int height, int divX, int divY)
		{
			this.divX = divX;
			this.divY = divY;
			numColumns = (width + divX - 1) / divX;
			numRows = (height + divY - 1) / divY;
			chunks = new SpriteChunk[numColumns * numRows];
			for (int i = 0; i < chunks.Length; i++)
				chunks[i] = new SpriteChunk(divX * divY);
		}

		public bool IsEmpty { get { return Array.TrueForAll(chunks, c => c.IsEmpty); } }

		public SpriteChunk GetChunk(int x, int y) { return chunks[y * numColumns + x]; }

		public void SetTile(int x, int y, int tile)
		{
			SpriteChunk chunk = GetChunk(x / divX, y / divY);
			chunk.spriteIds[(y % divY) * divX + x % divX] = tile;
			chunk.Dirty = true;
		}

		internal void ClearDirty()
		{
			foreach (SpriteChunk chunk in chunks)
				chunk.Dirty = false;
		}
	}

	public class SpriteChunk
	{
		/// Row-major, divX ids a row; -1 is no tile.
		public int[] spriteIds;
		public bool Dirty;
		public GameObject gameObject;
		public Mesh mesh;
		public Mesh colliderMesh;
		public MeshCollider meshCollider;

		public SpriteChunk(int size)
		{
			spriteIds = new int[size];
			for (int i = 0; i < size; i++)
				spriteIds[i] = -1;
		}

		public bool IsEmpty { get { return Array.TrueForAll(spriteIds, id => id < 0); } }

		public void DestroyColliderData(tk2dTileMap tileMap)
		{
			if (colliderMesh != null)
				UnityEngine.Object.DestroyImmediate(colliderMesh);
			if (meshCollider != null)
				UnityEngine.Object.DestroyImmediate(meshCollider);
			colliderMesh = null;
			meshCollider = null;
		}
	}

	/// Corner colours per chunk, (partitionSizeX + 1) x (partitionSizeY + 1) each, chunks row-major.
	public class ColorChannel
	{
		public Color clearColor = Color.white;
		public int numColumns;
		public ColorChunk[] chunks = new ColorChunk[0];

		public bool IsEmpty { get { return Array.TrueForAll(chunks, c => c.colors.Length == 0); } }

		public ColorChunk GetChunk(int x, int y)
		{
			int i = y * numColumns + x;
			return x < numColumns && i < chunks.Length ? chunks[i] : null;
		}
	}

	public class ColorChunk
	{
		public Color32[] colors = new Color32[0];
		public bool Dirty;
	}

	public static class BuilderUtil
	{
		/// Loops start at the corner the sort method names; the ends are exclusive.
		public static void GetLoopOrder(tk2dTileMapData.SortMethod sortMethod, int w, int h, out int x0, out int x1, out int dx, out int y0, out int y1, out int dy)
		{
			bool right = sortMethod == tk2dTileMapData.SortMethod.BottomRight || sortMethod == tk2dTileMapData.SortMethod.TopRight;
			bool top = sortMethod == tk2dTileMapData.SortMethod.TopLeft || sortMethod == tk2dTileMapData.SortMethod.TopRight;
			x0 = right ? w - 1 : 0;
			x1 = right ? -1 : w;
			dx = right ? -1 : 1;
			y0 = top ? h - 1 : 0;
			y1 = top ? -1 : h;
			dy = top ? -1 : 1;
		}
	}
}
