/*
 * Fills a row of liquid surfaces from a tap wheel. While enableFlow is on, progress rises by maxFlow
 * per second times the wheel's rotation ratio (the tap's opening) and is spread across the liquid
 * fillers so they fill one after another. Reset, run on Awake and by the puzzle, zeroes progress and
 * the wheel.
 */
using UnityEngine;

public class MultiLiquidFillerController : MonoBehaviour {
	public LiquidFiller[] liquidFillers;
	public WheelRotator wheel;
	public float progress;
	public float maxFlow = 0.1f;
	public bool enableFlow;

	void Awake() {
		Reset();
	}

	void Update() {
		float deltaTime = Time.deltaTime;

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
	}
}
