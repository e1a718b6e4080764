/*
 * Base of the procedural ribbon lines. CreateMesh turns points (local space) with their colours
 * and half-widths into a flat strip facing the camera, each span cut into tessellation parts (an
 * optional direction per point bends the strip); CloseLine joins the end to the start;
 * UpdateMesh puts the strip into the MeshFilter's mesh. Everything is set up on first use, as
 * the subclasses keep the Unity messages for themselves.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class FXLineRenderer : MonoBehaviour
{
	protected Transform _transform;
	protected MeshFilter _meshFilter;
	protected Color32[] _colors;
	protected Mesh mesh;

	private Vector3[] _vertices;
	private Vector2[] _uvs;
	private int[] _triangles;

	private void InitMesh()
	{
		if (_transform == null) {
			_transform = transform;
		}
		if (_meshFilter == null) {
			_meshFilter = GetComponent<MeshFilter>();
		}
		if (mesh == null) {
			mesh = _meshFilter.mesh;
		}
	}

	public MeshRenderer GetMeshRenderer()
	{
		return GetComponent<MeshRenderer>();
	}

	protected void CreateMesh(int tessellation, Vector3[] positions, Color32[] colors, float[] sizes)
	{
		CreateMesh(tessellation, positions, colors, sizes, null);
	}

	protected void CreateMesh(int tessellation, Vector3[] positions, Color32[] colors, float[] sizes, Vector3[] rotations)
	{
		InitMesh();
		int n = positions.Length;
		int parts = Mathf.Max(tessellation, 1);
		int count = n < 2 ? 0 : (n - 1) * parts + 1;

		_vertices = new Vector3[count * 2];
		_uvs = new Vector2[count * 2];
		_colors = new Color32[count * 2];
		_triangles = new int[Mathf.Max(count - 1, 0) * 6];

		for (int k = 0; k < count; k++) {
			int a = Mathf.Min(k / parts, n - 2);
			float f = (float)(k - a * parts) / parts;
			Vector3 p = Vector3.Lerp(positions[a], positions[a + 1], f);
			Vector3 dir = Vector3.Lerp(knotDirection(positions, a), knotDirection(positions, a + 1), f);
			if (rotations != null) {
				dir += Vector3.Lerp(rotations[a], rotations[a + 1], f);
			}
			Vector3 side = Vector3.Cross(Vector3.forward, dir);
			side = side.sqrMagnitude > 0 ? side.normalized : Vector3.up;
			side *= Mathf.Lerp(sizes[a], sizes[a + 1], f);

			float u = (float)k / (count - 1);
			_vertices[k * 2] = p + side;
			_vertices[k * 2 + 1] = p - side;
			_uvs[k * 2] = new Vector2(u, 1);
			_uvs[k * 2 + 1] = new Vector2(u, 0);
			_colors[k * 2] = _colors[k * 2 + 1] = Color32.Lerp(colors[a], colors[a + 1], f);

			if (k > 0) {
				setQuad((k - 1) * 6, k * 2 - 2, k * 2);
			}
		}
	}

	private static Vector3 knotDirection(Vector3[] positions, int i)
	{
		return positions[Mathf.Min(i + 1, positions.Length - 1)] - positions[Mathf.Max(i - 1, 0)];
	}

	// Two triangles between the vertex pair at a and the pair at b.
	private void setQuad(int t, int a, int b)
	{
		_triangles[t] = a;
		_triangles[t + 1] = b;
		_triangles[t + 2] = a + 1;
		_triangles[t + 3] = a + 1;
		_triangles[t + 4] = b;
		_triangles[t + 5] = b + 1;
	}

	protected void CloseLine()
	{
		if (_vertices == null || _vertices.Length < 4) {
			return;
		}
		int t = _triangles.Length;
		System.Array.Resize(ref _triangles, t + 6);
		setQuad(t, _vertices.Length - 2, 0);
	}

	protected virtual void UpdateMesh()
	{
		InitMesh();
		if (_vertices == null) {
			return;
		}
		mesh.Clear();
		mesh.vertices = _vertices;
		mesh.uv = _uvs;
		mesh.colors32 = _colors;
		mesh.triangles = _triangles;
		mesh.RecalculateBounds();
	}

	protected void ClearMesh()
	{
		InitMesh();
		mesh.Clear();
	}
}
