// Stand-in for UnityEngine.Renderer, MeshRenderer, LineRenderer, Material, Shader, Graphics, QualitySettings and
// StaticBatchingUtility: they hold their data and draw nothing; isVisible and OnBecameVisible/Invisible follow Camera.main's frustum.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Behaviour
	{
		Material[] shared = new Material[0];
		[NonSerialized] bool visible;
		[NonSerialized] int seenPass;

		public Material sharedMaterial
		{
			get { return shared.Length > 0 ? shared[0] : null; }
			set
			{
				Material[] m = shared.Length > 0 ? (Material[])shared.Clone() : new Material[1];
				m[0] = value;
				shared = m;
			}
		}
		// As Unity: the first read copies a shared material into one this renderer owns.
		public Material material
		{
			get { return shared.Length > 0 ? Own(0) : null; }
			set { sharedMaterial = value; }
		}
		public Material[] materials
		{
			get
			{
				for (int i = 0; i < shared.Length; i++) Own(i);
				return (Material[])shared.Clone();
			}
			set { shared = (Material[])value.Clone(); }
		}
		Material Own(int i)
		{
			Material m = shared[i];
			if (m == null || m.owner == this) return m;
			shared[i] = new Material(m) { name = m.name + " (Instance)", owner = this };
			return shared[i];
		}

		// World box of the MeshFilter's mesh bounds, else a unit box at the position.
		public Bounds bounds
		{
			get
			{
				MeshFilter f = GetComponent<MeshFilter>();
				Mesh mesh = f != null ? f.sharedMesh : null;
				return mesh == null ? new Bounds(transform.position, Vector3.one) : mesh.bounds.Transformed(transform.localToWorldMatrix);
			}
		}

		static List<Renderer> shown = new List<Renderer>();
		static int pass;

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Init()
		{
			Player.AfterLateUpdate += UpdateVisibility;
			Player.Resetting += () => { shown.Clear(); Shader.globals.Clear(); QualitySettings.antiAliasing = 0; };
		}

		static void UpdateVisibility()
		{
			Camera cam = Camera.main;
			Plane[] planes = cam != null ? GeometryUtility.CalculateFrustumPlanes(cam) : null;
			List<Renderer> now = new List<Renderer>();
			pass++;
			if (planes != null)
				foreach (Renderer r in Player.Live<Renderer>())
					if (GeometryUtility.TestPlanesAABB(planes, r.bounds)) { r.seenPass = pass; now.Add(r); }
			List<Renderer> before = shown;
			shown = now;
			foreach (Renderer r in before)
				if (r.seenPass != pass)
				{
					r.visible = false;
					if (!r.destroyed) r.gameObject.SendToScripts("OnBecameInvisible");
				}
			foreach (Renderer r in now)
				if (!r.visible && !r.destroyed)
				{
					r.visible = true;
					r.gameObject.SendToScripts("OnBecameVisible");
				}
		}
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		public bool useWorldSpace = true;
		internal Vector3[] positions = { Vector3.zero, Vector3.forward };
		internal Color startColor = Color.white, endColor = Color.white;
		internal float startWidth = 1f, endWidth = 1f;

		public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position)
		{
			if (index < 0 || index >= positions.Length) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
			positions[index] = position;
		}
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
	}

	public class Material : Object
	{
		[NonSerialized] internal Renderer owner;
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>(), scales = new Dictionary<string, Vector2>();

		public Shader shader;

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			floats = new Dictionary<string, float>(source.floats);
			vectors = new Dictionary<string, Vector4>(source.vectors);
			textures = new Dictionary<string, Texture>(source.textures);
			offsets = new Dictionary<string, Vector2>(source.offsets);
			scales = new Dictionary<string, Vector2>(source.scales);
		}

		public Color color
		{
			get { Vector4 v; return vectors.TryGetValue("_Color", out v) ? (Color)v : Color.white; }
			set { vectors["_Color"] = value; }
		}
		public Texture mainTexture { get { Texture t; textures.TryGetValue("_MainTex", out t); return t; } set { textures["_MainTex"] = value; } }

		public bool HasProperty(string propertyName)
		{
			// "_Color" and "_MainTex" always count as present here, whatever the shader; in Unity
			// the answer depends on the material's shader.
			return propertyName == "_Color" || propertyName == "_MainTex" || floats.ContainsKey(propertyName) || vectors.ContainsKey(propertyName) || textures.ContainsKey(propertyName);
		}
		public float GetFloat(string propertyName) { float v; floats.TryGetValue(propertyName, out v); return v; }
		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
		public void SetVector(string propertyName, Vector4 vector) { vectors[propertyName] = vector; }
		public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
		public void SetTextureScale(string propertyName, Vector2 scale) { scales[propertyName] = scale; }
	}

	public class Shader : Object
	{
		internal static readonly Dictionary<string, Vector4> globals = new Dictionary<string, Vector4>();

		Shader() { }
		/// <summary>
		/// Any name gives a new shader here; Unity returns null when no shader of that name exists.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
		public static void SetGlobalVector(string propertyName, Vector4 vec) { globals[propertyName] = vec; }
	}

	public static class Graphics
	{
		/// <summary>
		/// Both Blit overloads draw nothing here; Unity renders the source through the material
		/// into the destination or the screen.
		/// </summary>
		public static void Blit(Texture source, Material mat) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
	}

	public static class QualitySettings
	{
		public static int antiAliasing;
	}

	public static class StaticBatchingUtility
	{
		/// <summary>
		/// Both overloads do nothing here; Unity merges the static meshes under the root into
		/// combined batches.
		/// </summary>
		public static void Combine(GameObject staticBatchRoot) { }
		public static void Combine(GameObject[] gos, GameObject staticBatchRoot) { }
	}

	public partial class Component { public Renderer renderer { get { return GetComponent<Renderer>(); } } }
	public sealed partial class GameObject { public Renderer renderer { get { return GetComponent<Renderer>(); } } }
}
