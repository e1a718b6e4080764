/*
 * Drives a staged lift by reacting to events from its parts. The brake trigger unlocks the wheel.
 * When the wheel reaches its maximum, it is locked, the brake trigger is disabled, and the
 * accelerator button and teleport are enabled. Pressing the button enables the gas trigger. Both
 * effectStart and effectReset only run OnReset inside their notifications; the stages then advance
 * through the handlers.
 */
using UnityEngine;

public class ZvedaciPlosina : EffectBase
{
    public WheelRotator wheel;
    public ObjectPuller puller;

    public SwitchTouch acceleratorButton;

    public TrackTrigger brakeTrigger;
    public TrackTrigger gasTrigger;

    public TeleportToTrack teleport;

    void OnEnable()
    {
        brakeTrigger.onSwitchEffectsStarted += OnBrakeTriggerEnter;
        wheel.onMaxValue += OnWheelMaxValue;
        acceleratorButton.onSwitchEffectsStarted += OnAcceleratorButton;
    }

    void OnDisable()
    {
        brakeTrigger.onSwitchEffectsStarted -= OnBrakeTriggerEnter;
        wheel.onMaxValue -= OnWheelMaxValue;
        acceleratorButton.onSwitchEffectsStarted -= OnAcceleratorButton;
    }

    public override void effectStart()
    {
        callOnEffectStarted();
        OnReset();
        callOnEffectFinished();
    }

    public override void effectReset()
    {
        callOnEffectRestarting();
        OnReset();
        callOnEffectRestarted();
    }

    void OnReset()
    {
        wheel.reset();
        puller.reset();

        acceleratorButton.resetManual(false);

        // Locked so the wheel only turns after the brake trigger fires.
        wheel.movable = false;

        // The gas trigger stays off until the accelerator button is pressed, and the brake trigger
        // is armed instead.
        gasTrigger.enabled = false;
        gasTrigger.Reset();
        gasTrigger.resetManual(false);

        brakeTrigger.enabled = true;
        brakeTrigger.Reset();
        brakeTrigger.resetManual(false);

        acceleratorButton.enabled = false;

        teleport.enabled = false;

    }

    void OnBrakeTriggerEnter(ZEffect e)
    {
        wheel.movable = true;
    }

    void OnWheelMaxValue(WheelRotator obj)
    {
        // Ends the wheel stage and opens the next one, the accelerator button, with the teleport
        // enabled alongside.
        wheel.movable = false;

        brakeTrigger.enabled = false;
        acceleratorButton.enabled = true;

        teleport.enabled = true;
    }

    void OnAcceleratorButton(ZEffect e)
    {
        gasTrigger.enabled = true;
    }
}
