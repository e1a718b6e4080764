/*
 * Fills each tile map chunk's render mesh with the quads of its tile sprites. Build visits every
 * non-empty layer and, unless a full rebuild is forced, only the chunks whose sprite or color data
 * is dirty; it clears the old mesh and calls BuildForChunk. BuildForChunk gathers positions, UVs
 * and colors per tile and sorts indices into one list per collection material. It then writes only
 * the non-empty lists as submeshes, with their materials in the same order.
 */
using System.Collections.Generic;
using UnityEngine;
using tk2dRuntime.TileMap;

namespace tk2dRuntime.TileMap
{
public static class RenderMeshBuilder
{
	public static void BuildForChunk(tk2dTileMap tileMap, SpriteChunk chunk, ColorChunk colorChunk, bool useColor, bool skipPrefabs, int baseX, int baseY)
	{
		List<Vector3> vertices = new List<Vector3>();
		List<Color> colors = new List<Color>();
		List<Vector2> uvs = new List<Vector2>();
		
		int[] spriteIds = chunk.spriteIds;
		
		Vector3 tileSize = tileMap.data.tileSize;
		
		int spriteCollectionSize = tileMap.spriteCollection.spriteDefinitions.Length;
		var tilePrefabs = tileMap.data.tilePrefabs;
		
		// The fallback color is the color channel's clearColor when coloring is on and a channel
		// exists; otherwise it is white.
		Color32 defaultColor = useColor && tileMap.ColorChannel != null ? tileMap.ColorChannel.clearColor : Color.white;
		// Without per-corner color data, every vertex gets the fallback color.
		if (colorChunk == null || colorChunk.colors.Length == 0)
			useColor = false;
		
		int x0, x1, xs, y0, y1, ys;
		// Loop start, end and step come from the sort method. The loops test with !=, so the end
		// value is never visited, and the visit order is the order in which triangles are written.
		BuilderUtil.GetLoopOrder(tileMap.data.sortMethod, tileMap.partitionSizeX, tileMap.partitionSizeY, out x0, out x1, out xs, out y0, out y1, out ys);
		
		float xOffsetMult, yOffsetMult;
		tileMap.data.GetTileOffset(out xOffsetMult, out yOffsetMult);
		
		List<int>[] submeshIndices = new List<int>[tileMap.spriteCollection.materials.Length];
		for (int i = 0; i < submeshIndices.Length; ++i) {
			submeshIndices[i] = new List<int>();
		}
		
		// Colors are stored per tile corner, so each row has one more entry than it has tiles.
		int colorsPerRow = tileMap.partitionSizeX + 1;

		for (int y = y0; y != y1; y += ys)
		{
			float xOffset = (((baseY + y) & 1)) * xOffsetMult;
			for (int x = x0; x != x1; x += xs)
			{
				int currSprite = spriteIds[y * tileMap.partitionSizeX + x];
				Vector3 basePos = new Vector3(tileSize.x * (x + xOffset), 
				                              tileSize.y * (y), 
				                              0.0f);
				
				if (currSprite < 0 || currSprite >= spriteCollectionSize) {
					// sprite doensn't exist, was deleted maybe
					continue;
				}
				
				if (tilePrefabs[currSprite] && skipPrefabs) {
					// tile prefab
					continue;
				}
				
				// normal sprite
				tk2dSpriteDefinition def = tileMap.spriteCollection.spriteDefinitions[currSprite];
				int currIndicesBase = vertices.Count;
				for (int i = 0; i < def.positions.Length; ++i) {
					if (useColor)
					{
						Color c0 = colorChunk.colors[y * colorsPerRow + x];
						Color c1 = colorChunk.colors[y * colorsPerRow + x + 1];
						Color c2 = colorChunk.colors[(y + 1) * colorsPerRow + x];
						Color c3 = colorChunk.colors[(y + 1) * colorsPerRow + (x + 1)];
						// Each vertex color is a bilinear blend of the tile's four corner colors.
						// The vertex is measured from untrimmedBoundsData[0], shifted by half a
						// tile, divided by the tile size and clamped. With tile size 1, a vertex
						// at (0.25, -0.5) gives t1 = 0.75 and t2 = 0, so its color lies three
						// quarters of the way from c0 to c1.
						Vector3 vert = def.positions[i] - def.untrimmedBoundsData[0];
						Vector3 toBL = vert + tileMap.data.tileSize * 0.5f;
						float t1 = Mathf.Clamp01(toBL.x / tileMap.data.tileSize.x);
						float t2 = Mathf.Clamp01(toBL.y / tileMap.data.tileSize.y);
						Color colorResult = Color.Lerp(Color.Lerp(c0, c1, t1), Color.Lerp(c2, c3, t1), t2);
						colors.Add(colorResult);
					}
					else
						colors.Add(defaultColor);
					vertices.Add(basePos + def.positions[i]);
					uvs.Add(def.uvs[i]);
				}
				// Indices go to the submesh list of the sprite's material, offset by this tile's
				// first vertex.
				List<int> currSmi = submeshIndices[def.materialId];
				for (int i = 0; i < def.indices.Length; ++i) {
					currSmi.Add(currIndicesBase + def.indices[i]);
				}
			}
		}
		
		if (chunk.mesh == null) {
			chunk.mesh = tileMap.GetOrCreateMesh();
		}
		
		chunk.mesh.vertices = vertices.ToArray();
		chunk.mesh.uv = uvs.ToArray();
		chunk.mesh.colors = colors.ToArray();
		
		List<Material> materials = new List<Material>();
		int authoredSubmeshCount = 0;
		int writeHead = 0;
		// Only materials whose list has triangles are kept, in material order, so the compacted
		// submesh slots below match them one to one.
		foreach (List<int> l in submeshIndices) {
			if (l.Count > 0) {
				materials.Add(tileMap.spriteCollection.materials[writeHead]);
				++authoredSubmeshCount;
			}
			++writeHead;
		}
		
		// With no triangles at all, the submesh count and renderer materials are left as they
		// were.
		if (authoredSubmeshCount > 0) {
			chunk.mesh.subMeshCount = authoredSubmeshCount;
			chunk.gameObject.renderer.materials = materials.ToArray();
			int head = 0;
			foreach (List<int> l in submeshIndices) {
				if (l.Count > 0) {
					chunk.mesh.SetTriangles(l.ToArray(), head);
					++head;
				}
			}
		}
		
		chunk.mesh.RecalculateBounds();
		if (tileMap.serializeRenderData)
		    chunk.mesh.RecalculateNormals();
		// the way things are sorted this can be done once instead of per chunk
		MeshFilter meshFilter = chunk.gameObject.GetComponent<MeshFilter>();
		meshFilter.sharedMesh = chunk.mesh;
	}

	public static void Build(tk2dTileMap tileMap, bool editMode, bool forceBuild) // forceBuild -> ignores unchanged chunk flag
	{
		// Outside edit mode, tiles that have a prefab are left out of the mesh.
		bool skipPrefabs = editMode ? false : true;
		bool useUnchangedFlag = !forceBuild;
		
		int numLayers = tileMap.data.NumLayers;
		for (int layer = 0; layer < numLayers; ++layer)
		{
			Layer layerInst = tileMap.Layers[layer];
			if (layerInst.IsEmpty) {
				continue;
			}
			
			LayerInfo layerInfo = tileMap.data.Layers[layer];
			bool useColor = !tileMap.ColorChannel.IsEmpty && tileMap.data.Layers[layer].useColor;
			
			int numRows = layerInst.numRows;
			int numColumns = layerInst.numColumns;
			for (int y = 0; y < numRows; ++y)
			{
				int startY = y * layerInst.divY;
				for (int x = 0; x < numColumns; ++x)
				{
					int startX = x * layerInst.divX;
					SpriteChunk chunk = layerInst.GetChunk(x, y);
					// The color chunk shares the sprite chunk's coordinates.
					ColorChunk colorChunk = tileMap.ColorChannel.GetChunk(x, y);
					bool isChunkColorDirty = colorChunk != null && colorChunk.Dirty;
					
					// ignore unchanged chunk
					if (useUnchangedFlag && !isChunkColorDirty && !chunk.Dirty)
						continue; // ignore unchanged chunk
					
					if (chunk.mesh != null)
					{
						// The mesh is cleared before the empty check so that a chunk that became
						// empty ends up with no geometry.
						chunk.mesh.Clear(); // releases index buffer
					}
					
					if (chunk.IsEmpty) {
						continue;
					}
					
					// This is equivalent to editMode or not skipMeshGeneration, so layers marked
					// skipMeshGeneration are still built while editing.
					if (editMode || (!editMode && !layerInfo.skipMeshGeneration))
						BuildForChunk(tileMap, chunk, colorChunk, useColor, skipPrefabs, startX, startY);
					
					if (chunk.mesh != null)
					{
						tileMap.TouchMesh(chunk.mesh);	
					}
				}
			}
		}
	}
};
}
