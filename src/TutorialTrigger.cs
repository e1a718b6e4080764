/*
 * A trigger volume: when any collider enters, it publishes its step and target to
 * TutorialAnimator's static fields and records its UID with SaveManager. Leaving the volume or
 * disabling it sets them back to NONE and null.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class TutorialTrigger : MonoBehaviour, IObjectUID {
	[HideInInspector]
	public int UID;

	public TutorialAnimator.TutorialStates tutorialState; 
	public Transform target;
	
	public int GetUID() {
		return UID;
	}
	
	public void SetUID(int value) {
		UID = value;
	}
	
	void Awake() {
		BoxCollider coll = GetComponent<BoxCollider>();
		if (coll != null) {
			coll.isTrigger = true;
		}
		
		// Runs on wake, so a UID that SaveManager already reports disables the object before it
		// can fire.
		CheckItemCollected();
	}
	
	void CheckItemCollected() {
		if (SaveManager.HasTutorial(UID)) {
			gameObject.SetActive(false);
		}
	}
	
	void OnDisable() {
		TutorialAnimator.tutorialState = TutorialAnimator.TutorialStates.NONE;
		TutorialAnimator.targetTransform = null;
	}
	
	void OnTriggerEnter(Collider other) {
		TutorialAnimator.tutorialState = tutorialState;
		TutorialAnimator.targetTransform = target;
		
		SaveManager.AddTutorial(UID);
	}
	
    void OnTriggerExit(Collider other) {
		TutorialAnimator.tutorialState = TutorialAnimator.TutorialStates.NONE;
		TutorialAnimator.targetTransform = null;
    }    
}
