/*
 * Advances through cycleStates like its base, but blends into each state over crossfadeDuration
 * seconds instead of rewinding.
 */
using UnityEngine;

public class EffectAnimationCycledCrossfade : EffectAnimationCycled
{
	public float crossfadeDuration = .5f;
	
	protected override void playAnim()
	{
		currentState ++;
		if(loop) currentState = currentState%cycleStates.Length;
		else currentState = Mathf.Clamp(currentState, 0, cycleStates.Length-1);
	
		animationToSwitch.CrossFade(cycleStates[currentState], crossfadeDuration);
	}
}
