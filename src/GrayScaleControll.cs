/*
 * Drives the material's _Grayscale value from the x position of the collider inside this box
 * trigger. Entering, each frame while the two bounds still intersect, and leaving all write the
 * progress value shaped by progressCurve. Only the most recently entered collider is followed.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class GrayScaleControll : MonoBehaviour {
    public Material grayscaleMaterial;
    public bool inverted;
    public AnimationCurve progressCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

    private BoxCollider boxCollider;
    private Collider otherCollider;
    private bool insideCollider;

    void Awake() {
        boxCollider = GetComponent<BoxCollider>();
    }

    void OnTriggerEnter(Collider other) {
        otherCollider = other;
        if (grayscaleMaterial.HasProperty("_Grayscale")) {
            grayscaleMaterial.SetFloat("_Grayscale", GetProgress(other.transform));
        }
        insideCollider = true;
    }

    void Update() {
        if (insideCollider) {
            if (otherCollider != null && boxCollider != null) {
                if (otherCollider.bounds.Intersects(boxCollider.bounds)) {
                    if (grayscaleMaterial.HasProperty("_Grayscale")) {
                        grayscaleMaterial.SetFloat("_Grayscale", GetProgress(otherCollider.transform));
                    }
                }
            }
        }
    }

    void OnTriggerExit(Collider other) {
        if (grayscaleMaterial.HasProperty("_Grayscale")) {
            grayscaleMaterial.SetFloat("_Grayscale", GetProgress(other.transform));
        }

        insideCollider = false;
    }

    private float GetProgress(Transform other) {
        // Example: a box at x = 0 with size.x = 2 gives (2 - x) / 4, so an object at x = 2 scores
        // 0 and one at x = -2 scores 1. Inverted swaps these, and positions beyond that span fall
        // outside 0..1 before the curve is applied.
        if (inverted) {
            return progressCurve.Evaluate(1 - (transform.position.x + boxCollider.size.x - other.position.x) / (boxCollider.size.x * 2));
        } else {
            return progressCurve.Evaluate((transform.position.x + boxCollider.size.x - other.position.x) / (boxCollider.size.x * 2));
        }
    }
}
