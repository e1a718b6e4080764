/*
 * Cubic Bezier helper for line drawing: Bezier3 gives the point at t (0..1) of the curve from p0 to
 * p3 with the absolute control points p1 and p2.
 */
using UnityEngine;

public static class Bezier {

	public static Vector3 Bezier3(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t) {
		float s = 1f - t;
		return s * s * s * p0 + 3f * s * s * t * p1 + 3f * s * t * t * p2 + t * t * t * p3;
	}
}
