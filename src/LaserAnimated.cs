/*
 * Switches every collider on this object and its children on or off at once;
 * GetComponentsInChildren also returns this object's own colliders.
 */
using UnityEngine;

public class LaserAnimated : MonoBehaviour {
    public void SetColliderEnabled() {
        Collider[] colliders = gameObject.GetComponentsInChildren<Collider>();
        foreach (Collider collider in colliders) {
            collider.enabled = true;
        }
    }

    public void SetColliderDisabled() {
        Collider[] colliders = gameObject.GetComponentsInChildren<Collider>();
        foreach (Collider collider in colliders) {
            collider.enabled = false;
        }
    }
}
