/*
 * Defines the start, finish, restarting and restarted events that effects raise with themselves as
 * the argument, and helpers that raise each one only when something is subscribed. The default
 * effectStart and effectReset fire their two events back to back; subclasses override them and do
 * their own work between the pair.
 */
using UnityEngine;

public delegate void onEffectStartEventHandler(ZEffect e);
public delegate void onEffectFinishEventHandler(ZEffect e);
public delegate void onEffectRestartingEventHandler(ZEffect e);
public delegate void onEffectRestartedEventHandler(ZEffect e);

public abstract class EffectBase : MonoBehaviour, ZEffect
{
    public event onEffectStartEventHandler onEffectStarted;
    public event onEffectFinishEventHandler onEffectFinished;
    public event onEffectRestartingEventHandler onEffectRestarting;
    public event onEffectRestartedEventHandler onEffectRestarted;

    public virtual void callOnEffectStarted()
    {
        if (onEffectStarted != null)
            onEffectStarted(this);
    }
    public virtual void callOnEffectFinished()
    {
        if (onEffectFinished != null)
            onEffectFinished(this);
    }
    public virtual void callOnEffectRestarting()
    {
        if (onEffectRestarting != null)
            onEffectRestarting(this);
    }
    public virtual void callOnEffectRestarted()
    {
        if (onEffectRestarted != null)
            onEffectRestarted(this);
    }

    public virtual void effectStart()
    {
        callOnEffectStarted();
        callOnEffectFinished();
    }
    public virtual void effectReset()
    {
        callOnEffectRestarting();
        callOnEffectRestarted();
    }
}
