/*
 * Shake only resets a timer. The CentralDispatch receiver's update callback advances that timer
 * through delay, then adds to CameraManager's shake amount, speed and rotation on every update for
 * shakeLength seconds. After that the timer is parked at infinity until the next Shake. The
 * receiver is registered with the bounds offset by the object's position.
 */
using UnityEngine;

public class ApeCameraShake : MonoBehaviour {
    public Bounds bounds = new Bounds(Vector3.zero, Vector3.one);

    public float delay = 0.5f;
    public float shakeLength = 0.5f;

    protected CentralDispatchReceiver receiver;

    /// <summary>
    /// Infinity marks the idle state. The else branch keeps it there on every update.
    /// </summary>
    private float elapsedTime = Mathf.Infinity;

    private Transform _transform;

    // Use this for initialization
    protected void Awake() {
        _transform = base.transform;

        receiver =
            CentralDispatch.Add(new CentralDispatchReceiver(this,
                new Bounds(_transform.position + bounds.center, bounds.size)));
        receiver.OnRecieverUpdate += DispatchOnUpdate;
    }

    private void OnDestroy() {
        receiver.OnRecieverUpdate -= DispatchOnUpdate;

        receiver.Destroy();
        receiver = null;
    }

    public void Shake() {
        elapsedTime = 0;
    }

    protected void DispatchOnUpdate() {
        if (elapsedTime < delay) {
            elapsedTime += Time.deltaTime;
        } else if (elapsedTime < delay + shakeLength) {
            elapsedTime += Time.deltaTime;

            // These increments build up on every update in the shake window. Example: with delay
            // 0.5 and shakeLength 0.5, they apply from 0.5 s to 1.0 s after Shake.
            CameraManager.shakeAmount += 0.02f;
            CameraManager.shakeSpeed += 8.0f;
            CameraManager.shakeRotation += 100.0f;
        } else {
            elapsedTime = Mathf.Infinity;
        }
    }

    private void OnDrawGizmosSelected() {
        Gizmos.color = Color.magenta;
        Gizmos.DrawWireCube(base.transform.position + bounds.center, bounds.size);
    }
}
