/*
 * Serializable tile record holding one int, one float and one string value.
 */
using UnityEngine;

namespace tk2dRuntime.TileMap
{
	[System.Serializable]
	public class TileInfo // tile definition
	{
		public int intVal;
		public float floatVal;
		public string stringVal = string.Empty;
	}
}
