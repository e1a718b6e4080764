/*
 * Sets a door through setState when the effect starts or resets, each change gated by its own
 * flag; with a flag off, only the events fire. Finished is raised as soon as setState returns.
 */
using UnityEngine;

public class EffectDoor : ResetterBase {
	public DoorControlBase door;
	public bool effectStartChange = false;
	public bool effectResetChange = false;
	public DoorControlBase.State effectStartState = DoorControlBase.State.open;
	public DoorControlBase.State effectResetState = DoorControlBase.State.open;


	public override void  effectStart (){
		Debug.Log("effect start: [" + name + "]");
		callOnEffectStarted();
		if(effectStartChange){
			door.setState(effectStartState, false);
		}
		
		callOnEffectFinished();
	}


	public override void  effectReset (){

		callOnEffectRestarting();
		if(effectResetChange){
			door.setState(effectResetState, false);
		}
		callOnEffectRestarted();

	}
}//class
