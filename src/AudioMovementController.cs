/*
 * Drives a still loop, a move loop and a one-shot release sound from how far the watched transform
 * moved since the last update. Awake registers with CentralDispatch and subscribes
 * DispatchOnUpdate, then builds one child EffectAudio per assigned clip from clones of
 * audioParams. Each dispatched update turns movement into a 0..1 volume that rises ten times
 * faster than it falls. It can zero that volume when movement is off a chosen direction,
 * crossfades still against move, and fires the release sound when a loud movement starts fading.
 * setProxyTransform swaps the watched transform and resets this state.
 */
using UnityEngine;

public class AudioMovementController : MonoBehaviour
{
	public AudioClip audioClipStill;
	
	public AudioClip audioClipMove;
	
	public AudioClip audioClipReleased;
	
	protected EffectAudio sourceStill;
	
	protected EffectAudio sourceMove;
	
	protected EffectAudio sourceReleased;
	
	private Vector3 lastPosition;
	
	protected Transform _transform;
	
	public AudioParams audioParams;
	
	private CentralDispatchReceiver receiver;
	
	private float volMovement = 0;
	
	public float maxMagnitude = 0.2f;
	public float fadeout = 0.02f;
	public float limitDirectionAngle = -1;
	private float limitDirectionAngleThreshold = 45;
	
	public Bounds bounds = new Bounds(
		Vector3.zero,
		Vector3.one);
	
	protected void Awake () {
		_transform = transform;
		
		lastPosition = _transform.position;
		
		// The receiver's bounds are computed once here from the Awake position, while
		// OnDrawGizmosSelected draws them around the current position.
		receiver = CentralDispatch.Add(new CentralDispatchReceiver(this, new Bounds(transform.position+bounds.center,bounds.size)));
		receiver.OnRecieverUpdate+=DispatchOnUpdate;
		
		if (audioClipStill != null) {
			GameObject childA = new GameObject("SoundStill");
			childA.transform.parent = _transform;
			childA.transform.localPosition = Vector3.zero;
			
			sourceStill = childA.AddComponent<EffectAudio>();
			sourceStill.audioClips = new AudioClip[]{audioClipStill};
			sourceStill.audioParams = audioParams.Clone();
			sourceStill.audioParams.loop = true;
			sourceStill.RebuildSourceFromAudioParams();
		}
		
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
		
		if (audioClipReleased != null) {
			GameObject childC = new GameObject("SoundReleased");
			childC.transform.parent = _transform;
			childC.transform.localPosition = Vector3.zero;
			
			sourceReleased = childC.AddComponent<EffectAudio>();
			sourceReleased.audioClips = new AudioClip[]{audioClipReleased};
			sourceReleased.audioParams = audioParams.Clone();
			sourceReleased.audioParams.loop = false;
			sourceReleased.RebuildSourceFromAudioParams();
		}
	}
	
	void DispatchOnUpdate()
	{
		//HACK: Cannot currently remove this from central dispatch
		//so using this hack for now, should be refactored later
		if(!this || !_transform)
		{
			return;
		}
		
		float oldVol = volMovement;
		// This is distance per update rather than speed, so whether maxMagnitude is exceeded
		// depends on how far the object travels between calls.
		float moveMagnitude = (_transform.position - lastPosition).magnitude;
		
		if (moveMagnitude > maxMagnitude) {
			// With fadeout 0.02 and a 1/60 s update, a moving update adds about 8.3 (clamped to 1)
			// and a still one removes about 0.83, so the sound starts at once and fades over about
			// two updates.
			volMovement += Time.deltaTime / fadeout * 10.0f;
		} else {
			volMovement -= Time.deltaTime / fadeout;
		}
		
		volMovement = Mathf.Clamp01(volMovement);
		
		// A limitDirectionAngle of 0 or less disables the direction filter. The angle below runs
		// clockwise in degrees: 0 for moving up, 90 right, 180 down and 270 left, kept in 0..360.
		if(volMovement > 0 && limitDirectionAngle > 0 && moveMagnitude > 0)
		{
			float angle = Mathf.Atan2(-(_transform.position.y - lastPosition.y), _transform.position.x - lastPosition.x )*Mathf.Rad2Deg + 90;
			if(angle < 0)
			{
				angle += 360;
			}
			// Movement more than 45 degrees away from the chosen direction silences the move loop
			// immediately, not by fading.
			if(Mathf.Abs(Mathf.DeltaAngle(angle, limitDirectionAngle)) > limitDirectionAngleThreshold)
			{
				volMovement = 0;
			}
		}
		
		if (audioClipReleased != null) {
			// Release fires on the update where volume drops from above 0.5 while the one-shot is
			// idle; a direction cut to 0 also counts as a drop.
			if (volMovement < oldVol && oldVol > 0.5f && !sourceReleased.isPlaying) {
				sourceReleased.volume = audioParams.volume;
				sourceReleased.Play();
			}
		}
		
		if (audioClipStill != null) {
			// The still loop stops only when the movement volume reaches exactly 1.
			sourceStill.volume = 1 - volMovement;
			if (sourceStill.volume > 0) {
				if (!sourceStill.isPlaying) {
					sourceStill.Play();
				}
			} else if (sourceStill.isPlaying) {
				sourceStill.Stop();
			}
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
		
		// Stored after use, so the next update measures movement from here.
		lastPosition = _transform.position;
	}
	
	/// <summary>
	/// Resetting lastPosition keeps the jump between transforms from counting as movement. With
	/// null, lastPosition is kept and DispatchOnUpdate returns early while _transform is null.
	/// </summary>
	public void setProxyTransform(Transform t) {
		_transform = t;
		
		if (_transform != null) {
			lastPosition = _transform.position;
		}
		volMovement = 0;
		
		if (sourceMove != null) {
			sourceMove.Stop();
		}
		if (sourceStill != null) {
			sourceStill.Stop();
		}
		if (sourceReleased != null) {
			sourceReleased.Stop();
		}
	}
	void OnDrawGizmosSelected () {
		Gizmos.color = Color.magenta;
		Gizmos.DrawWireCube(transform.position+bounds.center, bounds.size);
	}
}
