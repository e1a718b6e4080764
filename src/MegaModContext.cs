/*
 * Value struct bundling a bounding box, offset, MegaModifiers reference and GameObject.
 */
using UnityEngine;

public struct MegaModContext
{
	public MegaBox3 bbox;
	public Vector3 Offset;
	public MegaModifiers mod;
	public GameObject go;
}
