/*
 * Disables its own GameObject on Awake when the saved master sound volume is exactly 0.
 */
using UnityEngine;

public class AudioSourceLoadScreen : MonoBehaviour {
	
	void Awake() {
		if(SaveManager.masterSoundVolume == 0)
		{
			this.gameObject.SetActive(false);
		}
	}
}
