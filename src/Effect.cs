/*
 * Base for timed effects on a target object. Subclasses override aplyFirst and aplyLast to set and
 * restore values, while aply shortens duration by the frame time. isStillActive turns false once
 * duration reaches zero or below.
 */
using UnityEngine;

public class Effect {
    protected GameObject target;
    public float duration;

    public Effect()
    {

    }

    public Effect(GameObject target, float duration)
    {
        this.target = target;
        this.duration = duration;
    }

    public float GetDuration()
    {
        return duration;
    }

    public bool isTarget(GameObject target2)
    {
        return target == target2;
    }

    public void subtractDuration(float time)
    {
        duration -= time;
    }

    public bool isStillActive()
    {
        return (duration > 0);
    }

    public virtual void aplyFirst()
    {
        Debug.Log("Effect.aplyFirst");
        return;
    }

    public virtual void aply()
    {
        subtractDuration(Time.deltaTime);
        return;
    }

    public virtual void aplyLast()
    {
        return;
    }
}
