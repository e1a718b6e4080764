/*
 * A press hides the in-game menu, then runs the base press handling.
 */
using UnityEngine;

public class InGameMenuPauseButtonGUI : FunctionButtonGUI 
{
	// Protected Override Functions
	protected override void DoAction()
	{
		InGameMenuGUI.HideInGameMenu();
		
		base.DoAction();
	}
}
