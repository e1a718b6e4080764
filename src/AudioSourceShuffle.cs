/*
 * Plays clips through two child AudioSources used in turn, delaying each start by
 * AudioSourceBuffer.GetCurrentDelayTime for noteTempo. Clips come either from an AudioClipShuffle
 * over audioClips or from a cursor that walks the list forwards or backwards. Awake builds the
 * sources and the shuffle, pushes pending audio parameters to both and plays if PlayOnWake is set.
 * With VolumeByMimpiDistance, Update takes volume from Get2DVolumeFromMimpi, stopping below
 * muteThresholdVolume and replaying when it rises again. Update also clears the playing flag once
 * both sources have finished.
 */
using UnityEngine;
using System;

//AudioSourceShuffle should hold requirements for proper volume evaluation
//Will Play audio with a delay based upon a Note Tempo enumeration
//
//You could also assign multiple sound clips
public class AudioSourceShuffle : CoreAudioSource {
	
	public AudioSourceBuffer.NoteTempo noteTempo = AudioSourceBuffer.NoteTempo.T64TH;
	public bool random = true;
	
	public AudioClip[] audioClips;
	
	protected AudioClipShuffle shuffle;
	
	protected Transform _transform;
	protected AudioSource AudioSourceA;
	protected AudioSource AudioSourceB;
	public bool PlayOnWake;
	public bool VolumeByMimpiDistance;
	public float muteThresholdVolume = 0.01f;
	
	private int currentAudioSource;
	
	private int shuffleIndex;
	
	private bool playing;
	
	protected override void Awake() {
		base.Awake();
		
		_transform = transform;

		GameObject childA = new GameObject("SoundA");
		childA.transform.parent = _transform;
		childA.transform.localPosition = Vector3.zero;
		
		AudioSourceA = childA.AddComponent<AudioSource>();
		
		AudioSourceA.playOnAwake = false;
		AudioSourceA.loop = loop;
		AudioSourceA.Stop();
		
		GameObject childB = new GameObject("SoundB");
		childB.transform.parent = _transform;
		childB.transform.localPosition = Vector3.zero;
		
		AudioSourceB = childB.AddComponent<AudioSource>();
		
		AudioSourceB.playOnAwake = false;
		AudioSourceB.loop = loop;
		AudioSourceB.Stop();
		
		// InternalPlay also creates the shuffle when missing, so whichever runs first leaves one
		// in place.
		if (shuffle == null) {
			shuffle = new AudioClipShuffle(audioClips);
		}
		
		isDirty = true;
		GetDirty();
		
		if(PlayOnWake)
		{
			Play();
		}
	}
	
	protected virtual void GetDirty() {
		if (isDirty) {
			UpdateAudioSourceParams(AudioSourceA);
			UpdateAudioSourceParams(AudioSourceB);
			
			isDirty = false;
		}
	}
	
	protected virtual void Update()
	{
		if (VolumeByMimpiDistance) {
			// _volume is reset to 1 so Adjust2DVolume applies the distance volume unscaled.
			_volume = 1.0f;
			float newVol = Get2DVolumeFromMimpi();
			if (newVol < muteThresholdVolume) {
				if (playing) {
					AudioSourceA.Stop();
					AudioSourceB.Stop();
					playing = false;
				}
			} else if (!playing) {
				Play();
			}
			Adjust2DVolume(newVol);
		}
		// Stop does not clear playing itself, so this check is also what resets the flag after
		// Stop.
		if (playing && !AudioSourceA.isPlaying && !AudioSourceB.isPlaying) {
			playing = false;
			AudioSourceA.Stop();
			AudioSourceB.Stop();
		}
	}
	
	public override void Play() {
		InternalPlay(random, true);
	}
	public virtual void Play(bool randomOrder) {
		InternalPlay(randomOrder, true);
	}
	public virtual void Play(bool randomOrder, bool firstToLast) {
		InternalPlay(randomOrder, firstToLast);
	}
	public void PlaySoundEffect() {
		Play();
	}
	protected virtual void InternalPlay(bool randomOrder, bool firstToLast) {
		GetDirty();
		
		playing = true;
		
		if (shuffle == null) {
			shuffle = new AudioClipShuffle(audioClips);
		}
		
		// currentAudioSource flips on every call, so consecutive plays alternate A, B, A and a new
		// clip does not restart the source holding the previous one.
		if (currentAudioSource == 0) {
			currentAudioSource = 1;
			if (randomOrder) {
				AudioSourceA.clip = shuffle.GetAudioClip();
			} else {
				AudioSourceA.clip = GetNextAudioClip(firstToLast);
			}		
			AudioSourceA.Play((UInt64)AudioSourceBuffer.GetCurrentDelayTime(AudioSourceA.clip, Time.realtimeSinceStartup, this.noteTempo));
		} else {
			currentAudioSource = 0;
			if (randomOrder) {
				AudioSourceB.clip = shuffle.GetAudioClip();
			} else {
				AudioSourceB.clip = GetNextAudioClip(firstToLast);
			}
			AudioSourceB.Play((UInt64)AudioSourceBuffer.GetCurrentDelayTime(AudioSourceB.clip, Time.realtimeSinceStartup, this.noteTempo));
		}
	}
	
	public AudioClip GetNextAudioClip(bool firstToLast) {
		if (audioClips == null) {
			return null;
		}
		// Example with three clips: forwards returns indices 0, 1, 2, and the cursor at 3 wraps to
		// 0. Backwards from 0 the cursor goes to -1, and the next call wraps it to 2.
		if (shuffleIndex >= audioClips.Length) {
			shuffleIndex = 0;
		} else if (shuffleIndex < 0 && audioClips.Length > 0) {
			shuffleIndex = audioClips.Length-1;
		} else if (shuffleIndex < 0) {
			shuffleIndex = 0;
		}
		
		if (firstToLast) {
			return audioClips[shuffleIndex++];
		}
		return audioClips[shuffleIndex--];
	}
	
	#region overloading CoreAudioPlayback functions
	public override void Stop() {
		AudioSourceA.Stop();
		AudioSourceB.Stop();
	}
	protected virtual void Pause() {
		AudioSourceA.Pause();
		AudioSourceB.Pause();
	}
	public override void Adjust2DVolume(float inVol) {
		float toFloat = inVol * _volume;
		AudioSourceA.volume = toFloat;
		AudioSourceB.volume = toFloat;
	}
	#endregion
	
}
