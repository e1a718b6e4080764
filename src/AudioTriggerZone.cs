/*
 * Plays a clip from an AudioClipShuffle over audioClips when a collider enters or leaves this
 * object's sphere trigger, depending on playOnEnter and playOnExit. The clip goes to
 * AudioSourceBuffer.PlaySync3dDelay with the quantization tempo, the current position and this
 * component's audioParams.
 */
using UnityEngine;
[RequireComponent(typeof (SphereCollider))]
//The trigger will play a sound on Collider Enter and/or Exit
public class AudioTriggerZone : CoreAudioSource {
	
	public AudioSourceBuffer.NoteTempo quantization = AudioSourceBuffer.NoteTempo.T64TH;
	public bool playOnEnter = true;
	public bool playOnExit = false;
	
	public AudioClip[] audioClips;
	private AudioClipShuffle shuffle;
	protected override void Awake() {
		base.Awake();
		
		shuffle = new AudioClipShuffle(audioClips);
		
	}
	
	/// <summary>
	/// Any collider counts, so each one entering plays its own clip.
	/// </summary>
	void OnTriggerEnter(Collider other) {
		if(playOnEnter)
		{
			AudioSourceBuffer.PlaySync3dDelay(shuffle.GetAudioClip(), quantization, transform.position, new AudioParams[]{audioParams});
		}
	}
	void OnTriggerExit(Collider other) {
		if(playOnExit)
		{
			AudioSourceBuffer.PlaySync3dDelay(shuffle.GetAudioClip(), quantization, transform.position, new AudioParams[]{audioParams});
		}
	}
}
