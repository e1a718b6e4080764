/*
 * Effect that raises the target's MimpiMotor jump power to 20 on start and sets it to 10 on end,
 * whatever it was before.
 */
using UnityEngine;

public class EffectMegaJump : Effect {

    public EffectMegaJump(GameObject target, float duration) : base (target, duration)
    {

    }

    public override void aplyFirst()
    {
        Debug.Log("EffectMegaJump.aplyFirst");
        MimpiMotor motor = target.GetComponent<MimpiMotor>();
        motor.jumpPower = 20;
    }

    public override void aplyLast()
    {
        MimpiMotor motor = target.GetComponent<MimpiMotor>();
        motor.jumpPower = 10;
    }
}
