using UnityEngine;
//Wraps a shuffle and runs a timer to play it repeatedly
public class AudioSourceShuffleTimer : AudioSourceShuffle {
	public float repeatDuration = 3.0f;
	float duration;
	protected override void Update() {
		base.Update();
		if (duration > repeatDuration) {
			Play();
			duration = 0.0f;
		} else {
			duration += Time.deltaTime;
		}
	}
}
