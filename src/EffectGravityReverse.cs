/*
 * Effect that sets the target's MimpiMotor gravity to -10 when it starts and to 10 when it ends, a
 * fixed value rather than the earlier one.
 */
using UnityEngine;

public class EffectGravityReverse : Effect {

    public EffectGravityReverse(GameObject target, float duration) : base (target, duration)
    {

    }

    public override void aplyFirst()
    {
        Debug.Log("EffectGravityReverse.aplyFirst");
        MimpiMotor motor = target.GetComponent<MimpiMotor>();
        motor.gravity = -10;
    }

    public override void aplyLast()
    {
        MimpiMotor motor = target.GetComponent<MimpiMotor>();
        motor.gravity = 10;
    }
}
