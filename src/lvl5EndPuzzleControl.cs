/*
 * Runs a staged puzzle through event handlers wired in Awake. Three taps on the grate switch open
 * the grate, stop the fan, then drop it. Solving the machine enables the wheel collider and starts
 * the lights, and the wheel reaching its max value rips out the door. A door animation event then
 * disables doorDodgeSwitch, and snapping mandl makes stringEnd raycastable. effectStart puts every
 * stage back to its starting state between the started and finished callbacks.
 */
using UnityEngine;

/// <summary>
/// Controls puzzle with grate, fan, machine, wheel, door...
/// </summary>
public class lvl5EndPuzzleControl : ResetterBase  
{
	public MachineManager machine;
    public MachinePart mandl;
	public SwitchTouch grateActivator;
	public int grateTapCount;
	
	public MachinePart fan;
	public Animation fanAnim;
	public EffectAnimation grateAnim;
	public EffectAudio audioFanIdle;
	public EffectAudio audioFanStop;
	public EffectAudio audioFanFall;
	public EffectAudio audioFanSnap;
	public EffectLight[] svetla;
	
	public string animClipWork = "vrtule-ventilator-rotate";
	public string animClipStop = "vrtule-ventilator-stop";
	public string animClipFall = "vrtule-ventilator-fall";
	public string animClipRip = "door-rip-out";
	public string animClipReset = "door-rip-reset";
	
	public Animation doorAnim; 
	public AnimationEventListener doorListener;
	public EffectFall doorBlock;
	public Collider doorDodgeSwitch;
	
	public StringPuzzleManager stringMan;
	public WheelRotator wheel;
	public StringNodeEnd stringEnd;
	public ObjectPuller uzelPuller;

	
	// Use this for initialization
	void Awake () 
	{
	    // Handlers are wired once here; the wheel collider starts disabled so the wheel only
	    // becomes usable after HandleOnMachineSolved turns it on.
	    grateActivator.onSwitchEffectsStarted += HandleGrateActivatoronSwitchEffectsStarted;

        enableKotva(false);
		wheel.collider.enabled = false;
		wheel.onMaxValue += HandleWheelonMaxValue;
	    fan.onSnap += HandleFanonSnap;
        mandl.onSnap += HandleMandlonSnap;
	    doorListener.onAnimationEvent += HandleDoorListeneronAnimationEvent;
	    machine.onSolved += HandleOnMachineSolved;
	}

    /// <summary>
    /// The "Ignore Raycast" layer keeps stringEnd from being hit by raycasts until mandl snaps;
    /// "Default" makes it hittable again.
    /// </summary>
    protected void enableKotva(bool how)
    {
        if (how)
        {
            stringEnd.gameObject.layer = LayerMask.NameToLayer("Default");
        }
        else
        {
            stringEnd.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
        }
    }

    private void HandleDoorListeneronAnimationEvent(string s)
    {
        // Only the "DOOR_HIT_GROUND" event is acted on; any other event name is ignored.
        if (s == "DOOR_HIT_GROUND")
        {
            doorDodgeSwitch.enabled = false;
        }

    }

    private void HandleWheelonMaxValue(WheelRotator obj)
    {
        Debug.Log("spust anim dveri");
        // doorDodgeSwitch is enabled while the rip clip plays and switched off again by the
        // DOOR_HIT_GROUND animation event.
        uzelPuller.enabled = false;
        doorBlock.effectStart();
        playAnim(doorAnim, animClipRip);
        doorDodgeSwitch.enabled = true;
    }

    private void HandleMandlonSnap(MachinePart obj)
    {
        enableKotva(true);
    }

    private void HandleFanonSnap(MachinePart obj)
    {
        Debug.Log("");
    }

    private void HandleOnMachineSolved()
    {
        Debug.Log("machine completed");
        wheel.collider.enabled = true;
        if (audioFanSnap != null) audioFanSnap.Play();
        foreach (var effectLight in svetla)
        {
            effectLight.effectStart();
        }
    }

    private void HandleGrateActivatoronSwitchEffectsStarted(ZEffect e)
    {
        Debug.Log("HandleGrateActivatoronSwitchEffectsStarted");
        // Trace: tap 1 sets the count to 1, re-arms the switch and opens the grate; tap 2 sets 2,
        // re-arms and stops the fan; tap 3 sets 3 without re-arming and drops the fan; any later
        // tap returns early.
        if (grateTapCount < 3)
        {
            grateTapCount++;
            if (grateTapCount < 3)
                grateActivator.resetManual();
        }
        else
            return;

        if (grateTapCount == 1)
        {
            Debug.Log("oteviram ventilaci");
            grateAnim.effectStart();
        }
        if (grateTapCount == 2)
        {
            //zastavuji ventilator
            Debug.Log("zastavuji ventilator");
            fanAnim.PlayQueued(animClipStop);
            // The queued stop clip waits for the other clips to complete, so the looping work clip
            // is switched to Once to let it end.
            fanAnim[animClipWork].wrapMode = WrapMode.Once;
            if (audioFanIdle != null) audioFanIdle.Stop();
            if (audioFanStop != null) audioFanStop.Play();
        }
        if (grateTapCount == 3)
        {
            Debug.Log("oddeluji vrtuli");
            // Stopping and zeroing all clips first lets the fall clip start from a clean pose
            // instead of waiting behind the rotation.
            resetAnim(fanAnim);
            fanAnim.PlayQueued(animClipFall);
             fan.enabled = true;
            if (audioFanFall != null) audioFanFall.Play();
        }

    }

    protected virtual void playAnim(Animation animationToSwitch, string clip)
    {
        // Rewind and Sample apply the time-zero pose before the clip plays, so a replay never
        // starts mid-animation.
        animationToSwitch.Rewind();
        animationToSwitch.Sample();
        animationToSwitch.Play(clip);
    }

    protected virtual void resetAnim(Animation animationToSwitch)
    {
        animationToSwitch.Rewind();
        animationToSwitch.Sample();
        animationToSwitch.Stop();
        // Each state is enabled at time 0 with full weight, sampled, then disabled again, which
        // writes every clip's first-frame pose onto the object.
        foreach (AnimationState animState in animationToSwitch)
        {
            animState.time = 0;
            animState.weight = 1;
            animState.enabled = true;
            animationToSwitch.Sample();
            animState.enabled = false;
        }
    }

    public override void effectStart()
	{
        // Reset order: machine, grate switch and tap counter, fan back to its looping idle, string
        // puzzle with the wheel disabled, door, stringEnd hidden from raycasts, lights.
        callOnEffectStarted();
        //enable machine
	    machine.enabled = true;
        machine.effectStart();
        //grate

        grateActivator.resetManual();
	    grateAnim.effectReset();
        grateTapCount = 0;

        //fan id
        fan.placed = false;
	    fan.enabled = false;
	    fan.stop();
        resetAnim(fanAnim);
	    // Loop has to be restored here because the second grate tap changes the work clip to Once.
	    fanAnim[animClipWork].wrapMode = WrapMode.Loop;
        playAnim(fanAnim, animClipWork);
	    if (audioFanIdle != null) audioFanIdle.Play();

        //wheel
        stringMan.effectStart();
	    wheel.collider.enabled = false;

        //door
        uzelPuller.enabled =true;
        // doorDodgeSwitch stays off until the wheel reaches its max value and triggers the rip
        // again.
        doorBlock.effectReset();
        playAnim(doorAnim, animClipReset);
	    doorDodgeSwitch.enabled = false;

        //kotva
	    enableKotva(false);

        //lights
	    foreach (var effectLight in svetla)
	    {
            effectLight.effectReset();
	    }

        callOnEffectFinished();

	}

}
