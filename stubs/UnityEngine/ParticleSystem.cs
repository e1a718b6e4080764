// Stand-in for the Unity engine: ParticleSystem (Shuriken) keeping its live particles: emission over time, lifetimes
// counted down, positions moved by their velocities; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Emission runs in Step: each step ages and moves the live particles, drops expired ones, then
	/// turns emissionRate times dt into whole particles, carrying the fraction over to the next
	/// step.
	/// </summary>
	public sealed class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position, velocity;
			public float lifetime, startLifetime, size, rotation, angularVelocity, randomValue;
			public Color32 color;
		}

		readonly List<Particle> alive = new List<Particle>();
		[NonSerialized] bool playing, paused;
		[NonSerialized] float timeValue, carry;
		[NonSerialized] uint seed;

		public float duration = 5f, startLifetime = 5f, startSpeed = 5f, startSize = 1f, emissionRate = 10f;
		public Color startColor = Color.white;
		public bool loop = true, playOnAwake = true, enableEmission = true;
		public int maxParticles = 1000;

		public bool isPlaying { get { return playing && !paused; } }
		public int particleCount { get { return alive.Count; } }
		public float time { get { return timeValue; } set { timeValue = Mathf.Clamp(value, 0f, duration); } }

		// withChildren (Unity's default) takes in the systems below this one too.
		List<ParticleSystem> Systems(bool withChildren)
		{
			return withChildren ? new List<ParticleSystem>(GetComponentsInChildren<ParticleSystem>()) : new List<ParticleSystem> { this };
		}

		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem p in Systems(withChildren))
			{
				if (!p.playing) p.timeValue = p.carry = 0f;
				p.playing = true;
				p.paused = false;
			}
		}
		// Emission stops; the live particles run out their lifetimes.
		public void Stop(bool withChildren = true) { foreach (ParticleSystem p in Systems(withChildren)) p.playing = p.paused = false; }
		public void Clear(bool withChildren = true) { foreach (ParticleSystem p in Systems(withChildren)) p.alive.Clear(); }

		// Restarts, runs t seconds in steps and pauses, as Unity does.
		public void Simulate(float t, bool withChildren = true, bool restart = true)
		{
			foreach (ParticleSystem p in Systems(withChildren))
			{
				if (restart) { p.alive.Clear(); p.playing = false; }
				p.Play(false);
				for (float left = t; left > 0f; left -= 1f / 30f) p.Step(Mathf.Min(left, 1f / 30f));
				p.paused = true;
			}
		}

		public void Emit(int count)
		{
			// Every particle starts at the transform's position, moving along its forward axis at
			// startSpeed; Unity spreads them by the emission shape, a cone by default.
			Vector3 velocity = transform.forward * startSpeed;
			for (int i = 0; i < count && alive.Count < maxParticles; i++)
			{
				seed = seed * 1664525u + 1013904223u;
				Particle p = new Particle();
				p.position = transform.position;
				p.velocity = velocity;
				p.lifetime = p.startLifetime = startLifetime;
				p.size = startSize;
				p.color = startColor;
				p.randomValue = (seed >> 8) / 16777216f;
				alive.Add(p);
			}
		}

		public int GetParticles(Particle[] particles)
		{
			int n = Math.Min(particles.Length, alive.Count);
			alive.CopyTo(0, particles, 0, n);
			return n;
		}
		public void SetParticles(Particle[] particles, int size)
		{
			alive.Clear();
			for (int i = 0; i < size && i < particles.Length && i < maxParticles; i++) alive.Add(particles[i]);
		}

		internal override void OnEngineEnable() { if (playOnAwake) Play(false); }

		internal override void EngineUpdate(float dt) { if (!paused) Step(dt); }

		void Step(float dt)
		{
			for (int i = alive.Count - 1; i >= 0; i--)
			{
				Particle p = alive[i];
				p.lifetime -= dt;
				if (p.lifetime <= 0f) { alive.RemoveAt(i); continue; }
				p.position += p.velocity * dt;
				p.rotation += p.angularVelocity * dt;
				alive[i] = p;
			}
			if (!playing) return;
			bool running = loop || timeValue < duration;
			timeValue = loop && duration > 0f ? (timeValue + dt) % duration : Mathf.Min(timeValue + dt, duration);
			if (running && enableEmission)
			{
				carry += emissionRate * dt;
				int n = (int)carry;
				carry -= n;
				Emit(n);
			}
			if (!running && alive.Count == 0) playing = false;
		}
	}

	public partial class Component { public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } } }
}
