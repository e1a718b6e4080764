/*
 * A renderer switch that also tints a tk2dSprite colorOn at Start, finding the sprite on this
 * object when none is assigned.
 */
using UnityEngine;

public class EffectLight : EffectRendererSwitch {
	public Color colorOn;
	
	public tk2dSprite sprite;
	
	public void  Awake (){
		if(sprite == null){
			sprite = GetComponent<tk2dSprite>();
		}
		// The sprite lookup runs first, then the base Awake applies the initial on/off state.
		base.Awake();
	}//Awake ()
	
	public void Start () {
		sprite.color = colorOn;
	}//Start ()
	
	public override void turnOn(){
		base.turnOn();
	}
	
	public override void turnOff(){
		base.turnOff();
	}
}//class
