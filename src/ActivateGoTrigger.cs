/*
 * Keeps the target animation rewound to its first frame and stopped on Awake and on effect start,
 * and replays it from the start when any collider enters the required box collider. Every change
 * also sets animationBounds.isPlaying, so AnimationBoundsTrigger keeps the same play state.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class ActivateGoTrigger : ResetterBase
{
	public Animation target;
	public AnimationBoundsTrigger animationBounds;

	void Awake()
	{
		if(target == null) { return; }

		target.Rewind();
		target.Sample();
		target.Stop();
		animationBounds.isPlaying = false;
	}

	public override void effectStart()
	{
		callOnEffectStarted();

		if(target != null)
		{
			target.Rewind();
			target.Sample();
			target.Stop();
			animationBounds.isPlaying = false;
		}

		callOnEffectFinished();
	}

	void OnTriggerEnter(Collider other)
	{
		if(target == null) { return; }

		target.Rewind();
		target.Sample();
		target.Play();
		animationBounds.isPlaying = true;
	}
}
