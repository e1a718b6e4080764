/*
 * Animates an arc that climbs between two rails, only while its bounds are inside the camera
 * frustum. Each end moves from its start to its end transform at a speed scaled by a random
 * per-cycle factor. A middle control point is pushed sideways by bend as the climb advances. The
 * three points become a Bezier path, which is sampled and offset by Perlin noise along the same
 * sideways axis. The samples are converted to local space and passed to the base CreateMesh and
 * UpdateMesh. Reset runs on both enable and disable: it restarts the climb, clears the mesh and
 * drops the cached colour and size arrays.
 */
using UnityEngine;
using System;

[AddComponentMenu("FX/Jacob's Ladder")]
public class JacobsLadder : FXLineRenderer
{
	public Transform leftStart;
	public Transform leftEnd;


	public Transform rightStart;
	public Transform rightEnd;

	public float leftProgress;
	public float rightProgress;

	public Bounds bounds = new Bounds(Vector3.zero, new Vector3(1, 1, 0.01f));

	public int segments = 10;

	public float climbSpeed = 1;
	public float noise = 1;
	public float bend = 1;

	public Color32 maxColor 	= Color.white;
	public float minSize 		= 0.01f;
	public float maxSize 		= 0.1f;

	private int tessellation = 1;

	private Vector3[] fullPositions;

	private Vector3[] controlPointsPos = new Vector3[3];

	private Color32[] colors;

	private float[] sizes;

	/// <summary>
	/// Per-cycle speed multipliers in the range 0.25 to 1. With climbSpeed 1, factors of 1 and 0.5
	/// take the ends 1 s and 2 s to reach the top.
	/// </summary>
	private float randomRangeLeft = 1;
	private float randomRangeRight = 1;

	public void Reset() {
		randomRangeLeft 	= UnityEngine.Random.Range(0.25f, 1.0f);
		randomRangeRight 	= UnityEngine.Random.Range(0.25f, 1.0f);

		leftProgress = rightProgress = 0;

		if (_meshFilter != null && _meshFilter.mesh != null) {
			_meshFilter.mesh.Clear();
		}

		if (colors != null) {
			colors = null;
		}

		if (sizes != null) {
			sizes = null;
		}
	}

	void OnEnable() {
		Reset();
	}

	void OnDisable() {
		Reset ();
	}

	void Update() {
		if (_transform == null) {
			_transform = transform;
		}

		if (!CameraManager.IsInFrustum(_transform.position + bounds.center, bounds.size)) {
			return;
		}

		UpdatePositions ();
	}

	void UpdatePositions() {
		float averageProgress = (leftProgress + rightProgress) * 0.5f;

		if (_transform == null) {
			_transform = transform;
		}

		// Both progresses are clamped to 1, so their average reaches 1 only when both ends are at
		// the top. The faster end waits there until the slower one arrives, then both restart with
		// new factors.
		if (averageProgress < 1) {
		
			leftProgress 	= Mathf	.Clamp01(leftProgress 		+ Time.deltaTime * climbSpeed * randomRangeLeft);
			rightProgress 	= Mathf	.Clamp01(rightProgress 	+ Time.deltaTime * climbSpeed * randomRangeRight);
		} else {
			randomRangeLeft 	= UnityEngine.Random.Range(0.25f, 1.0f);
			randomRangeRight 	= UnityEngine.Random.Range(0.25f, 1.0f);
			
			leftProgress 		= 0;
			rightProgress 		= 0;
		}

		averageProgress = Mathf.Clamp01(averageProgress);

		segments = Mathf.Clamp(segments, 1, 30);

		controlPointsPos [0] = Vector3.Lerp(leftStart.position, leftEnd.position, Mathf.Clamp01(leftProgress));
		controlPointsPos [2] = Vector3.Lerp(rightStart.position, rightEnd.position, Mathf.Clamp01(rightProgress));

		// Perpendicular to both the chord between the ends and the facing direction, and its
		// length grows with the chord. It sets the sideways direction for both bend and noise.
		Vector3 cross = Vector3.Cross(-_transform.forward, controlPointsPos[0] - controlPointsPos[2]);

		controlPointsPos [1] = Vector3.Lerp(controlPointsPos [0], controlPointsPos [2], 0.5f) + cross * bend * averageProgress;

		Vector3[] ctrlPositions = BezierMaths.PathControlPointGenerator(controlPointsPos);


		// Three control points times segments (clamped to 1–30) gives the sample count. Segments
		// 10 yields 30 samples.
		int totalSize = (controlPointsPos.Length * segments);

		fullPositions = new Vector3[totalSize];


		bool update = false;
		// Colours and sizes are rebuilt only when the sample count changes. Edits to maxColor,
		// minSize or maxSize show up only then or after Reset.
		if (colors == null) {
			update = true;
		} else {
			if (colors.Length != totalSize) {
				update = true;
			}
		}

		if (update) {
			colors = new Color32[totalSize];

			for (int i = 0; i < colors.Length; i++) {
				colors[i] = maxColor;
			}
		}

		update = false;
		if (sizes == null) {
			update = true;
		} else {
			if (sizes.Length != totalSize) {
				update = true;
			}
		}

		if (update) {
			sizes = new float[totalSize];

			for (int i = 0; i < sizes.Length; i++) {
				// PingPong(i/n, 0.5) rises to 0.5 at the middle and falls back. So sizes grow from
				// minSize at the ends to halfway between minSize and maxSize at the centre.
				sizes[i] = Mathf.Lerp(minSize, maxSize, Mathf.PingPong((float)i / (float)colors.Length, 0.5f));
			}
		}

		float noisPos;
		float progress;

		float timeAddition = (averageProgress + Time.time) * 2;

		for (int i = 0; i < totalSize; i++) {

			progress = (float)i / (float)(totalSize - 1);

			// The endpoints get no noise, so the arc stays attached to the rails.
			if (i == 0 || i == totalSize - 1) {
				noisPos = 0;
			} else { 
				// Perlin output in 0–1 is remapped to −1..1. Sampling depends on both index and
				// time, so the offset drifts from frame to frame.
				noisPos = -1 + Mathf.PerlinNoise((float)i*0.04f + timeAddition, ((float)i*0.08f - timeAddition) * 2 + 0.6031572f * (float)i*0.04f) * 2;
			}

			fullPositions[i] = _transform.InverseTransformPoint(BezierMaths.Interpolate(ctrlPositions, progress)  + cross * noisPos * noise * averageProgress);

		}

		CreateMesh(tessellation, fullPositions, colors, sizes);

		UpdateMesh ();

	}


	/// <summary>
	/// Editor-only preview outside play mode. It steps the simulation (advancing progress on each
	/// gizmo draw), then draws the sampled path and the culling bounds.
	/// </summary>
	void OnDrawGizmosSelected() {
		if (Application.isPlaying) {
			return;
		}
		if (leftStart == null || rightStart == null || leftEnd == null || rightEnd == null) {
			return;
		}

		UpdatePositions ();

		if (fullPositions != null) {
			Vector3 lastPos = transform.TransformPoint(fullPositions [0]);

			for (int i = 1; i < fullPositions.Length; i++) {
				Gizmos.DrawLine (lastPos, transform.TransformPoint(fullPositions [i]));

				lastPos = transform.TransformPoint(fullPositions [i]);
			}
		}

		Gizmos.DrawWireCube(transform.position + bounds.center, bounds.size);
	}
}
