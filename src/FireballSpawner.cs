/*
 * Spawns fireball prefabs as children and moves them each frame under a constant downward
 * acceleration. Spawning and the cooldown advance only while the bounds box is in the camera view,
 * but existing fireballs keep moving. Each step raycasts along +Z through the fireball: a collider
 * with a CloudController bounces it upward, other solid non-fireball colliders kill it, and so
 * does its life timer. Dead fireballs are removed and destroyed, and effectReset destroys them
 * all.
 */
using UnityEngine;
using System.Collections.Generic;

public class FireballSpawner : EffectBase 
{
	public GameObject prefab;
	public int maxParticles = 1;
	private List<FireballController> particles;
	public float spawnCooldownTimer;
	public float radius = 1.0f;
	public Bounds bounds = new Bounds(Vector3.zero, new Vector3(3.0f, 3.0f, 1.0f));
	public Vector3 spawnPoint = Vector3.zero;
	public bool spawningEnabled = true;
	public float spawnRadius = 1.0f;
	public float spawnCooldown = 0.4f;
	public float particleLifeMax = 8.0f;
	
	protected bool isInFrustum = false;

	// Use this for initialization
	void Awake () 
	{
		useGUILayout = false;
		reset();
	}
	
	public override void effectReset ()
	{
		callOnEffectRestarting();
		reset();
		callOnEffectRestarted();	
	}

	private void reset()
	{
		if(particles != null)
		{
			foreach(FireballController particle in particles)
			{
				Destroy(particle.gameObject);	
			}	
		}
		
		spawnCooldownTimer = 0;
		particles = new List<FireballController>();
	}

	// Update is called once per frame
	void Update () 
	{
		if(CameraManager.IsInFrustum(transform.position + bounds.center, bounds.size))
		{
			if(spawningEnabled)
			{
				// Spawn sets the cooldown, so with a positive spawnCooldown at most one fireball
				// appears per frame even when several slots are free.
				for(int i = particles.Count; i < maxParticles; i++)
				{
					if(spawnCooldownTimer <= 0)
					{
						spawn ();
					}
				}
			}
		
			if(spawnCooldownTimer > 0)
				spawnCooldownTimer -= Time.deltaTime;
		}

		float elapsed = Time.deltaTime;
		// Dead fireballs are collected first and removed afterwards, because ParticleDestroyed
		// changes the list that the foreach is walking.
		List<FireballController> deadList = new List<FireballController> ();
		foreach(FireballController p in particles)
		{
			UpdateParticle(elapsed, p);
			if(!p.alive)
			{
				deadList.Add (p);
			}
		}
		foreach(FireballController p in deadList)
		{
			ParticleDestroyed(p);
		}
	}
	
	void spawn()
	{
		// spawn a new particle
		GameObject particleGO = (GameObject)Instantiate (prefab, transform.position + spawnPoint, Quaternion.identity);
		FireballController particle = particleGO.GetComponent<FireballController>();
		particleGO.transform.parent = transform;
		
		particle.spawner = this;
		particle.life = particleLifeMax;
		// Random.value * 2 - 1 spans -1 to 1, so horizontal speed lies between -spawnRadius and
		// spawnRadius, with no vertical speed at first.
		particle.velocity = new Vector3 (spawnRadius * (Random.value * 2 - 1), 0, 0);
		particle.acceleration = new Vector3 (0, -1, 0);
		particle.alive = true;
		
		spawnCooldownTimer = spawnCooldown;
		particles.Add (particle);
	}

	public bool IsBouncy(Collider collider)
	{
		if(collider.gameObject.GetComponentInChildren<CloudController>() != null)
		{
			return true;
		}
		return false;
	}

	public void ParticleDestroyed(FireballController c)
	{
		particles.Remove(c);
		Destroy(c.gameObject);
	}
	public void UpdateParticle(float elapsed, FireballController c)
	{
		c.velocity += c.acceleration * elapsed;
		c.transform.position += c.velocity * elapsed;
		
		RaycastHit hit;
		Vector3 pos = new Vector3(c.transform.position.x, c.transform.position.y, -2.0f);
		// The fireball's own colliders are switched off so that the ray, starting at z = -2 and
		// pointing along +Z, does not report the fireball itself.
		c.EnableColliders(false);
		if (Physics.Raycast (pos, Vector3.forward, out hit))
		{
			if(hit.collider.gameObject.GetComponentInChildren<FireballController>() != null)
			{
				//These are fireballs, continue ignoring collisions
				c.EnableColliders(true);
			}
			else if(IsBouncy(hit.collider))
			{
				// bounce off it
				{
					// The bounce guarantees at least 2 units per second of upward speed; a faster
					// rise is kept as it is.
					c.velocity.y = Mathf.Max (2, c.velocity.y);
				}
			}
			else if(hit.collider.isTrigger == false)
			{
				c.alive = false;
			}
		}
		c.EnableColliders(true);
		
		if(c.life > 0.0f)
		{
			c.life -= Time.deltaTime;
			if(c.life <= 0.0f)
			{
				c.alive = false;
			}
		}
	}
	
	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.red;
		
		Gizmos.DrawSphere(transform.position + spawnPoint, 0.1f);
		Gizmos.DrawWireSphere(transform.position, radius);
		
		Gizmos.DrawWireCube(transform.position + bounds.center, bounds.size);
	}
}
