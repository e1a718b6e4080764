// Stand-in for the Unity engine's colliders: world-space axis-aligned boxes (spheres are true spheres for rays), RaycastHit.
using System;

namespace UnityEngine
{
	public abstract class Collider : Behaviour
	{
		public bool isTrigger;

		public Rigidbody attachedRigidbody { get { return Up<Rigidbody>(); } }
		public virtual Bounds bounds { get { return localBox.Transformed(transform.localToWorldMatrix); } }
		internal abstract Bounds localBox { get; }
		internal bool empty { get { return localBox.size == Vector3.zero; } }

		internal T Up<T>() where T : Component
		{
			for (Transform t = transform; t != null; t = t.parentValue)
			{
				T c = t.GetComponent<T>();
				if (c != null) return c;
			}
			return null;
		}
		// What makes this collider move: its rigidbody, else a CharacterController on it or above it.
		internal Component mover { get { return (Component)attachedRigidbody ?? Up<CharacterController>(); } }

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			float d;
			Vector3 n;
			if (!enabledNow || empty || !Hit(ray, out d, out n) || d > maxDistance) return false;
			hitInfo = new RaycastHit(this, ray.GetPoint(d), n, d);
			return true;
		}
		/// <summary>
		/// A rotated box is tested as its world axis-aligned bounds, so rays can hit corners that
		/// Unity's oriented BoxCollider leaves empty.
		/// </summary>
		internal virtual bool Hit(Ray ray, out float distance, out Vector3 normal) { return Physics.HitBox(bounds, ray, out distance, out normal); }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override Bounds localBox { get { return new Bounds(center, size); } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal override Bounds localBox { get { return new Bounds(center, Vector3.one * (radius * 2f)); } }
		float worldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.one * (worldRadius * 2f)); } }

		// The true sphere; a ray that starts inside hits nothing, as in Unity, and one that starts on its surface hits it there.
		internal override bool Hit(Ray ray, out float distance, out Vector3 normal)
		{
			Vector3 c = transform.TransformPoint(center), oc = ray.origin - c;
			float r = worldRadius, b = Vector3.Dot(oc, ray.direction), q = Vector3.Dot(oc, oc) - r * r, disc = b * b - q;
			distance = 0f;
			normal = Vector3.zero;
			if (q < -1e-4f * r * r || b > 0f || disc < 0f) return false;
			distance = Math.Max(0f, -b - (float)Math.Sqrt(disc));
			normal = (ray.GetPoint(distance) - c) / r;
			return true;
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
		/// <summary>
		/// Unity tests rays against the mesh's triangles; here its bounding box is used, and no
		/// mesh gives an empty box that no ray hits.
		/// </summary>
		internal override Bounds localBox { get { return sharedMesh != null ? sharedMesh.bounds : new Bounds(); } }
	}

	public struct RaycastHit
	{
		Collider m_Collider;
		Vector3 m_Point, m_Normal;
		float m_Distance;

		internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance)
		{
			m_Collider = collider;
			m_Point = point;
			m_Normal = normal;
			m_Distance = distance;
		}

		public Collider collider { get { return m_Collider; } }
		public Vector3 point { get { return m_Point; } }
		public Vector3 normal { get { return m_Normal; } }
		public float distance { get { return m_Distance; } }
	}

	public partial class Component { public Collider collider { get { return GetComponent<Collider>(); } } }
	public sealed partial class GameObject { public Collider collider { get { return GetComponent<Collider>(); } } }
}
