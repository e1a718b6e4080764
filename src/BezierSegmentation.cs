/*
 * A stretch of track stored as evenly spaced local-space points that turns a 0..1 progress value
 * into a world position and a travel direction, honouring a reverse flag and the spline's wrap
 * mode. Setting progress recomputes the cached position and orientation. A CentralDispatchReceiver
 * built from the offset bounds raises enable and disable events that switch the child objects on
 * and off, and the children start inactive. It also keeps a duplicate-free list of the carts on
 * the segment.
 */
using UnityEngine;
using System.Collections.Generic;

public class BezierSegmentation : MonoBehaviour
{
  public delegate void OnPassEndDelegate(MineCartController minecart);
  public OnPassEndDelegate OnPassEndHandler;

  public delegate void OnPassStartDelegate(MineCartController minecart);
  public OnPassStartDelegate OnPassStartHandler;

  public BezierSplineComponent trackSpline;
  public bool reverse;
  public Bounds bounds;

  [HideInInspector, SerializeField]
  public Vector3[] segments;

  /// <summary>
  /// Carts currently on this segment; AddMinecart and RemoveMinecart keep it free of duplicates.
  /// </summary>
  private List<MineCartController> _minecarts = new List<MineCartController>();

  private Vector3 _currentPosition;

  private Vector3 _orientation;

  private float _progress;

  public List<MineCartController> minecarts { get { return _minecarts; } }
  public Vector3 currentPosition { get { return _currentPosition; } }
  public Vector3 orientation { get { return _orientation; } }

  /// <summary>
  /// Callers see progress in travel direction while _progress always runs along the point order, so
  /// when reversed a public 0.2 is stored as 0.8 and read back as 0.2.
  /// </summary>
  public float progress
  {
    get
    {
      if (reverse == true)
        return 1f - _progress;
      else
        return _progress;
    }
    set
    {
      if (reverse == true)
      {
        if(trackSpline.Spline.WrapMode == BaseSpline.SplineWrapMode.Loop)
          _progress = 1f - Mathf.Repeat(value, 1f);
        else
          _progress = Mathf.Clamp01(1f - value);
      }
      else
      {
        if(trackSpline.Spline.WrapMode == BaseSpline.SplineWrapMode.Loop)
          _progress = Mathf.Repeat(value, 1f);
        else
          _progress = Mathf.Clamp01(value);
      }
      UpdatePosition();
    }
  }

  public float minSegmentLength = 0.1f;
  public float minSegmentPrecision = 0.01f;

  private CentralDispatchReceiver receiver;

  public float trackLength
  {
    // Assumes the points are minSegmentLength apart, so 100 points at 0.1 give a length of 10.
    get
    {
      if(segments == null)
        return 0f;
      else
        return segments.Length * minSegmentLength;
    }
  }

  void Awake()
  {
    ActivateChildren(false);
    // The bounds are stored relative to the object, so they are shifted to world space before the
    // receiver gets them.
    Bounds newBounds = new Bounds(transform.position + bounds.center, bounds.size);
    receiver = CentralDispatch.Add(new CentralDispatchReceiver(this, newBounds));
    receiver.OnRecieverEnable += OnRecieverEnable;
    receiver.OnRecieverDisable += OnRecieverDisable;
    UpdatePosition();
  }

  void OnRecieverEnable()
  {
    ActivateChildren(true);
  }

  void OnRecieverDisable()
  {
    ActivateChildren(false);
  }

  void OnDestroy()
  {
    receiver.OnRecieverEnable -= OnRecieverEnable;
    receiver.OnRecieverDisable -= OnRecieverDisable;
    if(receiver != null)
      receiver.Destroy();
  }

  public Vector3 GetPosition(float progress)
  {
    if (segments == null || segments.Length == 0)
      return Vector3.zero;

    if(trackSpline.Spline.WrapMode == BaseSpline.SplineWrapMode.Loop)
      progress = Mathf.Repeat(progress, 1f);
    else
      progress = Mathf.Clamp01(progress);

    // Maps progress onto the point array and blends the two neighbours: with 5 points and progress
    // 0.6, value1 is 2.4, so it lerps points 2 and 3 at 0.4 and then transforms the result to
    // world space.
    float total = segments.Length;
    float value1 = (total - 1) * progress;
    int val1Floor = Mathf.FloorToInt(value1);
    int val1Ceil = Mathf.CeilToInt(value1);
    float val1LerpVal = Mathf.InverseLerp(val1Floor, val1Ceil, value1);

    return transform.localToWorldMatrix.MultiplyPoint(Vector3.Lerp(segments[val1Floor], segments[val1Ceil], val1LerpVal));
  }

  public Vector3 GetOrientation(float progress)
  {
    // One point spacing as a fraction of the track, for example 0.1 / 10 = 0.01.
    float segmentRatio = minSegmentLength / trackLength;
    float newPos = 0f;

    if (reverse == true)
    {
      if(progress - segmentRatio <= 0f)
        progress += segmentRatio;
      newPos = progress - segmentRatio;
    }
    else
    {
      // Near the end the base sample moves back one step so that both samples stay inside 0..1 and
      // the direction does not collapse to zero.
      if(progress + segmentRatio >= 1f)
        progress -= segmentRatio;
      newPos = progress + segmentRatio;
    }

    return (GetPosition(newPos) - GetPosition(progress)).normalized;
  }

  /// <summary>
  /// Samples one spacing ahead of _progress, or one behind when reversed, and takes the normalized
  /// difference as the travel direction; near the ends GetOrientation keeps both samples inside 0..1.
  /// </summary>
  void UpdatePosition()
  {
    _currentPosition = GetPosition(_progress);
    _orientation = GetOrientation(_progress);
  }

  public MineCartController AddMinecart(MineCartController minecart)
  {
    if (_minecarts.Contains(minecart) == false)
    {
      Debug.Log("Add Minecart" + minecart.GetInstanceID());
      _minecarts.Add(minecart);
    }
    return minecart;
  }

  /// <summary>
  /// A cart that is not in the list leaves it unchanged.
  /// </summary>
  public MineCartController RemoveMinecart(MineCartController minecart)
  {
    Debug.Log("Remove Minecart: " + minecart.GetInstanceID());
    _minecarts.Remove(minecart);
    return minecart;
  }

  void OnDrawGizmosSelected()
  {
    Gizmos.DrawWireCube(transform.position + bounds.center, bounds.size);
  }

  void ActivateChildren(bool value)
  {
    // Only direct children are toggled; deeper descendants follow through their parents.
    foreach (Transform child in transform)
    {
      if (child == null)
        continue;
      child.gameObject.SetActive(value);
    }
  }
}
