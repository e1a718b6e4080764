/*
 * Plays landing sounds and a surface-movement loop for an object watched by a GroundDetector.
 * Awake subscribes onGroundHit and onGroundLeft to the detector. Without a proxyAudioEffect it
 * builds a one-shot fall source playing the fall clips in random order, plus an optional looping
 * move source, and Update ramps a 0..1 movement volume that is forced to 0 while airborne. With a
 * proxy, Update does nothing, and landings play a random fall clip through the proxy, rate-limited
 * by a time stamp shared across all instances.
 */
using UnityEngine;
using System;

public class AudioMovementGravController : MonoBehaviour
{
	public GroundDetector groundDetector;
	
	public AudioClip[] audioClipsFall;
	
	public AudioClip audioClipMove;
	
	public EffectAudio proxyAudioEffect;
	
	protected EffectAudio sourceFall;
	
	protected EffectAudio sourceMove;
	
	private Vector3 lastPosition;
	
	protected Transform _transform;
	
	public AudioParams audioParams;
	
	private bool touchingGround = false;
	private float volMovement=0;
	
	public float maxMagnitude = 0.2f;
	public float fadeout = 0.02f;
	
	protected void Awake () {
		_transform = transform;
	
		lastPosition = _transform.position;
		
		if (proxyAudioEffect == null) {
			GameObject childA = new GameObject("SoundFall");
			childA.transform.parent = _transform;
			childA.transform.localPosition = Vector3.zero;
			
			sourceFall = childA.AddComponent<EffectAudio>();
			sourceFall.audioClips = audioClipsFall;
			sourceFall.audioParams = audioParams.Clone();
			sourceFall.audioParams.loop = false;
			sourceFall.RandomOrder = true;
			sourceFall.RebuildSourceFromAudioParams();
			
			if (audioClipMove != null) {
				GameObject childB = new GameObject("SoundMove");
				childB.transform.parent = _transform;
				childB.transform.localPosition = Vector3.zero;
				
				sourceMove = childB.AddComponent<EffectAudio>();
				sourceMove.audioClips = new AudioClip[]{audioClipMove};
				sourceMove.audioParams = audioParams.Clone();
				sourceMove.audioParams.loop = true;
				sourceMove.RebuildSourceFromAudioParams();
			}
		}
		
		// groundDetector must be assigned before Awake; it is used without a null check.
		groundDetector.onGroundHit += onGroundHit;
		groundDetector.onGroundLeft += onGroundLeft;

	}
	
	void Update () {
	
		if (proxyAudioEffect != null) {
			return;
		}
		
		float moveMagnitude = (_transform.position - lastPosition).magnitude;
		
		if (moveMagnitude > maxMagnitude) {
			// Rises ten times faster than it falls: with fadeout 0.02 at 60 fps, about +8.3 or
			// -0.83 per frame before clamping.
			volMovement += Time.deltaTime / fadeout * 10.0f;
		} else {
			volMovement -= Time.deltaTime / fadeout;
		}
		
		volMovement = Mathf.Clamp01(volMovement);
		
		if (!touchingGround) {
			volMovement = 0;
		}
		
		if (audioClipMove != null) {
			sourceMove.volume = audioParams.volume * volMovement;
			if (volMovement > 0.001f) {
				if (!sourceMove.isPlaying) {
					sourceMove.Play();
				}
			} else if (sourceMove.isPlaying) {
				sourceMove.Stop();
			}
		}
		
		lastPosition = _transform.position;
	}
	
	private void onGroundHit()
	{
		touchingGround = true;
		
		if (proxyAudioEffect != null) {
			float time = Time.fixedTime;
 			// LAST_HITSOUND_TIME is static, so a proxy landing on any instance blocks proxy
 			// landings on all instances until HITSOUND_TRESHOLD seconds pass, and a threshold of 0
 			// or less plays none. Example: threshold 0.5 and last at 10.0 mean a landing at 10.3
 			// is skipped and one at 10.6 plays.
 			if(HITSOUND_TRESHOLD > 0 && time-LAST_HITSOUND_TIME>HITSOUND_TRESHOLD)
			{
				proxyAudioEffect.volume = audioParams.volume;
				if (audioClipsFall.Length > 0) {
					proxyAudioEffect.PlayAudioClip(audioClipsFall[UnityEngine.Random.Range(0, audioClipsFall.Length)]);
				}
				
				LAST_HITSOUND_TIME = time;
			}
			
		} else if (!sourceFall.isPlaying) {
			sourceFall.volume = audioParams.volume;
			sourceFall.Play();
		}
	}
	
	public static float LAST_HITSOUND_TIME=0;
	public float HITSOUND_TRESHOLD;
	
	private void onGroundLeft()
	{
		touchingGround = false;
	}
}
