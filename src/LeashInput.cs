/*
 * Registers itself as the SWIPE input controller that persists across scene loads, and forwards
 * the move value and jump flag of whichever LeashControl is assigned, returning 0 or false when
 * none is. The activated flag remembers the requested state, so a LeashControl assigned later
 * through assignLeash is enabled or disabled to match.
 */
using UnityEngine;

public class LeashInput : AbstractInput
{
	
	public LeashControl leash=null;
	public bool activated=false;
	// Awake
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		controlType = InputControl.ControlType.SWIPE;
		InputControl.inputControllers.Add(this);
	}
	
	
	public override void Init()
	{
	}
	
	public override bool EnableControl(bool showMessage)
	{
		Debug.Log ("ENABLING LEASHINPUT SET");
		Init();
		changeActivity(true);
		return true;
	}
	
	public override bool DisableControl()
	{
		Debug.Log ("DISABLING LEASHINPUT SET");
		changeActivity(false);
		return true;
	}
	
	public void assignLeash(LeashControl l)
	{
		
		leash=l;
		Init();
		changeActivity(activated);
		
	}
	
	/// <summary>
	/// Toggling enabled runs LeashControl's OnEnable or OnDisable, which subscribe to or
	/// unsubscribe from the finger events.
	/// </summary>
	public void changeActivity(bool how)
	{
		activated=how;
		if(leash!=null)
			leash.enabled=how;
	}
	
	/// <summary>
	/// Returns the horizontal move direction of the assigned leash.
	/// </summary>
	/// <returns>
	/// A <see cref="System.Single"/>
	/// </returns>
	public override float getHorizontal()
	{
		if(leash!=null)
			return leash.MoveDirectionX;
		else
			return 0.0f;
	}
	
	public override bool GetJumpButton()
	{
		if(leash!=null)
			return leash.JumpPressed;
		return false;
	}
	
	
}
