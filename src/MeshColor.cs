/*
 * On Awake, rewrites the vertex colors of each listed mesh with destinationColor. In change mode
 * each color is replaced; in modify mode it is multiplied componentwise, so (1, 0.5, 1, 1) times
 * (0.5, 0.5, 0.5, 1) gives (0.5, 0.25, 0.5, 1). Meshes without vertex colors stay unchanged.
 */
using UnityEngine;

public class MeshColor : MonoBehaviour {

	public Color color;
	public Mode mixing;
	public MeshFilter[] meshes;
	
	protected Color destinationColor;
	
	void Awake () {
		destinationColor = color;
		changeAllMeshes();
	}
	
	protected void changeAllMeshes() {
		foreach(MeshFilter meshFilter in meshes) {
			changeMeshColor(meshFilter);
		}
	}
	
	protected virtual void changeMeshColor(MeshFilter meshFilter) {
		Mesh mesh = meshFilter.mesh;
		Color[] colors = mesh.colors;
		for(int i = 0, amount = colors.Length; i < amount; i++) {
			if(mixing == Mode.change) colors[i] = destinationColor;
			else if(mixing == Mode.modify) colors[i] *= destinationColor;
		}
		mesh.colors = colors;
	}
	
	public enum Mode {
		change, modify
	}
	
}
