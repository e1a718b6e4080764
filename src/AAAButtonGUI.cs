/*
 * Cycles the quality antialiasing sample count 0 → 2 → 4 → 0 on each press and shows the current
 * count on an optional text mesh every frame.
 */
using UnityEngine;

public class AAAButtonGUI : FunctionButtonGUI 
{
	// Public Variables
	public tk2dTextMesh textMesh;
	
	// Protected Override Functions
	protected override void DoAction()
	{
		base.DoAction();
		
		// Any other count, such as 8, matches none of the branches and is left as it is.
		if ( QualitySettings.antiAliasing == 0 )
		{
			QualitySettings.antiAliasing = 2;
		}
		else if ( QualitySettings.antiAliasing == 2 )
		{
			QualitySettings.antiAliasing = 4;
		}
		else if ( QualitySettings.antiAliasing == 4 )
		{
			QualitySettings.antiAliasing = 0;
		}
	}
	
	protected override void Update()
	{
		base.Update();
		
		if ( textMesh != null )
		{
			textMesh.text = QualitySettings.antiAliasing.ToString();
			textMesh.Commit();
		}
	}
}
