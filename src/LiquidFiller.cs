/*
 * One liquid surface of a multi-filler: the filler controller moves target from start to end,
 * both offsets from the controller's position.
 */
using UnityEngine;

[System.Serializable]
public class LiquidFiller {
	public Transform target;
	public Vector3 start;
	public Vector3 end;
}
