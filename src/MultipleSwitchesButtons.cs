/*
 * Resets like the base class, then puts every button sprite back to its first state via setTo0.
 */
using UnityEngine;

public class MultipleSwitchesButtons : MultipleSwitchesBase 
{
	public EffectSpriteSwitch[] buttonSprites;
	
	public override void Reset()
    {
        base.Reset();
        Debug.Log("resetuju multi-tlacitka");
        foreach (var buttonSprite in buttonSprites)
        {
            buttonSprite.setTo0();
        }
		
    }

	
}
