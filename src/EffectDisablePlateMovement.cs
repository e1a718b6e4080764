/*
 * Stops an ObjectFingerMover when started; reset only sets its movable flag back to true.
 */
using UnityEngine;

public class EffectDisablePlateMovement : EffectBase
{
	public ObjectFingerMover mover;
	
	public override void effectStart()
    {
        callOnEffectStarted();
        mover.stop();
        callOnEffectFinished();
    }
    public override void effectReset()
    {
        callOnEffectRestarting();
        mover.movable = true;
        callOnEffectRestarted();
    }
}
