/*
 * Plays the assigned tk2dAnimatedSprite on start; reset only raises its events and leaves the
 * animation as it is.
 */
using UnityEngine;

public class EffectSpriteAnimation : EffectBase {
	
	public tk2dAnimatedSprite sprite;
	
	
	public override void  effectStart (){
		callOnEffectStarted();
		sprite.Play();
		Debug.Log ("playing anim");
		callOnEffectFinished();
	}
	
	public override void  effectReset (){
		callOnEffectRestarting();
		callOnEffectRestarted();
	}
}//class
