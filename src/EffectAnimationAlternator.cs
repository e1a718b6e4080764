/*
 * Counts rapid effect starts. Each start within regTimeSlice seconds of the first in a series
 * speeds up clip0. Reaching wantedClickCount crossfades to clip1 and plays the final sound. Once
 * the series is complete, further starts do nothing until reset clears clickCount.
 */
using UnityEngine;

public class EffectAnimationAlternator : EffectAnimation
{
	public string clip0, clip1;
	
	public int wantedClickCount = 3;
	protected float lastClickTime = 0;
	public float regTimeSlice = 0.5f;
	public int clickCount = 0;
	
	public EffectAudio audioLoops, audioFinal;
	
	protected virtual void playAnim(string clipString)
	{
        Debug.Log("play: " + clipString);
		animationToSwitch.Rewind();
		animationToSwitch.Sample();
		animationToSwitch.Play(clipString);
	}
		
		
	public override void effectStart()
	{
		callOnEffectStarted();

        Debug.Log("[start called: ]" + name);
		if(clickCount < wantedClickCount)
		{
			float time = Time.time;
			
			// lastClickTime is only set when a series begins, so all clicks must land within
			// regTimeSlice of the first one: with 0.5 and 3 wanted, starts at 10, 10.2 and 10.4 s
			// complete the series, while a start at 10.6 s restarts the count at 1.
			if(lastClickTime+regTimeSlice > time) //in time
			{
				clickCount++;
				if(clickCount == wantedClickCount)
				{
					animationToSwitch.Stop();
                    animationToSwitch.CrossFade(clip1, 0.1f);
					setSpeedAnim(1);
					
					if(audioFinal != null)
						audioFinal.Play(null);
				}
				else
				{
					if(audioLoops != null)
						audioLoops.Play(null);
					// Speed and weight both equal the count, e.g. 2 on the second click.
					playAnimFaster(clip0, clickCount, clickCount);
				}
			}
			else //not in time (or first call) - reset
			{
				if(audioLoops != null)
					audioLoops.Play(null);
				
				lastClickTime = time;
				clickCount = 1;
				
				//4 the begining, animation speed=1, animation strength~.5
				playAnimFaster(clip0, clickCount, clickCount-0.5f);
			}
		}
		
		callOnEffectFinished();
	}
	
	protected void playAnimFaster(string clipString, float speed=1, float weight=1)
	{
        animationToSwitch.Stop();
		animationToSwitch.Play(clipString);
		setweightAnim(weight);
		setSpeedAnim(speed);
	}
	
	public void setSpeedAnim(float speed){ foreach (AnimationState state in animationToSwitch)	state.speed = speed; }
	public void setweightAnim(float weight){ foreach (AnimationState state in animationToSwitch) state.weight = weight; }

    public override void effectReset()
    {
        callOnEffectRestarting();
        Debug.Log("[reset called: ]" + name);
        resetAnim();
        clickCount = 0;
        callOnEffectRestarted();
    }
}
