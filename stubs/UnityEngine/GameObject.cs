// Stand-in for the Unity engine: GameObject (tags, layers, activation, components, lookups).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Only Sphere exists here; Unity also has Cube, Capsule, Cylinder, Plane and Quad.
	/// </summary>
	public enum PrimitiveType { Sphere }

	public sealed partial class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool persistent;
		internal bool asset;
		Transform transformValue;

		/// <summary>
		/// A plain field here, so any string is accepted; Unity's tag setter throws for a tag not
		/// defined in the project.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// Unchecked here; Unity's layer setter rejects values outside 0 to 31.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool register)
		{
			this.name = name;
			transformValue = new Transform();
			transformValue.gameObjectValue = this;
			components.Add(transformValue);
			if (register)
			{
				Player.Register(this);
				Player.Register(transformValue);
			}
		}

		public Transform transform { get { return transformValue; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy
		{
			get { return activeSelfValue && (transformValue.parentValue == null || transformValue.parentValue.gameObject.activeInHierarchy); }
		}
		// Unity 4's obsolete 'active': reads activeInHierarchy, writes SetActive.
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		internal bool isAsset { get { return transform.root.gameObject.asset; } }

		public void SetActive(bool value)
		{
			if (activeSelfValue == value) return;
			activeSelfValue = value;
			RefreshState();
		}
		public void SetActiveRecursively(bool state)
		{
			activeSelfValue = state;
			foreach (Transform child in transform.children.ToArray()) child.gameObject.SetActiveRecursively(state);
			RefreshState();
		}

		// Sends Awake/OnEnable/OnDisable to this object and its children as their state requires.
		internal void RefreshState()
		{
			foreach (Component c in components.ToArray()) c.RefreshState();
			foreach (Transform child in transform.children.ToArray()) child.gameObject.RefreshState();
		}

		public bool CompareTag(string tag) { return this.tag == tag; }

		// Sends a message to every script on this object, enabled or not (collision, trigger and animation-event messages).
		internal void SendToScripts(string message, params object[] args)
		{
			foreach (Component c in components.ToArray()) if (!c.destroyed && c.awoken) c.Send(message, args);
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform)) return transform;
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new Type[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (t != null && !t.IsAbstract && GetComponent(t) == null) AddComponent(t);
			Component c = (Component)Activator.CreateInstance(componentType, true);
			InitSerializedFields(c, 0);
			c.gameObjectValue = this;
			components.Add(c);
			Player.Register(c);
			c.RefreshState();
			return c;
		}
		public Component AddComponent(string className) { return AddComponent(FindType(className)); }
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
		internal static Type FindType(string name)
		{
			Type found;
			if (typeCache.TryGetValue(name, out found)) return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				found = a.GetType(name) ?? a.GetType("UnityEngine." + name);
				if (found != null && typeof(Component).IsAssignableFrom(found)) break;
				found = null;
			}
			if (found == null) throw new ArgumentException("AddComponent: no component type named " + name);
			return typeCache[name] = found;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() where T : Component { return GetComponent(typeof(T)) as T; }
		public Component[] GetComponents(Type type)
		{
			List<Component> list = new List<Component>();
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
			return list.ToArray();
		}
		public T[] GetComponents<T>() where T : Component { return Array.ConvertAll(GetComponents(typeof(T)), c => (T)c); }
		public Component GetComponentInChildren(Type type)
		{
			if (!activeInHierarchy) return null;
			Component c = GetComponent(type);
			if (c != null) return c;
			foreach (Transform child in transform.children)
			{
				c = child.gameObject.GetComponentInChildren(type);
				if (c != null) return c;
			}
			return null;
		}
		public T GetComponentInChildren<T>() where T : Component { return GetComponentInChildren(typeof(T)) as T; }
		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			List<T> list = new List<T>();
			Collect(list, includeInactive);
			return list.ToArray();
		}
		void Collect<T>(List<T> list, bool includeInactive) where T : Component
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in components) if (!c.destroyed && c is T) list.Add((T)c);
			foreach (Transform child in transform.children) child.gameObject.Collect(list, includeInactive);
		}

		public static GameObject Find(string name)
		{
			// Only an exact name matches here; Unity's Find also takes hierarchy paths such as
			// Parent/Child and a leading slash for a root object.
			foreach (GameObject go in Player.LiveGameObjects()) if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag)
		{
			// An undefined tag just finds nothing here, while Unity throws for it.
			foreach (GameObject go in Player.LiveGameObjects()) if (go.tag == tag && go.activeInHierarchy) return go;
			return null;
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString());
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>();
			go.AddComponent<SphereCollider>();
			return go;
		}

		internal override void DestroyNow()
		{
			if (destroyed) return;
			foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyNow();
			foreach (Component c in components.ToArray()) c.DestroyNow();
			if (transform.parentValue != null) transform.parentValue.children.Remove(transform);
			destroyed = true;
		}
	}
}
