/*
 * LateUpdate aims the camera at the target's position plus offset. It clamps that goal into the
 * min/max box, zeroes the movement on disabled axes, and moves the camera a frame-scaled fraction
 * of the remaining distance. The static Instance and finalPoint let ForceCameraUpdate snap the
 * camera straight to the last computed goal.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {
    public static CameraFollow Instance;

    public GameObject target;

    public Camera followCamera;

    public Vector3 offset = new Vector3(0.0f, 0.0f, -4.0f);

    public float moveSpeed = 5.0f;

    public bool moveOnX = true;
    public bool moveOnY = true;
    public bool moveOnZ = true;

    public Vector3 min =
        new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity);

    public Vector3 max =
        new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);

    public static Vector3 finalPoint;
    public bool dynamicSpeed = false;

    // Use this for initialization
    public virtual void Awake() {
        Instance = this;

        if (followCamera == null)
            followCamera = GetComponent<Camera>();
    }

    private void OnDestroy() {
        Instance = null;
    }

    protected void cameraFollow(Vector3 wantedPos) {
        Vector3 oldPos = followCamera.transform.position;

        wantedPos = clampMinMax(wantedPos);

        Vector3 delta = restrictAxes(wantedPos - oldPos);

        float distance = delta.magnitude;

        if (dynamicSpeed) {
            // Overwrites moveSpeed with e to the power of the distance, and the value persists:
            // distance 0 gives 1, and distance 2 gives about 7.39.
            moveSpeed = Mathf.Exp(distance);
        }

        // Lerp clamps the factor to 1, so the camera never overshoots. With speed 5 and a delta
        // time of 0.02, it covers 10% of the remaining delta.
        Vector3 move = Vector3.Lerp(Vector3.zero, delta, moveSpeed * Time.deltaTime);
        followCamera.transform.position += move;

        // Stores the clamped goal without the axis restriction, so a forced update also sets axes
        // that following leaves unchanged.
        finalPoint = wantedPos;
    }

    protected Vector3 clampMinMax(Vector3 cil) {
        Vector3 ret; // clamp input

        ret.x = Mathf.Clamp(cil.x, min.x, max.x);
        ret.y = Mathf.Clamp(cil.y, min.y, max.y);
        ret.z = Mathf.Clamp(cil.z, min.z, max.z);

        return ret;
    }

    protected Vector3 restrictAxes(Vector3 cil) {
        if (!moveOnX)
            cil.x = 0;
        if (!moveOnY)
            cil.y = 0;
        if (!moveOnZ)
            cil.z = 0;

        return cil;
    }

    // Update is called once per frame
    public virtual void LateUpdate() {
        if (!target)
            return;

        cameraFollow(target.transform.position + offset);
    }

    protected void InternalForceCameraUpdate() {
        if (!target)
            return;

        // Jumps the camera to the last goal instead of easing toward it.
        followCamera.transform.position = finalPoint;
    }

    public static void ForceCameraUpdate() {
        if (Instance != null)
            Instance.InternalForceCameraUpdate();
    }
}
