using UnityEngine;

/// <summary>
/// Marks the root object of a chunk prefab that LevelChunk instantiates.
/// </summary>
public class LevelChunkPrefab : MonoBehaviour {
}
