/*
 * Logs an analytics action, runs base handling, then opens a Facebook page in the browser.
 */
using UnityEngine;
using System;

public class FacebookButtonGUI : FunctionButtonGUI 
{
	// Protected Override Functions
	protected override void DoAction()
	{
		AnalyticsManager.Action("click facebook");
		
		base.DoAction();
		
		Application.OpenURL("http://www.facebook.com/ExampleGamePage");
	}
}
