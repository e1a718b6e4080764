/*
 * An attractor for FlowController's particles. While enabled it registers itself with every
 * FlowController in the scene; each of their Updates pulls the particles within radius toward it
 * (attraction), multiplies their remaining life by lifeTime per frame, and counts them in
 * particlesInsideMagnet with their summed (then normalised) velocity in particlesVelocity.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlowMagnet : MonoBehaviour
{
	[HideInInspector]
	public Transform _transform;

	public float radius = 1f;
	public float attraction = 1f;
	public float lifeTime = 1f;

	[HideInInspector]
	public int particlesInsideMagnet;
	[HideInInspector]
	public Vector3 particlesVelocity;

	protected virtual void Awake()
	{
		_transform = transform;
	}

	protected virtual void OnEnable()
	{
		foreach(FlowController flow in FindObjectsOfType(typeof(FlowController)))
		{
			if(flow.flowMagnets == null)
				flow.flowMagnets = new List<FlowMagnet>();
			if(!flow.flowMagnets.Contains(this))
				flow.flowMagnets.Add(this);
		}
	}

	protected virtual void OnDisable()
	{
		foreach(FlowController flow in FindObjectsOfType(typeof(FlowController)))
		{
			if(flow.flowMagnets != null)
				flow.flowMagnets.Remove(this);
		}
	}

	protected virtual void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(transform.position, radius);
	}
}
