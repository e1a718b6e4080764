/*
 * Drives one timed drop shake. While the effect is inside the camera frustum, each dispatch update
 * first waits out the delay. Then, for shakeLength seconds, it plays the drop sound once, enables
 * the audio-driven mover and adds fixed amounts to CameraManager's shake values.
 */
using UnityEngine;

public class ZubDropCameraShake : EffectCameraShake {
	public AudioMovementController AudioController;
	public EffectAudioOneShotSwitch zubDropAudioClip;
	bool soundDropPlayed = false;
	protected override void Awake() {
		base.Awake();
		this.AudioController.enabled = false;
	}
	public override void effectStart() {
		this.callOnEffectStarted();
		this.AudioController.enabled = false;
		this.soundDropPlayed = false;
		this.Shake();
		this.callOnEffectFinished();
	}
	public override void effectReset() {
		this.callOnEffectRestarting();
		this.AudioController.enabled = false;
		this.soundDropPlayed = false;
		// Infinity puts the timer past every window, so updates do nothing until the effect is
		// started again.
		this.elapsedTime = float.PositiveInfinity;
		this.callOnEffectRestarted();
	}

	protected override void DispatchOnUpdate() {
		// The timer does not advance while the effect is off-screen.
		if (!CameraManager.IsInFrustum(_tranform.position + bounds.center, bounds.size)) return;
		if (this.elapsedTime < this.delay) {
			this.elapsedTime += Time.deltaTime;
		} else if (this.elapsedTime < this.delay + this.shakeLength) {
			if(!this.soundDropPlayed) {
				this.zubDropAudioClip.effectStart();
				this.soundDropPlayed = true;
			}
			this.AudioController.enabled = true;
			this.elapsedTime += Time.deltaTime;
			CameraManager.shakeAmount += 0.02f;
			CameraManager.shakeSpeed += 8f;
			CameraManager.shakeRotation += 100f;
		} else {
			// AudioController stays enabled after the window until the next start or reset.
			this.elapsedTime = float.PositiveInfinity;
		}
	}
}
