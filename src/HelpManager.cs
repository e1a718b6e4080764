/*
 * Base of the tutorial help of one input kind (cursor, keyboard, gamepad): changeState shows the prompt of
 * that tutorial state (prompts is indexed by TutorialAnimator.TutorialStates) and hides the others; NONE
 * hides all. The prompt shown stands at the target, when there is one. The last call wins.
 */
using UnityEngine;

public class HelpManager : MonoBehaviour {

	public GameObject[] prompts;

	protected TutorialAnimator.TutorialStates state = TutorialAnimator.TutorialStates.NONE;
	protected Transform target;

	public void changeState(TutorialAnimator.TutorialStates newState, Transform newTarget) {
		state = newState;
		target = newTarget;
		GameObject shown = current;
		if (prompts == null) return;
		for (int i = 0; i < prompts.Length; i++) {
			if (prompts[i] != null && prompts[i] != shown) prompts[i].SetActive(false);
		}
		if (shown != null) {
			shown.SetActive(true);
			LateUpdate();
		}
	}

	protected GameObject current {
		get {
			int i = (int)state;
			if (state == TutorialAnimator.TutorialStates.NONE || prompts == null || i >= prompts.Length) return null;
			return prompts[i];
		}
	}

	void LateUpdate() {
		GameObject shown = current;
		if (shown == null || target == null) return;
		Vector3 position = target.position;
		position.z = shown.transform.position.z;
		shown.transform.position = position;
	}
}
