/*
 * Shows one object at a time from frames as a flipbook. Awake hides all and shows the first. Each
 * start advances one frame and arms a timer of 1 / fps, and Update advances again whenever the
 * timer runs out. Without loop, playback halts on the last frame. Reset hides every frame.
 */
using UnityEngine;

public class EffectSwitchFrames : EffectBase {
	public GameObject[] frames;
	public bool loop = false;
	public float fps = 30;
	private int currentFrame = -1;
	
	private float timer = -1;
	
	void  Awake (){
		reset();
		NextFrame();
	}//Awake ()

	public override void  effectStart (){
		callOnEffectStarted();
		NextFrame();
		callOnEffectFinished();
	}
	
	public override void  effectReset (){
		callOnEffectRestarting();
		reset();
		callOnEffectRestarted();
	}
	
	void  reset (){
		timer = -1;
		currentFrame = -1;
		HideAllFrames();
	}//reset ()
	
	void  NextFrame (){
		if(currentFrame >= 0){
			frames[currentFrame].SetActive(false);
		}
		
		// E.g. 30 fps gives about 0.033 s per frame.
		timer = 1 / fps;
		
		// Stepping from the second-last frame to the last without loop disarms the timer, so
		// playback halts there.
		if(currentFrame == (frames.Length - 2) && (loop == false)){
			timer = -1;
		}//if last but one frame
		
		// The modulo wraps from the last frame to the first; a start after playback has halted
		// shows frame 0 again.
		currentFrame = (currentFrame + 1) % frames.Length;
		
		frames[currentFrame].SetActive(true);
	}//NextFrame ()
	
	void  HideAllFrames (){
		foreach(GameObject inst in frames){
			inst.SetActive(false);
		}//foreach
	}//HideAllFrames ()
	
	void  Update (){
		if(timer >= 0){
			
			timer -= Time.deltaTime;
			
			if(timer < 0){
				NextFrame();
			}//if
			
		}//if
	}//Update ()
}//class
