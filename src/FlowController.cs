/*
 * Moves a fixed pool of particles by hand and makes them flow from an emitter into FlowMagnet
 * attractors. Awake builds the pool at the emitter. Each Update zeroes every magnet's counters,
 * then moves every particle, pulls it toward each magnet whose radius it is within and counts it
 * there. Particles that run out of life or leave the bounds are sent back to the emitter. The pool
 * is written back with SetParticles. After the loop each magnet's summed velocity is normalised,
 * so scripts reading the magnets later in the frame see this frame's totals. flowMagnets must be
 * non-null before Update runs.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(ParticleSystem))]
public class FlowController : MonoBehaviour 
{
	[HideInInspector]
	public List<FlowMagnet> flowMagnets;
	
	public Vector3 emitterPosition;                
	public Vector3 emitterVelocity;
	public bool isOn = true;
	public int density = 100;
	public float speed = 10f;
	public float timeScale = 1f;
	public float lifeTime = 3f;
	public float size = 0.1f;
	
	public float emitterRadius = 1f;
	public Color32[] colorOverLifeTime;
	
	public EffectAudio audioSource;
	
	public Bounds bounds;
	
	private ParticleSystem.Particle[] particles;
	private Transform _transform;
	private ParticleSystem pSystem;

	private void Awake()
	{
		_transform = transform;
		pSystem = GetComponent<ParticleSystem>();
		
		if(pSystem == null)
		{
			pSystem = gameObject.AddComponent<ParticleSystem>();
		}
		
		// At least two particles are always made.
		if(density <= 1)
		{
			density = 2;
		}
		
		particles = new ParticleSystem.Particle[density];
		
		if(colorOverLifeTime == null)
		{
			colorOverLifeTime = new Color32[2];
			colorOverLifeTime[0] = Color.white;
			colorOverLifeTime[1] = Color.white;
		}
		
		// A gradient needs at least two entries because Update blends between neighbouring
		// colours.
		if(colorOverLifeTime.Length < 2)
		{
			colorOverLifeTime = new Color32[2];
			colorOverLifeTime[0] = Color.white;
			colorOverLifeTime[1] = Color.white;
		}
		
		for(int i=0; i<density; i++)
		{
			particles[i] = new ParticleSystem.Particle();
			
			// Particle is a struct, so p is a copy and must be stored back into the array after it
			// is changed.
			ParticleSystem.Particle p = particles[i];
			
			Vector2 rand = Random.insideUnitCircle * emitterRadius;			
			
			p.randomValue = Random.Range(0f,1f);
			p.position = emitterPosition + new Vector3(rand.x, rand.y, 0f);
			p.velocity = emitterVelocity * Random.Range(0f,1f);
			p.startLifetime = lifeTime * Random.Range(0.5f, 1);
			p.angularVelocity = p.randomValue * 360f;
			p.size = size * Random.Range(0.5f,1f);
			p.color = colorOverLifeTime[0];
			
			particles[i] = p;
		}
		
		pSystem.SetParticles(particles, density);
		
		if(isOn)
		{
			turnOn();
		}
		else
		{
			turnOff();
		}
	}

	private void Update()
	{
		if(isOn == false)
			return;

		if(CameraManager.IsInFrustum(_transform.position + bounds.center, bounds.size) == false)
			return;
		
		// Keeps the loop count equal to the pool size, even if density was changed after Awake.
		density = particles.Length;
		
		int magnetCount = flowMagnets.Count;
		float time = Time.deltaTime * timeScale;

		Vector3 position;
		Vector3 worldpos;
		Vector3 velocity;
		
		float randomValue;
		float lifetime;
		float lifeFactor;
		
		float rotation = 0;
		
		Color32 color;
		
		FlowMagnet flowMagnet;
		Vector3 flowMagnetPosition;
		
		//reset effectors
		for(int i=0; i<magnetCount; i++)
		{
			flowMagnet = flowMagnets[i];

			if(flowMagnet == null)
				continue;
			
			flowMagnet.particlesInsideMagnet = 0;
			flowMagnet.particlesVelocity = Vector3.zero;
		}
		
		float dt100 = time * 100f;

		for(int i=0; i<density; i++)
		{
			randomValue = particles[i].randomValue;
			lifetime = particles[i].lifetime;
			// Runs from 0 at spawn to 1 when the particle's life is used up.
			lifeFactor = Mathf.Clamp01( 1f - lifetime / particles[i].startLifetime);
			
			position = particles[i].position;
			worldpos = _transform.position + position;
			velocity = particles[i].velocity;
			
			rotation = particles[i].rotation += time * 360f + randomValue;
			
			float colorIndex = Mathf.Clamp01(lifeFactor) * (colorOverLifeTime.Length - 1);
			int floorInd = Mathf.FloorToInt(colorIndex);
			int ceilInd = Mathf.CeilToInt(colorIndex);
			// Example with three colours at lifeFactor 0.75: index 1.5, floor 1, ceil 2, blend
			// 1-(2-1.5)=0.5. At a whole index both ends are the same colour.
			color = Color32.Lerp(colorOverLifeTime[floorInd], colorOverLifeTime[ceilInd], (1 - (ceilInd - colorIndex)));
			particles[i].color = color;
			
			particles[i].angularVelocity = 360f;

			for(int m=0; m<magnetCount; m++)
			{
				flowMagnet = flowMagnets[m];

				if(flowMagnet == null)
					continue;

				flowMagnetPosition = flowMagnet._transform.position;
				
				Vector3 direction = worldpos - flowMagnetPosition;
				// Squared distance is compared with squared radius, so no square root is taken.
				float distance = direction.sqrMagnitude;
				float radius = flowMagnet.radius * flowMagnet.radius;

				if(distance <= radius)
				{
					// Pull is full at the magnet and falls to 0 at its edge. With radius 2 and
					// distance 1 the factor is 1 - 1/4 = 0.75.
					float attractionFactor = 1f - distance / radius;
					
					// dt100 scales the pull by scaled frame time, so attraction per second does
					// not depend on frame rate.
					velocity = velocity + (flowMagnetPosition - worldpos) * flowMagnet.attraction * attractionFactor * dt100;
					// Each frame inside a magnet multiplies the remaining life by the magnet's
					// lifeTime, so overlapping magnets compound.
					lifetime = lifetime * flowMagnet.lifeTime;
					
					flowMagnet.particlesInsideMagnet++;
					flowMagnet.particlesVelocity += velocity;
				}
			}

			// The bounds test uses the emitter-local position, not worldpos.
			if(lifetime < 0f || bounds.Contains(position) == false)
			{
				Vector2 rand = Random.insideUnitCircle * emitterRadius;			
				particles[i].position = emitterPosition + new Vector3(rand.x, rand.y, 0f);
				// randomValue stays fixed per particle, so each respawn gives it 0.75 to 1 of the
				// emitter velocity and 0.5 to 1 of lifeTime.
				particles[i].velocity = emitterVelocity * (0.75f+ randomValue * 0.25f);
				particles[i].startLifetime = particles[i].lifetime = lifeTime * (0.5f + randomValue * 0.5f);
				particles[i].color = colorOverLifeTime[0];
			}
			else
			{
				particles[i].position = position + velocity * time * speed;
				
				// Particles slower than about 0.32 units per second age ten times faster and slow
				// further, so stalled ones recycle quickly.
				if(velocity.sqrMagnitude < 0.1f)
				{
					particles[i].lifetime = lifetime - time * 10f;
					particles[i].velocity = velocity * ( 1f - time);
				}
				else
				{
					particles[i].lifetime = lifetime - time;
					particles[i].velocity = velocity; 
				}
			}
			
			particles[i].rotation = rotation;
		}
		
		for(int i=0; i<magnetCount; i++)
		{
			flowMagnet = flowMagnets[i];
			
			if(flowMagnet == null)
				continue;
			
			flowMagnet.particlesVelocity = flowMagnet.particlesVelocity.normalized;
		}
		
		// Writes the whole pool back, including respawned particles.
		pSystem.SetParticles(particles, density);
	}
	
	private void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.blue; Gizmos.DrawLine(transform.position + emitterPosition, transform.position + emitterPosition + emitterVelocity);
		Gizmos.color = Color.green; Gizmos.DrawWireSphere(transform.position + emitterPosition, emitterRadius);
		Gizmos.DrawWireCube(transform.position + bounds.center, bounds.size);
	}
	
	public void turnOn()
	{
		if(audioSource != null)
		{
			audioSource.Play();
		}
		
		isOn = true;

		// Update does nothing while isOn is false, so the pool resumes from its stored state when
		// turned back on.
		particleSystem.Play();
	}
	
	public void turnOff()
	{
		if(audioSource != null)
		{
			audioSource.Stop();
		}
		
		isOn = false;
		
		particleSystem.Stop();
		// Clearing removes the particles already shown, so none stay on screen while the flow is
		// off.
		particleSystem.Clear();
	}
}
