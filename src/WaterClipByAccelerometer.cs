/*
 * Tilts this object toward the device's gravity while the player stays in its trigger, and uses
 * its plane to slice a convex mesh, keeping the part behind the plane and capping the opening.
 * Update picks a target tilt from the accelerometer, and Tilt eases and clamps it into this
 * object's rotation. Cut then rebuilds the target mesh from the untouched vertices and triangles
 * captured in Start. The vertex, triangle and cut-point lists are recreated by Cut and filled by
 * its helper methods.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class WaterClipByAccelerometer : MonoBehaviour {
  public GameObject convexObjectToCut;
  public float maxRotationAngle = 45.0f;
  private Vector3 accumulatedTilt = Vector3.up;
  /// <summary>
  /// Hysteresis: following starts once the normalised |z| drops below 0.75 and stops once it
  /// exceeds 0.95, so readings between the two don't flip it every frame.
  /// </summary>
  private bool respectAcceleration = false;
  private bool active0 = false;

  private MeshFilter convexObjectToCutMeshFilter;
  private MeshCollider convexObjectToCutMeshCollider;
  private Vector3[] uncutVertices;
  private int[] uncutTriangles;
  private List<Vector3> vertices;
  private List<int> triangles;
  private List<Vector3> cutEdges;
  private Plane cuttingPlane;
  private Plane oldCuttingPlane = new Plane(Vector3.zero, 0.0f);

  void OnTriggerStay(Collider other) {
      if (other.gameObject.CompareTag("Player")) {
          active0 = true;
      }
  }

  void OnTriggerExit(Collider other) {
      if (other.gameObject.CompareTag("Player")) {
          active0 = false;
      }
  }

  // Update is called once per frame
  void Update () {
    if (!active0) return;

    Vector3 acceleration = Input.acceleration;
    acceleration.Normalize();

    // if z is too vertical, ignore the acceleration and keep the water upright.

    if (respectAcceleration) {
        if (acceleration.magnitude == 0.0f || Mathf.Abs(acceleration.z) > 0.95f) {
            respectAcceleration = false;
        }
    } else {
        if (acceleration.magnitude != 0.0f && Mathf.Abs(acceleration.z) < 0.75f) {
            respectAcceleration = true;
        }
    }

    if (respectAcceleration) {
        Tilt(new Vector3(acceleration.y, -acceleration.x, 0.0f));
    } else {
        Tilt(Vector3.up);
    }

    Cut();
  }

  public void Tilt(Vector3 desiredTilt) {
    desiredTilt.Normalize();
    // Moves toward the target by a fraction equal to their distance, capped at 1: unit vectors 0.5
    // apart move halfway, so large changes move fast and small ones ease in.
    accumulatedTilt += Mathf.Clamp(Vector3.Distance(desiredTilt, accumulatedTilt), 0.0f, 1.0f)*(desiredTilt - accumulatedTilt);
    accumulatedTilt.Normalize();

    Quaternion direction = new Quaternion();
    direction.SetFromToRotation(Vector3.up, accumulatedTilt);

    // clamp angle
    float angle;
    Vector3 axis;
    direction.ToAngleAxis(out angle, out axis);
    direction = Quaternion.AngleAxis(Mathf.Clamp(angle, -maxRotationAngle, maxRotationAngle), axis);

    transform.localRotation = direction;
  }

   void Start () {
    convexObjectToCutMeshFilter = convexObjectToCut.GetComponent<MeshFilter>();
    convexObjectToCutMeshCollider = convexObjectToCut.GetComponent<MeshCollider>();
    uncutVertices = convexObjectToCutMeshFilter.mesh.vertices;
    uncutTriangles = convexObjectToCutMeshFilter.mesh.triangles;
  }
  
  /// <summary>
  /// Each face gets its own vertices, so no vertex is shared and the recalculated normals are flat
  /// per face.
  /// </summary>
  void AddTri(Vector3 u, Vector3 v, Vector3 w) {
    int startIndex = vertices.Count;
    vertices.Add(u);
    vertices.Add(v);
    vertices.Add(w);
    triangles.Add(startIndex);
    triangles.Add(startIndex + 1);
    triangles.Add(startIndex + 2);
  }

  void AddQuad(Vector3 u, Vector3 v, Vector3 w, Vector3 x) {
    int startIndex = vertices.Count;
    vertices.Add(u);
    vertices.Add(v);
    vertices.Add(w);
    vertices.Add(x);
    triangles.Add(startIndex);
    triangles.Add(startIndex + 1);
    triangles.Add(startIndex + 2);
    triangles.Add(startIndex);
    triangles.Add(startIndex + 2);
    triangles.Add(startIndex + 3);
  }

  /// <summary>
  /// Angle between a and b from -π to π, negative when their cross product points against
  /// referenceNormal; atan2 of |cross| and dot stays accurate near 0 and π.
  /// </summary>
  float SignedAngle(Vector3 a, Vector3 b, Vector3 referenceNormal) {
    Vector3 cross = Vector3.Cross(a, b);
    float angle = Mathf.Atan2(cross.magnitude, Vector3.Dot(a, b));
    return (Vector3.Dot(cross, referenceNormal) < 0.0f) ? -angle : angle;
  }
  
  /// <summary>
  /// Fans a convex point set into triangles: the points are sorted by signed angle around their
  /// average about the cutting-plane normal, then each consecutive pair is joined to the first
  /// sorted point.
  /// </summary>
  void AddUnorderedPoly(List<Vector3> vList) {
    if (vList.Count < 3) {
      return; // degenerate
    }

    // start by calculating the barycentre
    Vector3 center = Vector3.zero;
    foreach (Vector3 v in vList) {
        center += v;
    }
    center /= vList.Count;

    int startIndex = vertices.Count;
    foreach (Vector3 v in vList.OrderBy(u => { return SignedAngle(vList[0] - center, u - center, cuttingPlane.normal); })) {
      vertices.Add(v);
    }

    for (int i = 2; i < vList.Count; ++i) {
      triangles.Add(startIndex);
      triangles.Add(startIndex + i - 1);
      triangles.Add(startIndex + i);
    }
  }

  /// <summary>
  /// Point where segment v-w meets the cutting plane; it is recorded in cutEdges so the cap polygon
  /// can be built once all triangles are done.
  /// </summary>
  Vector3 CutEdge(Vector3 v, Vector3 w) {
    Ray ray = new Ray(v, w - v);
    float rayDistance = 0.0f;
    cuttingPlane.Raycast(ray, out rayDistance);
    Vector3 result = ray.GetPoint(rayDistance);
    cutEdges.Add(result);
    return result;
  }
  
  void Cut () {
    // define the cutting plane according to the current device's rotation and position
    Vector3 a = convexObjectToCut.transform.InverseTransformPoint(transform.position);
    Vector3 b = convexObjectToCut.transform.InverseTransformPoint(transform.position + transform.forward);
    Vector3 c = convexObjectToCut.transform.InverseTransformPoint(transform.position + transform.right);
    // The plane passes through this object's position and is spanned by its forward and right
    // axes, expressed in the target's local space, where the mesh vertices live.
    cuttingPlane = new Plane(Vector3.Normalize(Vector3.Cross(b - a, c - a)), a);
    // only update if needed
    if (cuttingPlane.normal == oldCuttingPlane.normal && cuttingPlane.distance == oldCuttingPlane.distance) {
      return;
    }
    oldCuttingPlane = cuttingPlane;
    
    vertices = new List<Vector3>();
    triangles = new List<int>();
    cutEdges = new List<Vector3>();

    // Corners on the plane's positive side set bits 1, 2 and 4; those corners are clipped away and
    // the rest is re-emitted, so case 3 keeps only the triangle at w.
    for (int i = 0; i < uncutTriangles.Length; i += 3) {
      Vector3 u = uncutVertices[uncutTriangles[i]];
      Vector3 v = uncutVertices[uncutTriangles[i + 1]];
      Vector3 w = uncutVertices[uncutTriangles[i + 2]];
      int caseCode = (cuttingPlane.GetSide(u) ? 1 : 0) | (cuttingPlane.GetSide(v) ? 2 : 0) | (cuttingPlane.GetSide(w) ? 4 : 0);
      switch (caseCode) {
        case 0: // no corner cut
          AddTri(u, v, w);
          break;
        case 1: // corner u cut
          AddQuad(CutEdge(u, v), v, w, CutEdge(u, w));
          break;
        case 2: // corner v cut
          AddQuad(u, CutEdge(u, v), CutEdge(v, w), w);
          break;
        case 3: // corners u and v cut
          AddTri(CutEdge(v, w), w, CutEdge(u, w));
          break;
        case 4: // corner w cut
          AddQuad(u, v, CutEdge(v, w), CutEdge(u, w));
          break;
        case 5: // corners u and w cut
          AddTri(CutEdge(u, v), v, CutEdge(v, w));
          break;
        case 6: // corners v and w cut
          AddTri(u, CutEdge(u, v), CutEdge(u, w));
          break;
        default: // case 7: all corners cut. discard this triangle
          break;
      }
    }
    AddUnorderedPoly(cutEdges);

    // Triangles are cleared before the vertices are replaced, since Unity rejects a vertex array
    // that leaves existing indices out of range.
    convexObjectToCutMeshFilter.mesh.triangles = new int[0];
    convexObjectToCutMeshFilter.mesh.vertices = vertices.ToArray();
    convexObjectToCutMeshFilter.mesh.triangles = triangles.ToArray();
    convexObjectToCutMeshFilter.mesh.RecalculateNormals();
    convexObjectToCutMeshFilter.mesh.RecalculateBounds();
    if (convexObjectToCutMeshCollider != null) {
        // Nulling sharedMesh first makes the collider pick up the changed mesh; assigning the same
        // mesh again without it would not rebuild the collider.
        convexObjectToCutMeshCollider.sharedMesh = null;
        convexObjectToCutMeshCollider.sharedMesh = convexObjectToCutMeshFilter.mesh;
    }
  }
}
