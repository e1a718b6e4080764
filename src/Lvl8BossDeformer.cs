/*
 * Swaps the boss model between deformation stages. Each stage is a serialized set of ten meshes
 * plus a body height, and setDeformation assigns every mesh of the chosen set to its matching
 * MeshFilter and moves telo to the matching y.
 */
using UnityEngine;

[System.Serializable]
public class Lvl8BossMeshSet
{
	public Mesh hlava;
	public Mesh celo;
	public Mesh ucho1;
	public Mesh ucho2;
	public Mesh nos;
	public Mesh cumak;
	public Mesh huba;
	public Mesh zuby;
	public Mesh pysky;
	public Mesh brada;
}

public class Lvl8BossDeformer : MonoBehaviour {

	protected int _index = 0;

	public Transform telo;
	public float[] teloY;
	public MeshFilter hlava;
	public MeshFilter celo;
	public MeshFilter ucho1;
	public MeshFilter ucho2;
	public MeshFilter nos;
	public MeshFilter cumak;
	public MeshFilter huba;
	public MeshFilter zuby;
	public MeshFilter pysky;
	public MeshFilter brada;

	public Lvl8BossMeshSet[]  meshSets;

	/// <summary>
	/// Writes go through setDeformation, so the meshes, telo and _index stay consistent.
	/// </summary>
	public int index 
	{
		get {return _index;}
		set {setDeformation(value);}
	}

	public void setDeformation (int index)
	{
		// The index must be valid in both meshSets and teloY. An index beyond teloY alone throws
		// IndexOutOfRangeException only after the meshes have been swapped.
		hlava.sharedMesh = meshSets[index].hlava;
		celo.sharedMesh = meshSets[index].celo;
		ucho1.sharedMesh = meshSets[index].ucho1;
		ucho2.sharedMesh = meshSets[index].ucho2;
		nos.sharedMesh = meshSets[index].nos;
		cumak.sharedMesh = meshSets[index].cumak;
		huba.sharedMesh = meshSets[index].huba;
		zuby.sharedMesh = meshSets[index].zuby;
		pysky.sharedMesh = meshSets[index].pysky;
		brada.sharedMesh = meshSets[index].brada;
		
		Vector3 vec = telo.localPosition;
		vec.y = teloY[index];
		telo.localPosition = vec;

		_index = index;
	}
}
