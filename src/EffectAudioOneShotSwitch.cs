/*
 * Plays a clip through AudioSourceBuffer with the stored audioParams when the effect starts, when
 * its finished event fires, or both. effectStart reports started and finished within the same
 * call. When stopOnPlayed is set, Update watches the returned source and calls Stop on it once it
 * is no longer playing.
 */
using UnityEngine;

public class EffectAudioOneShotSwitch : EffectBase {

	public bool playOnEffectStart = true;
	public bool playOnEffectFinished = false;

	public bool stopOnPlayed = true;
	bool pendingStopOnPlayed = false;

	public AudioParams audioParams = AudioParams.Default2D;
	public AudioClip audioClip;

	AudioSource source;

	/// <summary>
	/// The finished handler is attached only while the component is enabled.
	/// </summary>
	void OnEnable() {
		onEffectFinished += OnEffectFinishedHandler;
	}

	void OnDisable() {
		onEffectFinished -= OnEffectFinishedHandler;
	}

	public override void effectStart () {
		callOnEffectStarted();

		if (playOnEffectStart) {

			if (stopOnPlayed)
				pendingStopOnPlayed = true;

			source = AudioSourceBuffer.Play(audioClip,audioParams);

		}

		callOnEffectFinished();
	}
	
	public override void effectReset () {
		callOnEffectRestarting();
		callOnEffectRestarted();
	}
	
	public virtual void OnEffectFinishedHandler(ZEffect e) {

		if (playOnEffectFinished) {


			if (stopOnPlayed)
				pendingStopOnPlayed = true;


			source = AudioSourceBuffer.Play(audioClip, audioParams);
		}
	}

	void Update() {
		if (pendingStopOnPlayed && source != null)
		if (!source.isPlaying)
		{
			pendingStopOnPlayed = false;
			source.Stop();
		}
	}

	void OnDrawGizmosSelected() {
		Gizmos.DrawWireSphere (transform.position, audioParams.minDistance);
		Gizmos.DrawWireSphere (transform.position, audioParams.maxDistance);
	}
	
}
