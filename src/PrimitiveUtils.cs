/*
 * Mesh factory: a quad in the XY plane centred on the origin, reaching size on each side (so
 * (aspect, 1) scaled by an orthographic size fills that view), facing a camera that looks along +z,
 * with UVs 0..1 and white vertex colours, optionally split into a grid of cells.
 */
using UnityEngine;

public class PrimitiveUtils {

	public static Mesh Quad(Vector2 size){
		return Quad(size, 1, 1);
	}

	public static Mesh Quad(Vector2 size, int segmentsX, int segmentsY){
		segmentsX = Mathf.Max(segmentsX, 1);
		segmentsY = Mathf.Max(segmentsY, 1);
		int columns = segmentsX + 1;
		Vector3[] vertices = new Vector3[columns * (segmentsY + 1)];
		Vector2[] uv = new Vector2[vertices.Length];
		Vector3[] normals = new Vector3[vertices.Length];
		Color[] colors = new Color[vertices.Length];
		for(int y = 0; y <= segmentsY; y++){
			for(int x = 0; x <= segmentsX; x++){
				int i = y * columns + x;
				uv[i] = new Vector2((float)x / segmentsX, (float)y / segmentsY);
				vertices[i] = new Vector3((uv[i].x * 2f - 1f) * size.x, (uv[i].y * 2f - 1f) * size.y, 0f);
				normals[i] = Vector3.back;
				colors[i] = Color.white;
			}
		}
		int[] triangles = new int[segmentsX * segmentsY * 6];
		int t = 0;
		for(int y = 0; y < segmentsY; y++){
			for(int x = 0; x < segmentsX; x++){
				int i = y * columns + x;
				triangles[t++] = i;
				triangles[t++] = i + columns;
				triangles[t++] = i + columns + 1;
				triangles[t++] = i;
				triangles[t++] = i + columns + 1;
				triangles[t++] = i + 1;
			}
		}
		Mesh mesh = new Mesh();
		mesh.vertices = vertices;
		mesh.uv = uv;
		mesh.normals = normals;
		mesh.colors = colors;
		mesh.triangles = triangles;
		mesh.RecalculateBounds();
		return mesh;
	}

}
