/*
 * The mermaid waiting for an oven mitt. She plays her idle animation after random delays until
 * setChnapka(true) (the mitt reached her), then plays the finished animation once. setChnapka(false)
 * and effectStart put her back to waiting.
 */
using UnityEngine;

public class MorskaPannaController : EffectBase {
	public Animation anim;
	protected bool solved = false;
	public string animIddle = "anim_panna";
	public string animFinished = "anim_panna_chnapka";

	protected float lastIddleTime;
	protected float iddleAnimDelay;

	public float iddleAnimDelayMin = 3.0f;
	public float iddleAnimDelayMax = 5.0f;
	protected bool playIddle = true;

	void Awake() {
		solved = false;
		lastIddleTime = Time.time;
		iddleAnimDelay = Random.Range(iddleAnimDelayMin, iddleAnimDelayMax);
	}

	void Update() {
		if(playIddle && lastIddleTime + iddleAnimDelay <= Time.time) {
			lastIddleTime = Time.time;
			iddleAnimDelay = Random.Range(iddleAnimDelayMin, iddleAnimDelayMax);
			anim.Blend(animIddle);
		}
	}

	public void setChnapka(bool chnapka) {
		if(!chnapka) {
			resetPanna();
		}
		else if(!solved) {
			anim.PlayQueued(animFinished);
			playIddle = false;
			solved = true;
		}
	}

	protected void resetPanna() {
		AnimationSpeed.resetAnimClip(anim, animFinished);
		solved = false;
		playIddle = true;
	}

	override public void effectStart() {
		callOnEffectRestarting();
		resetPanna();
		callOnEffectRestarted();
	}
}
