/*
 * Draws a smooth, trimmed line through editable control points. InterpolatePositions turns the
 * scaled control positions into a Bezier path sampled at controlPoints.Length × smoothness points.
 * UpdateMesh keeps only the slice between minClamp and maxClamp percent and blends colour, size
 * and rotation from the neighbouring control points. It softens both cut ends by their fractional
 * overshoot and hands the slice to the base CreateMesh. Start rebuilds the path once; LateUpdate
 * with autoUpdate only re-slices the existing path, so moved control points need ManualUpdate.
 * GetLineSegment reads back the last slice.
 */
using UnityEngine;

public class LineBillboardRenderer : FXLineRenderer {

	private const float PI = 3.1415927f;

	public float minClamp;
	public LineSegment[] controlPoints;

	public float scale = 1f;
	public int tessellation = 1;
	public int smoothness = 10;

	public float maxClamp = 100f;

	Vector3[] fullPositions;
	Vector3[] partPositions;
	Color32[] lineColors;
	float[] lineSizes;
	Vector3[] lineRotations;

	public bool autoUpdate = true;
	protected bool dirty = true;

	Color defaultColor = new Color(1, 1, 1, 1);

	public virtual void ManualUpdate() {
		InterpolatePositions();

		ClampTessellation();
		ClampMinMax();
		ClampScale();

		UpdateMesh();
	}

	void Start() {
		ManualUpdate();
		
	}

	void LateUpdate () {
		if (autoUpdate) {
			ClampTessellation();
			ClampMinMax();
			ClampScale();

			UpdateMesh();
		}
	}

	/// <summary>
	/// Keeps both bounds within 0–100 percent with min never above max. For example, min 70 and max
	/// 40 both become 40.
	/// </summary>
	void ClampMinMax() {
		minClamp = Mathf.Clamp(minClamp, 0, 100);
		maxClamp = Mathf.Clamp(maxClamp, 0, 100);
		minClamp = Mathf.Min(minClamp, maxClamp);
		maxClamp = Mathf.Max(minClamp, maxClamp);
	}

	/// <summary>
	/// Values below 1 become 0, not 1, and values above 50 are capped at 50.
	/// </summary>
	void ClampTessellation() {
		if (tessellation < 1) {
			tessellation = 0;
		} else if (tessellation > 50) {
			tessellation = 50;
		}
	}

	/// <summary>
	/// Replaces NaN and positive infinity with 1. Any scale within ±0.000001 becomes 0.000001, so
	/// the scale is never exactly zero.
	/// </summary>
	void ClampScale() {
		if (float.IsNaN(scale) || scale == float.PositiveInfinity) {
			scale = 1;
		}

		if (scale > -0.000001f && scale < 0.000001f) {
			scale = 0.000001f;
		}
	}

	protected void InterpolatePositions () {
		if (controlPoints == null) {
			return;
		}
		if (controlPoints.Length < 2) {
			return;
		}

		// Smoothness is at least 1 here but may be 0 in UpdateMesh, which affects how the two
		// counts line up.
		smoothness = Mathf.Clamp(smoothness, 1, 30);
		ClampScale();

		Vector3[] positions = new Vector3[controlPoints.Length];
		for (int i = 0; i < controlPoints.Length; i++) {
			positions [i] = controlPoints [i].position * scale;
		}

		Vector3[] ctrlPositions = BezierMaths.PathControlPointGenerator(positions);

		// Sample count is control points times smoothness. Four points at smoothness 10 give 40
		// samples, with progress i/39.
		int totalSize = (controlPoints.Length * smoothness);

		fullPositions = new Vector3[totalSize];
		for (int i = 0; i < totalSize; i++) {
			float progress = (float)i / (float)(totalSize - 1);
			fullPositions[i] = BezierMaths.Interpolate(ctrlPositions, progress);
		}
	}

	protected override void UpdateMesh() {
		if (controlPoints == null) {
			return;
		}
		if (controlPoints.Length < 2) {
			return;
		}

		smoothness = Mathf.Clamp(smoothness, 0, 30);
		ClampTessellation();
		ClampMinMax();
		ClampScale();

		float progress = 0;

		float maxEnd = controlPoints.Length - 1;

		// Indexes into fullPositions, so it relies on InterpolatePositions having run with the
		// same control point count and smoothness.
		int totalSize = (controlPoints.Length * smoothness);

		// Maps the percent trims to sample indexes. With 40 samples, minClamp 10 and maxClamp 55
		// give minIndex 4 and maxIndex 22, keeping 18 samples.
		float minIndex = totalSize * minClamp * 0.01f;
		float maxIndex = totalSize * maxClamp * 0.01f;

		int minInt = Mathf.FloorToInt(minIndex);
		int maxInt = Mathf.CeilToInt(maxIndex);

		// Fractional parts of the trims. A minIndex of 4.5 gives lowerAmount 0.5; a maxIndex of
		// 21.2 gives maxInt 22 and upperAmount 0.8.
		float lowerAmount 	= minIndex - minInt;
		float upperAmount 	= maxInt - maxIndex;

		int dataTotalSize = maxInt - minInt;
		partPositions = new Vector3[dataTotalSize];
		lineColors = new Color32[dataTotalSize];
		lineSizes = new float[dataTotalSize];
		lineRotations = new Vector3[dataTotalSize];

		for (int i = minInt; i < maxInt; i++) {

			progress = (float)i / (float)(totalSize - 1);
			// Locates sample i between control points. With 4 points, progress 0.5 gives 1.5, so a
			// is 1, b is 2 and lerp is 0.5.
			float scaledProgress = maxEnd * progress;

			int a = Mathf.FloorToInt(scaledProgress);
			int b = Mathf.CeilToInt(scaledProgress);

			float lerp = Mathf.InverseLerp(a, b, scaledProgress);

			lineColors[i - minInt] = Color.Lerp(controlPoints[a].color, controlPoints[b].color, lerp);
			lineSizes[i - minInt] = Mathf.Lerp(controlPoints[a].size, controlPoints[b].size, lerp) * scale;
			// Rotations are scaled down to a hundredth before use.
			lineRotations[i - minInt] = Vector3.Lerp(controlPoints[a].rotation, controlPoints[b].rotation, lerp) * 0.01f;

			// Blends between the previous and current path samples by the same factor. The
			// previous index is clamped at 0, so the first sample blends with itself.
			partPositions[i - minInt] = Vector3.Lerp(fullPositions[Mathf.Clamp(i - 1, 0, totalSize)], fullPositions[i], lerp);
		}

		// With three or fewer samples the end treatment below has no room, so the mesh is cleared
		// instead.
		if (dataTotalSize > 2) {

			// Pulls the first and last entries toward their neighbours by the fractional trims.
			// The line ends then slide smoothly as the clamps change instead of jumping a whole
			// sample.
			lineColors[0] 				= Color32.Lerp(lineColors[0], lineColors[1], lowerAmount);
			lineColors[dataTotalSize - 1] 	= Color32.Lerp(lineColors[dataTotalSize - 1], lineColors[dataTotalSize - 2], upperAmount);

			lineSizes[0] 					= Mathf.Lerp(lineSizes[0], lineSizes[1], lowerAmount);
			lineSizes[dataTotalSize - 1] 		= Mathf.Lerp(lineSizes[dataTotalSize - 1], lineSizes[dataTotalSize - 2], upperAmount);

			lineRotations[0] 				= Vector3.Lerp(lineRotations[0], lineRotations[1], lowerAmount);
			lineRotations[dataTotalSize - 1] 	= Vector3.Lerp(lineRotations[dataTotalSize - 1], lineRotations[dataTotalSize - 2], upperAmount);

			partPositions[0] 				= Vector3.Lerp(partPositions[0], partPositions[1], lowerAmount);
			partPositions[dataTotalSize - 1] 	= Vector3.Lerp(partPositions[dataTotalSize - 1], partPositions[dataTotalSize - 2], upperAmount);
			
			// Path direction just inside each end: from sample 1 to 2, and from n−3 to n−2.
			Vector3 firstDiff =  partPositions [2] - partPositions [1];
			Vector3 secondDiff =  partPositions [dataTotalSize - 2] - partPositions [dataTotalSize - 3];

			
			// The first two rotations share one value, tilted along the local path direction in
			// proportion to the lower trim. The last rotation is tilted the same way by the upper
			// trim.
			Vector3 rot = lineRotations [0] + firstDiff * lowerAmount;
			lineRotations [1] = lineRotations [0] = rot;
			
			lineRotations [dataTotalSize - 1] += secondDiff * upperAmount;			


			CreateMesh(tessellation, partPositions, lineColors, lineSizes, lineRotations);

			base.UpdateMesh ();
		} else {
			base.ClearMesh();
		}
	}

	/// <summary>
	/// Returns sample floor(progress × (n−1)) of the last slice, with the negated step to the next
	/// sample minus its rotation. With 18 samples and progress 0.5 the index is 8. At the last
	/// index the next sample is itself. Returns null before UpdateMesh has filled the arrays or
	/// with fewer than two samples.
	/// </summary>
	public LineSegment GetLineSegment(float progress) {
		if (controlPoints == null || partPositions == null || lineSizes == null || lineColors == null || lineRotations == null) {
			return null;
		}

		progress = Mathf.Clamp01(progress);

		int totalLength = partPositions.Length;
		if (totalLength < 2) {
			return null;
		}
		int index 			= Mathf.FloorToInt(progress * (totalLength - 1));
		
		Vector3 segmentPosition 		= Vector3.zero;
		int length = partPositions.Length;
		segmentPosition = partPositions [Mathf.Clamp(index + 1, 0, length - 1)] - partPositions [index];

		return new LineSegment (partPositions [index], -segmentPosition - lineRotations[index], lineSizes[index], lineColors[index]);
	}

	/// <summary>
	/// Sets a leading fraction of the current mesh colours and resets the rest to opaque white.
	/// Progress 0.25 on 80 vertices colours the first 20.
	/// </summary>
	public virtual void UpdateColor(Color color, float progress) {

		Color[] colors = mesh.colors;

		int totalLength = colors.Length;
		int length 		= Mathf.Clamp(Mathf.RoundToInt(progress * totalLength), 0, totalLength);

		for (int i = 0; i < colors.Length; i++) {
			if (i < length) {
				colors[i] = color;
			} else {
				colors[i] = defaultColor;
			}
		}

		_meshFilter.mesh.colors = colors;
	}


	/// <summary>
	/// Draws the slice through the object's matrix and the mesh bounds in blue. It then restores
	/// the gizmo matrix and draws each control point as a sphere placed by the object's position
	/// and rotation and by scale.
	/// </summary>
	void OnDrawGizmosSelected() {

		if (controlPoints == null) {
			return;
		}

		if (controlPoints.Length < 2) {
			return;
		}

		if (partPositions == null || lineColors == null || lineSizes == null) {
			return;
		}

		LineSegment lastSegment = null;

		Quaternion rotation = transform.rotation;
		Vector3 position = transform.position;
		Matrix4x4 matrix = Gizmos.matrix;
		Gizmos.matrix = transform.localToWorldMatrix;

		for (int i = 0; i < partPositions.Length; i++) {

			Vector3 pos 		= partPositions[i];
			Color color 	= lineColors[i];
			float size 	= lineSizes[i];

			Gizmos.color = new Color(color.r, color.g, color.b, 0.5f);

			if (i != 0) {
				Gizmos.DrawLine(lastSegment.position, pos);
			}

			lastSegment = new LineSegment(pos, Vector3.zero, size, color);
		}

		if (_meshFilter != null && _meshFilter.mesh != null) {
			Gizmos.color = new Color(0, 0, 1, 0.5f);
			Gizmos.DrawWireCube(_meshFilter.mesh.bounds.center, _meshFilter.mesh.bounds.extents * 2);
		}

		Gizmos.matrix = matrix;

		for (int i = 0; i < controlPoints.Length; i++) {

			Color color = controlPoints[i].color;

			Gizmos.color = new Color(color.r, color.g, color.b, 0.5f);

			Gizmos.DrawWireSphere(position + rotation * controlPoints[i].position * scale, 0.1f);
		}
	}
}
