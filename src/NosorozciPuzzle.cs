/*
 * Toggles the rhino animation, the walkman audio and the note icon together each time the switch
 * fires. Awake and effectStart both return them to the on state with the audio playing.
 */
using UnityEngine;

public class NosorozciPuzzle : ResetterBase {
	
    public EffectAnimationCycled animNosorozec;
    public EffectAudio audioWalkman;
	public GameObject icoNote;
    public SwitchTouch switchTouch;
	
	protected bool on = true; 

	// Use this for initialization
	void Awake () {
		switchTouch.onSwitchEffectsStarted += onSwitchTouched;	
	    reset(false);
	}
	
	override public void effectStart() {
		callOnEffectStarted();
		reset(true);
		callOnEffectFinished();
	}
	
	private void reset(bool isReplay = true) {
		on = true;
	    animNosorozec.effectReset();
		
		audioWalkman.Play(null);
		
		icoNote.SetActive(true);
	}
	
	private void onSwitchTouched(ZEffect e) {
		on = !on;
		// Called on every toggle, whether switching on or off. Only the audio and the icon follow
		// the new state.
		animNosorozec.effectStart();
		
		if(on) {
			audioWalkman.Play(null);
		} else {
			audioWalkman.Stop();
		}
		
		icoNote.SetActive(on);
	}
}
