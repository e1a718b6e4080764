/*
 * Plays as its base does, then sets every state's time to animTime, e.g. 1.5 seconds in.
 */
using UnityEngine;

public class EffectAnimationTime : EffectAnimation
{
	public float animTime;
	
	protected override void playAnim()
	{
		base.playAnim();
		setStartAnim(animTime);
	}
	
	public void setStartAnim(float start)
	{
		foreach (AnimationState state in animationToSwitch)
		{
			state.time = start;
		}
	}
}
