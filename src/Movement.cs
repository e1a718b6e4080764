/*
 * Moves an object's transform a step (speed per second, eased) toward a destination; a locked
 * axis keeps its value.
 */
using UnityEngine;

public static class Movement
{
	public static void translate(GameObject obj, Vector3 destination, float speed, bool lockX, bool lockY)
	{
		Transform t = obj.transform;
		Vector3 p = Vector3.Lerp(t.position, destination, Mathf.Clamp01(speed * Time.deltaTime));
		if (lockX) p.x = t.position.x;
		if (lockY) p.y = t.position.y;
		t.position = p;
	}
}
