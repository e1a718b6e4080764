/*
 * Animation helpers: resetAnimClip puts an animation back to the first frame of a clip (every clip when
 * clipName is null) and leaves it stopped there.
 */
using UnityEngine;

public static class AnimationSpeed {

	public static void resetAnimClip(Animation anim, string clipName) {
		if (anim == null) return;
		foreach (AnimationState state in anim) {
			if (clipName != null && state.name != clipName) continue;
			state.time = 0;
			state.weight = 1.0f;
			state.enabled = true;
			anim.Sample();
			state.enabled = false;
		}
	}
}
