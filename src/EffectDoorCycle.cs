/*
 * On successive starts, swaps the door between the start state and the reset state, but only when
 * both change flags are set. Reset runs the base reset, and clearing started makes the next start
 * use the start state.
 */
using UnityEngine;

public class EffectDoorCycle : EffectDoor {
	protected bool started = false;
	
	public override void  effectStart (){
		Debug.Log("effect start: [" + name + "]");
		callOnEffectStarted();
		if(effectStartChange && effectResetChange){
			if(!started){
				door.setState(effectStartState, false);
			}else{
				door.setState(effectResetState, false);
			}
			started = !started;
		}
		
		callOnEffectFinished();
	}
	
	
	public override void  effectReset (){
		base.effectReset();
		started = false;
		
	}
}//class
