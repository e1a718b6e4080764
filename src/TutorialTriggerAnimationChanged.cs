/*
 * Each frame while its box is in the camera's view, deactivates its own object once
 * targetAnimation plays targetClip, either as the default clip or as an enabled state. That also
 * disables the TutorialTrigger on the object, whose OnDisable clears the tutorial step.
 */
using UnityEngine;

[RequireComponent(typeof(TutorialTrigger))]
public class TutorialTriggerAnimationChanged : MonoBehaviour {
	public TutorialTrigger trigger;
	public Animation targetAnimation;
	public AnimationClip targetClip;

	protected BoxCollider _boxCollider;
	protected bool isInFrustum;

	void Awake() {
		if (_boxCollider == null) {
			_boxCollider = GetComponent<BoxCollider>();
		}
		
		if (trigger == null) {
			trigger = GetComponent<TutorialTrigger>();
		}
	}

	void Update() {
		isInFrustum = CameraManager.IsInFrustum(_boxCollider.bounds);
		if (!isInFrustum) {
			return;
		}

		if (targetAnimation == null) {
			return;
		}
		
		if (targetAnimation.isPlaying && targetClip != null) {
			if (targetAnimation.clip == targetClip) {
				this.gameObject.active = false;
			}
			else if (targetAnimation[targetClip.name].enabled) {
				this.gameObject.active = false;
			}
		}
	}
}
