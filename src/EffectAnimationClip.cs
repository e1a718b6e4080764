/*
 * Sets clip as the default clip before each base play or reset, so both use it.
 */
using UnityEngine;

public class EffectAnimationClip : EffectAnimation
{
	public AnimationClip clip;


	protected override void resetAnim()
	{
		animationToSwitch.clip = clip;
		base.resetAnim();
	}

	protected override void playAnim()
	{
		animationToSwitch.clip = clip;
		base.playAnim();
	}
}
