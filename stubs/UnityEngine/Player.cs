// Stand-in for the Unity engine's player loop (not Unity API): the host and the tests register scenes, start the first,
// run frames with a delta time and reset the engine between runs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Each Frame advances Time and runs Start for new scripts. It then runs as many fixed steps as
	/// fit into the elapsed time, each sending FixedUpdate and then FixedStep, which drives
	/// physics. After that come Update, due invokes, coroutines, engine component updates,
	/// LateUpdate, AfterLateUpdate, OnGUI and end-of-frame coroutines. EndOfFrame then carries out
	/// timed destroys and pending scene loads. A load destroys non-persistent root objects, builds
	/// the scene with Awake and OnEnable held back, and broadcasts OnLevelWasLoaded. Reset clears
	/// the statics and raises Resetting.
	/// </summary>
	public static class Player
	{
		internal class PendingInvoke { public MonoBehaviour target; public string method; public float at; }
		class PendingLoad { public int index; public bool additive; public AsyncOperation op; public int frames; }

		static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static List<GameObject> objects = new List<GameObject>();
		static List<Component> components = new List<Component>();
		internal static List<Object> pendingDestroy = new List<Object>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<PendingInvoke> invokes = new List<PendingInvoke>();
		static List<PendingLoad> loads = new List<PendingLoad>();
		internal static bool deferring;
		static bool inFixed;

		/// Engine parts that work once per fixed step (physics) or once per frame after Update (visibility...).
		internal static event Action FixedStep;
		internal static event Action AfterLateUpdate;
		/// Called by Reset so that engine parts clear their statics.
		public static event Action Resetting;

		/// Exceptions thrown by game code inside messages, coroutines and invokes (Unity logs them and goes on).
		public static readonly List<Exception> errors = new List<Exception>();

		public static void RegisterScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }
		public static int SceneIndex(string name) { return scenes.FindIndex(s => s.Key == name); }

		/// Loads the scene at once (index 0 = the first scene).
		public static void Start(int index = 0) { LoadNow(index, false); }
		public static void Start(string name) { LoadNow(SceneIndex(name), false); }

		/// Runs build with Awake/OnEnable held back until it returns, as a scene file is read before its objects wake.
		public static void Build(Action build)
		{
			int first = components.Count;
			bool was = deferring;
			deferring = true;
			try { build(); }
			finally { deferring = was; }
			if (was) return;
			foreach (Component c in components.GetRange(first, components.Count - first).ToArray()) c.RefreshState();
		}

		/// A prefab: an object kept out of the scene (no messages, not found), copied by Instantiate.
		public static GameObject Prefab(string name)
		{
			GameObject go = new GameObject(name);
			go.asset = true;
			return go;
		}

		public static void Frames(int count, float deltaTime = 1f / 30f) { for (int i = 0; i < count; i++) Frame(deltaTime); }

		public static void Frame(float deltaTime)
		{
			Time.BeginFrame(deltaTime);
			RunStarts();
			while (Time.fixedTimeValue + Time.fixedDeltaTime <= Time.time)
			{
				Time.fixedTimeValue += Time.fixedDeltaTime;
				inFixed = true;
				Send("FixedUpdate");
				if (FixedStep != null) FixedStep();
				inFixed = false;
				RunStarts();
			}
			Send("Update");
			RunInvokes();
			RunCoroutines(false);
			foreach (Component c in components.ToArray()) if (c.enabledNow && !c.destroyed) c.EngineUpdate(Time.deltaTime);
			Send("LateUpdate");
			if (AfterLateUpdate != null) AfterLateUpdate();
			Send("OnGUI");
			RunCoroutines(true);
			EndOfFrame();
			Input.EndFrame();
		}

		internal static bool fixedStepRunning { get { return inFixed; } }

		static void RunStarts()
		{
			foreach (Component c in components.ToArray())
				if (!c.started && c.enabledNow && !c.destroyed && c is MonoBehaviour)
				{
					c.started = true;
					c.Send("Start");
				}
		}

		static void Send(string message)
		{
			object[] none = new object[0];
			foreach (Component c in components.ToArray())
				if (c.enabledNow && c.started && !c.destroyed && c is MonoBehaviour)
				{
					if (message == "OnGUI") GUILayout.Begin(c);
					Messages.Send(c, message, none);
				}
		}

		/// Sends a message with arguments to every live, enabled script (OnLevelWasLoaded, OnApplicationPause...).
		public static void Broadcast(string message, params object[] args)
		{
			foreach (Component c in components.ToArray())
				if (c.enabledNow && !c.destroyed && c is MonoBehaviour) Messages.Send(c, message, args);
		}

		static void RunInvokes()
		{
			foreach (PendingInvoke i in invokes.ToArray())
			{
				if (i.at > Time.time) continue;
				invokes.Remove(i);
				if (!i.target.destroyed) Messages.Call(i.target, i.method, new object[0]);
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.finished || c.owner.destroyed || !c.owner.live) { c.finished = true; coroutines.Remove(c); continue; }
				if (!c.Ready(endOfFrame)) continue;
				if (!c.Step()) coroutines.Remove(c);
			}
		}

		static void EndOfFrame()
		{
			foreach (Object o in pendingDestroy.ToArray())
				if (o.destroyAt <= Time.time) { pendingDestroy.Remove(o); o.DestroyNow(); }
			objects.RemoveAll(o => o.destroyed);
			components.RemoveAll(c => c.destroyed);
			invokes.RemoveAll(i => i.target.destroyed);
			foreach (PendingLoad l in loads.ToArray())
			{
				// An async load finishes at the third end of frame, with progress reading 0.45 and
				// then 0.9 before that; in Unity the time taken depends on the scene being loaded.
				if (l.op != null && ++l.frames < 3) { l.op.progressValue = Mathf.Min(0.9f, l.frames * 0.45f); continue; }
				loads.Remove(l);
				LoadNow(l.index, l.additive);
				if (l.op != null) { l.op.progressValue = 1f; l.op.done = true; }
			}
		}

		internal static AsyncOperation QueueLoad(string name, int index, bool additive, bool async)
		{
			if (name != null) index = SceneIndex(name);
			if (index < 0 || index >= scenes.Count)
			{
				Debug.LogError("Level '" + (name ?? index.ToString()) + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			PendingLoad load = new PendingLoad { index = index, additive = additive, op = async ? new AsyncOperation() : null };
			if (!async) loads.RemoveAll(l => l.op == null);
			loads.Add(load);
			return load.op;
		}

		static void LoadNow(int index, bool additive)
		{
			if (!additive)
			{
				foreach (GameObject go in objects.ToArray())
					if (!go.destroyed && go.transform.parentValue == null && !go.persistent && !go.asset) go.DestroyNow();
				objects.RemoveAll(o => o.destroyed);
				components.RemoveAll(c => c.destroyed);
				Application.loadedLevelValue = index;
				Application.loadedLevelNameValue = scenes[index].Key;
			}
			Build(scenes[index].Value);
			Broadcast("OnLevelWasLoaded", index);
		}

		internal static void Register(GameObject go) { objects.Add(go); }
		internal static void Register(Component c) { components.Add(c); }

		internal static IEnumerable<GameObject> LiveGameObjects()
		{
			foreach (GameObject go in objects.ToArray()) if (!go.destroyed && !go.isAsset) yield return go;
		}
		internal static IEnumerable<Object> LiveObjects(Type type)
		{
			if (type == typeof(GameObject)) { foreach (GameObject go in LiveGameObjects()) if (go.activeInHierarchy) yield return go; yield break; }
			foreach (Component c in components.ToArray()) if (type.IsInstanceOfType(c) && c.live) yield return c;
		}
		internal static IEnumerable<T> Live<T>() where T : Component
		{
			foreach (Component c in components.ToArray()) if (c is T && c.enabledNow && !c.destroyed) yield return (T)c;
		}
		internal static IEnumerable<Object> AllObjects(Type type)
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.destroyed) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (Component c in go.components.ToArray()) if (type.IsInstanceOfType(c)) yield return c;
			}
		}

		internal static void ReportException(Exception e, Object context)
		{
			errors.Add(e);
			Debug.LogError(e.GetType().Name + ": " + e.Message + " (" + (ReferenceEquals(context, null) ? "" : context.ToString()) + ")\n" + e.StackTrace);
		}

		/// Forgets every object, scene, timer, input and stored preference in memory (the preferences file stays).
		public static void Reset()
		{
			foreach (GameObject go in objects) go.destroyed = true;
			foreach (Component c in components) c.destroyed = true;
			scenes.Clear();
			objects = new List<GameObject>();
			components = new List<Component>();
			pendingDestroy.Clear();
			coroutines.Clear();
			invokes.Clear();
			loads.Clear();
			errors.Clear();
			deferring = false;
			Application.Reset();
			Time.Reset();
			Input.Reset();
			GUILayout.Reset();
			PlayerPrefs.Reset();
			Resources.Reset();
			Random.Reset();
			if (Resetting != null) Resetting();
		}
	}
}
