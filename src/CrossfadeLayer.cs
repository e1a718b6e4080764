/*
 * Serializable record of one crossfade layer: a clip with its sample count, volume and pan, plus
 * two AudioSource slots, each with its own volume factor.
 */
using UnityEngine;

[System.Serializable]
public class CrossfadeLayer {

	public string name;

	public AudioClip audioClip;

	public int samples;

	public float volume;
	public float pan;
	
	public float volumeA;
	public float volumeB;
	
	public AudioSource audioA;
	public AudioSource audioB;
	
	public CrossfadeLayer(string name, AudioClip audioClip, int samples, float volume, float pan) {
		this.name = name;
		this.audioClip = audioClip;
		this.samples = samples;
		this.volume = volume;
		this.pan = pan;
		this.volumeA = 1.0f;
		this.volumeB = 1.0f;
	}
	
	/// <summary>
	/// Sets each assigned source to masterVolume times that slot's factor; unassigned slots are
	/// skipped, and the layer's volume field is not used here.
	/// </summary>
	public void UpdateVolume(float masterVolume) {
		if(audioA != null) {
			audioA.volume = masterVolume*volumeA;
		}
		if(audioB != null) {
			audioB.volume = masterVolume*volumeB;
		}
	}
}
