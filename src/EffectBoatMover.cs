/*
 * Moves this object between posFrom and posTo, offsets from its position at Awake, along
 * animationCurve. Each CentralDispatch update eases _progress toward the public progress target
 * and places the object at the curve's value; effectStart snaps both to 0, returning it to
 * posFrom.
 */
using UnityEngine;

public class EffectBoatMover : ResetterBase
{
    public AnimationCurve animationCurve = AnimationCurve.EaseInOut(0,0,1,1);
    public float speed = 1;
    public Vector3 posFrom;
    public Vector3 posTo;
    public float progress;
    public Bounds bounds;
    private float _progress;

    private CentralDispatchReceiver receiver = null;
    private Transform _transform;
    private Vector3 origin;

    private void Awake()
    {

        // The box spans both endpoints in world space around the Awake position.
        bounds.min = 
            new Vector3(Mathf.Min(posFrom.x, posTo.x),
                        Mathf.Min(posFrom.y, posTo.y),
                        Mathf.Min(posFrom.z, posTo.z)) + transform.position;
        bounds.max = 
            new Vector3(Mathf.Max(posFrom.x, posTo.x),
                        Mathf.Max(posFrom.y, posTo.y),
                        Mathf.Max(posFrom.z, posTo.z)) + transform.position;
        receiver = CentralDispatch.Add(new CentralDispatchReceiver(this, bounds));
        receiver.OnRecieverUpdate += this.ReceiverUpdate;
        _transform = transform;
        origin = _transform.position;
    }

    void ReceiverUpdate () {
        // Each update closes deltaTime × speed of the gap: with target 1, _progress 0, speed 1 and
        // deltaTime 0.02, _progress becomes 0.02, so it approaches gradually.
        _progress += (progress - _progress) * Time.deltaTime * speed;
        _transform.position = Vector3.Lerp(origin + posFrom, origin + posTo, animationCurve.Evaluate(_progress));
	}

    public override void effectStart()
    {
        callOnEffectStarted();
        progress = _progress = 0;
        callOnEffectFinished();
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireSphere(transform.position + posFrom, 0.1f);
        Gizmos.DrawWireSphere(transform.position + posTo, 0.1f);
        if (receiver != null)
        {
            Gizmos.DrawWireCube(bounds.center, bounds.size);
        }
    }

    void OnDestroy()
    {
        receiver.Destroy();
    }
}
