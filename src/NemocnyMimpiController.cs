/*
 * Plays an idle head animation at random intervals until the detector reports any object. It then
 * queues the finishing clip once and stops idling. effectStart rewinds that clip to its first
 * frame and re-arms both the idle loop and the one-shot detection.
 */
using UnityEngine;

public class NemocnyMimpiController : EffectBase {
	public TagDetector krupkaDetector;
	
	public Animation anim;
	protected bool solved = false;
	public string animIddle = "anim_hlava";
	public string animFinished = "anim_hlava_opening";
	
	protected float lastIddleTime;
	protected float iddleAnimDelay;
	
	public float iddleAnimDelayMin = 3.0f;
	public float iddleAnimDelayMax = 5.0f;
	protected bool playIddle = true;
	
	void Awake () {
		solved = false;
		lastIddleTime = Time.time;
		iddleAnimDelay = Random.Range(iddleAnimDelayMin, iddleAnimDelayMax);
		if(krupkaDetector != null) {
			krupkaDetector.onTagDetectedEnter += krupkaDetected;
		}
	} 
	
	void OnDestroy() {
		if(krupkaDetector != null) {
			krupkaDetector.onTagDetectedEnter -= krupkaDetected;
		}
	}
	
	void Update() {
		// Each play picks a fresh delay between iddleAnimDelayMin and iddleAnimDelayMax, so with
		// the defaults the blends come 3 to 5 s apart.
		if(playIddle && lastIddleTime + iddleAnimDelay <= Time.time) {
			lastIddleTime = Time.time;
			iddleAnimDelay = Random.Range(iddleAnimDelayMin, iddleAnimDelayMax);
			anim.Blend(animIddle);
		}
	}
	
	protected void krupkaDetected(GameObject go, string tag, TagDetector td) {
	  if(!solved) {
		Debug.Log("effectStart() on panna controller");
		anim.PlayQueued(animFinished);
		playIddle = false;
		solved = true;
	  }
	}
	
	/// <summary>
	/// Enables the clip at time 0 with full weight and samples once to pose the model at its first
	/// frame. It then disables the clip so it does not keep playing.
	/// </summary>
	protected void resetAnim(string animToReset) {
		anim[animToReset].time = 0;
	  	anim[animToReset].weight = 1;
	  	anim[animToReset].enabled = true;
	  	anim.Sample();
	  	anim[animToReset].enabled = false;
	}
	
	override public void effectStart() {
		callOnEffectRestarting();
		resetAnim(animFinished);
		solved = false;
		playIddle = true;
		callOnEffectRestarted();
	}
}
