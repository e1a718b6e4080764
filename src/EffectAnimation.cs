/*
 * Base animation effect: start plays the animation and reset rewinds it, or the reverse when
 * onOrOff is false. With pause set, play resumes and reset only stops, so the animation continues
 * from where it halted.
 */
using UnityEngine;

public class EffectAnimation : EffectBase
{
	public Animation animationToSwitch;
	public bool onOrOff = true;
	public bool pause = false;
	
	private bool hasEverPlayed = false; // doing a little logic just for RH1_L5

	protected virtual void playAnim()
	{
		hasEverPlayed = true;
		if(!pause){
			animationToSwitch.Rewind();
			animationToSwitch.Sample();
			animationToSwitch.Play();
		} else {
			animationToSwitch.Play();
		}
	}
	
	protected virtual void resetAnim()
	{
		if(!pause){
			animationToSwitch.Rewind();
			animationToSwitch.Sample();
			animationToSwitch.Stop();
		    // only when something had ever played
		    if (hasEverPlayed)
            {
                // Each state is enabled alone at time 0 and full weight and then sampled, so every
                // clip's first-frame pose is applied, not just the default clip's.
                foreach (AnimationState state in animationToSwitch)
                {
                    state.time = 0;
                    state.weight = 1;
                    state.enabled = true;
                    animationToSwitch.Sample();
                    state.enabled = false;
                }
                // hard reset
                animationToSwitch.gameObject.SampleAnimation(animationToSwitch.clip, 0);
            }
		} else {
			animationToSwitch.Stop();
		}
	}
	
	public override void effectStart()
	{
		callOnEffectStarted();
		if(onOrOff)
		{
			playAnim();
		}
		else
		{
			resetAnim();
		}
		callOnEffectFinished();
	}

    public override void effectReset()
    {
        callOnEffectRestarting();
        if (onOrOff)
        {
            resetAnim();
        }
        else
        {
            playAnim();
        }
        callOnEffectRestarted();
    }

	/// <summary>
	/// Lets other code force the full pose reset even if playAnim never ran on this component.
	/// </summary>
	public void SetHasEverPlayed()
	{
		hasEverPlayed = true;
	}
}
