// Stand-in for the Unity engine: legacy Animation, AnimationState, AnimationClip and AnimationEvent (times, weights,
// fades, queues and events advance with time; no curves are applied to transforms).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

	public sealed class AnimationEvent
	{
		public string functionName = "", stringParameter = "";
		public float time, floatParameter;
		public int intParameter;
		public Object objectReferenceParameter;
	}

	public sealed class AnimationClip : Object
	{
		float lengthValue;
		readonly List<AnimationEvent> eventList = new List<AnimationEvent>();
		public WrapMode wrapMode;

		public float length { get { return lengthValue; } }
		public AnimationEvent[] events { get { return eventList.ToArray(); } }
		public void AddEvent(AnimationEvent evt) { eventList.Add(evt); }
		// No curve is applied; a curve only sets the clip's length (its last key), as in Unity.
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			if (curve != null && curve.length > 0) lengthValue = Mathf.Max(lengthValue, curve[curve.length - 1].time);
		}
	}

	[Serializable]
	public sealed class AnimationState
	{
		internal Animation owner;
		internal AnimationClip clipValue;
		internal string stateName;
		internal float fadeTarget, fadeSpeed;
		internal bool fading, stopAtZero;
		public bool enabled;
		public float time, weight, speed = 1f;
		public WrapMode wrapMode;

		public string name { get { return stateName; } }
		public AnimationClip clip { get { return clipValue; } }
		public float length { get { return clipValue != null ? clipValue.length : 0f; } }
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } }

		internal WrapMode mode { get { return wrapMode != WrapMode.Default ? wrapMode : owner.wrapMode != WrapMode.Default ? owner.wrapMode : WrapMode.Once; } }

		internal void Stop() { enabled = fading = false; time = 0f; }

		internal void FadeTo(float target, float fadeLength, bool stop)
		{
			fadeTarget = target;
			stopAtZero = stop;
			fading = true;
			fadeSpeed = fadeLength > 0f ? Mathf.Abs(target - weight) / fadeLength : float.MaxValue;
		}

		// One frame: the fade, then time, the events passed and the end of a clip that does not loop.
		internal void Advance(float dt)
		{
			if (fading)
			{
				weight = Mathf.MoveTowards(weight, fadeTarget, fadeSpeed * dt);
				if (weight == fadeTarget) fading = false;
				if (!fading && stopAtZero && weight <= 0f) { Stop(); return; }
			}
			float from = time, len = length;
			time += dt * speed;
			WrapMode m = mode;
			bool repeats = m == WrapMode.Loop;
			if (clipValue != null && len > 0f && time > from)
			{
				int last = repeats ? Mathf.FloorToInt(time / len) : 0;
				for (int k = repeats ? Mathf.FloorToInt(from / len) : 0; k <= last; k++)
					foreach (AnimationEvent e in clipValue.events)
					{
						float at = k * len + e.time;
						if ((at > from || (from == 0f && at == 0f)) && at <= time) owner.Fire(e);
					}
			}
			if (m == WrapMode.Once && (speed >= 0f ? time >= len : time <= 0f)) Stop();
		}
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> states = new List<AnimationState>();
		readonly List<KeyValuePair<AnimationState, float>> queue = new List<KeyValuePair<AnimationState, float>>();
		[NonSerialized] bool autoPlayed;
		WrapMode wrapModeValue;
		public AnimationClip clip;
		public bool playAutomatically = true;

		public WrapMode wrapMode
		{
			get { return wrapModeValue; }
			set { wrapModeValue = value; foreach (AnimationState s in states) s.wrapMode = value; }
		}
		public AnimationState this[string name] { get { return states.Find(s => s.stateName == name); } }
		public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }
		public bool isPlaying { get { return states.Exists(s => s.enabled); } }

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = this[newName];
			if (s == null) states.Add(s = new AnimationState { owner = this, stateName = newName });
			s.clipValue = clip;
			s.wrapMode = clip.wrapMode;
		}

		AnimationState Default()
		{
			if (clip == null) return null;
			if (!states.Exists(s => s.clipValue == clip)) AddClip(clip, clip.name);
			return states.Find(s => s.clipValue == clip);
		}

		public bool Play() { AnimationState s = Default(); return s != null && Play(s.stateName); }
		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			if (s == null) return false;
			queue.Clear();
			PlayState(s);
			return true;
		}

		void PlayState(AnimationState s)
		{
			foreach (AnimationState o in states) if (o != s) o.Stop();
			s.enabled = true;
			s.fading = false;
			s.weight = 1f;
		}

		public void CrossFade(string animation) { CrossFade(animation, 0.3f, PlayMode.StopSameLayer); }
		public void CrossFade(string animation, float fadeLength) { CrossFade(animation, fadeLength, PlayMode.StopSameLayer); }
		// Every state is on layer 0, so StopSameLayer and StopAll both fade out all the others.
		public void CrossFade(string animation, float fadeLength, PlayMode mode)
		{
			AnimationState s = this[animation];
			if (s == null) return;
			queue.Clear();
			FadeIn(s, fadeLength);
		}

		void FadeIn(AnimationState s, float fadeLength)
		{
			foreach (AnimationState o in states) if (o != s && o.enabled) o.FadeTo(0f, fadeLength, true);
			if (!s.enabled) { s.enabled = true; s.weight = 0f; }
			s.FadeTo(1f, fadeLength, false);
		}

		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue) { return Queue(animation, fadeLength, queue); }
		public AnimationState PlayQueued(string animation) { return Queue(animation, 0f, QueueMode.CompleteOthers); }

		AnimationState Queue(string animation, float fadeLength, QueueMode mode)
		{
			AnimationState s = this[animation];
			if (s == null) return null;
			// PlayNow rewinds and fades in the named state itself, whereas Unity plays a duplicate
			// of the state and leaves the original untouched.
			if (mode == QueueMode.PlayNow) { s.time = 0f; FadeIn(s, fadeLength); }
			else queue.Add(new KeyValuePair<AnimationState, float>(s, fadeLength));
			return s;
		}

		public void Blend(string animation)
		{
			AnimationState s = this[animation];
			if (s == null) return;
			if (!s.enabled) { s.enabled = true; s.weight = 0f; }
			s.FadeTo(1f, 0.3f, false);
		}

		public void Stop() { queue.Clear(); foreach (AnimationState s in states) s.Stop(); }
		public void Rewind() { foreach (AnimationState s in states) s.time = 0f; }
		// Nothing to sample: no curves are applied.
		public void Sample() { }
		/// <summary>
		/// Does nothing here, whereas Unity keeps the playback speeds of the animations on that
		/// layer in step.
		/// </summary>
		public void SyncLayer(int layer) { }

		internal override void OnEngineEnable()
		{
			if (autoPlayed) return;
			autoPlayed = true;
			if (playAutomatically && clip != null) Play();
		}

		internal override void EngineUpdate(float dt)
		{
			foreach (AnimationState s in states.ToArray()) if (s.enabled) s.Advance(dt);
			if (queue.Count > 0 && !isPlaying)
			{
				AnimationState next = queue[0].Key;
				float fade = queue[0].Value;
				queue.RemoveAt(0);
				next.time = 0f;
				if (fade > 0f) FadeIn(next, fade);
				else PlayState(next);
			}
		}

		// An event calls its function on every script of the object, with the parameter its signature takes (an enum from intParameter).
		internal void Fire(AnimationEvent e)
		{
			foreach (Component c in gameObject.components.ToArray())
			{
				if (c.destroyed || !c.awoken || !(c is MonoBehaviour)) continue;
				MethodInfo m = Messages.Find(c.GetType(), e.functionName, 1);
				if (m == null) { c.Send(e.functionName); continue; }
				Type p = m.GetParameters()[0].ParameterType;
				c.Send(e.functionName, p == typeof(string) ? e.stringParameter : p == typeof(float) ? e.floatParameter
					: p == typeof(int) ? e.intParameter : p.IsEnum ? Enum.ToObject(p, e.intParameter)
					: p == typeof(AnimationEvent) ? e : (object)e.objectReferenceParameter);
			}
		}
	}

	public partial class Component { public Animation animation { get { return GetComponent<Animation>(); } } }

	public sealed partial class GameObject
	{
		public Animation animation { get { return GetComponent<Animation>(); } }
		// Nothing to apply: clips carry no curves here.
		public void SampleAnimation(AnimationClip clip, float time) { }
	}
}
