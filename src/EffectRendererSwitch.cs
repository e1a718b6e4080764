/*
 * Drives a MeshRenderer: Awake sets it to startsOn, start switches it to the opposite, and reset
 * returns it to startsOn. turnOn and turnOff are virtual so subclasses can extend them.
 */
using UnityEngine;

public class EffectRendererSwitch : EffectBase {
	
	public MeshRenderer mRenderer;
	public bool startsOn = false;
	
	public void  Awake (){
		if(mRenderer == null){
			mRenderer = GetComponent<MeshRenderer>();
		}
		
		if(startsOn){
			turnOn();
		}else{
			turnOff();
		}
	}//Awake ()
	
	/// <summary>
	/// Repeated starts do not toggle; each sets the same state, the opposite of startsOn.
	/// </summary>
	public override void  effectStart (){
		callOnEffectStarted();
		
		if(startsOn){
			turnOff();
		}else{
			turnOn();
		}
		
		callOnEffectFinished();
	}
	
	public override void  effectReset (){
		callOnEffectRestarting();
		if(startsOn){
			turnOn();
		}else{
			turnOff();
		}
		callOnEffectRestarted();
	}
	
	
	
	public virtual void  turnOn (){
		mRenderer.enabled = true;
	}
	
	public virtual void  turnOff (){
		mRenderer.enabled = false;
	}
}//class
