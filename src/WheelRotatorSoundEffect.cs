/*
 * Turns wheel rotation into a looping sound through LoopCrossFader. Each frame's angle change sets
 * crossFade, and a smoothed speedVolume scales both sources. finalAudio plays once the wheel
 * crosses 95% of maxAngle.
 */
using UnityEngine;

public class WheelRotatorSoundEffect : LoopCrossFader {
	
	public WheelRotator wheelRotator;
	
	public bool oneWayOnly = true;
	
	public EffectAudio finalAudio;
	
	private float lastAngle;

	private float max;
	private float speedVolume;
	
	protected override void Awake() {
		
		base.Awake();
		
		if (wheelRotator == null) return;
		
		lastAngle = wheelRotator.destAngle;
	}
	
	protected override void Update() {
		
		if (wheelRotator == null) return;
		
		base.Update();
		
		// With oneWayOnly, turning backwards resets the reference angle and silences the sound at
		// once.
		if (oneWayOnly && lastAngle > wheelRotator.angle) {
			lastAngle = wheelRotator.angle;
			speedVolume = 0f;
		}
		
		// Example: an angle change of 10 in one frame gives 0.5; a change of 20 or more gives 1.
		crossFade = Mathf.Clamp01(Mathf.Abs(wheelRotator.angle - lastAngle) * 0.05f);
		
		// Moves speedVolume toward five times crossFade at a rate of 10 per second, so speed
		// changes are heard smoothly.
		speedVolume += (crossFade * 5f - speedVolume) * Time.deltaTime* 10f;
		
		if (speedVolume < 0.01f) speedVolume = 0f;
		
		// Fires only on the frame the angle crosses the threshold going up.
		if (wheelRotator.angle > wheelRotator.maxAngle* 0.95f && lastAngle < wheelRotator.maxAngle* 0.95f && finalAudio != null) {
			finalAudio.Play();
		}
		
		lastAngle = wheelRotator.angle;
	}
	
	protected override void UpdateVolume() {
		AudioSourceA.volume = masterSoundVolume * leftSoundVolume * speedVolume * _volume;
		AudioSourceB.volume = masterSoundVolume * rightSoundVolume * speedVolume * _volume;
	}
}
