/*
 * Places this object on the track spline at a fraction of its length every frame, so editing
 * trackPart moves the marker live. Awake must set up the iterator before Update runs.
 */
using UnityEngine;

public class FinishLine : MonoBehaviour
{
  public float trackPart = 0f;
  public BezierSplineComponent trackSpline;
  BaseSpline.SplineIterator trackIterator;

  void Awake()
  {
    trackIterator = trackSpline.Spline.GetIterator();
    trackIterator.SetTransform(trackSpline.transform);
  }

  void Update()
  {
    // Wraps the fraction into 0..1 so values such as 1.25 land at a quarter of the length.
    trackPart = Mathf.Repeat(trackPart, 1f);
    trackIterator.SetOffset(trackPart * trackSpline.Spline.Length);
    transform.position = trackIterator.GetPosition();
  }
}
