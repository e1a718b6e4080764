/*
 * Fills a row of liquid surfaces from a tap wheel. While enableFlow is on, progress rises by maxFlow
 * per second times the wheel's rotation ratio (the tap's opening) and is spread across the liquid
 * fillers so they fill one after another. A fill sound fades in while progress moves. Reset, run on
 * Awake and by the puzzle, zeroes progress, the wheel and the sound.
 */
using UnityEngine;

public class MultiLiquidFillerController : MonoBehaviour {
	public LiquidFiller[] liquidFillers;
	public WheelRotator wheel;
	public float progress;
	public float maxFlow = 0.1f;
	public bool enableFlow;
	public EffectAudio audioFill;

	private float fillVolume;
	private float lastProgress;

	void Awake() {
		Reset();
	}

	void Update() {
		float deltaTime = Time.deltaTime;

		if(Mathf.Abs(progress - lastProgress) > 0.001f) {
			fillVolume = Mathf.Lerp(fillVolume, 1.0f, deltaTime * 10.0f);
		}
		else {
			fillVolume = Mathf.Lerp(fillVolume, 0.0f, deltaTime * 10.0f);
		}
		lastProgress = progress;

		if(audioFill != null) {
			audioFill.volume = fillVolume;
			if(fillVolume > 0.0f) {
				if(!audioFill.isPlaying)
					audioFill.Play();
			}
			else if(audioFill.isPlaying) {
				audioFill.Stop();
			}
		}

		if(enableFlow && wheel != null) {
			progress = Mathf.Clamp01(progress + maxFlow * Mathf.Clamp01(wheel.getRotationRatio()) * deltaTime);
		}

		if(liquidFillers != null) {
			float r = progress * liquidFillers.Length;
			int index = Mathf.FloorToInt(r);
			Vector3 pos = transform.position;
			for(int i = 0; i < liquidFillers.Length; ++i) {
				LiquidFiller lf = liquidFillers[i];
				if(lf == null || lf.target == null)
					continue;
				if(i == index)
					lf.target.position = pos + Vector3.Lerp(lf.start, lf.end, r - index);
				else if(i < index)
					lf.target.position = pos + lf.end;
				else
					lf.target.position = pos + lf.start;
			}
		}
	}

	public void Reset() {
		if(wheel != null) {
			wheel.angle = 0.0f;
			wheel.destAngle = 0.0f;
		}
		progress = 0.0f;
		fillVolume = 0.0f;
		lastProgress = 0.0f;

		if(audioFill != null)
			audioFill.Stop();
	}
}
