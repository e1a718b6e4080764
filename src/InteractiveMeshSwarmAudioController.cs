/*
 * Crossfades two EffectAudio loops by the swarm's flocking state. crossfadeRatio ramps toward 1
 * while the swarm is flocking and toward 0 otherwise, at crossfadeSpeed per second. The fly
 * sound's distance-based volume is then split between the two loops.
 */
using UnityEngine;

public class InteractiveMeshSwarmAudioController : ResetterBase {

	public EffectAudio flyShuffleSound;
	public EffectAudio flockShuffleSound;
	public InteractiveMeshSwarmControl swarm;
	public float crossfadeRatio = 0.0f;
	public float crossfadeSpeed = 1.0f;

    void Awake() {
		crossfadeRatio = 0.0f;
	}


	void Update () {
		if (swarm.isFlocking)
			crossfadeRatio += Time.deltaTime * crossfadeSpeed;
		else
			crossfadeRatio -= Time.deltaTime * crossfadeSpeed;

		crossfadeRatio = Mathf.Clamp01 (crossfadeRatio);

		float vol = flyShuffleSound.Get2DVolumeFromMimpi ();
		flyShuffleSound.volume = vol * (1-crossfadeRatio);
		flockShuffleSound.volume = vol * crossfadeRatio;
	}
}
