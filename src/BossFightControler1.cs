/*
 * Runs the first phase of the boss fight by listening to three events. Solving the machine enables
 * the wheel's collider. Solving the string graph shows and expands zvejkacka and breaks the gum
 * string. Turning the wheel to its maximum plays the rip clip, shrinks zvejkacka, hides
 * zvejkaNaSpodku and enables bossPhase2. The wheel therefore cannot be turned until the machine is
 * solved. effectStart puts every part, phase 2 included, back to its starting state.
 */
using UnityEngine;

public class BossFightControler1 : ResetterBase {
	public MachineManager machine;
	public StringPuzzleManager stringMan;
	public StringGraph stringG;
	public StringNode gumString;

	public WheelRotator wheel;
	public Animation bossAnim;
	public ObjectGumShrinker zvejkacka;
	public GameObject zvejkaNaSpodku;
	
	public BossFightControler2 bossPhase2;
	
	public string animClipRip = "boss_unplugged";
	public string animClipReset = "boss_stuck_idle";

	void Awake(){
		// The collider stays off until machineSolved turns it on, so the wheel cannot reach its
		// maximum before the machine is solved.
		wheel.GetComponent<Collider>().enabled = false;
		wheel.onMaxValue += HandleWheelonMaxValue;
		machine.onSolved += machineSolved;
		stringG.onSolved += stringGraphSolved;
		playAnim (bossAnim, animClipReset);
	}

	void OnDestroy(){
		wheel.onMaxValue -= HandleWheelonMaxValue;
		machine.onSolved -= machineSolved;
		stringG.onSolved -= stringGraphSolved;
	}

	protected void machineSolved(){
		Debug.Log ("machine is solved");
		wheel.GetComponent<Collider>().enabled = true;
	}

	protected void stringGraphSolved(){
		Debug.Log ("string graph solved");
		zvejkacka.setThin ();
		zvejkacka.GetComponent<Renderer>().enabled = true;
		zvejkacka.startExpand ();
		gumString.ropeLine.setVisibility (false);
		gumString.breakEnd ();
	}

	protected void HandleWheelonMaxValue (WheelRotator obj){
		Debug.Log ("spust anim vytazeni bosse");
		playAnim (bossAnim, animClipRip);
		zvejkacka.startShrink ();
		zvejkaNaSpodku.SetActive (false);
		// Enabling phase 2 starts the next phase, because its update and its granule handler do
		// nothing while the component is disabled.
		bossPhase2.enabled = true;
	}

	protected virtual void playAnim(Animation animationToSwitch, string clip) {
		// Rewinding and sampling before Play snaps the object back to each clip's first frame, so
		// the new clip starts from a known pose and not from where the last one stopped.
		animationToSwitch.Rewind();
		animationToSwitch.Sample();
		animationToSwitch.Play(clip);
	}

	protected virtual void resetAnim(Animation animationToSwitch) {
		animationToSwitch.Rewind();
		animationToSwitch.Sample();
		animationToSwitch.Stop();
		foreach (AnimationState state in animationToSwitch) {
			state.time = 0;
			state.weight = 1;
			state.enabled = true;
			animationToSwitch.Sample();
			state.enabled = false;
		}
	}

	public override void effectStart(){
		callOnEffectStarted ();
		playAnim (bossAnim, animClipReset);
		zvejkaNaSpodku.SetActive (true);
		stringMan.effectStart ();
		wheel.GetComponent<Collider>().enabled = false;
		zvejkacka.reset();
		zvejkacka.GetComponent<Renderer>().enabled = false;
		machine.effectStart ();
		// Phase 2 is disabled before its reset, so its dispatch updates stop reacting while its
		// state is being rebuilt.
		bossPhase2.enabled = false;
		bossPhase2.reset ();
		callOnEffectFinished ();
	}
}
