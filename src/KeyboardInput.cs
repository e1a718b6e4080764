/*
 * Reads the keyboard through Unity's named input buttons and axes, and registers itself as the
 * KEYBOARD controller. Every reading returns zero or false while the base class's enableInput flag
 * is off. Back and pause always report false, and this controller never drives the virtual cursor.
 */
using UnityEngine;

public class KeyboardInput : AbstractInput {

    void Awake() {
        DontDestroyOnLoad(gameObject);
        controlType = InputControl.ControlType.KEYBOARD;
        InputControl.inputControllers.Add(this);
    }

    /// <summary>
    /// Turns this component on.
    /// </summary>
    public override void Init() {
        enabled = true;
    }

    /// <summary>
    /// Always returns true, so InputControl.SetInputController makes it the active controller
    /// whenever KEYBOARD is requested.
    /// </summary>
    public override bool EnableControl(bool showMessage) {
        Debug.Log("ENABLING KEYBOARD SET");
        return true;
    }

    public override bool DisableControl() {
        Debug.Log("DISABLING KEYBOARD SET");

        return true;
    }

    public override bool supportsVirtualCursor() {
        return false;
    }

    public override float getCursorHorizontal() {
        return 0.0f;
    }

    public override float getCursorVertical() {
        return 0.0f;
    }

    public override bool GetCursorButtonDown() {
        return false;
    }

    /// <summary>
    /// GetAxisRaw applies no smoothing, so key presses give exactly -1, 0 or 1.
    /// </summary>
    public override float getHorizontal() {
        if (!enableInput)
            return 0.0f;

        float horizontal = Input.GetAxisRaw("Horizontal");
        return horizontal;
    }

    public override float getVertical() {
        if (!enableInput)
            return 0.0f;

        float vertical = Input.GetAxisRaw("Vertical");
        return vertical;
    }

    public override bool GetJumpButton() {
        if (!enableInput)
            return false;

        // Pressing up on the vertical axis also counts as a jump, in addition to the Jump button.
        return Input.GetButton("Jump") || Input.GetAxisRaw("Vertical") > 0.0f;
    }

    public override bool GetConfirmButtonDown() {
        if (!enableInput)
            return false;

        return Input.GetButtonDown("Confirm");
    }

    public override bool GetBackButtonDown() {
        return false;
    }

    public override bool GetEscButtonDown() {
        if (!enableInput)
            return false;

        return Input.GetButtonDown("Esc");
    }

    public override bool GetPauseButtonDown() {
        return false;
    }

	public override bool GetHintButtonDown() {
		if (!enableInput)
			return false;

		return Input.GetButtonDown("Hint");
	}

    public override bool GetAnyKeyDown() {
        if (!enableInput)
            return false;

        return Input.anyKeyDown;
    }
}
