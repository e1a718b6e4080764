/*
 * Holds the hSegments, vSegments, width and height settings. Init keeps any component references
 * already set, looks up the MeshFilter and MeshRenderer otherwise, adds whichever is still
 * missing, and is virtual so subclasses can extend it.
 */
using UnityEngine;

[RequireComponent (typeof(MeshFilter))]
[RequireComponent (typeof(MeshRenderer))]
public class WaterGenerator : MonoBehaviour
{
	[HideInInspector]public MeshFilter _meshFilter;
	[HideInInspector]public MeshRenderer _meshRenderer;
	public int hSegments = 40;
	public int vSegments = 5;
	public float width = 1;
	public float height = 1;
	
	public virtual void Init()
	{
		if(_meshFilter == null) _meshFilter = GetComponent<MeshFilter>();
		if(_meshRenderer == null)  _meshRenderer = GetComponent<MeshRenderer>();
		
		if(_meshFilter == null) _meshFilter = gameObject.AddComponent<MeshFilter>();
		if(_meshRenderer == null) _meshRenderer = gameObject.AddComponent<MeshRenderer>();
	}
}
