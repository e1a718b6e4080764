/*
 * Keeps the registry of input sources and chooses which one is active. Each input component adds
 * itself to inputControllers in its Awake, and Start picks a controller by device detection.
 * SetInputController enables the matching controller and disables the rest. It then turns the
 * virtual cursor on or off for that controller, notifies OnInputControllerChanged listeners and
 * saves the chosen type to the current save slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class InputControl : MonoBehaviour {
    
    public enum ControlType {
        DPAD,
        SWIPE,
        KEYBOARD,
        GAME_PAD_IOS,
        SHIELD_PAD,
        MOUSECURSOR
    }

    public delegate void InputControllerChanged(AbstractInput control);
    public static InputControllerChanged OnInputControllerChanged;

    protected static VirtualCursor virtualCursor;

    public static AbstractInput activeController = null;
    /// <summary>
    /// Destroyed entries are skipped because Unity's null comparison treats destroyed objects as
    /// null.
    /// </summary>
    public static List<AbstractInput> inputControllers = new List<AbstractInput>();

    public void Awake() {
        DontDestroyOnLoad(gameObject);
    }

    void Start() {
        SetInputControllerFromSave();
    }

    /// <summary>
    /// A cursor set before any controller is active keeps its current enabled state until
    /// SetInputController runs.
    /// </summary>
    public static void setVirtualCursor(VirtualCursor cur) {
        virtualCursor = cur;

        if (cur != null && activeController != null) {
            if (activeController.supportsVirtualCursor()) {
                virtualCursor.enabled = true;
            } else {
                virtualCursor.enabled = false;
            }
        }
    }

	/// <summary>
	/// Any string without a case, MOUSECURSOR included, maps to DPAD.
	/// </summary>
	public static ControlType GetInputType(string value){
		ControlType type = ControlType.DPAD;
		switch(value)
		{
		case "DPAD":
			type = ControlType.DPAD;
			break;
		case "SWIPE":
			type = ControlType.SWIPE;
			break;
		case "KEYBOARD":
			type = ControlType.KEYBOARD;
			break;
		case "GAME_PAD_IOS":
			type = ControlType.GAME_PAD_IOS;
			break;
		case "SHIELD_PAD":
			type = ControlType.SHIELD_PAD;
			break;
		}
		
		return type;
	}

    //checks for supported control types or sets default one DPAD
    public static InputControl.ControlType getDefaultInputController() {
        // A detected Shield gamepad takes priority; otherwise the default is DPAD.
        if(InputControlDetector.isShieldGamepadPresent())
			return ControlType.SHIELD_PAD;
			return InputControl.ControlType.DPAD;
    }

    public static void SetDefaultInputController() {

        ControlType type = getDefaultInputController();
        SetInputController(type, false);
    }

    public static void SetInputControllerFromSave() {
		SetDefaultInputController();
    }

    /// <summary>
    /// Each controller whose type matches is asked to enable itself; if several share the type, the
    /// last one to accept becomes active. A refusal calls SetDefaultInputController, which runs
    /// this method again with the default type, and then stops the loop, so controllers after the
    /// one that refused are handled only by that nested call. Example: requesting GAME_PAD_IOS gets
    /// false from GamePadInput.EnableControl and ends on DPAD or SHIELD_PAD.
    /// </summary>
    public static void SetInputController(ControlType type, bool showMessage = false) {
        Debug.Log("setting input controller to type: " + type);

        for (int i = 0; i < inputControllers.Count; i++) {
            
            AbstractInput control = inputControllers[i];

			if(control == null)
				continue;

            if (control.controlType == type) {
                // This might be a control type we're supposed to enable... let's ask it if that is OK  
                bool continueEnabling = control.EnableControl(showMessage);

                if (continueEnabling) {
                    Debug.Log("+++[INPUT SETTING SUCCESSFULL - " + control.controlType + " CONTROL SET]+++");
                    activeController = control;
                    //set up virtual cursor
                    if (virtualCursor != null && activeController != null) {
                        if (control.supportsVirtualCursor()) {
                            virtualCursor.enabled = true;
                        } else {
                            virtualCursor.enabled = false;
                        }
                    }

                    if (OnInputControllerChanged != null) {
                        OnInputControllerChanged(control);
                    }

                } else {
                    Debug.Log("---[INPUT SETTING FAILED - CHANGING TO DEFAULT CONTROL]---");
                    SetDefaultInputController();
                    break;
                }
            } else {
				// This might be a control type we're supposed to disable... let's tell it to do that  
                control.DisableControl();
            }
        }

        // Saves the name of the active type, the same form that GetInputType maps back to a
        // ControlType.
        SaveManager.GetCurrentSlot().settings.controller = activeController.controlType.ToString();
        SaveManager.Save();
    }

    public static ControlType getActiveControlType() {
        return activeController.controlType;
    }

    /// <summary>
    /// Returns the first registered controller of that type, or null when none is registered.
    /// </summary>
    public static AbstractInput getInputControl(ControlType type) {
        for (int i = 0; i < inputControllers.Count; i++) {

            AbstractInput control = inputControllers[i];

			if(control == null)
				continue;
			
            if (control.controlType == type) {
                return control;
            }
        }
        return null;
    }
}
