// Stand-in for the Unity engine's colliders: world-space axis-aligned boxes (spheres are true spheres for rays), RaycastHit.
using System;

namespace UnityEngine
{
	public abstract class Collider : Behaviour
	{
		public bool isTrigger;

		public Rigidbody attachedRigidbody { get { return Up<Rigidbody>(); } }
		// The world box: the local box through localToWorldMatrix, the box around its 8 corners.
		public virtual Bounds bounds
		{
			get
			{
				Bounds l = localBox;
				Matrix4x4 m = transform.localToWorldMatrix;
				Vector3 e = l.extents;
				Vector3 w = new Vector3(Math.Abs(m.m00) * e.x + Math.Abs(m.m01) * e.y + Math.Abs(m.m02) * e.z,
					Math.Abs(m.m10) * e.x + Math.Abs(m.m11) * e.y + Math.Abs(m.m12) * e.z,
					Math.Abs(m.m20) * e.x + Math.Abs(m.m21) * e.y + Math.Abs(m.m22) * e.z);
				return new Bounds(m.MultiplyPoint3x4(l.center), w * 2f);
			}
		}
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

		// The true sphere; a ray that starts inside hits nothing, as in Unity.
		internal override bool Hit(Ray ray, out float distance, out Vector3 normal)
		{
			Vector3 c = transform.TransformPoint(center), oc = ray.origin - c;
			float r = worldRadius, b = Vector3.Dot(oc, ray.direction), q = Vector3.Dot(oc, oc) - r * r, disc = b * b - q;
			distance = 0f;
			normal = Vector3.zero;
			if (q <= 0f || b > 0f || disc < 0f) return false;
			distance = -b - (float)Math.Sqrt(disc);
			normal = (ray.GetPoint(distance) - c) / r;
			return true;
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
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
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
		public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
	}

	public partial class Component { public Collider collider { get { return GetComponent<Collider>(); } } }
	public sealed partial class GameObject { public Collider collider { get { return GetComponent<Collider>(); } } }
}
