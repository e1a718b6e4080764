/*
 * Reuses the puller logic for rotation. The destination is a set of Euler angles, startPos plus
 * the normalized smer scaled by the ratio and nasobitel, and it is written directly to the
 * object's eulerAngles.
 */
using UnityEngine;

public class ObjectRotatorWheel : ObjectPuller
{
    void Awake()
    {
		if (wheel != null)
        {
			lastRot = wheel.getRotationRatio();
            newDestination();
		}
        
        startPos = transform.localRotation.eulerAngles;
		if (movableObject == null) movableObject = gameObject;
		rigBody = movableObject.GetComponent<Rigidbody>();
    }
	
    public override void reset()
    {
		destination = startPos;
		lastRot = 0;
		movableObject.transform.eulerAngles = destination;
	}
	
	protected override bool newDestination()
    {
		float rotRatio = wheel.getRotationRatio();
        // Without oneWay every ratio is accepted, and the method returns true in either case.
        if ((oneWay == true && rotRatio >= lastRot) ||  (oneWay == false))
        {
			destination = startPos + smer.normalized * rotRatio * nasobitel;
			lastRot = rotRatio;
		}
		
		return true;
	}


    protected override void executeMove()
    {
        movableObject.transform.eulerAngles = destination;
	}
}
