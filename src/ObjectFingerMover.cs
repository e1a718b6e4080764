/*
 * Lets a finger drag a scene object. A touch whose raycast hits this object's collider claims that
 * finger and records the screen offset from the touch to the object's center. Later moves of that
 * finger become a world-space destination, which is clamped to a rectangle around an anchor and
 * locked on disabled axes. Each dispatch late update translates the object toward that destination
 * at moveSpeed. Finger-gesture subscriptions follow the enable and disable callbacks of a
 * CentralDispatch receiver built from the movement range. Player contact, or a glue holding a
 * player, halts motion by setting the destination to the current position.
 */
using UnityEngine;

public class ObjectFingerMover : TouchButton
{
    public float moveSpeed = 8;
    public bool moveOnX = true;
    public bool moveOnY = true;
    public GameObject movableObject;
    public bool detriggerOnCharContact = false;
    public PlatformGlue[] detriggerGlue;
    /// <summary>
    /// min and max are offsets from anchorMinMax. An infinite limit on either side of an axis turns
    /// off clamping for that axis in clampMinMax.
    /// </summary>
    public Vector2 min = new Vector2(Mathf.NegativeInfinity, Mathf.NegativeInfinity);
    public Vector2 max = new Vector2(Mathf.Infinity, Mathf.Infinity);
    public Vector3 anchorMinMax = Vector3.zero;
    public bool movable = true;

    protected Vector3 objectTouched;
    protected Vector2 scrCenterDif = new Vector2();
    /// <summary>
    /// The point the object is moved toward. Setting it to the object's current position is how
    /// this class halts motion.
    /// </summary>
    public Vector3 destination = new Vector3();
    public bool glueBlocked = false;
    public bool fingerDesolidify = false;
    protected Rigidbody rigBody;

    protected CentralDispatchReceiver receiver;
    public Bounds bounds;

    /// <summary>
    /// The base Awake is not called. Finger subscriptions are left to the receiver's enable
    /// callback instead of being made here.
    /// </summary>
    public override void Awake()
    {
        fingerDown = -1;
        isMouseDown = false;
        if (movableObject == null)
        {
            movableObject = this.gameObject;

        }
        rigBody = movableObject.GetComponent<Rigidbody>();
        colider = gameObject;
        destination = movableObject.transform.position;
        bounds = new Bounds();
        // The receiver bounds span the clamp rectangle, with z from -0.5 to 0.5, then grow by 0.5
        // in size on each axis. For example, min (-2,-1), max (2,1) and a zero anchor give a box
        // from (-2.25,-1.25,-0.75) to (2.25,1.25,0.75).
        Vector3 min0 = anchorMinMax + new Vector3(this.min.x, min.y, -0.5f);
        Vector3 max0 = anchorMinMax + new Vector3(this.max.x, max.y, 0.5f);
        bounds.SetMinMax(min0, max0);
        bounds.Expand(0.5f);
        receiver = CentralDispatch.Add(new CentralDispatchReceiver(this, bounds));
        receiver.OnRecieverUpdate += DispatchOnLateUpdate;
        receiver.OnRecieverEnable += DistpachOnEnable;
        receiver.OnRecieverDisable += DistpachOnDisable;
        // Starts detached from finger events until the receiver reports an enable.
        DistpachOnDisable();
    }

    public override void OnDestroy()
    {
        if (receiver != null)
        {
            receiver.OnRecieverUpdate -= DispatchOnLateUpdate;
            receiver.OnRecieverEnable -= DistpachOnEnable;
            receiver.OnRecieverDisable -= DistpachOnDisable;
            receiver.Destroy();
            receiver = null;
        }
        // Runs even without a receiver. Removing handlers that were never added leaves a C# event
        // unchanged.
        DistpachOnDisable();
    }

    public virtual void DistpachOnEnable()
    {
        FingerGestures.OnFingerDown += onFingerDown;
        FingerGestures.OnFingerMove += onFingerMove;
        FingerGestures.OnFingerUp += onFingerUp;
        isMouseDown = false;
    }

    public virtual void DistpachOnDisable()
    {
        FingerGestures.OnFingerDown -= onFingerDown;
        FingerGestures.OnFingerMove -= onFingerMove;
        FingerGestures.OnFingerUp -= onFingerUp;
        fingerDown = -1;
        isMouseDown = false;
    }

    /// <summary>
    /// Hands an already claimed finger to this mover. Resetting destination stops the object from
    /// heading toward an old target.
    /// </summary>
    public void setFinger(int finger)
    {
        Debug.Log("setting finger: " + name + " f: " + finger);
        fingerDown = finger;
        destination = movableObject.transform.position;
    }

    /// <summary>
    /// Unlike stopObject, this also clears movable, so finger moves are ignored until Clickable or
    /// leaving player contact sets it again.
    /// </summary>
    public void stop()
    {
        movable = false;
        destination = movableObject.transform.position;
    }

    /// <summary>
    /// Overridable halt used by checkDetriggerGlues. It leaves movable untouched.
    /// </summary>
    protected virtual void stopObject()
    {
        destination = movableObject.transform.position;
    }

    public void copyAnchor(ObjectFingerMover ofm)
    {
        anchorMinMax = ofm.anchorMinMax;
        min = ofm.min;
        max = ofm.max;
    }

    /// <summary>
    /// Only a hit on colider claims the finger. Keeping scrCenterDif stops the object's center from
    /// snapping under the fingertip on the first move.
    /// </summary>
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
                isMouseDown = true;
            }
        }
    }
    
    /// <summary>
    /// Moves are ignored for other fingers, when movable is off, and while a detrigger glue holds a
    /// player.
    /// </summary>
    protected virtual void onFingerMove(int finger, Vector2 coords)
    {
        if (finger == fingerDown && movable == true && glueBlocked == false)
        {
            moveObject(coords);
        }
    }

    /// <summary>
    /// Converts the touch plus the stored offset back to world space at the object's current camera
    /// depth. For example, a touch at (300,200) with offset (20,-10) targets screen point
    /// (320,190).
    /// </summary>
    protected void newDestination(Vector2 coords)
    {
        Camera cam = CameraManager.GetCamera(CameraManager.CameraType.main);
        Vector3 screenSpace;
        screenSpace = cam.WorldToScreenPoint(movableObject.transform.position);
        Vector2 coordsPosition = (coords + scrCenterDif);
        destination = cam.ScreenToWorldPoint(new Vector3(coordsPosition.x, coordsPosition.y, screenSpace.z));


    }

    /// <summary>
    /// Clamps an axis only when both of its limits are finite. For example, anchor x 5, min.x -2
    /// and max.x 3 keep x within 3..8. z passes through unchanged.
    /// </summary>
    protected Vector3 clampMinMax(Vector3 vector)
    {

        if (!float.IsInfinity(min.x) && !float.IsInfinity(max.x))
            vector.x = Mathf.Clamp(vector.x, anchorMinMax.x + min.x, anchorMinMax.x +  max.x);
        if (!float.IsInfinity(min.y) && !float.IsInfinity(max.y))
            vector.y = Mathf.Clamp(vector.y, anchorMinMax.y + min.y, anchorMinMax.y +  max.y);
        return vector;
    }

    /// <summary>
    /// Locked axes take the object's current coordinate, so a drag changes only the enabled axes.
    /// </summary>
    protected Vector3 blockAxes(Vector3 vector)
    {
        if (!moveOnX)
            vector.x = movableObject.transform.position.x;
        if (!moveOnY)
            vector.y = movableObject.transform.position.y;
        return vector;
    }
    /// <summary>
    /// The order is offset mapping, then range clamp, then axis lock.
    /// </summary>
    protected virtual void moveObject(Vector2 coords)
    {
        newDestination(coords);
        destination = clampMinMax(destination);
        destination = blockAxes(destination);
    }

    /// <summary>
    /// Clears glueBlocked on every call. It sets the flag and halts the object at the first
    /// non-null glue with a player attached.
    /// </summary>
    public bool checkDetriggerGlues()
    {
        glueBlocked = false;
        foreach (PlatformGlue glue in detriggerGlue)
        {
            if(glue == null) continue;
            if (glue.playerObject != null)
            {
                glueBlocked = true;
                stopObject();
                break;
            }
        }
        return glueBlocked;
    }

    public void unparent()
    {
        foreach (PlatformGlue glue in detriggerGlue)
        {
            if (glue == null) continue;
            glue.unparent(glue.playerObject);
        }
    }

    /// <summary>
    /// The glue check runs before translation, so a glue holding a player freezes the destination
    /// in the same update.
    /// </summary>
    public virtual void DispatchOnLateUpdate()
    {
        checkDetriggerGlues();
        if (movableObject.transform.position != destination)
            Movement.translate(movableObject, destination, moveSpeed, false, false);
    }

    /// <summary>
    /// Player contact disables dragging, pins the destination and drops the finger, so later moves
    /// of that finger do nothing.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (detriggerOnCharContact == true && other.gameObject.tag =="Player")
        {
            movable = false;
            destination = movableObject.transform.position;
            fingerDown = -1;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (detriggerOnCharContact == true && other.gameObject.tag == "Player")
        {
            if (movable == false)
                movable = true;
        }
    }

    /// <summary>
    /// Disabling the collider also stops raycasts from hitting the object, so onFingerDown cannot
    /// claim a finger.
    /// </summary>
    public void Clickable(bool value)
    {
        movable = value;
        if (this.collider != null)
            collider.enabled = value;
    }

    /// <summary>
    /// The first box shows the clamp rectangle at z 0, and the sphere marks the anchor. The magenta
    /// box shows the receiver bounds.
    /// </summary>
    protected virtual void OnDrawGizmosSelected()
    {
        Bounds bounds = new Bounds(Vector3.zero, Vector3.one);
        bounds.SetMinMax(new Vector3(min.x + anchorMinMax.x, min.y + anchorMinMax.y, 0.0f), new Vector3(max.x + anchorMinMax.x, max.y + anchorMinMax.y, 0.0f));
        Gizmos.DrawWireCube(bounds.center, bounds.size);
        Gizmos.DrawSphere(anchorMinMax, 0.1f);
        
        Gizmos.color = Color.magenta;
                Gizmos.DrawWireCube(this.bounds.center, this.bounds.size);
    }
}
