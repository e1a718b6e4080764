/*
 * Fades the mesh's vertex colours between mostly grey and their original saturation, following
 * curves over changeDuration. effectStart and effectReset only change the phase. Update then
 * evaluates the curve from the last phase change, moving STARTING on to ON and RESTARTING on to
 * OFF once the time is up. Every transition passes through SetPhase, which raises the events lying
 * between the two phases, so listeners see the same sequence whichever phase it jumps from.
 */
using UnityEngine;

public class EffectGrayscaleMesh : EffectBase {

	public float changeDuration = 0.3f;
	public AnimationCurve fadeInCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
	public AnimationCurve fadeOutCurve = AnimationCurve.EaseInOut(0, 1, 1, 0);

	public enum Phase {
		OFF, STARTING, ON, RESTARTING
	}

	public Phase phase;
	private float phaseChangeTime;

	private MeshFilter meshFilter;
	private Color[] saturatedColors;

	private void SetPhase(Phase newPhase) {
		// The key is old + 4 × new, with OFF 0, STARTING 1, ON 2 and RESTARTING 3. E.g. ON →
		// RESTARTING gives 2 + 4 × 3 = 14. Keys for skipped steps, such as 1 for STARTING → OFF,
		// raise every event in between. Setting the same phase again (0, 5, 10, 15) raises nothing
		// but still resets phaseChangeTime, so a repeated start replays the fade from the curve's
		// beginning.
		switch ((int)phase + 4 * (int)newPhase) {
			case 5: // STARTING -> STARTING
				break;
			case 9: // STARTING -> ON
				callOnEffectFinished();
				break;
			case 13: // STARTING -> RESTARTING
				callOnEffectFinished();
				callOnEffectRestarting();
				break;
			case 1: // BIZARR
				callOnEffectFinished();
				callOnEffectRestarting();
				callOnEffectRestarted();
				break;
			case 6: // BIZARR
				callOnEffectRestarting();
				callOnEffectRestarted();
				callOnEffectStarted();
				break;
			case 10: // ON -> ON
				break;
			case 14: // ON -> RESTARTING
				callOnEffectRestarting();
				break;
			case 2: // ON -> OFF
				callOnEffectRestarting();
				callOnEffectRestarted();
				break;
			case 7: // BIZARR
				callOnEffectRestarted();
				callOnEffectStarted();
				break;
			case 11: // RESTARTING -> ON
				callOnEffectRestarted();
				callOnEffectStarted();
				callOnEffectFinished();
				break;
			case 15: // RESTARTING -> RESTARTING
				break;
			case 3: // RESTARTING -> OFF
				callOnEffectRestarted();
				break;
			case 4: // OFF -> STARTING
				callOnEffectStarted();
				break;
			case 8: // BIZARR
				callOnEffectStarted();
				callOnEffectFinished();
				break;
			case 12: // OFF -> RESTARTING
				callOnEffectStarted();
				callOnEffectFinished();
				callOnEffectRestarting();
				break;
			case 0: // OFF -> OFF
				break;
		}
		phase = newPhase;
		phaseChangeTime = Time.time;
	}

	void Awake() {
		meshFilter = GetComponent<MeshFilter>();
		// The original colours are copied once, and SetSaturation always works from this copy, so
		// repeated fades never compound. Awake then shows the mesh at saturation 0.
		saturatedColors = new Color[meshFilter.mesh.colors.Length];

		meshFilter.mesh.colors.CopyTo(saturatedColors, 0);

		phase = Phase.OFF;
		phaseChangeTime = Time.time;
		SetSaturation(0);
	}

	public override void effectStart() {
		SetPhase(Phase.STARTING);
	}

	public override void effectReset() {
		SetPhase(Phase.RESTARTING);
	}

	void Update() {
		UpdateColor();
	}

	public void UpdateColor() {
		switch (phase) {
			case Phase.STARTING:
				// Clamping keeps the curve input in 0..1. E.g. 0.15 s into a 0.3 s fade evaluates
				// the curve at 0.5.
				SetSaturation(fadeInCurve.Evaluate(Mathf.Clamp01((Time.time - phaseChangeTime) / changeDuration)));
				if (Time.time >= phaseChangeTime + changeDuration)
					SetPhase(Phase.ON);
				break;
			case Phase.RESTARTING:
				SetSaturation(fadeOutCurve.Evaluate(Mathf.Clamp01((Time.time - phaseChangeTime) / changeDuration)));
				if (Time.time >= phaseChangeTime + changeDuration)
					SetPhase(Phase.OFF);
				break;
		}
	}

	/// <summary>
	/// Input 0 maps to 0.1 and input 1 stays 1.
	/// </summary>
	private void SetSaturation(float saturation) {
		// 10% should always be colored
		saturation = (0.9f * saturation) + 0.1f;

		Color[] colors = new Color[saturatedColors.Length];
		for (int i = 0; i < colors.Length; ++i) {
			// Each vertex becomes saturation × original plus a grey of half of (1 − saturation) ×
			// its grayscale value. E.g. at input 0, saturation is 0.1, giving 0.1 × colour plus
			// 0.45 × grayscale.
			float grayChannel = 0.5f * (1.0f - saturation) * saturatedColors[i].grayscale;
			colors[i] = saturation * saturatedColors[i] + new Color(grayChannel, grayChannel, grayChannel);
		}
		meshFilter.mesh.colors = colors;
	}
}
