/*
 * Physics-driven finger mover. Instead of translating in late update, it pushes the Rigidbody
 * toward the destination in the dispatch fixed update. It sets the body's velocity, or calls
 * MovePosition for kinematic bodies. Late update only clamps this transform into range and caches
 * the weight force, which fixed update adds while manualGravity is on. Axis locks are applied to
 * each step rather than to the destination.
 */
using UnityEngine;

public class ObjectFingerMoverGrav : ObjectFingerMover
{
    public Vector3 velocity;
    public float powerCutOff = 1.0f;
    public bool manualGravity = true;

    private Vector3 force = new Vector3();

    public override void Awake()
    {
        base.Awake();
        // Hooked up after base.Awake, because that call creates the receiver.
        receiver.OnRecieverFixedUpdate += DispatchOnFixedUpdate;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        if (receiver != null)
            receiver.OnRecieverFixedUpdate -= DispatchOnFixedUpdate;
    }

    public override void DistpachOnEnable()
    {
        base.DistpachOnEnable();
        rigBody.WakeUp();
    }

    public override void DistpachOnDisable()
    {
        base.DistpachOnDisable();
        // Velocity is written only on non-kinematic bodies. The body then sleeps until the next
        // enable wakes it.
        if (!rigBody.isKinematic)
            rigBody.velocity = Vector3.zero;
        rigBody.Sleep();
    }

    /// <summary>
    /// Skips blockAxes, because locked axes are zeroed per step in DispatchOnFixedUpdate.
    /// </summary>
    protected override void moveObject(Vector2 coords)
    {
        newDestination(coords);
        destination = clampMinMax(destination);
    }

    protected override void onFingerDown(int finger, Vector2 coords)
    {
        RaycastHit hit;
        if (CameraManager.raycast(coords, out hit))
        {
            if (colider == hit.collider.gameObject)
            {
                fingerDown = finger;
                objectTouched = hit.point - movableObject.transform.position;
                Camera cam = CameraManager.GetCamera(CameraManager.CameraType.main);
                Vector3 screenSpace;
                screenSpace = cam.WorldToScreenPoint(movableObject.transform.position);
                scrCenterDif = (Vector2)screenSpace - coords;

                // Unlike the base, a touch sets the first destination at once when movable is on.
                // glueBlocked is not consulted here.
                if (movable == true)
                {
                    moveObject(coords);
                }
            }
        }
    }
    public override void DispatchOnLateUpdate()
    {
        transform.position = clampMinMax(transform.position);
        // Weight force is mass times gravity, applied later in the fixed update.
        force = Physics.gravity * rigBody.mass;
     
    }

    public void DispatchOnFixedUpdate()
    {
        if (manualGravity)
        {
            rigBody.AddForce(force, ForceMode.Force);
        }
        if (fingerDown != -1 && destination != movableObject.transform.position)
        {
            // A step is fixedDeltaTime*0.01*moveSpeed, capped at the remaining distance. With
            // fixedDeltaTime 0.02 and moveSpeed 8, the step is 0.0016 and vel is 0.0016/0.02 =
            // 0.08 units per second.
            const float diff = 0.01f;
            Vector3 differentialToReachCoords = destination - movableObject.transform.position;
            Vector3 objPos = movableObject.transform.position;
            Vector3 diffDir = differentialToReachCoords.normalized;
            float step = Time.fixedDeltaTime * diff * moveSpeed;
            float sqrD = differentialToReachCoords.sqrMagnitude;
            // Compares squared lengths so the square root is taken only when the step would
            // overshoot.
            if (step * step > sqrD)
            {
                step = Mathf.Sqrt(sqrD);
            }
            Vector3 oneStep = diffDir * step;
            Vector3 vel = oneStep / Time.fixedDeltaTime;
            Vector3 newPos = objPos + oneStep;
            if (!moveOnX)
            {
                vel.x = 0.0f;
                newPos.x = objPos.x;
            }
            if (!moveOnY)
            {
                vel.y = 0.0f;
                newPos.y = objPos.y;
            }
            if (rigBody != null)
            {
                if (!rigBody.isKinematic)
                {
                    // Keeps the body's velocity from before it is overwritten.
                    velocity = rigBody.velocity;
                    rigBody.velocity = vel;
                }
                else
                {
                    rigBody.MovePosition(newPos);
                }
            }
            else
            {
                movableObject.transform.position = newPos;
            }
        }
    }
}
