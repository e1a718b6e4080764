/*
 * Finds its own GUITexture in Awake and enables it, replacing any assigned field.
 */
using UnityEngine;

public class BackgroundEnabler : MonoBehaviour {
	
	public GUITexture gui;
	
	void Awake() {
		gui = this.GetComponent<GUITexture>();
		gui.enabled = true;
	}
	
}
