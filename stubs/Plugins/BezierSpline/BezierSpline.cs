// Stand-in for the Bezier spline package: a cubic Bezier path (control points in the component's local space), its
// length found by sampling, and an iterator that gives the point at a distance along it.
using System.Collections.Generic;
using UnityEngine;

public class BezierSplineComponent : MonoBehaviour
{
	/// p0, c0, c1, p1, c0, c1, p2...: segment i runs over points[3i] to points[3i + 3].
	public List<Vector3> points = new List<Vector3>();
	public BaseSpline.SplineWrapMode wrapMode = BaseSpline.SplineWrapMode.Once;

	BaseSpline spline;
	public BaseSpline Spline { get { return spline ?? (spline = new BaseSpline(this)); } }
}

public class BaseSpline
{
	public enum SplineWrapMode { Once, Loop, PingPong, Repeat }

	const int Samples = 32;
	readonly BezierSplineComponent owner;

	public BaseSpline(BezierSplineComponent owner) { this.owner = owner; }

	public SplineWrapMode WrapMode { get { return owner.wrapMode; } }

	int SegmentCount { get { return Mathf.Max(0, (owner.points.Count - 1) / 3); } }

	Vector3 Point(int segment, float t)
	{
		List<Vector3> p = owner.points;
		int i = segment * 3;
		float u = 1f - t;
		return u * u * u * p[i] + 3f * u * u * t * p[i + 1] + 3f * u * t * t * p[i + 2] + t * t * t * p[i + 3];
	}

	public float Length
	{
		get
		{
			float length = 0f;
			for (int s = 0; s < SegmentCount; s++)
				for (int k = 0; k < Samples; k++)
					length += (Point(s, (k + 1f) / Samples) - Point(s, (float)k / Samples)).magnitude;
			return length;
		}
	}

	/// The local point at a distance along the path (already wrapped into 0..Length).
	Vector3 PointAt(float distance)
	{
		if (SegmentCount == 0)
			return owner.points.Count > 0 ? owner.points[0] : Vector3.zero;
		Vector3 last = Point(0, 0f);
		for (int s = 0; s < SegmentCount; s++)
			for (int k = 0; k < Samples; k++) {
				Vector3 next = Point(s, (k + 1f) / Samples);
				float step = (next - last).magnitude;
				if (distance <= step && step > 0f)
					return Point(s, (k + distance / step) / Samples);
				distance -= step;
				last = next;
			}
		return last;
	}

	public SplineIterator GetIterator() { return new SplineIterator(this); }

	public class SplineIterator
	{
		readonly BaseSpline spline;
		Transform transform;
		float offset;

		public SplineIterator(BaseSpline spline) { this.spline = spline; }

		public void SetTransform(Transform transform) { this.transform = transform; }
		public void SetOffset(float offset) { this.offset = offset; }

		/// World position when a transform is set, else local.
		public Vector3 GetPosition()
		{
			float length = spline.Length;
			Vector3 p = spline.PointAt(length > 0f ? SplineUtil.WrapPosition(spline.WrapMode, offset, length) : 0f);
			return transform != null ? transform.TransformPoint(p) : p;
		}
	}
}
