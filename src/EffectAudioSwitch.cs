/*
 * Drives an EffectAudio from the effect lifecycle: it plays on start, on the finished event, or
 * both, and effectReset stops it between the restarting and restarted notifications.
 */
using UnityEngine;

public class EffectAudioSwitch : EffectBase {

	public bool playOnEffectStart = true;
	public bool playOnEffectFinished = false;

	public EffectAudio audioSource;

	void OnEnable() {
		onEffectFinished += OnEffectFinishedHandler;
	}

	void OnDisable() {
		onEffectFinished -= OnEffectFinishedHandler;
	}

	public override void effectStart () {
		callOnEffectStarted();

		if (playOnEffectStart) {
			audioSource.Play(null);
		}

		callOnEffectFinished();
	}
	
	public override void effectReset () {
		callOnEffectRestarting();
		audioSource.Stop();
		callOnEffectRestarted();
	}
	
	public virtual void OnEffectFinishedHandler(ZEffect e) {
		if (playOnEffectFinished) {
			audioSource.Play(null);
		}
	}
}
