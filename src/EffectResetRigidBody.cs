/*
 * Puts the object back at the position and velocity captured in Awake whenever the effect starts
 * or resets; rotation and angular velocity are left as they are.
 */
using UnityEngine;

public class EffectResetRigidBody : EffectBase 
{
	private Vector3 originalPosition;
	private Vector3 originalVelocity;

	private void Awake () 
	{
		originalPosition = transform.position;
		originalVelocity = rigidbody.velocity;
	}

	public override void effectStart()
	{
		callOnEffectStarted();
		OnReset();
		callOnEffectFinished();
	}

	public override void effectReset()
	{
		callOnEffectRestarting();
		OnReset();
		callOnEffectRestarted();
	}

	private void OnReset()
	{
		transform.position = originalPosition;
		rigidbody.velocity = originalVelocity;
	}
}
