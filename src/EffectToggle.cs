/*
 * Each effectStart flips the renderer's visibility between its Started and Finished callbacks,
 * while a reset only fires the restart callbacks and leaves visibility as it is.
 */
using UnityEngine;

public class EffectToggle : EffectBase {
	private bool on = false;

	public void Awake() {
		gameObject.renderer.enabled = on;
	}

	override public void effectStart() {
		callOnEffectStarted();
		on = !on;
		gameObject.renderer.enabled = on;
		callOnEffectFinished();
	}

	override public void effectReset() {
		callOnEffectRestarting();
		callOnEffectRestarted();
	}

	public bool IsOn() { return on; }
}
