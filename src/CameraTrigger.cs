/*
 * A coarse trigger that reframes the following camera: while enabled, the hero entering it gives
 * CameraFollow this trigger's offset and limits.
 */
using UnityEngine;

public class CameraTrigger : Trigger {

	public Vector3 offset = new Vector3(0.0f, 0.0f, -4.0f);

	public Vector3 min =
		new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity);

	public Vector3 max =
		new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);

	protected override void OnCoarseTriggerEnter(){
		if(!enabled || CameraFollow.Instance == null)
			return;
		CameraFollow.Instance.offset = offset;
		CameraFollow.Instance.min = min;
		CameraFollow.Instance.max = max;
	}

}
