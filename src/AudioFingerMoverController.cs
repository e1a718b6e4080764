/*
 * Plays touch sounds for an ObjectFingerMover. Awake builds child EffectAudio objects at this
 * position, each configured from a clone of audioParams: one one-shot source shared by the press
 * and release clips, and one looping source for the hold clip. Update polls isBeingTouched every
 * frame and compares it with the previous frame to find press and release edges. It plays the
 * matching one-shot clip on an edge and keeps the hold loop running only while the finger stays
 * down.
 */
using UnityEngine;
public class AudioFingerMoverController : MonoBehaviour
{
	public ObjectFingerMover fingerMover;
	
	public AudioClip audioClipPressed;
	
	public AudioClip audioClipHold;
	
	public AudioClip audioClipReleased;
	
	public AudioParams audioParams;
	
	protected EffectAudio sourcePressed;
	
	protected EffectAudio sourceHold;
	
	private bool isFingerDown = false;
	
	protected void Awake () {
		// The one-shot source is built when either clip exists, because release clips also play
		// through it.
		if (audioClipPressed != null || audioClipReleased != null) {
			GameObject childA = new GameObject("SoundPressed");
			childA.transform.parent = this.transform;
			childA.transform.localPosition = Vector3.zero;
			
			sourcePressed = childA.AddComponent<EffectAudio>();
			sourcePressed.audioClips = new AudioClip[]{audioClipPressed};
			sourcePressed.audioParams = audioParams.Clone();
			sourcePressed.audioParams.loop = false;
			sourcePressed.RebuildSourceFromAudioParams();
		}
		
		if (audioClipHold != null) {
			GameObject childB = new GameObject("SoundHold");
			childB.transform.parent = this.transform;
			childB.transform.localPosition = Vector3.zero;
			
			sourceHold = childB.AddComponent<EffectAudio>();
			sourceHold.audioClips = new AudioClip[]{audioClipHold};
			sourceHold.audioParams = audioParams.Clone();
			sourceHold.audioParams.loop = true;
			sourceHold.RebuildSourceFromAudioParams();
		}
	}
	
	void Update () {
		bool oldFinger = isFingerDown;
		if (fingerMover != null) {
			isFingerDown = fingerMover.isBeingTouched();
		}
		// An edge is a frame where the state changed: false to true gives fingerDown, and true to
		// false gives fingerUp. With no fingerMover the state never changes, so no edges fire.
		bool fingerDown = isFingerDown && (isFingerDown != oldFinger);
		bool fingerUp = !isFingerDown && (isFingerDown != oldFinger);
		
		if (audioClipPressed != null && fingerDown) {
			sourcePressed.volume = audioParams.volume;
			sourcePressed.Play(audioClipPressed);
		}
		if (audioClipReleased != null && fingerUp) {
			sourcePressed.volume = audioParams.volume;
			sourcePressed.Play(audioClipReleased);
		}
		if (audioClipHold != null) {
			sourceHold.volume = audioParams.volume;
			if (isFingerDown) {
				if (!sourceHold.isPlaying) {
					sourceHold.Play();
				}
			} else if(sourceHold.isPlaying) {
				sourceHold.Stop();
			}
		}
	}
}
