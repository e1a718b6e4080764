/*
 * Serves gamepad input from static per-frame values, so every instance shares the same state. The
 * getters only read these values. LateUpdate sets all of them back to zero or false after the
 * frame's Update calls, so a value can be read only within the frame in which it was set.
 * EnableControl returns false, which makes InputControl.SetInputController switch to the default
 * controller whenever this type is requested.
 */
using UnityEngine;

public class GamePadInput : AbstractInput {
	private static float _horizontalFrame = 0;
	private static float _vertical = 0;
	private static float _verticalFrame = 0;

	private static float _horizontal2 = 0;
	private static float _horizontal2Frame = 0;
	private static float _vertical2 = 0;
	private static float _vertical2Frame = 0;

	private static bool _back = false;
	private static bool _backFrame = false;

	private static bool _jump = false;
	private static bool _jumpFrame = false;

	private static bool _esc = false;
	private static bool _escFrame = false;

	private static bool _start = false;
	private static bool _startFrame = false;

	private static bool _select = false;
	private static bool _selectFrame = false;

	private static bool _r1 = false;
	private static bool _r1Frame = false;

	private static bool _l1 = false;
	private static bool _l1Frame = false;

	/// <summary>
	/// Survives scene loads, so its entry in InputControl.inputControllers keeps pointing to a live
	/// object.
	/// </summary>
	void Awake() {
		DontDestroyOnLoad(gameObject);
		controlType = InputControl.ControlType.GAME_PAD_IOS;
		InputControl.inputControllers.Add(this);
	}

	public override void Init() {
	}

	public override bool EnableControl(bool showMessage) {
		Debug.Log("ENABLING iOS GAMEPAD SET");
		return false;
	}

	public override bool DisableControl() {
		Debug.Log("DISABLING iOS GAMEPAD SET");
		return false;
	}

	public override bool supportsVirtualCursor() {
		return true;
	}

	public override float getCursorHorizontal() {
		return _horizontal2Frame;
	}

	public override float getCursorVertical() {
		return _vertical2Frame;
	}

	public override bool GetCursorButtonDown() {
		Init();
		return _r1Frame;
	}

	public override float getHorizontal() {
		return _horizontalFrame;
	}

	public override float getVertical() {
		return _verticalFrame;
	}

	public override bool GetJumpButton() {
		Init();

		return _jumpFrame;
	}

	public override bool GetConfirmButtonDown() {
		Init();

		return _jumpFrame;
	}

	public override bool GetBackButtonDown() {
		Init();

		return _backFrame;
	}

    public override bool GetEscButtonDown() {
        Init();

        return _escFrame;
    }

    /// <summary>
    /// Both the start button and R1 pause the game; R1 also serves as the cursor button in
    /// GetCursorButtonDown.
    /// </summary>
    public override bool GetPauseButtonDown() {
        Init();

        return _startFrame || _r1Frame;
    }

	public override bool GetHintButtonDown() {
		Init();
		
		return _l1Frame;
	}

	public override bool GetAnyKeyDown() {
		Init();

		// Counts any key press except the three mouse buttons; if a mouse button goes down in the
		// same frame as a key, the key is not counted either.
		bool mouseInput = Input.anyKeyDown && !Input.GetMouseButtonDown(0) && !Input.GetMouseButtonDown(1) && !Input.GetMouseButtonDown(2);

		// Any nonzero axis value or any set button flag for this frame counts as a press.
		return _horizontalFrame != 0.0f ||
			_verticalFrame != 0.0f ||
			_horizontal2Frame != 0.0f ||
			_vertical2Frame != 0.0f ||
			_jumpFrame ||
			_escFrame ||
			_r1Frame ||
			_l1Frame ||
			_selectFrame ||
			_startFrame ||
			_backFrame ||
			mouseInput;
	}

	/// <summary>
	/// Runs after every Update and clears the frame values, so a press is reported in one frame and
	/// does not carry into the next.
	/// </summary>
	void LateUpdate() {
		_escFrame = false;
		_l1Frame = false;
		_r1Frame = false;
		_jumpFrame = false;
		_backFrame = false;
		_startFrame = false;
		_selectFrame = false;
		_horizontalFrame = 0;
		_verticalFrame = 0;
		_horizontal2Frame = 0;
		_vertical2Frame = 0;
	}

	static float _horizontal = 0;
	void Update() {
	}
}
