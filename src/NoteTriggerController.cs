/*
 * Switches between normal, correct and wrong visuals. effectStart shows correct, SetWrong replaces
 * correct with wrong, and Awake and effectReset show only the normal one.
 */
using UnityEngine;

public class NoteTriggerController : EffectBase {
	
	public GameObject visualNormal;
	public GameObject visualCorrect;
	public GameObject visualWrong;
	
	// Use this for initialization
	void Awake () {
		reset();
	}
	
	override public void effectStart() {
		visualNormal.SetActive(false);
		visualCorrect.SetActive(true);
		callOnEffectStarted();
	}
	
	override public void effectReset() {
		callOnEffectRestarting();
		reset();
		callOnEffectRestarted();
	}
	
	/// <summary>
	/// Leaves visualNormal as it is, so after effectStart it stays hidden.
	/// </summary>
	public void SetWrong() {
		visualCorrect.SetActive(false);
		visualWrong.SetActive(true);
	}
	
	private void reset() {
		visualNormal.SetActive(true);
		visualCorrect.SetActive(false);
		visualWrong.SetActive(false);
	}
}
