/*
 * An EffectAudio whose volume follows rotation. UpdateMuting measures the angle turned since the
 * previous call and ramps rotationVolume up fast while turning and down slower while still. The
 * overrides scale the base volume by rotationVolume and report muted once it reaches 0, and
 * PlayOnAwake is forced on before the base Awake runs.
 */
using UnityEngine;
public class AudioRotatorController : EffectAudio {
	private Quaternion lastAngle;
	public float fadeout = 0.02f;
	public float threshold = 0.1f;
	
	public float rotationVolume = 0;
	
	protected override void Awake() {
		PlayOnAwake = true;
		
		rotationVolume = 0;
		
		lastAngle = transform.rotation;
		
		base.Awake();
	}
	protected override float getCurrentVolume() {
		return base.getCurrentVolume() * rotationVolume;
	}
	protected override void UpdateMuting() {
		float rotationAmount = 0;
		rotationAmount = Mathf.Abs(Quaternion.Angle(lastAngle, transform.rotation));
		if (rotationAmount < threshold) {
			rotationAmount = 0;
		}
		if(rotationAmount > 0) {
			rotationVolume += Time.deltaTime / fadeout * 10.0f;
		} else {
			rotationVolume -= Time.deltaTime / fadeout;
		}
		rotationVolume = Mathf.Clamp01(rotationVolume);
		
		lastAngle = transform.rotation;
		
		base.UpdateMuting();
	}
	protected override bool isMuted {
		get {
			return base.isMuted || rotationVolume <= 0.0f;
		}
	}
}
