/*
 * Smooth paths through points (Catmull-Rom): PathControlPointGenerator adds a mirrored control
 * point at each end, Interpolate gives the point at 0..1 along the whole path, passing through
 * every original point.
 */
using UnityEngine;

public class BezierMaths {

	public static Vector3[] PathControlPointGenerator(Vector3[] path){
		Vector3[] points = new Vector3[path.Length + 2];
		System.Array.Copy(path, 0, points, 1, path.Length);
		int last = path.Length - 1;
		points[0] = path.Length > 1 ? path[0] * 2f - path[1] : path[0];
		points[points.Length - 1] = path.Length > 1 ? path[last] * 2f - path[last - 1] : path[last];
		return points;
	}

	public static Vector3 Interpolate(Vector3[] controlPoints, float t){
		int sections = controlPoints.Length - 3;
		int section = Mathf.Clamp(Mathf.FloorToInt(t * sections), 0, sections - 1);
		float u = Mathf.Clamp01(t) * sections - section;
		Vector3 a = controlPoints[section];
		Vector3 b = controlPoints[section + 1];
		Vector3 c = controlPoints[section + 2];
		Vector3 d = controlPoints[section + 3];
		return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u)
		               + (2f * a - 5f * b + 4f * c - d) * (u * u)
		               + (-a + c) * u
		               + 2f * b);
	}

}
