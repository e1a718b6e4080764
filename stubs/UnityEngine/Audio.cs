// Stand-in for the Unity engine: AudioSource, AudioClip, AudioListener, AudioLowPassFilter (settings and a play position
// advanced with unscaled time; nothing is heard).
using System;

namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic, Linear }
	public enum AudioVelocityUpdateMode { Auto }

	public sealed class AudioClip : Object
	{
		float[] data;
		int samplesValue, channelsValue, frequencyValue;

		AudioClip() { }

		public int samples { get { return samplesValue; } }
		public int channels { get { return channelsValue; } }
		public int frequency { get { return frequencyValue; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			AudioClip c = new AudioClip();
			c.name = name;
			c.samplesValue = lengthSamples;
			c.channelsValue = channels;
			c.frequencyValue = frequency;
			c.data = new float[lengthSamples * channels];
			return c;
		}

		// Interleaved samples from offsetSamples on, as many as fit.
		public bool GetData(float[] data, int offsetSamples)
		{
			int start = offsetSamples * channelsValue;
			if (start >= 0 && start < this.data.Length) Array.Copy(this.data, start, data, 0, Math.Min(data.Length, this.data.Length - start));
			return true;
		}
	}

	public sealed class AudioSource : Behaviour
	{
		AudioClip clipValue;
		[NonSerialized] bool playing, paused;
		[NonSerialized] double position;
		[NonSerialized] float delay;
		[NonSerialized] int playFrame = -1;

		public float volume = 1f, pitch = 1f, panLevel = 1f, pan, spread, dopplerLevel = 1f, minDistance = 1f, maxDistance = 500f;
		public bool loop, mute, bypassEffects, playOnAwake = true;
		public int priority = 128;
		public AudioRolloffMode rolloffMode;
		public AudioVelocityUpdateMode velocityUpdateMode;

		// Another clip stops the source, as in Unity.
		public AudioClip clip { get { return clipValue; } set { if (value != clipValue) Stop(); clipValue = value; } }
		public bool isPlaying { get { return playing && !paused; } }
		public int timeSamples { get { return (int)position; } set { position = Math.Max(0, value); } }

		// Starts from the current position (0 after Stop or the end); a playing source restarts, a paused one goes on.
		public void Play()
		{
			if (clipValue == null) return;
			if (playing && !paused) position = 0;
			playing = true;
			paused = false;
			delay = 0f;
			playFrame = Time.frameCount;
		}
		// Unity 4: the delay is in samples at 44100 Hz.
		public void Play(ulong delay)
		{
			Play();
			this.delay = delay / 44100f;
		}
		public void Pause() { if (playing) paused = true; }
		public void Stop() { playing = paused = false; position = 0; delay = 0f; }

		internal override void OnEngineEnable() { if (playOnAwake) Play(); }
		internal override void OnEngineDisable() { Stop(); }

		internal override void EngineUpdate(float dt)
		{
			// A source started during this frame's scripts begins with the next frame.
			if (!isPlaying || clipValue == null || playFrame == Time.frameCount) return;
			float t = Time.unscaledDeltaTime;
			if (delay > 0f)
			{
				delay -= t;
				if (delay > 0f) return;
				t = -delay;
				delay = 0f;
			}
			if (pitch > 0f) position += t * pitch * clipValue.frequency;
			if (position < clipValue.samples) return;
			if (loop && clipValue.samples > 0) position %= clipValue.samples;
			else Stop();
		}
	}

	public sealed class AudioListener : Behaviour { }

	public sealed class AudioLowPassFilter : Behaviour
	{
		public float cutoffFrequency = 5000f, lowpassResonaceQ = 1f;
	}

	public partial class Component { public AudioSource audio { get { return GetComponent<AudioSource>(); } } }
}
