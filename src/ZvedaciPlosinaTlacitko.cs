/*
 * Stages a lift driven by a collision switch. Hitting tlacitko plays effectAnimation. Once vozik
 * reports being parented, the accelerator button is enabled, and pressing it turns the brake
 * trigger off and the gas trigger on. As in the wheel-based variant, effectStart and effectReset
 * only run OnReset between their notifications.
 */
using UnityEngine;

public class ZvedaciPlosinaTlacitko : EffectBase
{	
	public SwitchCollision tlacitko;
	public EffectAnimation effectAnimation;

	public SwitchTouch acceleratorButton;
	
	public TrackTrigger brakeTrigger;
	public TrackTrigger gasTrigger;
	
	public PlatformGlue vozik;
	
	void OnEnable()
	{
		tlacitko.onSwitchEffectsStarted += OnEnterButton;
		acceleratorButton.onSwitchEffectsStarted += OnAcceleratorButton;
		vozik.onParented += OnVozikParented;
    }
    
    void OnDisable()
    {
    	tlacitko.onSwitchEffectsStarted -= OnEnterButton;
		acceleratorButton.onSwitchEffectsStarted -= OnAcceleratorButton;
		vozik.onParented -= OnVozikParented;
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
    	tlacitko.resetManual(false);
        // Resetting the animation along with the switch lets a restart play it again.
        effectAnimation.effectReset();
    	
        acceleratorButton.resetManual(false);
        // Kept off until OnVozikParented.
        acceleratorButton.enabled = false;
        
        brakeTrigger.enabled = true;
        brakeTrigger.Reset();
        brakeTrigger.resetManual(false);
        
        // Gas starts disabled and the brake armed; OnAcceleratorButton swaps them.
        gasTrigger.enabled = false;
        gasTrigger.Reset();
        gasTrigger.resetManual(false);
    }
    
    void OnEnterButton(ZEffect e)
    {
    	effectAnimation.effectStart();
    }
    
    void OnAcceleratorButton(ZEffect e)
    {
    	// Disabling the brake as the gas is enabled means only one of the two triggers is active
    	// at a time.
    	brakeTrigger.enabled = false;
    	gasTrigger.enabled = true;
    }
    
    void OnVozikParented(GameObject obj)
    {
    	acceleratorButton.enabled = true;
    }
}
