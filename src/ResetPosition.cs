/*
 * An effect that puts its object back where it was at Awake (position and rotation), stopping
 * its rigidbody.
 */
using UnityEngine;

public class ResetPosition : EffectBase
{
	private Vector3 startPosition;
	private Quaternion startRotation;

	void Awake()
	{
		startPosition = transform.position;
		startRotation = transform.rotation;
	}

	public override void effectStart()
	{
		callOnEffectStarted();
		transform.position = startPosition;
		transform.rotation = startRotation;
		if (rigidbody != null && !rigidbody.isKinematic) {
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
		}
		callOnEffectFinished();
	}
}
