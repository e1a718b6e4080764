/*
 * Added to every rigidbody by FindRigidBodiesAddController: while the body's bounds (around its
 * non-trigger colliders) are out of the main camera's view, the body sleeps and its colliders are
 * off; they come back when it is seen again.
 */
using UnityEngine;

public class RigidBodyController : MonoBehaviour
{
	public new Rigidbody rigidbody;
	public Bounds bounds;
	public Collider[] colliders;

	private Vector3 boundsOffset;
	private bool offsetSet;
	private bool asleep;

	void Update()
	{
		if (rigidbody == null || Camera.main == null) return;
		if (!offsetSet) {
			boundsOffset = bounds.center - rigidbody.position;
			offsetSet = true;
		}
		bounds.center = rigidbody.position + boundsOffset;
		bool visible = GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(Camera.main), bounds);
		if (visible == !asleep) return;
		asleep = !visible;
		if (asleep) {
			rigidbody.Sleep();
		} else {
			rigidbody.WakeUp();
		}
		if (colliders != null) {
			foreach (Collider c in colliders) {
				if (c != null) c.enabled = visible;
			}
		}
	}
}
