// Stand-in for UnityEngine.Mesh and MeshFilter: the mesh data held as set (copies in and out, as Unity), bounds and normals computed.
using System;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		Vector3[] verts = new Vector3[0], norms = new Vector3[0];
		Vector2[] uvs = new Vector2[0];
		Color[] cols = new Color[0];
		int[][] subs = { new int[0] };

		public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); } }
		public Vector3[] normals { get { return (Vector3[])norms.Clone(); } set { norms = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])uvs.Clone(); } set { uvs = (Vector2[])value.Clone(); } }
		public Color[] colors { get { return (Color[])cols.Clone(); } set { cols = (Color[])value.Clone(); } }
		public Color32[] colors32 { get { return Array.ConvertAll(cols, c => (Color32)c); } set { cols = Array.ConvertAll(value, c => (Color)c); } }
		public int vertexCount { get { return verts.Length; } }
		public Bounds bounds { get; set; }

		public int subMeshCount
		{
			get { return subs.Length; }
			set
			{
				int[][] s = new int[value][];
				for (int i = 0; i < value; i++) s[i] = i < subs.Length ? subs[i] : new int[0];
				subs = s;
			}
		}
		// All submeshes' triangles; setting it leaves one submesh. Both recalculate the bounds, as Unity does.
		public int[] triangles
		{
			get
			{
				int[] all = new int[0];
				foreach (int[] s in subs) { int n = all.Length; Array.Resize(ref all, n + s.Length); s.CopyTo(all, n); }
				return all;
			}
			set { subs = new int[][] { (int[])value.Clone() }; RecalculateBounds(); }
		}
		public void SetTriangles(int[] triangles, int submesh)
		{
			int[][] s = (int[][])subs.Clone();
			s[submesh] = (int[])triangles.Clone();
			subs = s;
			RecalculateBounds();
		}

		public void Clear()
		{
			verts = norms = new Vector3[0];
			uvs = new Vector2[0];
			cols = new Color[0];
			subs = new int[][] { new int[0] };
			bounds = new Bounds();
		}

		public void RecalculateBounds()
		{
			if (verts.Length == 0) { bounds = new Bounds(); return; }
			Vector3 min = verts[0], max = verts[0];
			foreach (Vector3 v in verts) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
			bounds = new Bounds((min + max) * 0.5f, max - min);
		}

		// Each vertex: the normalized sum of the (area-weighted) normals of the triangles that use it.
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[verts.Length];
			foreach (int[] s in subs)
				for (int i = 0; i + 2 < s.Length; i += 3)
				{
					Vector3 face = Vector3.Cross(verts[s[i + 1]] - verts[s[i]], verts[s[i + 2]] - verts[s[i]]);
					n[s[i]] += face; n[s[i + 1]] += face; n[s[i + 2]] += face;
				}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			norms = n;
		}

		internal Mesh Copy()
		{
			Mesh m = (Mesh)Instantiate(this);
			m.name = name + " Instance";
			return m;
		}
	}

	public class MeshFilter : Component
	{
		Mesh meshValue;
		[NonSerialized] Mesh owned;

		public Mesh sharedMesh { get { return meshValue; } set { meshValue = value; } }
		// As Unity: the first read copies a shared mesh into one this filter owns; a mesh assigned here is owned.
		public Mesh mesh
		{
			get
			{
				if (meshValue == null) meshValue = owned = new Mesh();
				else if (!ReferenceEquals(meshValue, owned)) meshValue = owned = meshValue.Copy();
				return meshValue;
			}
			set { meshValue = owned = value; }
		}
	}
}
