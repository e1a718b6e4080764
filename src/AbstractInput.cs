/*
 * Base input source whose queries all return neutral defaults (zero axes, false buttons, no
 * virtual cursor). A device-specific subclass overrides only what it supports, and callers can
 * query any instance without checking its type. EnableControl and DisableControl report success by
 * default. Init turns the component on.
 */
using UnityEngine;

public class AbstractInput : MonoBehaviour {


    [HideInInspector]
    public InputControl.ControlType controlType;

    /// <summary>
    /// Static, so one value is shared by every input component; nothing in this class reads it.
    /// </summary>
    public static bool enableInput = true;

    public virtual void Init () {
        enabled = true;     
    }
    
    public virtual bool EnableControl(bool showMessage) {
        return true;
    }
    
    public virtual bool DisableControl() {
        return true;    
    }
    
    public virtual bool supportsVirtualCursor() {
        return false;
    }

    public virtual float getCursorHorizontal() {
    	return 0;
    }
    
    public virtual float getCursorVertical() {
    	return 0;
    }

	public virtual bool GetCursorButtonDown() {
    	return false;
    }
    
	public virtual float getHorizontal() {
    	return 0;
    }

    public virtual float getVertical() {
        return 0;
    }

    public virtual bool GetJumpButton() {
    	return false;
    }

    public virtual bool GetConfirmButtonDown() {
        return false;
    }

    public virtual bool GetBackButtonDown() {
        return false;
    }

    public virtual bool GetEscButtonDown() {
        return false;
    }

    public virtual bool GetPauseButtonDown() {
		return false;
    }

	public virtual bool GetHintButtonDown() {
		return false;
	}

	public virtual bool GetAnyKeyDown() {
		return false;
	}
}
