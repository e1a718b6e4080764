/*
 * Serializable per-layer settings of a tile map; new layers default to Unity layer 0, with
 * coloring and colliders on and mesh generation enabled.
 */
using UnityEngine;

namespace tk2dRuntime.TileMap
{
	[System.Serializable]
	public class LayerInfo
	{
		public string name;
		public int hash;
		public float z = 0.1f;
		public bool useColor;
		public bool generateCollider;
		public int unityLayer;
		public bool skipMeshGeneration;
		
		// don't add any properties to this without serialization for the new on-demand format support
		
		public LayerInfo() {
			unityLayer = 0;
			useColor = true;
			generateCollider = true;
			skipMeshGeneration = false;
		}
	}
}
