/*
 * Keeps a box collider aligned with the first segment of a LineBillboardRenderer every frame. The
 * position follows the segment offset from the billboard, the rotation faces the segment's
 * direction, and the width is twice the segment size. The direction is also cached for a green
 * gizmo ray.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class LavaCollider : MonoBehaviour {
	public LineBillboardRenderer lavaBillboard;
	private BoxCollider boxCollider;
	private Vector3 rot = Vector3.zero;
	
	void Awake () {
		if(boxCollider == null) boxCollider = GetComponent<BoxCollider>();
		if(boxCollider == null) boxCollider = gameObject.AddComponent<BoxCollider>();
	}
	
	// Update is called once per frame
	void Update () {
		if(boxCollider == null) boxCollider = GetComponent<BoxCollider>();
		if(boxCollider == null) boxCollider = gameObject.AddComponent<BoxCollider>();
		LineSegment lineSegment = lavaBillboard.GetLineSegment(0);
		if(lineSegment == null) return;
		transform.position = lavaBillboard.transform.position + lineSegment.position;
		rot = lineSegment.rotation;
		// LookRotation on a zero vector is skipped, so the previous rotation is kept.
		if(lineSegment.rotation != Vector3.zero) transform.rotation = Quaternion.LookRotation(lineSegment.rotation, Vector3.forward);
		boxCollider.size = new Vector3(lineSegment.size * 2, 0.2f, 0.2f);
	}
	
	void OnDrawGizmos() {
		boxCollider = GetComponent<BoxCollider>();
		if(boxCollider != null) {
			Matrix4x4 default_gizmo_matrix = Gizmos.matrix;
			// Draws the box in the object's local space, then restores the matrix so the ray is
			// drawn in world space.
			Gizmos.matrix = transform.localToWorldMatrix;
			Gizmos.color = Color.red;
			Gizmos.DrawWireCube(boxCollider.center, boxCollider.size);
			Gizmos.matrix = default_gizmo_matrix;
			Gizmos.color = Color.green;
			Gizmos.DrawRay(transform.position, rot * 100);
		}
	}
	
}
