/*
 * Small maths helpers: a sign that is 0 for 0, euler angles in -180..180, capped rotation steps,
 * signed angles in the XY plane, tangent points on a circle and quadratic roots.
 */
using UnityEngine;

public class MyMath {

	public static float sign(float value){
		if(value > 0f) return 1f;
		if(value < 0f) return -1f;
		return 0f;
	}

	// An euler angle (0..360) as -180..180.
	public static float relativeAngles(float angle){
		return Mathf.DeltaAngle(0f, angle);
	}

	// The step to add to current to turn toward target by the shorter way, at most maxStep.
	public static float executeRotation(float current, float target, float maxStep){
		float difference = Mathf.DeltaAngle(current, target);
		if(Mathf.Abs(difference) <= maxStep)
			return difference;
		return maxStep * sign(difference);
	}

	// Signed angle in degrees from one vector to another in the XY plane, counter-clockwise positive.
	public static float xyPlaneAngle(Vector3 from, Vector3 to){
		return Maths.AngleSigned(from, to, Vector3.forward);
	}

	public static Vector3 rotateVectorEuler(Vector3 vector, Vector3 euler){
		return Quaternion.Euler(euler) * vector;
	}

	// The two points where lines from point touch the circle (XY plane, z of the centre); a point
	// inside the circle gives the nearest circle point twice.
	public static Vector3[] solveTangents(Vector3 center, float radius, Vector3 point){
		Vector2 toPoint = new Vector2(point.x - center.x, point.y - center.y);
		float distance = toPoint.magnitude;
		float baseAngle = Mathf.Atan2(toPoint.y, toPoint.x);
		float spread = distance > radius ? Mathf.Acos(radius / distance) : 0f;
		Vector3[] tangents = new Vector3[2];
		tangents[0] = center + new Vector3(Mathf.Cos(baseAngle + spread), Mathf.Sin(baseAngle + spread), 0f) * radius;
		tangents[1] = center + new Vector3(Mathf.Cos(baseAngle - spread), Mathf.Sin(baseAngle - spread), 0f) * radius;
		return tangents;
	}

	// Real roots of a*t*t + b*t + c = 0: none, one or two.
	public static float[] solveQuadratic(float a, float b, float c){
		if(a == 0f){
			if(b == 0f) return new float[0];
			return new float[] { -c / b };
		}
		float discriminant = b * b - 4f * a * c;
		if(discriminant < 0f) return new float[0];
		if(discriminant == 0f) return new float[] { -b / (2f * a) };
		float root = Mathf.Sqrt(discriminant);
		return new float[] { (-b - root) / (2f * a), (-b + root) / (2f * a) };
	}

}
