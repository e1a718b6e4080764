/*
 * Static helpers for angle differences, signed angles, a screen-size factor, NaN cleanup, decimal
 * rounding and integer wrap-around, plus shared radian and unit constants.
 */
using UnityEngine;


public class Maths {
	
	public const float GRAVITY = 0.980665f;
	public const float PI025 = 45.0f	* Mathf.Deg2Rad;
	public const float PI05 = 90.0f		* Mathf.Deg2Rad;
	public const float PI   = 180.0f	* Mathf.Deg2Rad;
	public const float PI2  = 360.0f	* Mathf.Deg2Rad;
	public const float DEGREE2RADIANS = Mathf.PI / 180.0f;
	public const float RADIANS2DEGREE = 180.0f / Mathf.PI;
	public const float INCH2CM = 2.54f;
	public const float CM2INCH = 0.3937f;

	/// <summary>
	/// Returns the shortest signed turn in radians. From 0.1 to 6.2 the raw difference 6.1 exceeds
	/// PI, so the result is −(2π − 6.1), about −0.18.
	/// </summary>
	public static float AngleDifference(float sourceAngle, float destAngle) 
	{
		float diff = destAngle - sourceAngle;

		float fabsDiff = Mathf.Abs(diff);

		if (fabsDiff > PI)
			diff = (PI2 - fabsDiff) * -Mathf.Sign (diff);
		return diff;
	}

	/// <summary>
	/// Signed angle in degrees from v1 to v2; it is positive when their cross product points along
	/// n.
	/// </summary>
	public static float AngleSigned(Vector3 v1, Vector3 v2, Vector3 n)
	{
		return Mathf.Atan2(Vector3.Dot(n, Vector3.Cross(v1, v2)), Vector3.Dot(v1, v2)) * Mathf.Rad2Deg;
	}

	public static float DPI {
		get {
			return 1.0f / Mathf.Sqrt(Mathf.Min(Screen.width, Screen.height)) * 4000;
		}
	}

	public static Vector3 FixIfNaN(Vector3 v) {
		if (float.IsNaN(v.x)) {
			v.x = 0f;
		}

		if (float.IsNaN(v.y)) {
			v.y = 0f;
		}

		if (float.IsNaN(v.z)) {
			v.z = 0f;
		}

		return v;
	}

	/// <summary>
	/// Rounds to a number of decimal places, so 3.14159 with 2 digits gives 3.14.
	/// </summary>
	public static float CutDigits(float value, int digits) {
		float mult = Mathf.Pow(10, digits);

		return Mathf.Round(value * mult) / mult;
	}

	/// <summary>
	/// Adding |a·b|, a multiple of b, keeps the left operand nonnegative for positive b. For a = −3
	/// and b = 5, (15 − 3) % 5 gives 2.
	/// </summary>
	public static int PositiveModulo(int a, int b) {
		return (Mathf.Abs(a * b) + a) % b;
	}
}
