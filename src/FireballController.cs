/*
 * Holds one fireball's velocity, acceleration, remaining life and alive flag, all advanced by its
 * FireballSpawner; EnableColliders switches every child collider.
 */
using UnityEngine;

public class FireballController : EffectBase
{
	public FireballSpawner spawner;
	public Vector3 velocity;
	public Vector3 acceleration;
	public bool alive;
	public float life;
	
	public void EnableColliders(bool enabled)
	{
		foreach(Collider c in gameObject.GetComponentsInChildren<Collider>())
		{
			c.enabled = enabled;
		}
	}
}
