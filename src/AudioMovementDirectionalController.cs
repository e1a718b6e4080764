/*
 * Plays a random clip from one of four lists whenever the object's screen-plane movement changes
 * its dominant direction. Each dispatched update compares the position with the previous one,
 * ignoring z. When the step exceeds maxMagnitude, it picks left, right, up or down by the larger
 * axis. A change from the last direction stops the current sound and starts a new one, before
 * EffectAudio's own update runs.
 */
using UnityEngine;
using System;
public class AudioMovementDirectionalController : EffectAudio {
	
	public AudioClip[] audioClipsLeft;
	public AudioClip[] audioClipsRight;
	public AudioClip[] audioClipsUp;
	public AudioClip[] audioClipsDown;
	
	private Vector3 lastPosition;
	
	public float maxMagnitude = 0.2f;
	private DIRECTION dir = DIRECTION.NONE;
	
	protected override void Awake() {
		lastPosition = transform.position;
		
		base.Awake();
	}
	
	protected override void DispatchOnUpdate()
	{
		Vector3 lastLook = transform.position - lastPosition;
		lastLook.z = 0;
		AudioClip[] candidates = null;
		AudioClip result;
		DIRECTION newDir = DIRECTION.NONE;
		
		// Ties between |x| and |y| go to the vertical axis. Steps at or below maxMagnitude leave
		// dir unchanged, so pausing and resuming the same way plays nothing new.
		if (lastLook.magnitude > maxMagnitude) {
			if (Mathf.Abs(lastLook.x) > Mathf.Abs(lastLook.y)) {
				if (lastLook.x > 0) {
					newDir = DIRECTION.RIGHT;
				} else {
					newDir = DIRECTION.LEFT;
				}
			} else {
				if (lastLook.y > 0) {
					newDir = DIRECTION.UP;
				} else {
					newDir = DIRECTION.DOWN;
				}
			}
			if (newDir != dir) {
				switch (newDir) {
				case DIRECTION.LEFT:
					candidates = audioClipsLeft;
					break;
				case DIRECTION.RIGHT:
					candidates = audioClipsRight;
					break;
				case DIRECTION.UP:
					candidates = audioClipsUp;
					break;
				case DIRECTION.DOWN:
					candidates = audioClipsDown;
					break;
				}
				
				result = null;
				if (candidates != null && candidates.Length > 0) {
					result = candidates[UnityEngine.Random.Range(0, candidates.Length)];
				}
				Stop();
				
				if (result != null) {
					Play(result);
				} else {
					// An empty or missing list still records the new direction but clears clip, so
					// the previous direction's clip is not left assigned.
					clip = null;
				}
				dir = newDir;
			}
		}
		
		lastPosition = transform.position;
		
		base.DispatchOnUpdate();
	}
}
