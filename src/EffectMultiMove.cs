/*
 * A fall effect that also counts starts in currFrag, capped at numFrags, while the movement itself
 * stays EffectFall's.
 */
using UnityEngine;

public class EffectMultiMove : EffectFall {
	public int numFrags = 10;
	public int currFrag = 0;
	
	public override void  effectStart (){
		faze = Faze.moving;
		currFrag = Mathf.Clamp(currFrag + 1, 0, numFrags);
		callOnEffectStarted();
	}
}
