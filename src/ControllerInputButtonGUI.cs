/*
 * Selects an input control type when pressed: it applies the type through InputControl, logs it
 * and saves its enum name in the current slot's settings. A circle mesh's alpha eases toward 1
 * while this type is the active controller and toward 0.3 otherwise. With the SAMSUNG store type,
 * the GAME_PAD_IOS and SHIELD_PAD buttons remove themselves in Awake before base setup.
 */
using UnityEngine;
using System;

public class ControllerInputButtonGUI : FunctionButtonGUI 
{	
	// Public Variables
	public InputControl.ControlType controlType;
	
	public MeshFilter circleMF;
	
	// Private Variables
	private float progress = 0.3f;
	
	// Protected Override Functions
	protected override void Awake()
	{
		if(PaymentManager.storeType == STORE_TYPE.SAMSUNG)
		{
			if(controlType == InputControl.ControlType.GAME_PAD_IOS || controlType == InputControl.ControlType.SHIELD_PAD)
			{
				gameObject.SetActive( false );
				Destroy( gameObject );
				return;
			}
		}
		
		base.Awake();
	}
	
	protected override void ResetGraphics()
	{
		base.ResetGraphics();
		
		// Starts from the unselected alpha; Update then eases it up if this type is active.
		progress = 0.3f;
		
		if ( circleMF != null )
		{
			GeometryUtils.ChangeMeshColor( circleMF.mesh, GeometryUtils.ColorChannel.ALPHA, 0.3f );
		}
	}
	
	protected override void DoAction()
	{
		InputControl.SetInputController( controlType, true );
		AnalyticsManager.Action("change controller input", controlType.ToString());
		
		SaveManager.GetCurrentSlot().settings.controller = controlType.ToString();
		SaveManager.Save();
		
		base.DoAction();
	}
	
	protected override void Update()
	{
		base.Update();
		
		bool flag = false;
		// A null active controller counts as not selected.
		if ( InputControl.activeController != null && controlType == InputControl.activeController.controlType )
		{
			flag = true;
		}
		
		if ( flag )
		{
			// Closes deltaTime × 10 of the gap each frame; from 0.3 with a factor of 0.16 the next
			// value is 0.3 + 0.7 × 0.16 = 0.412.
			progress += ( 1 - progress ) * MenuCameraGUI.deltaTime * 10;
		}
		else
		{
			progress += ( 0.3f - progress ) * MenuCameraGUI.deltaTime * 10;
		}
		
		if ( circleMF != null )
		{
			GeometryUtils.ChangeMeshColor( circleMF.mesh, GeometryUtils.ColorChannel.ALPHA, progress );
		}
	}
}
