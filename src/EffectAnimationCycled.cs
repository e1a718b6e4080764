/*
 * Steps through named states on each play, starting from currentState -1 so that the first play
 * shows index 0. With loop set the index wraps (3 states: 0, 1, 2, 0); otherwise it stays on the
 * last state. Reset samples only the first state's start pose and plays again if playAutomatically
 * is set. cycleStates must not be empty.
 */
using UnityEngine;

public class EffectAnimationCycled : EffectAnimation
{
    public string[] cycleStates;
	public int currentState = -1;

	public bool loop = true;
	
	protected override void playAnim()
	{
		currentState ++;
		if(loop) currentState = currentState%cycleStates.Length;
		else currentState = Mathf.Clamp(currentState, 0, cycleStates.Length-1);
		
		animationToSwitch.Rewind();
		animationToSwitch.Sample();
		animationToSwitch.Play(cycleStates[currentState]);
	}
	
	protected override void resetAnim()
	{
		currentState = -1;

		animationToSwitch.Rewind();
		animationToSwitch.Sample();
		animationToSwitch.Stop();

		foreach (AnimationState state in animationToSwitch)
		{
			state.time = 0;
			state.weight = 0;
			state.enabled = true;
			animationToSwitch.Sample();
			state.enabled = false;
		}
		
		animationToSwitch[cycleStates[0]].weight = 1;
		animationToSwitch[cycleStates[0]].enabled = true;
		animationToSwitch.Sample();
		animationToSwitch[cycleStates[0]].enabled = false;
		
		if(animationToSwitch.playAutomatically)
			playAnim();
	}

	public void setTo0()
	{
		resetAnim();
	}
}
