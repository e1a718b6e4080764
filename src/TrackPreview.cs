/*
 * Stores points and sorting values for a LineRenderer track preview that also runs in the editor.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
[ExecuteInEditMode]
public class TrackPreview : MonoBehaviour {
    public Vector3[] points;
    public int sortingLayerID;
    public int sortingOrder;
}
