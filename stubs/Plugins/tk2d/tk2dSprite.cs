// Stand-in for 2D Toolkit: a sprite showing one definition of its sprite collection, and the collection with its
// sprite definitions (quad geometry, material, collider shape). Nothing is drawn.
using System;
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
	public tk2dSpriteCollectionData collection;
	public int spriteId;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public bool autoUpdate = true;

	public int GetSpriteIdByName(string name)
	{
		return collection != null ? collection.GetSpriteIdByName(name) : -1;
	}

	public void SwitchCollectionAndSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		collection = newCollection;
		spriteId = newSpriteId;
	}
}

// An asset: kept by reference when a sprite is instantiated.
public class tk2dSpriteCollectionData : UnityEngine.Object
{
	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];
	public Material[] materials = new Material[0];

	public int GetSpriteIdByName(string name)
	{
		return Array.FindIndex(spriteDefinitions, d => d.name == name);
	}
}

[Serializable]
public class tk2dSpriteDefinition
{
	public enum ColliderType { None, Box, Mesh }

	public string name;
	public Vector3[] positions;
	public Vector2[] uvs;
	public int[] indices;
	public int materialId;
	/// [0] the centre and [1] the size of the untrimmed sprite.
	public Vector3[] untrimmedBoundsData;
	public ColliderType colliderType;
	/// Box: [0] the centre and [1] the half extents; Mesh: the vertices of colliderIndicesFwd.
	public Vector3[] colliderVertices;
	public int[] colliderIndicesFwd;
}
