/*
 * Fits a water stream's box trigger to whether something blocks it. Every fifth frame while the
 * stream is in view, a raycast picks either the blocked or the normal bounds for the collider, and
 * the matching particle lifetime.
 */
using UnityEngine;

[RequireComponent(typeof(DirectionalForce))]
[RequireComponent(typeof(BoxCollider))]
public class WaterStreamBlocker : MonoBehaviour {

    public LayerMask raycastMask;
    public Vector3 raycastOrigin;
    public Vector3 raycastDirection;
    public ParticleSystem pSystem;
    public float particlesMinLife = 1.0f;
    public float particlesMaxLife = 1.0f;
    public Bounds colliderBoundsNormal;
    public Bounds colliderBoundsBlocked;

    private BoxCollider _collider;
    private Transform _transform;

    void Awake() {
        _collider = GetComponent<BoxCollider>();
        _transform = transform;
    }





    void Update() {
        // The view test uses the full stored size of the normal bounds, which is twice the
        // collider size set below.
        if(!CameraManager.IsInFrustum(_transform.position + colliderBoundsNormal.center, colliderBoundsNormal.size)) return;
        // Checking only every fifth frame means changes can lag up to four frames.
        if(Time.frameCount%5 != 0) return;
        RaycastHit hit;
        // The ray has a fixed length of 10 units. raycastOrigin and raycastDirection are applied
        // in world space, without the object's rotation.
        if(Physics.Raycast(_transform.position + raycastOrigin, raycastDirection, out hit, 10, raycastMask.value)) {
            _collider.center = colliderBoundsBlocked.center;
            // Stored bounds sizes are halved for the collider. For example, a size of (2,4,2)
            // yields a (1,2,1) box. The gizmos draw the same halved boxes.
            _collider.size = colliderBoundsBlocked.size * 0.5f;
            pSystem.startLifetime = particlesMinLife;
        } else {
            _collider.center = colliderBoundsNormal.center;
            _collider.size = colliderBoundsNormal.size * 0.5f;
            pSystem.startLifetime = particlesMaxLife;
        }
    }

    void OnDrawGizmosSelected() {
        Gizmos.matrix = Matrix4x4.TRS(transform.position, transform.rotation, transform.localScale);
        Gizmos.color = Color.green;

        Gizmos.DrawLine(transform.InverseTransformPoint(transform.position + raycastOrigin), transform.InverseTransformPoint(transform.position + raycastOrigin + raycastDirection));

        Gizmos.DrawWireCube(colliderBoundsNormal.center, colliderBoundsNormal.size * 0.5f);

        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(colliderBoundsBlocked.center, colliderBoundsBlocked.size * 0.5f);
    }
}
