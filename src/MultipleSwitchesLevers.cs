/*
 * Resets like the base class, then returns every lever animation to its first state via setTo0.
 */
using UnityEngine;

public class MultipleSwitchesLevers : MultipleSwitchesBase 
{
	public EffectAnimationCycled[] leverAnimations;
	
	public override void Reset()
    {
        base.Reset();
        Debug.Log("resetuju paky");
        foreach (var lever in leverAnimations)
        {
            lever.setTo0();
        }
		
    }
	
}
