/*
 * After base press handling, opens a fixed store page URL through Application.OpenURL.
 */
using UnityEngine;

public class DownloadSequelButtonGUI : FunctionButtonGUI 
{
	// Protected Override Functions
	protected override void DoAction()
	{
		base.DoAction();
		
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.brarelia.mimpi2");
	}
}
