/*
 * Each frame places this object at a sampled point of a billboard line renderer. When the sampled
 * direction is nonzero, it also rotates the object to face that way.
 */
using UnityEngine;

public class LineBillboardFollower : MonoBehaviour {

	public LineBillboardRenderer lavaBillboard;
	public float sampleProgress;

	void Update () {
		if (lavaBillboard != null) {

			LineSegment segment = lavaBillboard.GetLineSegment(this.sampleProgress);
			if (segment == null) {
				return;
			}

			transform.position = lavaBillboard.transform.position + segment.position;
			if (segment.rotation != Vector3.zero) {
				transform.rotation = Quaternion.LookRotation(segment.rotation, Vector3.forward);
			}

		}
	}
}
