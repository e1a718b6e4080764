/*
 * Adjusts a button at Awake from a list of platform entries. An entry applies when its device
 * matches the current device or is UNIVERSAL and its purchase condition fits: TRUE needs in-app
 * purchase support, FALSE needs its absence, and any other value accepts both. A matching entry
 * with visible off deactivates and destroys the object; otherwise it may swap the mesh and set the
 * button's target screen, with NONE keeping the current one. A later matching entry overrides the
 * mesh and screen set by an earlier one.
 */
using System;
using UnityEngine;

[Serializable]
public class ModifyButtonPlatform
{
	public QualitySettingsManager.Device device;
	public NONE_TRUE_FALSE inAppPurchases;
	public Mesh icon;
	public MenuCameraGUI.MenuScreen screen;
	public bool visible = true;
}

public class ModifyButtonByPlatformGUI : MonoBehaviour
{
	public ModifyButtonPlatform[] platforms;
	
	// Use this for initialization
	void Awake ()
	{
		QualitySettingsManager.Device device = QualitySettingsManager.device;
		MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();
		ChangeScreenButtonGUI changeScreenButton = gameObject.GetComponent<ChangeScreenButtonGUI>();
		
		bool supportIAP = QualitySettingsManager.supportInAppPurchases;
		
		for(int i= 0; i < platforms.Length; i++)
		{
			if(platforms[i] == null)
				continue;
			if(platforms[i].inAppPurchases == NONE_TRUE_FALSE.TRUE && !supportIAP)
				continue;
			if(platforms[i].inAppPurchases == NONE_TRUE_FALSE.FALSE && supportIAP)
				continue;
			
			if(platforms[i].device == device || platforms[i].device == QualitySettingsManager.Device.UNIVERSAL)
			{
				if(!platforms[i].visible){
					gameObject.SetActive(false);
					Destroy(gameObject);
				}
				else
				{
					if(meshFilter != null && platforms[i].icon != null)
						meshFilter.mesh = platforms[i].icon;
					if(changeScreenButton != null && platforms[i].screen != MenuCameraGUI.MenuScreen.NONE)
						changeScreenButton.menuScreen = platforms[i].screen;
				}
			}
		}
	}
}
