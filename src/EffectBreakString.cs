/*
 * Breaks a StringNode connection in the chosen way when started, and restores it on reset.
 */
using UnityEngine;

public class EffectBreakString : EffectBase
{
    public StringNode stringNode;
    public StringNode.breakType breakType;

    public override void effectStart()
    {
        callOnEffectStarted();
        stringNode.howToBreak = breakType;
        stringNode.breakConnection();
        callOnEffectFinished();
    }
    public override void effectReset()
    {
        callOnEffectRestarting();
        stringNode.unbreakConnection();
        callOnEffectRestarted();
    }
}
