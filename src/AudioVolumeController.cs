/*
 * Scales a CoreAudioSource on the same object by where a tracked target sits across the width of a
 * box trigger. Start silences the source unless the target is already inside; entering the coarse
 * trigger plays the source, and leaving it zeroes the volume and stops it. While the target is
 * inside, ReceiverUpdate maps its position along the box's right axis to a ratio from 0 to 1. That
 * ratio drives a fade band at each end, with maxVolume held in between. Gizmo callbacks draw the
 * box and two marker lines in the editor.
 */
using UnityEngine;

/// <summary>
/// The script and the audio source must be in the same gameobject
/// </summary>
[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(CoreAudioSource))]
public class AudioVolumeController : Trigger {

    private BoxCollider boxCollider;
    private CoreAudioSource audioSource;
    public AnimationCurve fadeInCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    public AnimationCurve fadeOutCurve = AnimationCurve.EaseInOut(0, 1, 1, 0);
    /// <summary>
    /// These two are thresholds on the 0 to 1 ratio computed in ReceiverUpdate, not world units;
    /// the middle full-volume band exists only when minDistance is below maxDistance.
    /// </summary>
    public float minDistance = 0.3f;
    public float maxDistance = 0.7f;
    public float maxVolume = 1;

    protected override void Awake() {
        base.Awake();
        boxCollider = GetComponent<BoxCollider>();
        audioSource = GetComponent<CoreAudioSource>();
    }

    protected override void Start() {
        base.Start();
        if(audioSource != null && !_inTrigger) {
            audioSource.Adjust2DVolume(0);
        }
    }

    protected override void ReceiverUpdate() {
        base.ReceiverUpdate();
        if(_inTrigger == false) {
            return;
        }
        if(audioSource == null) {
            return;
        }

        // End point of the box on its +right side: half the box width along transform.right from
        // the pivot, plus the collider center.
        Vector3 size = transform.right * boxCollider.size.x;
        Vector3 leftCenter = transform.position + boxCollider.center + (size * 0.5f);

        float length = size.magnitude;
        Vector3 meshCenterProjected = _targetPosition;
        // Projects the target onto the line through the pivot along transform.right, so only its
        // sideways position counts.
        Vector3 gateCenterProjected = transform.position + Vector3.Project(meshCenterProjected - transform.position, transform.right);

        float distance = Vector3.Distance(leftCenter, gateCenterProjected);

        // Example with box width 10, center zero and unit scale: the end point is at +5, so a
        // target at 0 is 5 away and gives ratio 0.5, and one at -5 is 10 away and gives 0.
        float ratio = 0;
        if(distance != 0)
            ratio = Mathf.Clamp01(1 - (distance / length));



        // Fade-in band: ratio 0.15 with minDistance 0.3 gives t 0.5, so the volume is the curve
        // value at 0.5 times maxVolume.
        if(ratio <= minDistance) {
            float t = 0;
            if(ratio != 0)
                t = ratio / minDistance;
            audioSource.Adjust2DVolume(fadeInCurve.Evaluate(t) * maxVolume);
        } else if(ratio >= maxDistance) {
            float t = 0;
            if(ratio - maxDistance != 0)
                t = 1 - ((ratio - maxDistance) / (1 - maxDistance));
            audioSource.Adjust2DVolume(fadeInCurve.Evaluate(t) * maxVolume);
        } else {
            audioSource.Adjust2DVolume(maxVolume);
        }
    }

    protected override void OnCoarseTriggerEnter() {
        audioSource.Play();
    }

    protected override void OnCoarseTriggerExit() {
        audioSource.Adjust2DVolume(0);
        audioSource.Stop();
    }

    void OnDrawGizmosSelected() {
        if(boxCollider == null) {
            boxCollider = GetComponent<BoxCollider>();
        }
        if(boxCollider != null) {
            // Every gizmo draw also forces the collider into trigger mode.
            boxCollider.isTrigger = true;

            // Marker lines sit at the collider center and span the box height. The blue line is
            // offset to the +right side by maxDistance times half the box width, and the red line
            // to the opposite side by (1 - minDistance) times half the width.
            Vector3 sizeMax = transform.right * boxCollider.size.x * maxDistance;
            Vector3 sizeMin = transform.right * boxCollider.size.x * (1 - minDistance);
            Vector3 leftCenter = transform.position + boxCollider.center + (sizeMax * 0.5f);
            Vector3 rightCenter = transform.position + boxCollider.center - (sizeMin * 0.5f);
            Vector3 heightAdd = transform.up * boxCollider.size.y * 0.5f;

            Gizmos.color = Color.red;
            Gizmos.DrawLine(rightCenter + heightAdd, rightCenter - heightAdd);
            Gizmos.color = Color.blue;
            Gizmos.DrawLine(leftCenter + heightAdd, leftCenter - heightAdd);
        }
    }

    void OnDrawGizmos() {
        if(boxCollider == null) {
            boxCollider = GetComponent<BoxCollider>();
        }
        if(boxCollider != null) {
            boxCollider.isTrigger = true;
            Gizmos.color = new Color(0, 1, 0, 0.1f);
            // Draws the cube in the object's local space so rotation and scale apply, then resets
            // the matrix so the world-space lines below are not transformed.
            Gizmos.matrix = Matrix4x4.TRS(transform.position, transform.rotation, transform.localScale);
            Gizmos.DrawWireCube(Vector3.zero, boxCollider.size);
            Gizmos.matrix = Matrix4x4.identity;
            
            Vector3 sizeMax = transform.right * boxCollider.size.x * maxDistance;
            Vector3 sizeMin = transform.right * boxCollider.size.x * (1 - minDistance);
            Vector3 leftCenter = transform.position + boxCollider.center + (sizeMax * 0.5f);
            Vector3 rightCenter = transform.position + boxCollider.center - (sizeMin * 0.5f);
            Vector3 heightAdd = transform.up * boxCollider.size.y * 0.5f;

            Gizmos.color = new Color(1, 0, 0, 0.3f);
            Gizmos.DrawLine(rightCenter + heightAdd, rightCenter - heightAdd);
            Gizmos.color = new Color(0, 0, 1, 0.3f);
            Gizmos.DrawLine(leftCenter + heightAdd, leftCenter - heightAdd);
        }
    }
}
