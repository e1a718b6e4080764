/*
 * Cycles a tk2dSprite through the sprites named in spriteImgs, one step per start, wrapping to the
 * first. Awake applies the configured entry and records it for setTo0. Reset only raises events.
 */
using UnityEngine;

public class EffectSpriteSwitch : EffectBase {
	
	public string[] spriteImgs;
	public int curImg = 0;
	public int curImgStart = 0;
	public tk2dSprite sprite;
	
	
	
	public void  Awake (){
		if(sprite == null){
			sprite = GetComponent<tk2dSprite>();
		}
		
		switchImg();
		curImgStart = curImg;
		
	}//Awake ()
	
	
	
	public override void  effectStart (){
		callOnEffectStarted();
		
		cycleImg();
		
		callOnEffectFinished();
	}
	
	public override void  effectReset (){
		callOnEffectRestarting();
		callOnEffectRestarted();
	}
	
	public void  setTo0 (){
		curImg = curImgStart;
		
		switchImg();
	}//setTo0 ()
	
	public void  cycleImg (){
		curImg ++;
		if(curImg >= spriteImgs.Length){
			curImg = 0;
		}//if
		
		switchImg();
	}
	
	public void  switchImg (){
		string imgPath = spriteImgs[curImg];

		// The id is looked up by name on every switch, so each entry must name a sprite in the
		// sprite's collection.
		int id = sprite.GetSpriteIdByName(imgPath);
		
		sprite.spriteId = id;
	}
}//class
