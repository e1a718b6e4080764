/*
 * Shakes the camera for shakeLength seconds after a delay, driven by a CentralDispatch receiver
 * and only while its bounds box is inside the camera frustum. elapsedTime holds the phase: below
 * delay it waits, up to delay + shakeLength each update adds to CameraManager's shake values, and
 * beyond that it is idle, which the infinite start value ensures.
 */
using UnityEngine;

public class EffectCameraShake : EffectBase
{
    // strength of the shake
    public float intensity = 1.0f;
    // the delay before the shake starts
    public float delay = 0.5f;
    // length of shake
    public float shakeLength = 0.5f;
    // how far we have gone
    protected float elapsedTime = float.PositiveInfinity;
    // where the shake should happen
    public Bounds bounds = new Bounds(Vector3.zero, Vector3.one);

    protected Transform _tranform;
    protected CentralDispatchReceiver receiver;

    protected virtual void Awake()
    {
        _tranform = transform;
        // The receiver box is bounds offset by this object's position at Awake.
        receiver = CentralDispatch.Add(new CentralDispatchReceiver(this, new Bounds(_tranform.position + this.bounds.center, this.bounds.size)));
        receiver.OnRecieverUpdate += this.DispatchOnUpdate;
    }

    void OnDestroy()
    {
        receiver.OnRecieverUpdate -= this.DispatchOnUpdate;
        receiver.Destroy();
        receiver = null;
    }

    public virtual void Shake()
    {
        elapsedTime = 0;
    }

    public override void effectStart()
    {
        callOnEffectStarted();
        Shake();
        callOnEffectFinished();
    }

    public override void effectReset()
    {
        callOnEffectRestarting();
        // Reset jumps to the idle end state, cancelling any pending or running shake.
        elapsedTime = delay + shakeLength;
        callOnEffectRestarted();
    }

    protected virtual void DispatchOnUpdate()
    {

        // Off-screen updates return before advancing time, so both the delay and the shake pause
        // while the area is not visible.
        if (!CameraManager.IsInFrustum(_tranform.position + this.bounds.center, this.bounds.size))
        {
            return;
        }

        if (elapsedTime < delay)
        {
            elapsedTime += Time.deltaTime;
        }
        else if (elapsedTime < delay + shakeLength)
        {
            elapsedTime += Time.deltaTime;
            CameraManager.shakeAmount += 0.02f * intensity;
            CameraManager.shakeSpeed += 8;
            CameraManager.shakeRotation += 100;
        }
        else
        {
            elapsedTime = delay + shakeLength;
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.magenta;
        Gizmos.DrawWireCube(transform.position + this.bounds.center, this.bounds.size);
    }
}
