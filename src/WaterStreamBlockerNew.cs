/*
 * Cuts a water stream's box collider at the first obstacle and shortens its particles to match.
 * Awake saves the collider's original center and size, stops the particles, and registers a padded
 * bounds box with CentralDispatch. The receiver's enable and disable events start and stop the
 * particles, and its update event runs the raycast along local up from the object's position.
 */
using UnityEngine;

[RequireComponent(typeof(DirectionalForce))]
[RequireComponent(typeof(BoxCollider))]
public class WaterStreamBlockerNew : MonoBehaviour {

    public LayerMask raycastMask;
    protected Vector3 raycastOrigin = Vector3.zero;
    protected Vector3 raycastDirection = Vector3.up;

    public ParticleSystem pSystem;

    public float particlesMinLife = 1.0f;
    public float particlesMaxLife = 1.0f;
    public float particleLife;

    protected BoxCollider _collider;
    protected Vector3 _center;
    protected Vector3 _size;

    protected Bounds bounds = new Bounds(Vector3.zero, Vector3.one);

    protected CentralDispatchReceiver receiver;

    private void Awake() {
        _collider = GetComponent<BoxCollider>();
        _center = _collider.center;
        _size = _collider.size;
        // Particles start stopped and play only after the receiver raises its enable event.
        DistpachOnDisable();

        bounds = new Bounds(_collider.bounds.center, _collider.bounds.size);
        // Expand adds 0.5 to the total size, which is 0.25 on each side.
        bounds.Expand(0.5f);
        receiver = CentralDispatch.Add(new CentralDispatchReceiver(this, bounds));

        receiver.OnRecieverEnable += DistpachOnEnable;
        receiver.OnRecieverDisable += DistpachOnDisable;
        receiver.OnRecieverUpdate += DispatchOnUpdate;
    }

    /// <summary>
    /// The handlers are removed before the receiver is destroyed, so no dispatch event reaches this
    /// component after teardown.
    /// </summary>
    private void OnDestroy() {
        receiver.OnRecieverEnable -= DistpachOnEnable;
        receiver.OnRecieverDisable -= DistpachOnDisable;
        receiver.OnRecieverUpdate -= DispatchOnUpdate;

        receiver.Destroy();
        receiver = null;
    }

    private void DistpachOnEnable() {
        pSystem.Play();
    }

    private void DistpachOnDisable() {
        pSystem.Stop();
    }

    private void DispatchOnUpdate() {
        if(Time.frameCount%5 != 0) return;

        RaycastHit hit;
        Vector3 rayDir = transform.TransformDirection(raycastDirection);
        // The ray is as long as the original collider height in local units. If the object is
        // scaled, the hit distance, which is in world units, is measured on a different scale.
        if(Physics.Raycast(transform.position + raycastOrigin, rayDir, out hit, _size.y, raycastMask.value)) {
            var center = _center;
            var size = _size;
            // The box is rebuilt from the pivot up to the hit point. A hit at distance 2 gives
            // center.y 1 and size.y 2, which spans 0 to 2.
            center.y = hit.distance * 0.5f;
            size.y = hit.distance;
            _collider.center = center;
            _collider.size = size;
            pSystem.startLifetime = interpolateParticlesLife(hit.distance);
        } else {
            _collider.center = _center;
            _collider.size = _size;
            pSystem.startLifetime = particlesMaxLife;
            // particleLife mirrors the lifetime just applied, in both branches.
            particleLife = particlesMaxLife;
        }
    }

    /// <summary>
    /// An essentially private method for interpolating the particle lifetime acording to the BoxCollider's y size.
    /// </summary>
    /// <param name="raycastHitDistance">The length of the ray used to determine the max size of the collider.</param>
    /// <returns>The new lifetime to be set for particles ejected from the stream.</returns>
    protected float interpolateParticlesLife(float raycastHitDistance) {
        // remap is the fraction of the full height left unblocked. With min 0.5, max 1.5, height 4
        // and a hit at 1, remap is 0.25 and the lifetime is 0.5 + 0.25 × 1 = 0.75.
        float remap = raycastHitDistance / _size.y;

        float particlesNewMaxAge = particlesMinLife + remap * (particlesMaxLife - particlesMinLife);

        particleLife = particlesNewMaxAge;

        return particlesNewMaxAge;
    }

    void OnDrawGizmos() {
        Gizmos.matrix = Matrix4x4.TRS(transform.position, transform.rotation, transform.localScale);
        // Because the ray length comes from the collider's current size, the gizmo shows the cut
        // height at runtime. The matrix is reset afterward so later gizmos are drawn in world
        // space.
        BoxCollider bC = (BoxCollider) collider;
        Gizmos.color = Color.yellow;
        Gizmos.DrawRay(raycastOrigin, new Vector3(0, bC.size.y, 0));

        Gizmos.matrix = Matrix4x4.identity;
    }

    void OnDrawGizmosSelected() {
        Gizmos.color = Color.magenta;
        // Shows the dispatch bounds computed in Awake. Before Awake runs, this is the default unit
        // box at the origin.
        Gizmos.DrawWireCube(bounds.center, bounds.size);
    }
}
