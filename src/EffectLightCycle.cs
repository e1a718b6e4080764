/*
 * Steps a tk2dSprite's colour through colors, one entry per start, wrapping back to the first
 * entry. Start applies the configured index and records it so setTo0 can return to it. Reset only
 * raises events and keeps the current colour.
 */
using UnityEngine;


public class EffectLightCycle : EffectBase {
	public Color[] colors;
	public int curCol = 0;
	public int curColStart = 0;
	public tk2dSprite sprite;
	
	public int getCurrentIndex(){
		return curCol;
	}//getCurrentIndex ()

	
	public void  Awake (){
		if(sprite == null){
			sprite = GetComponent<tk2dSprite>();
		}
		
		
	}//Awake ()
	public void Start () {
		switchLight();
		
		curColStart = curCol;
	}//Start ()
	
	public override void  effectStart (){
		callOnEffectStarted();
		
		cycleLight();
		
		callOnEffectFinished();
	}
	
	public override void  effectReset (){
		callOnEffectRestarting();
		callOnEffectRestarted();
	}
	
	public void  setTo0 (){
		curCol = curColStart;
		
		switchLight();
	}//setTo0 ()
	
	/// <summary>
	/// E.g. with three colours, index 2 advances to 3, which wraps to 0.
	/// </summary>
	public void  cycleLight (){
		curCol ++;
		if(curCol >= colors.Length){
			curCol = 0;
		}//if
		
		switchLight();
	}
	
	public void  switchLight (){
		sprite.color = colors[curCol];
	}
}//class
