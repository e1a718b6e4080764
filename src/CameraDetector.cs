/*
 * Each frame, flags whether this object's collider bounds intersect the main camera's view
 * frustum, and draws a green or red gizmo sphere to match.
 */
using UnityEngine;

public class CameraDetector : MonoBehaviour
{
	private Camera cam;
	private Plane[] planes;

	public bool detected;

	void Awake()
	{
		cam = Camera.main;
		planes = GeometryUtility.CalculateFrustumPlanes(cam);
	}
	
	void Update()
	{
		planes = GeometryUtility.CalculateFrustumPlanes(cam);
		detected = GeometryUtility.TestPlanesAABB(planes, GetComponent<Collider>().bounds);
	}

	public void OnDrawGizmos()
	{
		if (detected)
		{
			Gizmos.color = Color.green;
		}
		else
		{
			Gizmos.color = Color.red;
		}
		Gizmos.DrawWireSphere(transform.position, 0.2f);
	}
}
