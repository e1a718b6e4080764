/*
 * Rotates the object each frame around the axes flagged in osy, with a speed taken from a curve
 * over the time since start() was called. A positive timeout stops the rotation once that many
 * seconds have passed since the start time.
 */
using UnityEngine;

public class ObjectRotator : MonoBehaviour
{
    public float timeout = 0f;
    private float timeStarted = 0;

    private bool rotating = false;

    public bool[] osy = new bool[3] { false, false, true };

    /// <summary>
    /// The curve is 0 up to 0.1 s, ramps to 1 by 0.4 s and holds 1 after that, giving up to one
    /// degree per flagged axis per frame.
    /// </summary>
    private AnimationCurve speedCurve = new AnimationCurve(new Keyframe[] { new Keyframe(0.1f, 0), new Keyframe(0.4f, 1) });
    public float speed = 0.3f;

    void Start()
    {
    }

    void Update()
    {
        if (timeout > 0 && (timeStarted + timeout) <= Time.time)
        {
            stop();
        }
        if (rotating)
        {
            Vector3 r = getRotationSpeed();
            transform.Rotate(r);
        }
    }

    private Vector3 getRotationSpeed()
    {
        Vector3 result = Vector3.zero;
        if (osy[0]) result.x = 1;
        if (osy[1]) result.y = 1;
        if (osy[2]) result.z = 1;

        // Because the rotation is applied per frame and not scaled by deltaTime, the turn rate
        // depends on the frame rate.
        float curveValue = speedCurve.Evaluate(Time.time - timeStarted);
        return result * curveValue;
    }

    public void start()
    {
        rotating = true;
        timeStarted = Time.time;
    }

    public void stop()
    {
        rotating = false;
    }

}
