/*
 * Variant that places the rigidbody directly at the destination instead of moving it there at a
 * set speed.
 */
using UnityEngine;

public class ObjectPullerUnlimited: ObjectPuller
{
	public override void reset()
    {
		lastRot = 0;
        movableObject.rigidbody.position = startPos;
		destination = startPos;
	}

    protected override void executeMove()
    {
        if (movableObject.transform.position != destination)
        {
            movableObject.rigidbody.position = destination;
        }
	}
}
