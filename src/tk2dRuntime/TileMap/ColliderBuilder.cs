/*
 * Generates a collision mesh for each chunk of a tile map from the collider shapes of its tile
 * sprites. Build walks every layer that has collider generation on and passes each non-empty chunk
 * to BuildForChunk. BuildForChunk gathers box or mesh collider geometry in chunk-local space,
 * welds vertices that lie within 0.01 of each other, and then drops faces that occur twice. The
 * result replaces the chunk's previous collider mesh and is assigned to a MeshCollider that is
 * either reused or added. A chunk with no collider geometry has its collider data destroyed
 * instead.
 */
using System.Collections.Generic;
using UnityEngine;
using tk2dRuntime.TileMap;

namespace tk2dRuntime.TileMap
{
public static class ColliderBuilder
{
	public static void Build(tk2dTileMap tileMap) 
	{
		int numLayers = tileMap.Layers.Length;
		for (int layer = 0; layer < numLayers; ++layer)
		{
			Layer layerInst = tileMap.Layers[layer];
			// Layers flagged as empty, or with generateCollider off, are skipped and keep whatever
			// collider state they already have.
			if (layerInst.IsEmpty || tileMap.data.Layers[layer].generateCollider == false) {
				continue;
			}
			int numRows = layerInst.numRows;
			int numColumns = layerInst.numColumns;
			for (int y = 0; y < numRows; ++y)
			{
				// The chunk origin in tiles is the chunk row times divY; for example, y = 2 with
				// divY = 32 gives startY = 64.
				int startY = y * layerInst.divY;
				for (int x = 0; x < numColumns; ++x)
				{
					int startX = x * layerInst.divX;
					SpriteChunk chunk = layerInst.GetChunk(x, y);
					if (chunk.IsEmpty)
						continue;
					BuildForChunk(tileMap, chunk, startX, startY);
				}
			}
		}
	}

	public static void BuildForChunk(tk2dTileMap tileMap, SpriteChunk chunk, int baseX, int baseY)
	{
		Vector3[] vertices;
		int[] indices;
		BuildLocalMeshForChunk(tileMap, chunk, baseX, baseY, out vertices, out indices);

		// More than six indices means more than two triangles. This also guarantees at least one
		// vertex, which WeldVertices needs because it reads the first sorted entry.
		if (indices.Length > 6)
		{
			vertices = WeldVertices(vertices, ref indices);
			indices = RemoveDuplicateFaces(indices);
		}

		if (vertices.Length > 0) {
	    	if (chunk.colliderMesh != null) { // destroy existing one
				Object.DestroyImmediate(chunk.colliderMesh);
				chunk.colliderMesh = null;
	    	}
	    	if (chunk.meshCollider == null) {
	    		chunk.meshCollider = chunk.gameObject.GetComponent<MeshCollider>();
	    		if (chunk.meshCollider == null)
	    			chunk.meshCollider = chunk.gameObject.AddComponent<MeshCollider>();
	    	} 
	    	chunk.colliderMesh = tileMap.GetOrCreateMesh();
	    	chunk.colliderMesh.vertices = vertices;
	    	chunk.colliderMesh.triangles = indices;
	    	chunk.colliderMesh.RecalculateBounds();
	    	if (tileMap.serializeRenderData)
	    	    chunk.colliderMesh.RecalculateNormals();
	    	chunk.meshCollider.sharedMesh = chunk.colliderMesh;
		} else {
			// With no geometry, for example when all tiles are prefabs or have no collider, the
			// chunk's collider data is removed.
			chunk.DestroyColliderData(tileMap);
		}
	}

	static void BuildLocalMeshForChunk(tk2dTileMap tileMap, 
		SpriteChunk chunk, int baseX, int baseY, out Vector3[] vertices, out int[] indices)
	{
		List<Vector3> vBuilder = new List<Vector3>();
		List<int> iBuilder = new List<int>();

		int spriteCount = tileMap.spriteCollection.spriteDefinitions.Length;

		Vector3 tileSize = tileMap.data.tileSize;
		var tilePrefabs = tileMap.data.tilePrefabs;

		float xOffsetMult, yOffsetMult;
		tileMap.data.GetTileOffset(out xOffsetMult, out yOffsetMult);

		int[] spriteIds = chunk.spriteIds;
		for (int y = 0; y < tileMap.partitionSizeY; ++y)
		{
			// Odd map rows shift right by xOffsetMult tiles: with baseY = 4 and y = 1 the row is
			// 5, so xOffset = xOffsetMult. Parity uses the absolute row, so the stagger stays
			// continuous across chunk borders.
			float xOffset = ((baseY + y) & 1) * xOffsetMult;
			for (int x = 0; x < tileMap.partitionSizeX; ++x)
			{
				// spriteIds is row-major with partitionSizeX entries per row, and basePos is
				// relative to the chunk origin.
				int currSprite = spriteIds[y * tileMap.partitionSizeX + x];
				Vector3 basePos = new Vector3(tileSize.x * (x + xOffset), 
				                              tileSize.y * (y), 
				                              0.0f);
				
				if (currSprite < 0 || currSprite >= spriteCount) {
					// sprite doensn't exist, was deleted maybe
					continue;
				}

				// Tiles that have a prefab get no collider geometry here.
				if (tilePrefabs[currSprite]) {
					// tile prefab
					continue;
				}

				// normal sprite
				tk2dSpriteDefinition def = tileMap.spriteCollection.spriteDefinitions[currSprite];
				// Every index added for this tile is offset by the vertex count before it, so all
				// tiles share one vertex list.
				int currIndicesBase = vBuilder.Count;
				if (def.colliderType == tk2dSpriteDefinition.ColliderType.Box)
				{
					// colliderVertices[0] is used as the box centre and [1] as its half extents,
					// giving the opposite corners va and vb.
					Vector3 origin = def.colliderVertices[0] + basePos;
					Vector3 extents = def.colliderVertices[1];

					Vector3 va = origin - extents;
					Vector3 vb = origin + extents;

					// order verts like a unit cube
					vBuilder.Add(new Vector3(va.x, va.y, va.z));
					vBuilder.Add(new Vector3(va.x, va.y, vb.z));
					vBuilder.Add(new Vector3(vb.x, va.y, va.z));
					vBuilder.Add(new Vector3(vb.x, va.y, vb.z));

					vBuilder.Add(new Vector3(va.x, vb.y, va.z));
					vBuilder.Add(new Vector3(va.x, vb.y, vb.z));
					vBuilder.Add(new Vector3(vb.x, vb.y, va.z));
					vBuilder.Add(new Vector3(vb.x, vb.y, vb.z));

					// these should be reversed, not sure how to control winding order
					// w/o duplicating verts
					int[] indicesCCW = new int[]
					{
						2, 1, 0, // bottom
						3, 1, 2,
						4, 5, 6, // top
						6, 5, 7, 
						6, 7, 3, // z+
						6, 3, 2,
						1, 5, 4, // z-
						0, 1, 4
					};	
					
					// The eight triangles cover the two faces of constant y and the two of
					// constant x; no face of constant z is emitted.
					foreach(int i in indicesCCW)
						iBuilder.Add(currIndicesBase + i);
				}
				else if (def.colliderType == tk2dSpriteDefinition.ColliderType.Mesh)
				{
					for (int i = 0; i < def.colliderVertices.Length; ++i)
					{
						Vector3 vrt = def.colliderVertices[i] + basePos;
						vBuilder.Add(vrt);
					}

					int[] indicesFwd = def.colliderIndicesFwd;
					foreach(int i in indicesFwd)
						iBuilder.Add(currIndicesBase + i);
				}
			}
		}

		vertices = vBuilder.ToArray();
		indices = iBuilder.ToArray();
	}

	static int CompareWeldVertices(Vector3 a, Vector3 b) 
	{
		// Components closer than 0.01 count as equal; otherwise the first differing axis, checked
		// x then y then z, decides the order by its sign.
		float epsilon = 0.01f;

		float dt = a.x - b.x;
		if (Mathf.Abs(dt) > epsilon)
			return (int)Mathf.Sign(dt);

		dt = a.y - b.y;
		if (Mathf.Abs(dt) > epsilon)
			return (int)Mathf.Sign(dt);

		dt = a.z - b.z;
		if (Mathf.Abs(dt) > epsilon)
			return (int)Mathf.Sign(dt);

		return 0;
	}

	static Vector3[] WeldVertices(Vector3[] vertices, ref int[] indices)
	{
		// create sorted indices
		int[] sortedVertIndices = new int[vertices.Length];
		for(int i = 0; i < vertices.Length; ++i)
			sortedVertIndices[i] = i;

		// Vertex indices are sorted rather than the vertices themselves, so each original index
		// can be mapped to its welded slot.
		System.Array.Sort(sortedVertIndices, (a, b) => CompareWeldVertices(vertices[a], vertices[b]));

		// build new list of unique, sorted vertices
		List<Vector3> newVertices = new List<Vector3>();
		int[] newIndexMapping = new int[vertices.Length];
		Vector3 currentVertex = vertices[sortedVertIndices[0]]; 
		newVertices.Add(currentVertex);
		newIndexMapping[sortedVertIndices[0]] = newVertices.Count - 1;
		for (int i = 1; i < sortedVertIndices.Length; ++i)
		{
			int currentVertIndex = sortedVertIndices[i];
			Vector3 vert = vertices[currentVertIndex];
			// Equal positions end up next to each other, so each vertex is compared only with the
			// last unique one. For example, A(0,0,0), C(0.005,0,0) and B(1,0,0) sort as A, C, B
			// and map to 0, 0, 1.
			if (CompareWeldVertices(vert, currentVertex) != 0) 
			{
				currentVertex = vert;
				newVertices.Add(currentVertex);
				newIndexMapping[currentVertIndex] = newVertices.Count - 1;
			} 
			else
				newIndexMapping[currentVertIndex] = newVertices.Count - 1; // point current vertex index to last vertex
		}

		// re-map indices
		for (int i = 0; i < indices.Length; ++i)
		{
			int newIndex = newIndexMapping[indices[i]];
			// Indices are rewritten in place through the ref parameter, so the caller's array now
			// points into the welded list.
			indices[i] = newIndex;
		}

		return newVertices.ToArray();
	}

	static int CompareDuplicateFaces(int[] indices, int face0index, int face1index)
	{
		for (int i = 0; i < 3; ++i)
		{
			int d = indices[face0index + i] - indices[face1index + i];
			if (d != 0)
				return d;
		}

		return 0;
	}

	static int[] RemoveDuplicateFaces(int[] indices)
	{
		// sort each face's indices first
		int[] sortedFaceIndices = new int[indices.Length];
		for (int i = 0; i < indices.Length; i += 3)
		{
			// Each triangle's indices are sorted in a copy so that the same triangle compares
			// equal whatever its winding.
			int[] tmp = new int[] { indices[i + 0], indices[i + 1], indices[i + 2] };
			System.Array.Sort(tmp);
			sortedFaceIndices[i + 0] = tmp[0];
			sortedFaceIndices[i + 1] = tmp[1];
			sortedFaceIndices[i + 2] = tmp[2];
		}

		// create face indexed index buffer into sortedFaceIndices
		int[] sortedFaceIndexedIndices = new int[indices.Length / 3];
		// This array holds the start offset of each triangle; sorting these offsets groups
		// identical triangles together.
		for(int i = 0; i < indices.Length; i += 3)
			sortedFaceIndexedIndices[i / 3] = i;

		// sort face index buffer
		System.Array.Sort(sortedFaceIndexedIndices, (a, b) => CompareDuplicateFaces(sortedFaceIndices, a, b) );

		List<int> newIndices = new List<int>();

		// add only indices where faces are unique
		for (int i = 0; i < sortedFaceIndexedIndices.Length; ++i)
		{
			// When a triangle equals the next one, both are dropped and the next is skipped. Two
			// boxes side by side share a welded wall, so both copies vanish; a third copy of the
			// same triangle would remain.
			if (i != sortedFaceIndexedIndices.Length - 1 && 
			    CompareDuplicateFaces(sortedFaceIndices, sortedFaceIndexedIndices[i], sortedFaceIndexedIndices[i + 1]) == 0)
			{
				++i;
			}
			else
			{
				for(int j = 0; j < 3; ++j)
				{
					// Kept triangles are copied from the original indices, so they keep their
					// winding.
					newIndices.Add(indices[sortedFaceIndexedIndices[i] + j]);
				}
			}
		}

		return newIndices.ToArray();
	}
};
}
