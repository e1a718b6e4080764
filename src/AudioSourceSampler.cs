/*
 * Schedules one-shot samples at fixed positions within a repeating bar timed from real time.
 * timeSamples holds each sample's position as a fraction of the loopDuration tempo, matched by
 * index to samples. PlaySample finds the next position still ahead in the current bar, or wraps to
 * the earliest one in the next bar. It starts that sample with a delay on whichever of the two
 * child AudioSources was not used last. With loop on, repeated calls are filtered so a position is
 * not scheduled twice in a row.
 */
using UnityEngine;
using System;
public class AudioSourceSampler : CoreAudioSource {
	public AudioClip[] samples;
	
	[HideInInspector]
	public float[] timeSamples;
	
	// we need seperate audio sources otherwise pitch wouldn't preserve correctly
	protected AudioSource AudioSourceA;
	protected AudioSource AudioSourceB;
	
	private Transform _transform;
	
	private int currentAudioSource;

	public AudioSourceBuffer.NoteTempo loopDuration = AudioSourceBuffer.NoteTempo.WHOLE;
	public AudioSourceBuffer.NoteTempo quantization = AudioSourceBuffer.NoteTempo.SIXTEENTH;
	
	private float lastPlayedProgress = -1;
	
	private float lastProgress = -1;
	
	protected override void Awake() {
		
		base.Awake();
		
		_transform = transform;
		
		GameObject childA = new GameObject("SampleA");
		childA.transform.parent = _transform;
		childA.transform.localPosition = Vector3.zero;
		
		AudioSourceA = childA.AddComponent<AudioSource>();
		
		AudioSourceA.playOnAwake = false;
		AudioSourceA.loop = false;
		AudioSourceA.Stop();
		
		GameObject childB = new GameObject("SampleB");
		childB.transform.parent = _transform;
		childB.transform.localPosition = Vector3.zero;
		
		AudioSourceB = childB.AddComponent<AudioSource>();
		
		AudioSourceB.playOnAwake = false;
		AudioSourceB.loop = false;
		AudioSourceB.Stop();
		
		isDirty = true;
		GetDirty();
	}
	
	protected virtual void GetDirty() {
		if (isDirty) {
			UpdateAudioSourceParams(AudioSourceA);
			UpdateAudioSourceParams(AudioSourceB);
			
			isDirty = false;
		}
	}
	
	public virtual void PlaySample()
	{
		if (timeSamples == null) {
			return;
		}
		
		if (timeSamples.Length == 0) {
			return;
		}
		
		GetDirty();
		
		float realTime = Time.realtimeSinceStartup;
		
		float duration = AudioSourceBuffer.GetTempo(loopDuration);
		// Example: duration 2 s at real time 7.5 s gives bar 3, delta 1.5 s and deltaProgress
		// 0.75.
		float progress = Mathf.Floor(realTime / duration);
		
		float delta = realTime - (progress * duration);
		
		float deltaProgress = delta / duration;
		
		// Within one bar, a call made before the most recently scheduled position returns early;
		// the check further down stops the same position being scheduled twice.
		if (loop) {
			if (lastProgress != progress) {
				lastProgress = progress;
			} else {
				lastProgress = progress;
				if (deltaProgress < lastPlayedProgress) {
					return;
				}
			}
		}
		
		// The loop runs over samples.Length, so timeSamples needs at least that many entries.
		int numSamples = samples.Length;
		
		int i = 0;
		float time;

		float closestTime = float.PositiveInfinity;
		float minDistance = float.PositiveInfinity;
		int closestIndex = 0;
		int nearestFutureIndex = 0;
		bool foundNearest = false;
		
		//find the closest clip that hasn't played yet
		for (i=0; i<numSamples; i++) {
			time = timeSamples[i];
			
			if (time < minDistance) {
				closestIndex = i;
				minDistance = time;
			}
			
			
			if (time > deltaProgress) {
				float dt = time - deltaProgress;
				if (dt < closestTime) {
					closestTime = dt;
					nearestFutureIndex = i;
					foundNearest = true;
				}
			}
		}
		
		float fTime;
		
		if (!foundNearest) {
			nearestFutureIndex = closestIndex;
			// With no sample left in this bar, the earliest is scheduled in the next one. Example:
			// duration 2, delta 1.5 and earliest position 0.25 give 0.5 + 0.5 = 1.0 s of delay.
			fTime = duration * timeSamples[nearestFutureIndex] + (duration - delta);
		} else {
			fTime = duration * timeSamples[nearestFutureIndex] - delta;
		}
		
		if (loop) {
			if (lastPlayedProgress != timeSamples[nearestFutureIndex]) {
				lastPlayedProgress = timeSamples[nearestFutureIndex];
			} else {
				return;
			}
		}
		
		// assign clip to our current audio source
		AudioSource newAudio;
		
		if (currentAudioSource == 0) {
			newAudio = AudioSourceA;
			currentAudioSource = 1;
		} else {
			newAudio = AudioSourceB;
			currentAudioSource = 0;
		}
		
		newAudio.clip = samples[nearestFutureIndex];
		
		// recalculate our time
		newAudio.timeSamples = 0;
		
		// Play Audio
		newAudio.Play(((UInt64)(Mathf.RoundToInt(fTime * 44100.0f))));
	}
	
	#region overloading CoreAudioPlayback functions
	/// <summary>
	/// Sets the same volume on both child sources, scaled by the component's own _volume.
	/// </summary>
	public override void Adjust2DVolume(float inVol) {
		float toFloat = inVol * _volume;
		AudioSourceA.volume = toFloat;
		AudioSourceB.volume = toFloat;
	}
	#endregion
}
