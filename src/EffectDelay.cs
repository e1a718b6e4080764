/*
 * Starts a list of child effects after a delay and tracks progress with a SwitchBase.Faze phase.
 * effectStart raises this effect's own started and finished events at once, then either records
 * the time and enters execDelay, which Update turns into every child's effectStart once delay has
 * passed, or starts the children immediately when delay is 0 or less. Awake subscribes to each
 * child's events: a finishing child resets all children when resetting is on or marks the phase
 * done, and a restarted child returns it to ready.
 */
using UnityEngine;

/**
 * usage:
 *  Takes a delay param to etermine the time delay
 *  takes a list of Effects and calls their effectStart and effectReset
 *  useful for teasing
 */
public class EffectDelay : EffectBase
{
    public float delay;
    public bool waitForAll = false;
    protected float timerStarted;
    public EffectBase[] effect;
    protected SwitchBase.Faze faze;
    public bool resetting = true;

    public void Awake()
    {
        if (effect != null)
        {
            foreach (EffectBase a in effect)
            {
                if (a == null)
                {
                    continue;
                }
                a.onEffectStarted += new onEffectStartEventHandler(onEffectStarted);
                a.onEffectFinished += new onEffectFinishEventHandler(onEffectFinished);
                a.onEffectRestarting += new onEffectRestartingEventHandler(onEffectRestarting);
                a.onEffectRestarted += new onEffectRestartedEventHandler(onEffectRestarted);
            }
        }
    }

    public void OnDestroy()
    {
        if (effect != null)
        {
            foreach (EffectBase a in effect)
            {
                if (a == null)
                {
                    continue;
                }
                // Removing freshly built delegates works because delegates compare equal by target
                // and method.
                a.onEffectStarted -= new onEffectStartEventHandler(onEffectStarted);
                a.onEffectFinished -= new onEffectFinishEventHandler(onEffectFinished);
                a.onEffectRestarting -= new onEffectRestartingEventHandler(onEffectRestarting);
                a.onEffectRestarted -= new onEffectRestartedEventHandler(onEffectRestarted);
            }
        }
    }

    protected void onEffectStarted(ZEffect e)
    {
        // nothing
    }
    protected void onEffectFinished(ZEffect e)
    {
        if (resetting)
        {
            // Resetting the children straight away returns the phase to ready so the delay can be
            // triggered again.
            faze = SwitchBase.Faze.resetting;
            resetEffects();
        }
        else
        {
            faze = SwitchBase.Faze.done;
        }
    }
    protected void onEffectRestarting(ZEffect e)
    {
        // nothing
    }
    protected void onEffectRestarted(ZEffect e)
    {
        faze = SwitchBase.Faze.ready;
    }

    public void Update()
    {
        // With delay 2 and effectStart at 5 s, the children start on the first Update at or after
        // 7 s.
        if (effect != null && faze == SwitchBase.Faze.execDelay && timerStarted + delay <= Time.time)
        {
            faze = SwitchBase.Faze.executing;
            startEffects();
            // If no child callback changed the phase during startEffects, it becomes done and
            // further triggers are ignored until a reset.
            if (faze == SwitchBase.Faze.executing)
                faze = SwitchBase.Faze.done;
        }
    }


    protected void startEffects()
    {
        if (effect != null)
        {
            foreach (EffectBase effContainer in effect)
            {
                effContainer.effectStart();
            }
        }
    }

    public void resetEffects()
    {
        faze = SwitchBase.Faze.ready;
        if (effect != null)
        {
            foreach (EffectBase effContainer in effect)
            {
                effContainer.effectReset();
            }
        }
    }

    protected void start()
    {
        // Only ready accepts a trigger; calls while delaying, executing or done are ignored.
        switch (faze)
        {
            case SwitchBase.Faze.ready:
                if (delay > 0)
                {
                    timerStarted = Time.time;
                    faze = SwitchBase.Faze.execDelay;
                }
                else
                {
                    faze = SwitchBase.Faze.executing;
                    startEffects();
                }
                break;
            default:
                break;
        }
    }

    public override void effectStart()
    {
        callOnEffectStarted();
        start();
        callOnEffectFinished();
    }
    public override void effectReset()
    {
        callOnEffectRestarting();
        print("reseting EffectDelay");
        faze = SwitchBase.Faze.ready;
        resetEffects();
        callOnEffectRestarted();
    }
}
