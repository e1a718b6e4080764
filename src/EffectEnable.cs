/*
 * Sets one script's enabled flag to onOrOff on start and to the opposite on reset, raising the
 * effect events around each change.
 */
using UnityEngine;

public class EffectEnable : EffectBase {
	public MonoBehaviour scriptToSwitch;
	public bool onOrOff = true;
	
	public override void effectStart(){
		callOnEffectStarted();
		scriptToSwitch.enabled = onOrOff;
		callOnEffectFinished();
	}
	
	public override void effectReset(){
		callOnEffectRestarting();
		scriptToSwitch.enabled = !onOrOff;
		callOnEffectRestarted();
	}

}//class
