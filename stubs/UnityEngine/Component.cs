// Stand-in for the Unity engine: Component and Behaviour, with the message life cycle (Awake, OnEnable, Start, OnDisable, OnDestroy).
using System;

namespace UnityEngine
{
	public partial class Component : Object
	{
		[NonSerialized] internal GameObject gameObjectValue;
		[NonSerialized] internal bool awoken, enabledNow, started;

		public GameObject gameObject { get { return gameObjectValue; } }
		public Transform transform { get { return gameObjectValue.transform; } }
		public override string name { get { return gameObjectValue != null ? gameObjectValue.name : base.name; } set { if (gameObjectValue != null) gameObjectValue.name = value; else base.name = value; } }
		public string tag { get { return gameObjectValue.tag; } set { gameObjectValue.tag = value; } }
		/// <summary>
		/// A tag that is not defined just gives false here; Unity reports an error for it.
		/// </summary>
		public bool CompareTag(string tag) { return gameObjectValue.tag == tag; }

		/// <summary>
		/// Unlike Unity, Component offers no GetComponents here; gameObject.GetComponents does the
		/// same.
		/// </summary>
		public T GetComponent<T>() where T : Component { return gameObjectValue.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return gameObjectValue.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return gameObjectValue.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return gameObjectValue.GetComponentsInChildren<T>(includeInactive); }

		internal virtual bool isEnabled { get { return true; } }
		// A component takes part in the frame when its object is active in a scene (not a prefab asset) and not being built.
		internal bool live { get { return !destroyed && !Player.deferring && gameObjectValue.activeInHierarchy && !gameObjectValue.isAsset; } }

		internal void RefreshState()
		{
			bool isLive = live;
			if (isLive && !awoken)
			{
				awoken = true;
				Send("Awake");
				if (destroyed || !live) return;
			}
			bool enable = isLive && isEnabled;
			if (enable && !enabledNow)
			{
				enabledNow = true;
				OnEngineEnable();
				Send("OnEnable");
			}
			else if (!enable && enabledNow)
			{
				enabledNow = false;
				OnEngineDisable();
				Send("OnDisable");
				if (!isLive) StopAll();
			}
		}

		internal virtual void OnEngineEnable() { }
		internal virtual void OnEngineDisable() { }
		// Per-frame work of engine components (animation, audio, particles...), after Update; dt in scaled time.
		internal virtual void EngineUpdate(float dt) { }
		internal virtual void StopAll() { }
		internal void Send(string message, params object[] args) { Messages.Send(this, message, args); }

		internal override void DestroyNow()
		{
			if (destroyed) return;
			if (enabledNow)
			{
				enabledNow = false;
				OnEngineDisable();
				Send("OnDisable");
			}
			if (awoken) Send("OnDestroy");
			StopAll();
			destroyed = true;
			if (!(this is Transform) && gameObjectValue != null) gameObjectValue.components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		[NonSerialized] internal bool enabledValue = true;
		public bool enabled
		{
			get { return enabledValue; }
			set { if (enabledValue == value) return; enabledValue = value; RefreshState(); }
		}
		internal override bool isEnabled { get { return enabledValue; } }
	}
}
