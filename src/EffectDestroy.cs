/*
 * Destroys the assigned Unity object when started; reset only raises its events and brings nothing
 * back.
 */
using UnityEngine;

public class EffectDestroy : EffectBase
{
    public Object itemToDestroy;

    public override void effectStart()
    {
        callOnEffectStarted();
        Destroy(itemToDestroy);
        callOnEffectFinished();
    }
    public override void effectReset()
    {
        callOnEffectRestarting();
        callOnEffectRestarted();
    }
}
