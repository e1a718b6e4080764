/*
 * Registers one gamepad controller with InputControl and maps each query the game makes onto a
 * named axis or button of Unity's input manager. Every query answers 0 or false while enableInput
 * is off, so the controller can stay registered but silent.
 */
using UnityEngine;

// The plugged-in gamepad: the left stick and the buttons play, the right stick and R1 drive the virtual cursor.
public class ShieldPadInput : AbstractInput {

    void Awake() {
        // The object survives scene loads, so its entry in InputControl.inputControllers stays
        // valid. Each new instance's Awake adds one more entry.
        DontDestroyOnLoad(gameObject);
        controlType = InputControl.ControlType.SHIELD_PAD;
        InputControl.inputControllers.Add(this);
    }

    public override void Init() {
        enabled = true;
    }

    /// <summary>
    /// Enabling only turns the component on and always reports success. DisableControl also reports
    /// success but leaves the component enabled.
    /// </summary>
    public override bool EnableControl(bool showMessage) {
        Debug.Log("ENABLING SHIELD GAMEPAD SET");
        Init();
        return true;
    }

    public override bool DisableControl() {
        Debug.Log("DISABLING SHIELD GAMEPAD SET");
        return true;
    }

    public override bool supportsVirtualCursor() {
        return true;
    }

    public override float getCursorHorizontal() {
        return enableInput ? Input.GetAxisRaw("Horizontal2") : 0.0f;
    }

    public override float getCursorVertical() {
        return enableInput ? Input.GetAxisRaw("Vertical2") : 0.0f;
    }

    /// <summary>
    /// Uses GetButton, so this is true on every frame R1 is held, not only on the frame it is
    /// pressed.
    /// </summary>
    public override bool GetCursorButtonDown() {
        return enableInput && Input.GetButton("R1");
    }

    public override float getHorizontal() {
        return enableInput ? Input.GetAxisRaw("Horizontal") : 0.0f;
    }

    public override float getVertical() {
        return enableInput ? Input.GetAxisRaw("Vertical") : 0.0f;
    }

    public override bool GetJumpButton() {
        return enableInput && Input.GetButton("Jump");
    }

    /// <summary>
    /// Confirm reads the same "Jump" button as GetJumpButton but only on the press frame, so that
    /// frame answers true to both.
    /// </summary>
    public override bool GetConfirmButtonDown() {
        return enableInput && Input.GetButtonDown("Jump");
    }

    public override bool GetBackButtonDown() {
        return enableInput && Input.GetButtonDown("Back");
    }

    public override bool GetEscButtonDown() {
        return enableInput && Input.GetButtonDown("Esc");
    }

    public override bool GetPauseButtonDown() {
        return enableInput && Input.GetButtonDown("Start");
    }

    public override bool GetHintButtonDown() {
        return enableInput && Input.GetButtonDown("L1");
    }

    public override bool GetAnyKeyDown() {
        // Mouse clicks are filtered out, so only key or pad presses count as any key.
        return enableInput && Input.anyKeyDown && !Input.GetMouseButtonDown(0) && !Input.GetMouseButtonDown(1) && !Input.GetMouseButtonDown(2);
    }
}
