/*
 * Pushes and brakes mine carts while they sit in a TrackTrigger's range. While enabled it handles
 * the trigger's onTriggerStay. On each physics step that a cart is inside, it adds a velocity and
 * a friction amount to that cart. Each amount is either constant or scaled by a curve sampled at
 * the cart's place within the range.
 */
using UnityEngine;

public class VelocityTrackTrigger : MonoBehaviour {
    public bool showGizmos;
    public TrackTrigger trigger;

    public float velocity;
    public bool useVelocityCurve;
    public AnimationCurve velocityCurve = AnimationCurve.Linear(0, 0, 1, 0);

    public float friction;
    public bool useFrictionCurve;
    public AnimationCurve frictionCurve = AnimationCurve.Linear(0, 0, 1, 0);

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps a disabled component from acting on
    /// carts and avoids duplicate handlers.
    /// </summary>
    private void OnEnable() {        
        trigger.onTriggerStay += OnTrigerStay;
    }

    private void OnDisable() {        
        trigger.onTriggerStay -= OnTrigerStay;
    }

    private void Reset() {
        velocityCurve = AnimationCurve.Linear(0, 0, 1, 0);
        frictionCurve = AnimationCurve.Linear(0, 0, 1, 0);
    }

    private void OnTrigerStay(MineCartController minecart) {
        // t maps the range to 0–1: with minProgress 0.2 and maxProgress 0.6, a cart at 0.5 gives t
        // = 0.75, which samples both curves.
        var t = Mathf.InverseLerp(trigger.minProgress, trigger.maxProgress, minecart.progress);
        if (useVelocityCurve) {
            minecart.AddVelocity(velocityCurve.Evaluate(t) * velocity);
        } else {
            minecart.AddVelocity(velocity);
        }

        if (useFrictionCurve) {
            minecart.AddFriction(frictionCurve.Evaluate(t) * friction);
        } else {
            minecart.AddFriction(friction);
        }
    }

    private void OnDrawGizmosSelected() {
        if (trigger == null || showGizmos == false) return;
        var track = trigger.track;
        if (track == null || track.segments == null) return;

        Gizmos.color = Color.yellow;
        int count = track.segments.Length;
        Vector3 o = track.GetPosition(trigger.minProgress);
        for (int i = 1; i <= count; i++) {            
            float t = Mathf.Lerp(trigger.minProgress, trigger.maxProgress, (float)i / (float)count);
            Vector3 r = track.GetPosition(t);
            if (useVelocityCurve) {
                var t1 = Mathf.InverseLerp(trigger.minProgress, trigger.maxProgress, t);
                var traction = velocityCurve.Evaluate(t1);
                // Positive curve values draw green and negative ones red: 0.5 gives colour (0,
                // 0.5, 0), and values past ±1 are clamped.
                var red = Mathf.Clamp01(Mathf.Lerp(0, 1, -traction));
                var green = Mathf.Clamp01(Mathf.Lerp(0, 1, traction));
                Gizmos.color = new Color(red, green, 0, 1);
            }
            Gizmos.DrawLine(o, r);
            o = r;
        }
    }
}
