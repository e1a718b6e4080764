/*
 * Pinch-to-split variant of the finger mover. One finger drags the object as in the base class. A
 * pinch whose two touches both hit the object records their world points. Once the points spread
 * pinchTreshold units further apart than at the start, it destroys movableObject and spawns
 * splitPrefab at each point. It subscribes to finger and pinch events directly in Awake instead of
 * through a CentralDispatch receiver. Finger slots use -1 for empty, and lifting the first finger
 * moves the second slot's data into the first.
 */
using UnityEngine;

public class ObjectFingerPincherZaloha : ObjectFingerMover
{
    public GameObject splitPrefab;

    protected Vector3 worldSpacePoint1;
	protected Vector3 objectTouched2;
	protected Vector2 scrCenterDif2 = new Vector2();
    /// <summary>
    /// Second-finger counterparts of fingerDown, objectTouched and scrCenterDif. -1 means no second
    /// finger.
    /// </summary>
    protected int fingerDown2 = -1;

    protected Vector3 worldSpacePoint2;

    public float startDistance = 0;
    public float fingerDistance = 0;
    /// <summary>
    /// Extra world-space spread, beyond the starting distance, that triggers a split.
    /// </summary>
    public float pinchTreshold = 2.0f;
    public bool pinching = false;
    /// <summary>
    /// Sets up the base fields itself without calling the base Awake, so no receiver or bounds are
    /// created. Finger handlers are live from creation.
    /// </summary>
    public override void Awake()
	{
        this.useGUILayout = false;
		if (movableObject == null)
		{
			movableObject = this.gameObject;
			
		}
		rigBody = movableObject.GetComponent<Rigidbody>();
		colider = gameObject;
		destination = movableObject.transform.position;
        FingerGestures.OnFingerDown += onFingerDown;
        FingerGestures.OnFingerMove += onFingerMove;
        FingerGestures.OnFingerUp += onFingerUp;

        FingerGestures.OnPinchBegin += onPinchBegin;
        FingerGestures.OnPinchMove += onPinchMove;
        FingerGestures.OnPinchEnd += onPinchEnd;

        }

    /// <summary>
    /// With no receiver, the base call skips receiver teardown, and its DistpachOnDisable removes
    /// the down, move and up handlers added in Awake.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        FingerGestures.OnPinchBegin -= onPinchBegin;
        FingerGestures.OnPinchMove -= onPinchMove;
        FingerGestures.OnPinchEnd -= onPinchEnd;
    }

    /// <summary>
    /// Returns how many of the two touches hit this object, from 0 to 2. A world point is refreshed
    /// only for a touch that hits, so a miss keeps the previous point.
    /// </summary>
    protected int updatePinchVars(Vector2 coords, Vector2 coords2)
    {
        RaycastHit hit;
        int count= 0;
        if (CameraManager.raycast(coords, out hit))
        {
            if (colider == hit.collider.gameObject)
            {
                worldSpacePoint1 = getWorldPoint(coords);
                count++;
            }
        }
        if (CameraManager.raycast(coords2, out hit))
        {
            if (colider == hit.collider.gameObject)
            {
                worldSpacePoint2 = getWorldPoint(coords2);
                count++;
            }
        }
        return count;
    }

    void onPinchBegin(Vector2 coords, Vector2 coords2)
    {
        Debug.Log("beginning pinch: " + coords + coords2);
        int count = updatePinchVars(coords, coords2);
        Debug.Log("debugovani pinche ====================================: " + count);
        // A pinch counts only if both touches start on this object.
        if (count == 2)
        {
            pinching = true;
            startDistance = computePinchDistance();
            fingerDistance = startDistance;
        }
    }

    void onPinchMove(Vector2 coords, Vector2 coords2, float how)
    {
        Debug.Log("moving pinch: " + coords + coords2 + how);
        if (!pinching)
            return;
        updatePinchVars(coords, coords2);
        // Distance grows as the fingers spread apart.
        fingerDistance = computePinchDistance();
        checkPinchDistance();
    }
    void onPinchEnd(Vector2 coords, Vector2 coords2)
    {
        Debug.Log("ending pinch: " + coords + coords2);
        // Only clears the flag. The stored distances stay until the next pinch begins.
        pinching = false;
    }

    protected bool isPinch()
    {
        if (fingerDown != -1 && fingerDown2 != -1)
            return true;
        else
            return false;
    }

    protected float computePinchDistance()
    {
        float distance = Vector3.Distance(worldSpacePoint1, worldSpacePoint2);
        return distance;
    }

    protected void spawnMrak(Vector3 pos)
    {
        Instantiate(splitPrefab, pos, Quaternion.identity);
    }

    protected void deleteMrak(GameObject go)
    {
        ObjectFingerMover ofm = go.GetComponent<ObjectFingerMover>();
        Destroy(ofm.movableObject);
    }

    /// <summary>
    /// For example, a start distance of 1.5 with a threshold of 2 splits once the points are 3.5
    /// apart. Pinching inward makes the difference negative, so it never splits.
    /// </summary>
    protected void checkPinchDistance()
    {
        if (fingerDistance - startDistance >= pinchTreshold)
        {
            Destroy(movableObject);
            spawnMrak(worldSpacePoint1);
            spawnMrak(worldSpacePoint2);
        }
    }
    /// <summary>
    /// Promotes the second finger's slot to the first. If no second finger exists, fingerDown
    /// becomes -1.
    /// </summary>
    protected void copyFinger2to1()
    {
        fingerDown = fingerDown2;
        objectTouched = objectTouched2;
        scrCenterDif = scrCenterDif2;
		worldSpacePoint1 = worldSpacePoint2;
    }

	protected Vector3 getWorldPoint(Vector2 coords)
	{
        Camera cam = CameraManager.GetCamera(CameraManager.CameraType.main);
        float zDif = movableObject.transform.position.z - cam.gameObject.transform.position.z;
        Vector3 vectorPoint = cam.ScreenToWorldPoint(new Vector3(coords.x, coords.y, zDif));

		return vectorPoint;
	}

	/// <summary>
	/// Only an empty first slot is filled. A touch while a finger is already held is ignored here.
	/// </summary>
	protected override void onFingerDown(int finger, Vector2 coords)
	{

        RaycastHit hit;
        if (CameraManager.raycast(coords, out hit))
        {
            if (colider == hit.collider.gameObject)
            {
                Camera cam = CameraManager.GetCamera(CameraManager.CameraType.main);
                Vector3 screenSpace;
                screenSpace = cam.WorldToScreenPoint(movableObject.transform.position);
                if (fingerDown == -1)
                {
                    fingerDown = finger;
                    objectTouched = hit.point - movableObject.transform.position;
                    scrCenterDif = (Vector2)screenSpace - coords;
                    worldSpacePoint1 = getWorldPoint(coords);
                }
            }
        }

    }

    /// <summary>
    /// Moves are ignored while both slots are held, so a pinch does not also drag. Unlike the base,
    /// glueBlocked is not checked.
    /// </summary>
    protected override void onFingerMove(int finger, Vector2 coords)
    {
        if (isPinch())
        {
        }
        else if (finger == fingerDown && movable == true)
        {
            moveObject(coords);
        }
    }

	/// <summary>
	/// Unlike the base, release events are not raised and isMouseDown is left unchanged.
	/// </summary>
	protected override void onFingerUp(int finger, Vector2 coords, float time)
	{
        if (fingerDown2 == finger)
        {
            fingerDown2 = -1;
        }
        if (fingerDown == finger)
        {
            copyFinger2to1();
            fingerDown2 = -1;
        }
    }
}
