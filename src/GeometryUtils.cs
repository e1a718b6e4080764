/*
 * Vertex colour tinting: sets every vertex colour of a mesh, or the alpha of each. A mesh
 * without colours gets white ones first.
 */
using UnityEngine;

public class GeometryUtils {

	public enum ColorChannel {
		ALPHA
	}

	public static void ChangeMeshColor(Mesh mesh, Color color){
		Color[] colors = new Color[mesh.vertexCount];
		for(int i = 0; i < colors.Length; i++)
			colors[i] = color;
		mesh.colors = colors;
	}

	public static void ChangeMeshColor(Mesh mesh, ColorChannel channel, float value){
		Color[] colors = mesh.colors;
		if(colors.Length != mesh.vertexCount){
			colors = new Color[mesh.vertexCount];
			for(int i = 0; i < colors.Length; i++)
				colors[i] = Color.white;
		}
		for(int i = 0; i < colors.Length; i++)
			colors[i].a = value;
		mesh.colors = colors;
	}

}
