// Stand-in for the Unity engine's physics: Physics (rays and a plain box solver run each fixed step), LayerMask, Collision, ContactPoint.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Raycasts and sphere casts test the enabled colliders' bounding boxes. In each fixed step,
	/// Step integrates the rigidbodies and moves the shapes of the moving ones by their velocity.
	/// It then pushes them out of solids that are not moving, parts pairs of moving bodies by mass,
	/// and pushes them out again. Only after that does it write each body's summed offset to its
	/// transform. Report compares this step's overlaps with the stored ones to send Enter, Stay and
	/// Exit messages, and the Resetting handler clears those stores.
	/// </summary>
	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		const float Skin = 0.01f, Eps = 1E-5f;

		sealed class Body
		{
			internal Rigidbody rb;
			internal readonly List<Shape> shapes = new List<Shape>();
			internal Vector3 offset, impact;
			internal void Shift(Vector3 d) { foreach (Shape s in shapes) s.b.center += d; offset += d; }
		}
		sealed class Shape
		{
			internal Collider c;
			internal Rigidbody rb;
			internal Component mover;
			internal Body body;
			internal Bounds b, prev;
			internal Shape(Collider c) { this.c = c; rb = c.attachedRigidbody; mover = c.mover; b = prev = c.bounds; }
			internal bool solid { get { return !c.isTrigger; } }
		}
		sealed class Contact { internal Collider a, b; internal Vector3 normal, point, relative; }

		static Dictionary<(int, int), Contact> touching = new Dictionary<(int, int), Contact>();
		static Dictionary<(int, int), Contact> inside = new Dictionary<(int, int), Contact>();

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Init()
		{
			Player.FixedStep += Step;
			Player.Resetting += () =>
			{
				gravity = new Vector3(0f, -9.81f, 0f);
				touching.Clear();
				inside.Clear();
				LayerMask.layerNames = LayerMask.Builtin();
			};
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(new Ray(origin, direction), out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) { return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
		// The nearest hit among the enabled colliders on the mask, triggers included (as Unity 4); none from inside a collider.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Collider c in Player.Live<Collider>())
			{
				RaycastHit h;
				if ((1 << c.gameObject.layer & layerMask) == 0 || !c.Raycast(ray, out h, distance)) continue;
				if (!found || h.distance < hitInfo.distance) hitInfo = h;
				found = true;
			}
			return found;
		}

		// Each collider whose box grown by the radius the ray meets, nearest first.
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float distance, int layerMask)
		{
			Ray ray = new Ray(origin, direction);
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Player.Live<Collider>())
			{
				if ((1 << c.gameObject.layer & layerMask) == 0 || c.empty) continue;
				Bounds b = c.bounds;
				b.Expand(radius * 2f);
				float d;
				Vector3 n;
				if (HitBox(b, ray, out d, out n) && d <= distance) hits.Add(new RaycastHit(c, ray.GetPoint(d) - n * radius, n, d));
			}
			hits.Sort((x, y) => x.distance.CompareTo(y.distance));
			return hits.ToArray();
		}

		// Slab test giving the face normal; a ray starting inside the box hits nothing.
		internal static bool HitBox(Bounds b, Ray ray, out float distance, out Vector3 normal)
		{
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int axis = -1;
			Vector3 lo = b.min, hi = b.max, o = ray.origin, d = ray.direction;
			distance = 0f;
			normal = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1E-12f)
				{
					if (o[i] < lo[i] || o[i] > hi[i]) return false;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				if (Math.Min(t1, t2) > tmin) { tmin = Math.Min(t1, t2); axis = i; }
				tmax = Math.Min(tmax, Math.Max(t1, t2));
			}
			if (axis < 0 || tmax < tmin || tmin < 0f) return false;
			normal[axis] = d[axis] > 0f ? -1f : 1f;
			distance = tmin;
			return true;
		}

		static Vector3 Overlap(Bounds a, Bounds b) { return Vector3.Min(a.max, b.max) - Vector3.Max(a.min, b.min); }

		// How to part a from o when they overlap: along an axis on which they were apart before this step (the least
		// overlapping such axis), else the least overlapping axis; sign +1 pushes a toward +axis.
		static bool Separation(Shape a, Shape o, out int axis, out float sign, out float depth)
		{
			Vector3 now = Overlap(a.b, o.b), before = Overlap(a.prev, o.prev);
			axis = -1;
			sign = depth = 0f;
			if (now.x <= Eps || now.y <= Eps || now.z <= Eps) return false;
			for (int pass = 0; pass < 2 && axis < 0; pass++)
				for (int i = 0; i < 3; i++)
					if ((pass == 1 || before[i] <= Skin) && (axis < 0 || now[i] < now[axis])) axis = i;
			bool apart = before[axis] <= Skin;
			sign = (apart ? a.prev.center[axis] < o.prev.center[axis] : a.b.center[axis] < o.b.center[axis]) ? -1f : 1f;
			depth = now[axis];
			return true;
		}

		static Vector3 Point(Bounds a, Bounds o, int axis, float sign)
		{
			Vector3 p = (Vector3.Max(a.min, o.min) + Vector3.Min(a.max, o.max)) * 0.5f;
			p[axis] = sign > 0f ? o.max[axis] : o.min[axis];
			return p;
		}

		static List<Shape> Gather()
		{
			List<Shape> shapes = new List<Shape>();
			foreach (Collider c in Player.Live<Collider>())
			{
				if (c.empty) continue;
				Shape s = new Shape(c);
				if (s.rb == null || s.rb.detectCollisions) shapes.Add(s);
			}
			return shapes;
		}

		/// <summary>
		/// Overlaps are found and resolved between axis-aligned bounds, one axis at a time, not
		/// between the colliders' true shapes as PhysX does in Unity.
		/// </summary>
		static void Step()
		{
			float dt = Time.fixedDeltaTime;
			List<Body> bodies = new List<Body>();
			Dictionary<Rigidbody, Body> byRb = new Dictionary<Rigidbody, Body>();
			foreach (Rigidbody r in Player.Live<Rigidbody>())
			{
				r.Integrate(dt);
				if (r.moving) bodies.Add(byRb[r] = new Body { rb = r });
			}
			List<Shape> shapes = Gather();
			foreach (Shape s in shapes)
				if (s.rb != null && byRb.TryGetValue(s.rb, out s.body)) s.body.shapes.Add(s);
			foreach (Body bd in bodies)
			{
				bd.impact = bd.rb.velocityValue;
				bd.Shift(bd.impact * dt);
				PushOut(bd, shapes);
			}
			for (int i = 0; i < bodies.Count; i++)
				for (int j = i + 1; j < bodies.Count; j++)
					foreach (Shape a in bodies[i].shapes)
						foreach (Shape o in bodies[j].shapes)
							if (a.solid && o.solid) Part(bodies[i], a, bodies[j], o);
			foreach (Body bd in bodies)
			{
				PushOut(bd, shapes);
				bd.rb.transform.position += bd.offset;
			}
			Report(shapes);
		}

		// Pushes a moving body out of the solid colliders that are not moving, stopping its velocity into them.
		static void PushOut(Body bd, List<Shape> shapes)
		{
			foreach (Shape s in bd.shapes)
				if (s.solid)
					foreach (Shape o in shapes)
					{
						int axis;
						float sign, depth;
						if (o.body != null || !o.solid || !Separation(s, o, out axis, out sign, out depth)) continue;
						Vector3 d = Vector3.zero;
						d[axis] = sign * depth;
						bd.Shift(d);
						if (bd.rb.velocityValue[axis] * sign < 0f) bd.rb.velocityValue[axis] = 0f;
					}
		}

		// Two moving bodies: parted by their inverse masses, meeting velocities made one (an inelastic hit).
		static void Part(Body A, Shape a, Body B, Shape o)
		{
			int axis;
			float sign, depth;
			if (!Separation(a, o, out axis, out sign, out depth)) return;
			float ma = A.rb.mass, mb = B.rb.mass, wa = mb / (ma + mb);
			Vector3 d = Vector3.zero;
			d[axis] = sign * depth;
			A.Shift(d * wa);
			B.Shift(-d * (1f - wa));
			float va = A.rb.velocityValue[axis], vb = B.rb.velocityValue[axis];
			if ((va - vb) * sign < 0f) A.rb.velocityValue[axis] = B.rb.velocityValue[axis] = (ma * va + mb * vb) / (ma + mb);
		}

		static (int, int) Key(Collider a, Collider b)
		{
			int x = a.GetInstanceID(), y = b.GetInstanceID();
			return x < y ? (x, y) : (y, x);
		}

		static void Report(List<Shape> shapes)
		{
			Dictionary<(int, int), Contact> touchNow = new Dictionary<(int, int), Contact>(), insideNow = new Dictionary<(int, int), Contact>();
			foreach (Shape a in shapes)
			{
				if (a.mover == null) continue;
				foreach (Shape o in shapes)
				{
					if (o == a || o.mover == a.mover) continue;
					if ((!a.solid || !o.solid) && a.b.Intersects(o.b) && !insideNow.ContainsKey(Key(a.c, o.c)))
						insideNow[Key(a.c, o.c)] = new Contact { a = a.c, b = o.c };
					if (!a.solid || !o.solid || a.rb == null || a.rb.isKinematic || touchNow.ContainsKey(Key(a.c, o.c))) continue;
					Vector3 ov = Overlap(a.b, o.b);
					if (ov.x <= -Skin || ov.y <= -Skin || ov.z <= -Skin) continue;
					int axis = ov.x <= ov.y && ov.x <= ov.z ? 0 : ov.y <= ov.z ? 1 : 2;
					float sign = a.b.center[axis] < o.b.center[axis] ? -1f : 1f;
					Vector3 n = Vector3.zero;
					n[axis] = sign;
					touchNow[Key(a.c, o.c)] = new Contact { a = a.c, b = o.c, normal = n, point = Point(a.b, o.b, axis, sign),
						relative = (o.body != null ? o.body.impact : Vector3.zero) - (a.body != null ? a.body.impact : Vector3.zero) };
				}
			}
			HashSet<Collider> taking = new HashSet<Collider>();
			foreach (Shape s in shapes) taking.Add(s.c);
			Dictionary<(int, int), Contact> oldInside = inside, oldTouching = touching;
			inside = insideNow;
			touching = touchNow;
			Diff(oldInside, insideNow, taking, true);
			Diff(oldTouching, touchNow, taking, false);
		}

		// Exit for pairs that parted while both still take part (none when one was disabled or destroyed), then Enter, then Stay.
		static void Diff(Dictionary<(int, int), Contact> old, Dictionary<(int, int), Contact> now, HashSet<Collider> taking, bool trigger)
		{
			string kind = trigger ? "OnTrigger" : "OnCollision";
			foreach (KeyValuePair<(int, int), Contact> p in old)
				if (!now.ContainsKey(p.Key) && taking.Contains(p.Value.a) && taking.Contains(p.Value.b)) Send(p.Value, kind + "Exit", trigger, true);
			foreach (KeyValuePair<(int, int), Contact> p in now) if (!old.ContainsKey(p.Key)) Send(p.Value, kind + "Enter", trigger, false);
			foreach (KeyValuePair<(int, int), Contact> p in now) if (old.ContainsKey(p.Key)) Send(p.Value, kind + "Stay", trigger, false);
		}

		static void Send(Contact ct, string message, bool trigger, bool exit)
		{
			if (!ct.a || !ct.b) return;
			Deliver(ct.a, message, trigger ? (object)ct.b : new Collision(ct.a, ct.b, ct.normal, ct.point, ct.relative, exit));
			if (!ct.a || !ct.b) return;
			Deliver(ct.b, message, trigger ? (object)ct.a : new Collision(ct.b, ct.a, -ct.normal, ct.point, -ct.relative, exit));
		}

		// To the collider's object, and to its rigidbody's object when that is another one.
		static void Deliver(Collider c, string message, object arg)
		{
			GameObject go = c.gameObject;
			Rigidbody rb = c.attachedRigidbody;
			go.SendToScripts(message, arg);
			if (rb != null && rb.gameObject != go) rb.gameObject.SendToScripts(message, arg);
		}

		/// <summary>
		/// The controller is moved by motion and then pushed back out of each overlapping solid box
		/// along one axis; no step offset or slope limit is applied here, unlike Unity's
		/// CharacterController.
		/// </summary>
		internal static CollisionFlags MoveController(CharacterController cc, Vector3 motion)
		{
			Shape me = new Shape(cc);
			me.b.center += motion;
			Vector3 offset = motion;
			CollisionFlags flags = CollisionFlags.None;
			List<ControllerColliderHit> hits = new List<ControllerColliderHit>();
			foreach (Collider c in Player.Live<Collider>())
			{
				if (c == cc || c.isTrigger || c.empty || c.mover == cc) continue;
				Shape o = new Shape(c);
				int axis;
				float sign, depth;
				if ((o.rb != null && !o.rb.detectCollisions) || !Separation(me, o, out axis, out sign, out depth)) continue;
				Vector3 n = Vector3.zero;
				n[axis] = sign;
				me.b.center += n * depth;
				offset += n * depth;
				flags |= axis != 1 ? CollisionFlags.Sides : sign > 0f ? CollisionFlags.Below : CollisionFlags.Above;
				hits.Add(new ControllerColliderHit(c, n, motion.normalized));
			}
			cc.transform.position += offset;
			foreach (ControllerColliderHit h in hits) if (cc) cc.gameObject.SendToScripts("OnControllerColliderHit", h);
			return flags;
		}
	}

	public struct LayerMask
	{
		int m_Mask;

		public int value { get { return m_Mask; } }
		public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

		/// Layer names by index: Unity's built-in ones; a host may name the others.
		public static string[] layerNames = Builtin();
		internal static string[] Builtin()
		{
			string[] names = new string[32];
			names[0] = "Default";
			names[1] = "TransparentFX";
			names[2] = "Ignore Raycast";
			names[4] = "Water";
			names[5] = "UI";
			return names;
		}
		public static int NameToLayer(string layerName) { return Array.IndexOf(layerNames, layerName); }
	}

	public struct ContactPoint
	{
		internal ContactPoint(Vector3 point, Vector3 normal, Collider thisCollider, Collider otherCollider)
		{
			this.point = point;
			this.normal = normal;
			this.thisCollider = thisCollider;
			this.otherCollider = otherCollider;
		}

		public Vector3 point { get; private set; }
		public Vector3 normal { get; private set; }
		public Collider thisCollider { get; private set; }
		public Collider otherCollider { get; private set; }
	}

	// What the receiver touched: normals point toward the receiver; relativeVelocity is the other's minus the receiver's.
	public class Collision
	{
		internal Collision(Collider self, Collider other, Vector3 normal, Vector3 point, Vector3 relative, bool exit)
		{
			collider = other;
			rigidbody = other.attachedRigidbody;
			relativeVelocity = relative;
			contacts = exit ? new ContactPoint[0] : new ContactPoint[] { new ContactPoint(point, normal, self, other) };
		}

		public Collider collider { get; private set; }
		public Rigidbody rigidbody { get; private set; }
		public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
		public ContactPoint[] contacts { get; private set; }
		public Vector3 relativeVelocity { get; private set; }
	}
}
