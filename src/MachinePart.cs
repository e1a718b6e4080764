/*
 * A machine part (the fan, the crank) dragged by finger into its slot. Dragging works only while the
 * component is enabled and the part is not placed. When the part touches the slot trigger it snaps
 * there, is placed and raises onSnap. ResetPart takes it back to where Awake found it.
 */
using UnityEngine;

public class MachinePart : ObjectFingerMover
{
	public Transform slot;
	public bool placed = false;

	public event System.Action<MachinePart> onSnap;

	protected Vector3 startPos;

	public override void Awake()
	{
		base.Awake();
		startPos = movableObject.transform.position;
	}

	void OnEnable()
	{
		if (!placed)
			movable = true;
	}

	protected override void onFingerDown(int finger, Vector2 coords)
	{
		if (enabled && !placed)
			base.onFingerDown(finger, coords);
	}

	void OnTriggerEnter(Collider col)
	{
		if (enabled && !placed && slot != null && col.transform == slot)
			snap();
	}

	public void snap()
	{
		movableObject.transform.position = slot.position;
		destination = slot.position;
		movable = false;
		stopTouch();
		placed = true;
		if (onSnap != null)
			onSnap(this);
	}

	public void ResetPart()
	{
		placed = false;
		stopTouch();
		movableObject.transform.position = startPos;
		destination = startPos;
		movable = true;
	}
}
