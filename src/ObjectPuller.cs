/*
 * Moves an object along a fixed direction in proportion to a wheel's rotation ratio. Each frame,
 * Update reads the ratio; when it counts as a change, the destination becomes startPos plus the
 * normalized smer scaled by the ratio and nasobitel. FixedUpdate then steps the object toward that
 * destination through Movement.translate at moveSpeed. reset returns the object, the destination
 * and the stored ratio to their start values.
 */
using UnityEngine;

public class ObjectPuller : MonoBehaviour
{
	public GameObject movableObject;
	public WheelRotator wheel;
	public bool oneWay;

	protected Rigidbody rigBody;
	
	public Vector3 startPos;
	public Vector3 destination;
	public float lastRot = 0;

	public Vector3 smer = Vector3.up;
	public float nasobitel = 1.0f;
	
	public float moveSpeed = 8.0f;
	
	protected bool hasToMove = false;

    void Awake()
    {
		if (movableObject == null) movableObject = gameObject;
		startPos = movableObject.transform.position;
		rigBody = movableObject.GetComponent<Rigidbody>();
        if (rigBody != null) rigBody.centerOfMass = Vector3.zero;
		if (wheel != null) lastRot = wheel.getRotationRatio();
		destination = startPos;
    }
	
	public virtual void reset()
    {
		lastRot = 0;
        if (rigBody != null) rigBody.centerOfMass = Vector3.zero;
		if (rigBody != null) rigBody.MovePosition(startPos);
		movableObject.transform.position = startPos;
		destination = startPos;
	}
	
	protected virtual bool newDestination()
    {
        float rotRatio = wheel.getRotationRatio();
		
		if((oneWay == true && rotRatio >= lastRot) ||  (oneWay == false && rotRatio != lastRot) )
        {
			destination = startPos + smer.normalized * rotRatio * nasobitel;
			lastRot = rotRatio;
			return true;
		}
		return false;
	}

    protected virtual void executeMove()
    {
        if (movableObject.transform.position != destination)
        {
            //direct use of rigidbody is unexpected problem for colliders
			Movement.translate(movableObject, destination, moveSpeed, false, false);
        }
	}

	protected virtual void Update()
    {
        if (wheel == null) return;
        float rotRatio = wheel.getRotationRatio();
		// With oneWay set, a ratio lower than the last one is ignored, so the object does not move
		// back toward startPos until reset.
		if((oneWay == true && rotRatio >= lastRot) ||  (oneWay == false && rotRatio != lastRot) )
        {
			// Example: smer (0,2,0), ratio 0.5 and nasobitel 4 give startPos + (0,2,0), because
			// smer is normalized first.
			destination = startPos + smer.normalized * rotRatio * nasobitel;
			lastRot = rotRatio;
			hasToMove = true;
		}
        else
        {
			// The object keeps moving until it reaches the last accepted destination.
			hasToMove = movableObject.transform.position != destination;
		}
	}

    void FixedUpdate()
    {
        // The move itself happens in the physics step; Update only decides whether one is needed.
        if (wheel != null && hasToMove)
        {
		    executeMove();
		}
	}
	
	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.red;
		if (wheel != null)
		{
			GameObject go;
			if (movableObject != null)go = movableObject; else go = gameObject;
			
			Gizmos.DrawSphere(wheel.transform.position, .1f);
			Gizmos.DrawLine(wheel.transform.position, go.transform.position);
			Gizmos.DrawWireSphere(go.transform.position, .1f);
		}
	}
}
