/*
 * Inspector settings for building colliders along a track spline: a holder object, sampled points,
 * sampling limits and collider size and offset.
 */
using UnityEngine;

public class BezierCollider : MonoBehaviour
{
  public GameObject colliders;
  public BezierSplineComponent trackSpline;
  [HideInInspector, SerializeField]
  public Vector3[] segments;
  public float minSegmentLength = 0.1f;
  public float minSegmentPrecision = 0.01f;
  public Vector3 colliderSize = Vector3.one;
  public float colliderOffset = 1f;
}
