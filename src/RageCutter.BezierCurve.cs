/*
 * The other half of RageCutter.BezierCurve: Subdivide splits the curve at t into the pieces 0..t
 * and t..1 (de Casteljau), as BezierCurve.Cut needs.
 */
using UnityEngine;

public partial class RageCutter
{
	public partial struct BezierCurve
	{
		/// <summary>
		/// Splits this curve at t. second may be this very curve (Cut passes its remainder), so the
		/// points are read before either result is written.
		/// </summary>
		public void Subdivide(float t, out BezierCurve first, out BezierCurve second)
		{
			Vector2 a = p0, b = p1, c = p2, d = p3;
			float s = 1.0f - t;
			Vector2 q0 = s * a + t * b;
			Vector2 q1 = s * b + t * c;
			Vector2 q2 = s * c + t * d;
			Vector2 r0 = s * q0 + t * q1;
			Vector2 r1 = s * q1 + t * q2;
			Vector2 m = s * r0 + t * r1;
			first = new BezierCurve(a, q0, r0, m);
			second = new BezierCurve(m, r1, q2, d);
		}
	}
}
