/*
 * Passes the tutorial step held in the static fields to three help managers, choosing which ones
 * get it by the active input type. Triggers write tutorialState and targetTransform, and Update
 * polls them each frame. It acts only when the step or the input type has changed. Each dispatch
 * first sends NONE to the managers, then hands the step to the managers that should have it, so a
 * change of input type moves the step from one manager to another.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class TutorialAnimator : MonoBehaviour {
	public CursorHelpManager cursorHelp;
	public KeyboardHelpManager keyboardHelp;
	public GamepadHelpManager gamepadHelp;

	public enum TutorialStates {
		NONE,
		MOVE_DPAD,
		JUMP_DPAD,
		TAP_DOOR,
		MOVE_CLOUD_DOWN,
		MOVE_CLOUD_UP,
		WHEEL_ROTATE,
		PINCH_CLOUD,
		TAP_BULB,
		TAP_BULB_OK,
		TAP_BULB_CLOSE,
		TAP_MUSLE
	};

	/// <summary>
	/// Shared by all instances: set when a trigger is entered and reset to NONE on exit or disable.
	/// targetTransform is passed along with every manager call.
	/// </summary>
	public static TutorialStates tutorialState = TutorialStates.NONE;
	public static Transform targetTransform = null;

	/// <summary>
	/// Starts as JUMP_DPAD rather than NONE, so the first frame with the default NONE state differs
	/// and sends NONE to every manager.
	/// </summary>
	protected TutorialStates lastState = TutorialStates.JUMP_DPAD;
	protected InputControl.ControlType currentControl;

	void Update() {
		var activeControl = InputControl.getActiveControlType();
		// Skipping when both values match stops the managers from getting the same step every
		// frame. For example, MOVE_DPAD with keyboard input is sent once; switching to a gamepad
		// later sends NONE to all three and then MOVE_DPAD to gamepadHelp.
		if (tutorialState == lastState && currentControl == activeControl) {
			return;
		}

		lastState = tutorialState;
		currentControl = activeControl;
		
		switch (tutorialState) {
			case TutorialStates.NONE:
				this.cursorHelp.changeState(TutorialStates.NONE, targetTransform);
				this.keyboardHelp.changeState(TutorialStates.NONE, targetTransform);
				this.gamepadHelp.changeState(TutorialStates.NONE, targetTransform);			
				break;
			// The reset comes before the per-control call, so that call overrides NONE for the
			// chosen manager. Any other control type leaves all three at NONE.
			case TutorialStates.MOVE_DPAD:
				this.cursorHelp.changeState(TutorialStates.NONE, targetTransform);
				this.keyboardHelp.changeState(TutorialStates.NONE, targetTransform);
				this.gamepadHelp.changeState(TutorialStates.NONE, targetTransform);
				if (currentControl == InputControl.ControlType.KEYBOARD) {
					this.keyboardHelp.changeState(TutorialStates.MOVE_DPAD, targetTransform);
				} else if (currentControl == InputControl.ControlType.MOUSECURSOR) {
					this.cursorHelp.changeState(TutorialStates.MOVE_DPAD, targetTransform);
				} else if (currentControl == InputControl.ControlType.SHIELD_PAD) {
					this.gamepadHelp.changeState(TutorialStates.MOVE_DPAD, targetTransform);
				}
				break;
			case TutorialStates.JUMP_DPAD:
				this.cursorHelp.changeState(TutorialStates.NONE, targetTransform);
				this.keyboardHelp.changeState(TutorialStates.NONE, targetTransform);
				this.gamepadHelp.changeState(TutorialStates.NONE, targetTransform);
				if (currentControl == InputControl.ControlType.KEYBOARD) {
					this.keyboardHelp.changeState(TutorialStates.JUMP_DPAD, targetTransform);
				} else if (currentControl == InputControl.ControlType.MOUSECURSOR) {
					this.cursorHelp.changeState(TutorialStates.JUMP_DPAD, targetTransform);
				} else if (currentControl == InputControl.ControlType.SHIELD_PAD) {
					this.gamepadHelp.changeState(TutorialStates.JUMP_DPAD, targetTransform);
				}
				break;
			// cursorHelp gets TAP_DOOR with any input type, while keyboard or gamepad input also
			// hands the step to the matching manager.
			case TutorialStates.TAP_DOOR:
				this.cursorHelp.changeState(TutorialStates.TAP_DOOR, targetTransform);
				this.keyboardHelp.changeState(TutorialStates.NONE, targetTransform);
				this.gamepadHelp.changeState(TutorialStates.NONE, targetTransform);
				if (currentControl == InputControl.ControlType.KEYBOARD) {
					this.keyboardHelp.changeState(TutorialStates.TAP_DOOR, targetTransform);
				} else if (currentControl == InputControl.ControlType.SHIELD_PAD) {
					this.gamepadHelp.changeState(TutorialStates.TAP_DOOR, targetTransform);
				}
				break;
			// The cloud, wheel and TAP_MUSLE steps go only to cursorHelp, whatever the input type.
			case TutorialStates.MOVE_CLOUD_DOWN:
				this.cursorHelp.changeState(TutorialStates.MOVE_CLOUD_DOWN, targetTransform);
				this.keyboardHelp.changeState(TutorialStates.NONE, targetTransform);
				this.gamepadHelp.changeState(TutorialStates.NONE, targetTransform);
				break;
			case TutorialStates.MOVE_CLOUD_UP:
				this.cursorHelp.changeState(TutorialStates.MOVE_CLOUD_UP, targetTransform);
				this.keyboardHelp.changeState(TutorialStates.NONE, targetTransform);
				this.gamepadHelp.changeState(TutorialStates.NONE, targetTransform);
				break;
			case TutorialStates.WHEEL_ROTATE:
				this.cursorHelp.changeState(TutorialStates.WHEEL_ROTATE, targetTransform);
				this.keyboardHelp.changeState(TutorialStates.NONE, targetTransform);
				this.gamepadHelp.changeState(TutorialStates.NONE, targetTransform);
				break;
			case TutorialStates.PINCH_CLOUD:
				this.cursorHelp.changeState(TutorialStates.PINCH_CLOUD, targetTransform);
				this.keyboardHelp.changeState(TutorialStates.NONE, targetTransform);
				this.gamepadHelp.changeState(TutorialStates.NONE, targetTransform);
				break;
			// cursorHelp always gets this step, gamepadHelp gets it only with SHIELD_PAD input,
			// and keyboardHelp stays at NONE.
			case TutorialStates.TAP_BULB:
				this.cursorHelp.changeState(TutorialStates.TAP_BULB, targetTransform);
				this.keyboardHelp.changeState(TutorialStates.NONE, targetTransform);
				this.gamepadHelp.changeState(TutorialStates.NONE, targetTransform);
				if (currentControl == InputControl.ControlType.SHIELD_PAD) {
					this.gamepadHelp.changeState(TutorialStates.TAP_BULB, targetTransform);
				}
				break;
			// These two steps make no calls, so every manager keeps the state it already had.
			case TutorialStates.TAP_BULB_OK:
				break;
			case TutorialStates.TAP_BULB_CLOSE:
				break;
			case TutorialStates.TAP_MUSLE:
				this.cursorHelp.changeState(TutorialStates.TAP_MUSLE, targetTransform);
				this.keyboardHelp.changeState(TutorialStates.NONE, targetTransform);
				this.gamepadHelp.changeState(TutorialStates.NONE, targetTransform);
				break;
		}
	}
}
