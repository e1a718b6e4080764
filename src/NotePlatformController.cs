/*
 * Hides its own object in Awake until effectStart shows it, hides the red skin and plays the
 * arrival clip. effectReset plays the departure clip only if the platform is raised. When the
 * switch trigger fires while the platform is both raised and collapsing, it raises onCollapsed
 * with a null argument.
 */
using UnityEngine;

public class NotePlatformController : EffectBase {
	public GameObject redSkin;
	public Animation anim;
	public EffectBase switchTrigger;

	public event onEffectStartEventHandler onCollapsed;
	
	public bool raised = false;
	public bool collapsing = false;
	public bool listenerAdded = false;
	
	void Awake () {
		if(!listenerAdded) {
		  switchTrigger.onEffectStarted += onSwitchTriggered;
		  listenerAdded = true;
		}
		this.gameObject.SetActive(false);
	}
	
	override public void effectStart() {
		raised = true;
		this.gameObject.SetActive(true);
		redSkin.renderer.enabled = false;
		anim.Play("lvl4-piano-nota-prileti");
		callOnEffectStarted();
	}
	
	override public void effectReset() {
		callOnEffectRestarting();
		reset();
		callOnEffectRestarted();
	}
	
	void reset() {
		if(collapsing) {
		  redSkin.renderer.enabled = true;
		}
		if(raised) {
			raised = false;
			anim.Play("lvl4-piano-nota-odleti");
		}
	}
	
	void onSwitchTriggered(ZEffect e) {
		if(!collapsing || !raised) { 
			return;
		}
		if(onCollapsed != null) {
			onCollapsed(null);
		}
	}
}
