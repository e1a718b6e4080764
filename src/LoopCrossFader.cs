/*
 * Blends through an ordered array of looping clips using two child AudioSources, A and B. Update
 * eases finalCrossFade toward crossFade and maps it to a fractional position in loops. It loads
 * the two neighbouring clips into A and B and splits the volume between them through fadeCurve.
 * Playback offsets come from real time, so each loop's phase follows the clock. Final volume is
 * SaveManager's master sound volume times each source's share times _volume.
 */
using UnityEngine;

public class LoopCrossFader : CoreAudioSource {

	public AudioClip[] loops;
	public AnimationCurve fadeCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
	public float speed = 10.0f;
	public float crossFade = 0.0f;

	protected AudioSource AudioSourceA;
	protected AudioSource AudioSourceB;

	protected float leftSoundVolume;
	protected float rightSoundVolume;
	protected float masterSoundVolume;

	Transform _transform;

	protected override void Awake () {
		base.Awake ();
		_transform = transform;
		
		// Both children are created silent, looping and stopped; GetDirty below then copies the
		// stored settings, which replaces the panLevel and volume set here.
		GameObject A = new GameObject("LoopA");
		A.transform.parent = _transform;
		A.transform.localPosition = Vector3.zero;
		AudioSourceA = A.AddComponent<AudioSource>();
		AudioSourceA.playOnAwake = false;
		AudioSourceA.loop = true;
		AudioSourceA.Stop();
		AudioSourceA.panLevel = 0.0f;
		AudioSourceA.volume = 0.0f;
		
		GameObject B = new GameObject("LoopB");
		B.transform.parent = _transform;
		B.transform.localPosition = Vector3.zero;
		AudioSourceB = B.AddComponent<AudioSource>();
		AudioSourceB.playOnAwake = false;
		AudioSourceB.loop = true;
		AudioSourceB.Stop();
		AudioSourceB.panLevel = 0.0f;
		AudioSourceB.volume = 0.0f;


		masterSoundVolume = SaveManager.masterSoundVolume;
		
		isDirty = true;
		GetDirty();
	}

	/// <summary>
	/// Pushes the stored settings to both sources only after a setter has changed one, so property
	/// changes take effect on the next Update.
	/// </summary>
	protected virtual void GetDirty() {
		if(isDirty) {
			UpdateAudioSourceParams(AudioSourceA);
			UpdateAudioSourceParams(AudioSourceB);
			isDirty = false;
		}
	}

	private float finalCrossFade;

	protected virtual void Update () {

		GetDirty();

		float time = Time.realtimeSinceStartup;

		// Exponential easing: each frame closes deltaTime × speed of the remaining gap, which is
		// about a sixth per frame at speed 10 and 60 fps. Values below 0.01 snap to 0.
		this.finalCrossFade += (Mathf.Clamp01 (this.crossFade) - this.finalCrossFade) * Time.deltaTime * speed;

		if (this.finalCrossFade < 0.01f) {
			this.finalCrossFade = 0.0f;
		}

		if (this.finalCrossFade > 0.0f) {
			if (!AudioSourceA.isPlaying) {

				if(AudioSourceA.clip != null) {
					// Starts at the sample where the loop would be if it had played since startup.
					// Example: at 12.5 s, a 44100 Hz clip of 441000 samples starts at 551250 mod
					// 441000 = 110250, which is 2.5 s in.
					int time2 = Mathf.RoundToInt(time * AudioSourceA.clip.frequency) %  AudioSourceA.clip.samples;
					AudioSourceA.timeSamples = time2;
				}

				AudioSourceA.Play();
			}

			if (!AudioSourceB.isPlaying) {

				if(AudioSourceB.clip != null) {
					int time2 = Mathf.RoundToInt(time * AudioSourceB.clip.frequency) %  AudioSourceB.clip.samples;
					AudioSourceB.timeSamples = time2;
				}

				AudioSourceB.Play();
			}
			

			int cnt = loops.Length;
			AudioClip clip;

			// With three loops and finalCrossFade 0.75, clipIndexF is 1.5, so A takes loops[1] and
			// B takes loops[2].
			float clipIndexF = finalCrossFade * (cnt - 1);

			int clipIndexFL = Mathf.FloorToInt (clipIndexF);
			int clipIndexFR = Mathf.CeilToInt (clipIndexF);

			for (int i=0; i<cnt; i++)
			{
				clip = this.loops[i];

				if (clip == null)
				{
				    continue;
				}

				if (i == clipIndexFL) { // left clip.
					// When the slot's clip changes, the clock-based offset computed from the new
					// clip's rate and length is written before the clip is assigned.
					if(AudioSourceA.clip != loops[clipIndexFL] && loops[clipIndexFL] != null) {
						int time2 = Mathf.RoundToInt(time * loops[clipIndexFL].frequency) %  loops[clipIndexFL].samples;
						AudioSourceA.timeSamples = time2;
					}

					AudioSourceA.clip = loops[clipIndexFL];
				}
				if (i == clipIndexFR) {
					if(AudioSourceB.clip != loops[clipIndexFR] && loops[clipIndexFR] != null) {
						int time2 = Mathf.RoundToInt(time * loops[clipIndexFR].frequency) %  loops[clipIndexFR].samples;
						AudioSourceB.timeSamples = time2;
					}
					AudioSourceB.clip = loops[clipIndexFR];
				}
			}

			

			// The two neighbours' shares sum to 1, so at 1.5 each gets 0.5. On an exact index A
			// takes everything, and at the top end B takes everything.
			leftSoundVolume = Mathf.Clamp01 (clipIndexFR - clipIndexF);
			rightSoundVolume = Mathf.Clamp01 (clipIndexF - clipIndexFL);

			if (finalCrossFade >= 1.0f){
				leftSoundVolume = 0.0f;
				rightSoundVolume = 1.0f;
			} else if (clipIndexFR == clipIndexFL){
				leftSoundVolume = 1.0f;
				rightSoundVolume = 0.0f;
			}

			leftSoundVolume = fadeCurve.Evaluate (leftSoundVolume);
			rightSoundVolume = fadeCurve.Evaluate (rightSoundVolume);
			
		} else {
			// Fully faded out: any source whose volume has already reached zero is stopped and the
			// others keep playing, while the last shares stay in place for UpdateVolume.
			if (AudioSourceA.volume <= 0.0f) {
				if(AudioSourceA.isPlaying)
					AudioSourceA.Stop();
			} else {
				if (!AudioSourceA.isPlaying)
					AudioSourceA.Play();
			}
			if (AudioSourceB.volume <= 0.0f) {
				if(AudioSourceB.isPlaying)
					AudioSourceB.Stop();
			} else {
				if (!AudioSourceB.isPlaying)
					AudioSourceB.Play();
			}
		}

		UpdateVolume ();
	}

	/// <summary>
	/// Example: master 0.8, share 0.5 and _volume 1 give a volume of 0.4.
	/// </summary>
	protected virtual void UpdateVolume() {
		AudioSourceA.volume = masterSoundVolume*leftSoundVolume*_volume;
		AudioSourceB.volume = masterSoundVolume*rightSoundVolume*_volume;
	}

	private void OnMasterSoundVolumeChanged() {
		masterSoundVolume = SaveManager.masterSoundVolume;
		UpdateVolume();
	}

	/// <summary>
	/// Subscribed only while enabled, so a disabled crossfader ignores master-volume changes.
	/// </summary>
	private void OnEnable() {
		SaveManager.onMasterSoundVolumeChanged += OnMasterSoundVolumeChanged;
	}
	
	private void OnDisable() {
		SaveManager.onMasterSoundVolumeChanged -= OnMasterSoundVolumeChanged;
	}
}
