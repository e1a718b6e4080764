/*
 * On start, starts and solves the bird and sets the fish launcher's state to killed, raising
 * started and finished around them.
 */
using UnityEngine;

public class EffectSolveBird : EffectBase {
	
	public BirdController bird;
	public SwordfishLauncher fish;
	
	public override void  effectStart (){
		Debug.Log("[solving bird and fish]");
		callOnEffectStarted();
		bird.effectStart();
		bird.solve();
		fish.state = SwordfishLauncher.State.killed;
		callOnEffectFinished();
	}

}//class
