/*
 * Crossfades a still loop against a bank of movement loops ordered by movement level, choosing the
 * bank position from how fast the object moves. Awake builds child EffectAudio sources that skip
 * the dispatch receiver: a still loop, two move sources A and B that both start on the first move
 * clip, and a release one-shot. Each Update smooths movement into a 0..1 volume, plays the release
 * clip on a sharp drop and sets the still loop to the inverse volume. It then maps the volume onto
 * the clip list, so A holds the lower neighbouring clip and B the upper, crossfaded by
 * crossfadeCurve.
 */
using UnityEngine;
public class AudioMovementMultiClipController : MonoBehaviour
{
	public AudioClip audioClipStill;
	
	public AudioClip[] audioClipMove;
	
	public AudioClip audioClipReleased;
	
	protected EffectAudio sourceStill;
	
	protected EffectAudio sourceMoveA;
	protected EffectAudio sourceMoveB;
	
	/// <summary>
	/// On the first Update the -1 is pulled toward the target and clamped to 0, and an oldVol of -1
	/// keeps the release check from firing.
	/// </summary>
	private float volMovement = -1;
	
	public float maxMagnitude = 0.2f;
	public float minMagnitude = 0.01f;
	
	protected EffectAudio sourceReleased;
	
	private Vector3 lastPosition;
	
	protected Transform _transform;
	
	public bool VolumeByMimpiDistance = true;
	
	public AnimationCurve crossfadeCurve = AnimationCurve.Linear(0,0,1,1);
	
	protected void Awake () {
		_transform = transform;
		
		if (audioClipStill != null) {
			GameObject childA = new GameObject("SoundStill");
			childA.transform.parent = _transform;
			childA.transform.localPosition = Vector3.zero;
			
			sourceStill = childA.AddComponent<EffectAudio>();
			sourceStill.VolumeByMimpiDistance=VolumeByMimpiDistance;
			sourceStill.audioClips = new AudioClip[]{audioClipStill};
			sourceStill.audioParams.loop = true;
			sourceStill.doNotUseReceiver = true;
			sourceStill.RebuildSourceFromAudioParams();
		}
		
		if(audioClipMove!=null && audioClipMove.Length>0)
		{
			GameObject childB = new GameObject("SoundMoveA");
			childB.transform.parent = _transform;
			childB.transform.localPosition = Vector3.zero;
			
			sourceMoveA = childB.AddComponent<EffectAudio>();
			sourceMoveA.VolumeByMimpiDistance=VolumeByMimpiDistance;
			sourceMoveA.audioClips = new AudioClip[]{audioClipMove[0]};
			sourceMoveA.audioParams.loop = true;
			sourceMoveA.doNotUseReceiver = true;
			sourceMoveA.CreateCustomAudioSource();
			
			childB = new GameObject("SoundMoveB");
			childB.transform.parent = _transform;
			childB.transform.localPosition = Vector3.zero;
			
			sourceMoveB = childB.AddComponent<EffectAudio>();
			sourceMoveB.VolumeByMimpiDistance=VolumeByMimpiDistance;
			sourceMoveB.audioClips = new AudioClip[]{audioClipMove[0]};
			sourceMoveB.audioParams.loop = true;
			sourceMoveB.doNotUseReceiver = true;
			sourceMoveB.CreateCustomAudioSource();
		}
		
		if (audioClipReleased != null) {
			GameObject childC = new GameObject("SoundReleased");
			childC.transform.parent = _transform;
			childC.transform.localPosition = Vector3.zero;
			
			sourceReleased = childC.AddComponent<EffectAudio>();
			sourceReleased.VolumeByMimpiDistance=VolumeByMimpiDistance;
			sourceReleased.audioClips = new AudioClip[]{audioClipReleased};
			sourceReleased.VolumeByMimpiDistance = false;
			sourceReleased.doNotUseReceiver = true;
			sourceReleased.RebuildSourceFromAudioParams();
		}
	}
	
	void Update () {
		float oldVol = volMovement;
		// The target is (step * deltaTime * 10)² / maxMagnitude², clamped to 1, and the volume
		// moves 10% of the way toward it each Update. Example: maxMagnitude 0.2 and a 1-unit step
		// at deltaTime 0.02 give 0.04 / 0.04 = 1, so from 0 the volume becomes 0.1.
		volMovement += ((Mathf.Clamp01(((lastPosition - _transform.position)*Time.deltaTime*10.0f).sqrMagnitude/(maxMagnitude*maxMagnitude)))-volMovement) * 0.1f;
		
		// Rounding to thousandths stops the value changing once a 10% step is under 0.0005, so it
		// settles a few thousandths from its target.
		volMovement= Mathf.Clamp01(Mathf.Round(volMovement*1000)*0.001f);
		
		if (audioClipReleased != null) {
			// Dropping more than 0.05 in one Update needs the target to sit more than 0.5 below
			// the current volume, since each step covers 10% of the gap.
			if (oldVol - volMovement > 0.05f && !sourceReleased.isPlaying) {
				sourceReleased.Play();
			}
		}
		
		if(audioClipStill!=null)
		{
			sourceStill.volume = 1-volMovement;
			if (sourceStill.volume > 0) {
				if (!sourceStill.isPlaying) {
					sourceStill.Play();
				}
			} else if (sourceStill.isPlaying) {
				sourceStill.Stop();
			}
		}
		
		if (audioClipMove != null && audioClipMove.Length > 0) {
			if(volMovement > minMagnitude) {
				// Example: four clips and volume 0.5 give position 1.5, so A plays clip 1 and B
				// clip 2, each weighted 0.5 by a linear curve. Volume is at most 1, so the
				// position never passes the last index. At an integer position A and B hold the
				// same clip and B's weight is 0.
				float clipPosition = Mathf.Clamp((audioClipMove.Length-1)*volMovement, 0, audioClipMove.Length);
				
				int clipIndexA = Mathf.FloorToInt(clipPosition);
				int clipIndexB = Mathf.CeilToInt(clipPosition);
				
				sourceMoveA.audioClips[0] = audioClipMove[clipIndexA];
				sourceMoveB.audioClips[0] = audioClipMove[clipIndexB];
				
				float volA = crossfadeCurve.Evaluate(1.0f - (clipPosition - clipIndexA));
				float volB = crossfadeCurve.Evaluate(clipPosition - clipIndexA);
				
				sourceMoveA.volume = volA * volMovement;
				sourceMoveB.volume = volB * volMovement;
				
				if (sourceMoveA.volume > 0) {
					if (!sourceMoveA.isPlaying) {
						sourceMoveA.Play();
					}
				} else if (sourceMoveA.isPlaying) {
					sourceMoveA.Stop();
				}
				
				if(sourceMoveB.volume > 0)
				{
					if (!sourceMoveB.isPlaying) {
						sourceMoveB.Play();
					}
				} else if (sourceMoveB.isPlaying) {
					sourceMoveB.Stop();
				}
			}
			else
			{
				// Below minMagnitude both move sources stop, whatever their last volume.
				if (sourceMoveA.isPlaying) {
					sourceMoveA.Stop();
				}
				if (sourceMoveB.isPlaying) {
					sourceMoveB.Stop();
				}
			}
		}
		
		lastPosition = _transform.position;
	}
}
