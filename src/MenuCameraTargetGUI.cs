/*
 * Registers its object as the camera position for one menu screen.
 */
using UnityEngine;

public class MenuCameraTargetGUI : MonoBehaviour {
	
	public MenuCameraGUI.MenuScreen menuScreen;	
	
	void Awake () {
		MenuCameraGUI.AddCameraTarget(this);
	}
}
