/*
 * Fades a mesh's vertex colors between their original values and near-white over changeDuration
 * seconds. effectStart and effectReset only change the phase. Each frame, UpdateColor samples a
 * fade curve by the time elapsed since phaseChangeTime and moves STARTING to ON, or RESTARTING to
 * OFF, when the time runs out. SetPhase fires the EffectBase callbacks so listeners get the full
 * Started, Finished, Restarting, Restarted sequence even when a transition skips phases. Awake
 * caches the original colors, and every later brightness change lerps from that cache.
 */
using UnityEngine;

public class EffectTintMesh : EffectBase {
	public enum Phase { OFF, STARTING, ON, RESTARTING }

	public Phase phase;
	float phaseChangeTime;

	public float changeDuration = 0.3f;

	public AnimationCurve fadeInCurve;
	public AnimationCurve fadeOutCurve;

	MeshFilter meshFilter;
	Color[]	saturatedColors;

	public EffectTintMesh() {
		fadeInCurve		= AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);
		fadeOutCurve	= AnimationCurve.EaseInOut(0.0f, 1.0f, 1.0f, 0.0f);
	}

	void SetPhase(Phase newPhase) {
		// The key packs the pair of old and new phase as old + 4 * new; with four enum values each
		// pair is distinct, e.g. STARTING(1) to ON(2) gives 1 + 8 = 9.
		switch((int)phase + 4 * (int)newPhase) {
			// From starting
			case (int)Phase.STARTING + 4 * (int)Phase.STARTING:
				break;
			case (int)Phase.STARTING + 4 * (int)Phase.ON:
				callOnEffectFinished();
				break;
			case (int)Phase.STARTING + 4 * (int)Phase.RESTARTING:
				callOnEffectFinished();
				callOnEffectRestarting();
				break;
			case (int)Phase.STARTING + 4 * (int)Phase.OFF:
				callOnEffectFinished();
				callOnEffectRestarting();
				callOnEffectRestarted();
				break;
			// From on
			case (int)Phase.ON + 4 * (int)Phase.STARTING:
				callOnEffectRestarting();
				callOnEffectRestarted();
				callOnEffectStarted();
				break;
			case (int)Phase.ON + 4 * (int)Phase.ON:
				break;
			case (int)Phase.ON + 4 * (int)Phase.RESTARTING:
				callOnEffectRestarting();
				break;
			case (int)Phase.ON + 4 * (int)Phase.OFF:
				callOnEffectRestarting();
				callOnEffectRestarted();
				break;
			// From restarting
			case (int)Phase.RESTARTING + 4 * (int)Phase.STARTING:
				callOnEffectRestarted();
				callOnEffectStarted();
				break;
			case (int)Phase.RESTARTING + 4 * (int)Phase.ON:
				callOnEffectRestarted();
				callOnEffectStarted();
				callOnEffectFinished();
				break;
			case (int)Phase.RESTARTING + 4 * (int)Phase.RESTARTING:
				break;
			case (int)Phase.RESTARTING + 4 * (int)Phase.OFF:
				callOnEffectRestarted();
				break;
			// From off
			case (int)Phase.OFF + 4 * (int)Phase.STARTING:
				callOnEffectStarted();
				break;
			case (int)Phase.OFF + 4 * (int)Phase.ON:
				callOnEffectStarted();
				callOnEffectFinished();
				break;
			case (int)Phase.OFF + 4 * (int)Phase.RESTARTING:
				callOnEffectStarted();
				callOnEffectFinished();
				callOnEffectRestarting();
				break;
			case (int)Phase.OFF + 4 * (int)Phase.OFF:
				break;
		}


		phase = newPhase;
		// The timer restarts on every call, even a same-phase one, so calling effectStart during
		// STARTING begins the fade-in again from zero.
		phaseChangeTime = Time.time;
	}

	void Awake() {
		meshFilter		= GetComponent<MeshFilter>();

		// The original colors are copied once, so SetBrightness never compounds its tint over
		// repeated calls.
		saturatedColors	= new Color[meshFilter.mesh.colors.Length];
		meshFilter.mesh.colors.CopyTo(saturatedColors, 0);

		phase			= Phase.OFF;
		phaseChangeTime	= Time.time;

		SetBrightness(0.0f);
	}

	override public void effectStart() {
		SetPhase(Phase.STARTING);
	}

	override public void effectReset() {
		SetPhase(Phase.RESTARTING);
	}

	void Update() {
		UpdateColor();
	}

	public void UpdateColor() {
		switch(phase) {
			case Phase.STARTING:
				{
					float t = Mathf.Clamp01((Time.time - phaseChangeTime) / changeDuration);
					SetBrightness(fadeInCurve.Evaluate(t));
				}
				// The check comes after the brightness is set, so the last frame of a fade still
				// draws the curve's end value.
				if(Time.time >= phaseChangeTime + changeDuration) {
					SetPhase(Phase.ON);
				}
				break;
			case Phase.RESTARTING:
				{
					float t = Mathf.Clamp01((Time.time - phaseChangeTime) / changeDuration);
					SetBrightness(fadeOutCurve.Evaluate(t));
				}
				if(Time.time >= phaseChangeTime + changeDuration) {
					SetPhase(Phase.OFF);
				}
				break;
		}
	}
	
	void SetBrightness(float brightness) {
		// Oversaturate the colors a bit
		brightness *= 0.9f;

		Color[]	colors = new Color[saturatedColors.Length];

		for(int i = 0; i < colors.Length; ++i) {
			colors[i] = Color.Lerp(saturatedColors[i], Color.white, brightness);
		}

		meshFilter.mesh.colors = colors;
	}
}
