/*
 * With the GOOGLE_PLAY store type the button deactivates and destroys itself in Awake, skipping
 * base setup; otherwise a press logs an analytics action and opens the achievements UI.
 */
using UnityEngine;
using System;

public class AchievementsButtonGUI : FunctionButtonGUI 
{
	// Protected Override Functions
	protected override void Awake() 
	{
		if(PaymentManager.storeType == STORE_TYPE.GOOGLE_PLAY)
		{
			Destroy();
		}
		else
		{
			base.Awake();
		}
		
	}
	
	private void Destroy()
	{
		gameObject.SetActive( false );
		Destroy( gameObject );
	}
	protected override void DoAction()
	{
		base.DoAction();
		
		AnalyticsManager.Action("click achievements");
		AchievementsManager.ShowAchievementsUI();
	}
}
