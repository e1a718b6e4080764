/*
 * Sets up the controller selection screen. Awake gives each of the three selection buttons its
 * control type, then passes the joystick check into processDetection. With a joystick present, the
 * help object is shown, the icon and buttons are hidden, and the gamepad controller is selected,
 * reported to analytics, stored in the current slot's settings and saved. Without one, only the
 * visibility changes, leaving the buttons for a manual choice.
 */
using UnityEngine;

/////////////////////////////////////////////////////////////////////////
public class InputControlDetector : MonoBehaviour {
    /////////////////////////////////////////////////////////////////////////
    // This script implements input controll type detection
    // It inspects input devices an sets the proper input controll type.
    // It is used when the input selection screen is first presented.
    /////////////////////////////////////////////////////////////////////////

    

    public GameObject shieldHelp;
    public GameObject mimpiIcon;

    public ControllerInputButtonGUI buttonLeash;
    public ControllerInputButtonGUI buttonTouchscreen;
    public ControllerInputButtonGUI buttonGamepad;

    
    protected static string shieldJoystick = "NVIDIA Corporation NVIDIA Controller";
    protected static string geniusJoystick = "HJC Game MaxFire Blaze5";

    /////////////////////////////////////////////////////////////////////////
    void Awake(){
        buttonLeash.controlType = InputControl.ControlType.SWIPE;
        buttonTouchscreen.controlType = InputControl.ControlType.DPAD;
        buttonGamepad.controlType = InputControl.ControlType.SHIELD_PAD;

        processDetection(isShieldGamepadPresent());
    }
    
    public static bool isAnyGamepadPresent(){
        string[] joystickNames = Input.GetJoystickNames();
        return (joystickNames.Length > 0);
    }
    
    public static bool isShieldGamepadPresent(){
        string[] joystickNames = Input.GetJoystickNames();
        // True whenever Input.GetJoystickNames returns at least one entry, whatever the names, so
        // any connected joystick takes the gamepad path.
        if(joystickNames.Length > 0) return true;
        return false;
    }
    
    public void processDetection(bool how){
        shieldHelp.SetActive(how);
        mimpiIcon.SetActive(!how);
        buttonTouchscreen.gameObject.SetActive(!how);
        buttonLeash.gameObject.SetActive(!how);
        buttonGamepad.gameObject.SetActive(!how);
        
        if(how){
            InputControl.ControlType ctrl = InputControl.ControlType.SHIELD_PAD;
            InputControl.SetInputController(ctrl);
            AnalyticsManager.Action("change controller input", ctrl.ToString());
            // The controller is stored by its enum name and written out by the Save call that
            // follows.
            SaveManager.GetCurrentSlot().settings.controller = ctrl.ToString();
            SaveManager.Save();
        }
    
    }
}
