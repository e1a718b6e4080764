/*
 * Animates a checkpoint balloon once. On its first Update it plays the popup sound, then for
 * duration seconds it moves the balloon from this object toward this object plus offset and scales
 * it, both along curves, redrawing the line to the pointer each frame. Once the timer passes
 * duration, balloon and line stay where they were left. Outside play mode, OnDrawGizmos keeps the
 * line drawn.
 */
using UnityEngine;

// this script will draw the balloon and move it to the desired place while drawing the line from pointer
public class CheckpointBubbleGUI : MonoBehaviour
{
	// the lineRenderer that will be animated
	public LineRenderer lineRenderer;

	// the balloon that will move out towards the offset
	public GameObject balloon;

	// point to the center of the road
	public GameObject pointer;

	// the sound that will appear when checkpoint is activated
	public EffectAudio audioPopup;
	
	/// <summary>
	/// Balloon x and y scale over normalized time; z is always 1.
	/// </summary>
	public AnimationCurve sizeCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

	// distance to the pointer
	public AnimationCurve distanceCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

	// offset of the balloun from the checkpoint
	public Vector3 offset;

	public float duration = 3.0f;

	float timer;

	bool audioPlayed = false;

	void Awake()
	{
		timer = 0;
	}
	
	// Update is called once per frame
	void Update()
	{
		// play the sound when checkpoint appears on screen
		if (!audioPlayed)
		{
			// Set before playing, so the sound is tried only once per component even when
			// audioPopup is null.
			audioPlayed = true;

			if (audioPopup != null)
			{
				audioPopup.Play(null);
			}	
		}

		// count and play the animation
		if (timer < duration)
		{
			// increase animation timer
			timer += Time.deltaTime;

			// calculate normalized time ratio
			float t = timer / duration;


			// On the last step t can pass 1 slightly, e.g. timer 2.99 plus a 0.02 step gives about
			// 1.003.
			float scale = sizeCurve.Evaluate(t);
			float distance = distanceCurve.Evaluate(t);

			// With offset (2, 1, 0) and distance 0.5, the balloon sits at this position plus (1,
			// 0.5, 0).
			Vector3 balloonPosition = transform.position + offset * distance;
			// keep the balloon's own z
			balloonPosition.z = balloon.transform.position.z;

			balloon.transform.position = balloonPosition;

			// apply curve to the balloon size
			balloon.transform.localScale = new Vector3(scale, scale, 1);

			UpdateLineRenderer();
		}
	}

	// draw the line between pointer and balloon
	void UpdateLineRenderer()
	{
		if (lineRenderer == null)
		{
			return;
		}

		// the points to draw the line between
		Vector3 pointPosition = pointer.transform.localPosition;
		Vector3 balloonPosition = balloon.transform.localPosition;

		// offset to crop the pointer with balloon
		float pointerOffset = 0.15f;
		float balloonOffset = 0.31f;

		// direction to the pointer
		Vector3 dir = pointPosition - balloonPosition;
		// If pointer and balloon coincide, dir becomes zero and both line ends fall on the object
		// centers.
		dir.Normalize();

		// the point where the line will start
		Vector3 start = pointer.transform.TransformPoint(-dir * pointerOffset);
		// Start moves from the pointer toward the balloon and end from the balloon toward the
		// pointer; TransformPoint applies each object's scale, so the gaps shrink and grow with
		// it.
		Vector3 end = balloon.transform.TransformPoint(dir * balloonOffset);

		// convert to local space
		lineRenderer.SetPosition(0, transform.InverseTransformPoint(start));
		lineRenderer.SetPosition(1, transform.InverseTransformPoint(end));
	}

	// update the line in editor mode
	void OnDrawGizmos()
	{
		if (lineRenderer != null && pointer != null && balloon != null && Application.isPlaying == false)
		{
			UpdateLineRenderer();
		}
	}
}
