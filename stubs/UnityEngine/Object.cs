// Stand-in for the Unity engine: UnityEngine.Object with Unity's fake null, Destroy, Instantiate and lookups.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		[NonSerialized] int id = ++nextId;
		[NonSerialized] internal bool destroyed;
		[NonSerialized] internal float destroyAt = -1f;
		string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }
		public int GetInstanceID() { return id; }
		/// <summary>
		/// Unity prints the full type name, such as UnityEngine.GameObject; this stub uses the
		/// short name, so engine types lose their namespace.
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		public override bool Equals(object o) { return this == (o as Object); }
		public override int GetHashCode() { return id; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		// Destroyed at the end of the frame (or after t seconds of scaled time).
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			obj.destroyAt = Time.time + t;
			Player.pendingDestroy.Add(obj);
		}
		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (IsNull(obj)) return;
			obj.DestroyNow();
		}
		internal virtual void DestroyNow() { destroyed = true; }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			// This stub marks the root of any object given, where Unity applies DontDestroyOnLoad
			// only to root objects and warns for a child.
			if (go != null) go.transform.root.gameObject.persistent = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in Player.LiveObjects(type)) return o;
			return null;
		}
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>(Player.LiveObjects(type));
			Array result = Array.CreateInstance(type.IsSubclassOf(typeof(Object)) ? type : typeof(Object), found.Count);
			for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
			return (Object[])result;
		}

		public static Object Instantiate(Object original)
		{
			if (original is GameObject) return Clone((GameObject)original, null, null);
			if (original is Component)
			{
				Component c = (Component)original;
				GameObject copy = Clone(c.gameObject, null, null);
				return copy.components[c.gameObject.components.IndexOf(c)];
			}
			// Any other object is copied field by field, so its arrays and class fields stay
			// shared with the original, where Unity copies an asset's serialized data.
			Object o = (Object)original.MemberwiseClone();
			o.id = ++nextId;
			o.name = original.name + "(Clone)";
			return o;
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject go = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (go == null) return Instantiate(original);
			GameObject copy = Clone(go, position, rotation);
			if (original is Component) return copy.components[go.components.IndexOf((Component)original)];
			return copy;
		}

		// Deep copy of a hierarchy: serialized fields copied, references into the hierarchy pointed at the copies.
		static GameObject Clone(GameObject original, Vector3? position, Quaternion? rotation)
		{
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<GameObject> made = new List<GameObject>();
			GameObject root = CloneObject(original, map, made);
			root.name = original.name + "(Clone)";
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			if (position.HasValue) root.transform.position = position.Value;
			if (rotation.HasValue) root.transform.rotation = rotation.Value;
			foreach (GameObject go in made) Player.Register(go);
			foreach (GameObject go in made) foreach (Component c in go.components) Player.Register(c);
			foreach (GameObject go in made) go.RefreshState();
			return root;
		}

		static GameObject CloneObject(GameObject src, Dictionary<object, object> map, List<GameObject> made)
		{
			GameObject go = new GameObject(src.name, false);
			go.tag = src.tag;
			go.layer = src.layer;
			go.activeSelfValue = src.activeSelf;
			map[src] = go;
			made.Add(go);
			Transform t = go.transform, st = src.transform;
			map[st] = t;
			t.localPositionValue = st.localPosition;
			t.localRotationValue = st.localRotation;
			t.localScaleValue = st.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.gameObjectValue = go;
				if (c is Behaviour) ((Behaviour)copy).enabledValue = ((Behaviour)c).enabledValue;
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in st.children)
			{
				GameObject cc = CloneObject(child.gameObject, map, made);
				cc.transform.parentValue = t;
				t.children.Add(cc.transform);
			}
			return go;
		}

		static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();
		static List<FieldInfo> SerializedFields(Type type)
		{
			List<FieldInfo> list;
			if (fieldCache.TryGetValue(type, out list)) return list;
			list = new List<FieldInfo>();
			bool engine = type.Assembly == typeof(Object).Assembly;
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				bool engineType = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (engineType ? (t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour))
						: !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !Serializable(f.FieldType)) continue;
					list.Add(f);
				}
			}
			fieldCache[type] = list;
			return list;
		}

		static bool Serializable(Type t)
		{
			// Nested collections such as an array of arrays or a list of lists pass here, though
			// Unity's serializer skips them.
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| (t.IsValueType && t.Assembly == typeof(Object).Assembly) || (t.IsSerializable && !t.IsInterface && !t.IsGenericType && t.Assembly != typeof(object).Assembly);
		}

		// As Unity's serializer does for a new script: null serialized arrays, lists and [Serializable] objects become empty ones.
		internal static void InitSerializedFields(object target, int depth)
		{
			// Recursion stops once depth passes 7 here, where Unity's serializer allows 10 levels.
			if (target.GetType().Assembly == typeof(Object).Assembly || depth > 7) return;
			foreach (FieldInfo f in SerializedFields(target.GetType()))
			{
				Type t = f.FieldType;
				if (f.GetValue(target) != null || t == typeof(string) || t.IsValueType || t.IsAbstract || typeof(Object).IsAssignableFrom(t)
					|| (!t.IsArray && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)) continue;
				object v = t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Activator.CreateInstance(t, true);
				if (!t.IsArray && !(v is IList)) InitSerializedFields(v, depth + 1);
				f.SetValue(target, v);
			}
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in SerializedFields(src.GetType()))
				f.SetValue(dst, CloneValue(f.GetValue(src), map));
		}

		static object CloneValue(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			object mapped;
			if (map.TryGetValue(v, out mapped)) return mapped;
			if (v is Object) return v;
			if (v is Array)
			{
				Array a = (Array)((Array)v).Clone();
				for (int i = 0; i < a.Length; i++) a.SetValue(CloneValue(a.GetValue(i), map), i);
				return a;
			}
			if (v is IList && v.GetType().IsGenericType)
			{
				IList list = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in (IList)v) list.Add(CloneValue(e, map));
				return list;
			}
			if (!v.GetType().IsSerializable || v.GetType().Assembly == typeof(object).Assembly) return v;
			object copy = Activator.CreateInstance(v.GetType(), true);
			// Recording the copy keeps an instance shared by two fields shared in the clone, where
			// Unity gives each field its own copy of a plain serializable object.
			map[v] = copy;
			CopyFields(v, copy, map);
			return copy;
		}
	}
}
