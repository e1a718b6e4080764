/*
 * Runs a stacking puzzle in which the pieces in parts can only be moved while the totem is in view
 * and the puzzle is unsolved. Each check, CheckFrustum collects pieces that lie inside the
 * container box into stackedItems in the order they arrive. Pieces that are not being held are
 * pinned to evenly spaced heights by their list position. The puzzle is solved when every piece
 * holds the slot that matches its index in parts; then all pieces are frozen and effects are
 * started. CheckFrustum runs from Update, or through recDel's update dispatch when recDel is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TotemController : ResetterBase {
    public ObjectFingerMoverGrav[] parts;
    /// <summary>
    /// Start positions of parts, filled in Awake after the first reset, so that reset only creates
    /// the list and moves nothing.
    /// </summary>
    private Vector3[] origins;
    public EffectBase[] effects;
    public EffectAudio audioSnap;
    public EffectAudio audioUnSnap;
    public ReceiverDelegate recDel;

    /// <summary>
    /// Local box passed with this transform to CameraManager.IsInFrustum; when that test fails,
    /// every piece is disabled.
    /// </summary>
    public Bounds bounds = new Bounds(Vector3.zero, new Vector3(1, 1, 1));
    /// <summary>
    /// The order matters: a piece's index in this list is its stack slot and is compared with its
    /// index in parts.
    /// </summary>
    private List<ObjectFingerMoverGrav> stackedItems;
    /// <summary>
    /// Drop zone: its center is taken as a local offset and transformed, but its size is used
    /// unscaled as world size.
    /// </summary>
    public Bounds container = new Bounds(Vector3.zero, new Vector3(1, 1, 1));

    private bool solvedPuzzle;

    /// <summary>
    /// Subscribing CheckFrustum to recDel makes Update hand control to recDel's dispatch instead of
    /// calling CheckFrustum directly.
    /// </summary>
    private void Awake() {
        reset();
        origins = new Vector3[parts.Length];
        for (int i = 0; i < origins.Length; i++) {
            origins[i] = parts[i].transform.position;
        }
        if (recDel != null) {
            recDel.onUpdate += CheckFrustum;
        }
    }

    private void OnDestroy() {
        if (recDel != null) {
            recDel.onUpdate -= CheckFrustum;
        }
    }

    public override void effectReset() {
        callOnEffectStarted();
        reset();
        callOnEffectFinished();
    }

    /// <summary>
    /// Only raises the started and finished callbacks; the puzzle state is left as it is.
    /// </summary>
    public override void effectStart() {
        callOnEffectStarted();
        callOnEffectFinished();
    }

    private void reset() {
        if (stackedItems == null) {
            stackedItems = new List<ObjectFingerMoverGrav>();
        } else {
            stackedItems.Clear();
        }
        solvedPuzzle = false;
        if (origins != null) {
            for (int i = 0; i < origins.Length; i++) {
                parts[i].enabled = true;
                parts[i].transform.position = origins[i];
                parts[i].movable = true;
                parts[i].rigidbody.detectCollisions = true;
            }
        }
    }

    private void Update() {
        if (recDel == null) {
            CheckFrustum();
        }
        else {
            recDel.RunDispatchOnUpdate();
        }
    }

    /// <summary>
    /// A solved or off-screen totem disables all pieces and returns here, so pieces stay frozen
    /// after solving even when back in view.
    /// </summary>
    private void CheckFrustum() {
        if (CameraManager.IsInFrustum(transform, bounds) && !solvedPuzzle) {
            if (parts != null) {
                for (int i = 0; i < parts.Length; i++) {
                    parts[i].enabled = true;
                    parts[i].movable = true;
                    parts[i].rigidbody.detectCollisions = true;
                }
            }
        } else {
            if (parts != null) {
                for (int i = 0; i < parts.Length; i++) {
                    parts[i].enabled = false;
                    parts[i].movable = false;
                    parts[i].rigidbody.detectCollisions = false;
                }
            }
            return;
        }

        if (solvedPuzzle) {
            return;
        }

        // World-space drop zone, rebuilt each check so that it follows the totem's movement.
        Bounds newBounds = new Bounds(transform.TransformPoint(container.center), container.size);
        if (parts != null) {
            int solved = 0;
            int length = parts.Length;

            for (int i = 0; i < length; i++) {
                ObjectFingerMoverGrav part = parts[i];
                // A piece in the zone gets its snap sound (chosen by its parts index) only on the
                // first check it is found there.
                if (newBounds.Contains(part.transform.position)) {
                    part.rigidbody.isKinematic = false;
                    part.manualGravity = false;
                    if (!stackedItems.Contains(part)) {
                        stackedItems.Add(part);
                        if (audioSnap != null) {
                            audioSnap.PlayIndex(i);
                        }
                    }
                } else {
                    // A piece leaving the zone plays the unsnap sound only if it was stacked, and
                    // gets manual gravity back only when no finger holds it.
                    if (stackedItems.Contains(part) && audioUnSnap != null) {
                        audioUnSnap.Play();
                    }
                    stackedItems.Remove(part);
                    part.manualGravity = !part.isBeingTouched();
                    part.rigidbody.isKinematic = false;
                }
            }

            // Slot heights use (i + 1) / length across the zone's height: with 3 pieces and a zone
            // from y 0 to 3, the slots are at 1, 2 and 3.
            int len = stackedItems.Count;
            Vector3 pos;
            for (int i = 0; i < len; i++) {
                ObjectFingerMoverGrav part = stackedItems[i];
                if (!part.isBeingTouched()) {
                    part.rigidbody.isKinematic = true;
                    pos.x = newBounds.center.x;
                    pos.y = Mathf.Lerp(newBounds.min.y, newBounds.max.y, (i + 1) / (float)length);
                    pos.z = part.destination.z;
                    part.destination = pos;
                    part.transform.position = pos;

                    // k becomes the piece's index in parts; a match with its stack index i counts
                    // toward the solution.
                    int k = 0;
                    for (; k < length; k++) {
                        if (part == parts[k]) {
                            break;
                        }
                    }
                    if (k == i) {
                        solved += 1;
                    }
                }
            }

            // solved reaches length only when every piece is stacked, released and in order, e.g.
            // parts[0] placed first.
            if (solved == length) {
                for (int i = 0; i < length; i++) {
                    parts[i].enabled = false;
                    parts[i].movable = false;
                    parts[i].rigidbody.detectCollisions = false;
                }
                solvedPuzzle = true;
                if (effects != null) {
                    for (int i = 0; i < effects.Length; i++) {
                        if (effects[i] != null) {
                            effects[i].effectStart();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Gizmos draw the container in the current color and then the view bounds in red, offset by
    /// position only.
    /// </summary>
    void OnDrawGizmos() {
        Gizmos.DrawWireCube(transform.position + container.center, container.size);
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(transform.position + bounds.center, bounds.size);
    }
}
