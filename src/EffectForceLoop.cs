/*
 * From Awake on, sets the assigned Animation, or this object's own one when none is assigned, to
 * loop.
 */
using UnityEngine;

public class EffectForceLoop : EffectBase {

	public Animation  anim;

	
	void  Awake (){
		if(anim == null){
			anim = animation;
		}
		anim.wrapMode = WrapMode.Loop;
	}//Awake ()
}//class
