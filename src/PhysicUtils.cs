/*
 * Point-in-collider test: box and sphere colliders are tested in their own space, any other
 * collider by its world bounds.
 */
using UnityEngine;

public class PhysicUtils {

	public static bool PointInsideCollider(Collider collider, Vector3 point){
		BoxCollider box = collider as BoxCollider;
		if(box != null){
			Vector3 local = box.transform.InverseTransformPoint(point) - box.center;
			return Mathf.Abs(local.x) <= box.size.x * 0.5f && Mathf.Abs(local.y) <= box.size.y * 0.5f && Mathf.Abs(local.z) <= box.size.z * 0.5f;
		}
		SphereCollider sphere = collider as SphereCollider;
		if(sphere != null){
			return (sphere.transform.InverseTransformPoint(point) - sphere.center).magnitude <= sphere.radius;
		}
		return collider.bounds.Contains(point);
	}

}
