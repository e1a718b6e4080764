/*
 * Toggles an EffectAudio on or off each time it is started, calling Play or Stop to match, and
 * reset restores the on value captured in Awake and applies it again.
 */
using UnityEngine;

public class EffectAudioToggle : EffectBase
{
    public EffectAudio audio;
    public bool on;
    private bool defaultValue;

    private void Awake()
    {
        defaultValue = on;
    }

    public override void effectStart()
    {
        callOnEffectStarted();
        on = !on;
        updateAudio();
        callOnEffectFinished();
    }
    public override void effectReset()
    {
        callOnEffectRestarting();
        on = defaultValue;
        updateAudio();
        callOnEffectRestarted();
    }

    private void updateAudio()
    {
        if (on)
        {
            audio.Play();
        }
        else
        {
            audio.Stop();
        }
    }
}
