/*
 * An ObjectMover that wanders: while no move(target) is given it keeps flying to random points
 * within radius of the start position. move(target) goes to that point and stays; stop() halts it.
 */
using UnityEngine;

public class ObjectRandomMover : ObjectMover
{
	public float radius = 1f;

	private Vector3 startPos;
	private bool wandering = true;

	void Awake()
	{
		_transform = transform;
		startPos = _transform.position;
		to = startPos;
	}

	public void setStartPos(Vector3 p)
	{
		startPos = p;
	}

	void Update()
	{
		if (!moving) return;
		if (executeMove(to)) {
			if (wandering) {
				Vector3 r = Random.insideUnitCircle * radius;
				to = startPos + r;
			} else {
				moving = false;
			}
		}
	}

	public new void move(Vector3 kam)
	{
		wandering = false;
		base.move(kam);
	}
}
