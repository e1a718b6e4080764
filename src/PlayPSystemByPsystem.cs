/*
 * Each frame, starts target once source reaches 90% of its duration, or at once if waitOnDuration
 * is off, and stops and clears target when source stops.
 */
using UnityEngine;

public class PlayPSystemByPsystem : MonoBehaviour
{
	public ParticleSystem source;
	public ParticleSystem target;
	public bool waitOnDuration = true;

	// Update is called once per frame
	void Update ()
	{
		if (source.isPlaying)
		{
			if (waitOnDuration)
			{
				// For example, with a 2 s duration the target starts at 1.8 s.
				if (source.time >= source.duration * 0.9f && !target.isPlaying)
					target.Play ();
			}
			else
			{
				if (!target.isPlaying)
					target.Play ();
			}
		}
		else
		{
			if (target.isPlaying)
			{
				target.Stop ();
				target.Clear ();
			}
		}
	}
}
