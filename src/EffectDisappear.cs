/*
 * Fades the renderer's material alpha toward 0 after a start and back to 1 after a reset, moving
 * it a fixed amount per second in Update. While fading, the collider turns off once alpha drops
 * under alfaTreshold. While resetting, it turns back on once alpha rises above it. Finished is
 * raised only when alpha reaches 0. Both reset events fire at once, before the fade-back ends.
 */
using UnityEngine;


public class EffectDisappear : EffectBase {
	public enum Faze { ready, fading, done, resetting}
	public Faze faze = Faze.ready;
	public float alfaTreshold = 0.3f;
	public float alfachangeSpeed = 1.0f;
	public float alfachangeSpeedBack = 0.5f;
	public float curAlpha = 1.0f;


	void  Awake (){
		curAlpha = renderer.material.color.a;
	}//Awake ()




	void  Update (){

		if(faze == Faze.fading){
			if(changeAlpha(0.0f, alfachangeSpeed)){
				faze = Faze.done;
				callOnEffectFinished();
			}//fading

			if(curAlpha < alfaTreshold){
				collider.enabled = false;
			}


		}else if(faze == Faze.resetting){
			if( changeAlpha(1.0f, alfachangeSpeedBack) ){
				faze = Faze.ready;
			}

			if(curAlpha > alfaTreshold){
				collider.enabled = true;
			}



		}//resetting faze


	}//Update ()



	public override void effectStart(){
		faze = Faze.fading;
		callOnEffectStarted();
	}

	public override void effectReset(){
		faze = Faze.resetting;

		callOnEffectRestarting();
		callOnEffectRestarted();
	}




	/// <summary>
	/// Returns true only when this frame's step covers the remaining gap, and then it snaps exactly
	/// to the target. E.g. curAlpha 0.1, speed 1, deltaTime 0.2 gives move 0.2 ≥ 0.1, so alpha
	/// lands on 0.
	/// </summary>
	bool  changeAlpha (float to, float speed){
		float rozdil = to - curAlpha;
		float move = speed * Time.deltaTime;

		float absRozdil = Mathf.Abs(rozdil);
		if(move >= absRozdil){
			curAlpha = to;
			aplyAlpha(to);
			return true;
		}else{
			float sign = MyMath.sign(rozdil);
			move *= sign;
			curAlpha += move;
			aplyAlpha(curAlpha);

			return false;
		}//else
	}

	void  aplyAlpha (float a){
		Color temp = renderer.material.color;
		temp.a = a;
		renderer.material.color = temp;
	}

}//class
