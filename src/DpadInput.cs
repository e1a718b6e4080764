/*
 * Drives a pair of on-screen touch controls, a joystick and a jump button, as an input source, and
 * animates their meshes to show which ones are pressed. Awake registers the component with
 * InputControl, assignScreenComponents hands over the scene buttons, and Init finds the left,
 * right and jump meshes and resets them to a dim resting look. getHorizontal and GetJumpButton
 * store the last polled input in directionX and inputJumpPressed. Update reads those stored values
 * each frame to ease a per-button progress value that scales and brightens each mesh, so the
 * highlight only changes when something polls this input.
 */
using UnityEngine;

public class DpadInput : AbstractInput {
    protected TouchButton buttonJump;
    protected TouchJoystick buttonJoystick;

    protected BaseMotor motor;

    /// <summary>
    /// Last horizontal value returned by getHorizontal; Update uses its sign to choose which of the
    /// left and right meshes to highlight.
    /// </summary>
    protected float directionX = 0.0f;

    /// <summary>
    /// Last result of GetJumpButton, which Update reads to drive the jump mesh highlight.
    /// </summary>
    protected bool inputJumpPressed = false;

    /// <summary>
    /// Each progress value runs from 0 (resting) to 1 (fully pressed). Each last value is the
    /// progress most recently applied to the mesh, so Update skips rewriting a mesh whose progress
    /// has not changed.
    /// </summary>
    private float buttonLeftProgress = 0.0f;
    private float lastButtonLeftProgress = 0.0f;

    private float buttonRightProgress = 0.0f;
    private float lastButtonRightProgress = 0.0f;

    private float buttonJumpProgress = 0.0f;
    private float lastButtonJumpProgress = 0.0f;

    /// <summary>
    /// Resting scales, restored whenever a button is reset; the jump mesh rests 30 percent larger
    /// than the arrows.
    /// </summary>
    private Vector3 buttonLeftOriginScale = Vector3.one;
    private Vector3 buttonRightOriginScale = Vector3.one;
    private Vector3 buttonJumpOriginScale = Vector3.one * 1.3f;

    /// <summary>
    /// Easing rate per second used in Update; a higher value reaches the pressed or released look
    /// faster.
    /// </summary>
    private const int SPEED = 10;

    MeshFilter buttonLeftMF;
    MeshFilter buttonRightMF;
    MeshFilter buttonJumpMF;

    CameraPositioning buttonMoveParent;

    MeshRenderer buttonLeftMR;
    MeshRenderer buttonRightMR;
    MeshRenderer buttonJumpMR;

    /// <summary>
    /// Starts false, so assignScreenComponents hides the buttons until EnableControl shows them.
    /// </summary>
    private bool visible = false;
    protected bool listening = true;

    /// <summary>
    /// Registers this instance in the shared controller list with the DPAD type, so that
    /// InputControl.SetInputController can find it and enable it.
    /// </summary>
    void Awake() {
        controlType = InputControl.ControlType.DPAD;
        InputControl.inputControllers.Add(this);

        motor = GetComponent<BaseMotor>();
    }

    /// <summary>
    /// Stores the scene's joystick and jump button and rebuilds the mesh references through Init,
    /// then reapplies the current visibility. Init activates both objects, so this last call is
    /// what keeps them hidden while the control is not enabled.
    /// </summary>
    public void assignScreenComponents(
                                TouchJoystick bJoystick,
                                TouchButton bJump) {

        buttonJump = bJump;
        buttonJoystick = bJoystick;

        Init();
        changeVisibility(visible);
    }

    public override void Init() {
        base.Init();

        // The objects are activated before the lookups because GetComponentInChildren and
        // GetComponentsInChildren skip inactive objects by default.
        if (buttonJump != null) {
            buttonJump.gameObject.SetActive(true);
            buttonJumpMF = buttonJump.GetComponentInChildren<MeshFilter>();

        }

        if (buttonJoystick != null) {
            buttonJoystick.gameObject.SetActive(true);
            buttonMoveParent = buttonJoystick.GetComponent<CameraPositioning>();

            // The left and right arrow meshes are picked from the joystick's children by exact
            // object name. A child with neither name is ignored, and if no child matches, the
            // arrows get no animation.
            MeshFilter[] mfs = buttonJoystick.GetComponentsInChildren<MeshFilter>();
            foreach(MeshFilter m in mfs) {
                if (m == null) continue;
                if (m.name == "inGameGUIdpadLeft")
                    buttonLeftMF = m;
                if (m.name == "inGameGUIdpadRight")
                    buttonRightMF = m;
            }
        }

        // Each mesh that was found is reset to its resting look: alpha 0.3, resting scale, and
        // both progress values at zero so the animation restarts from rest.
        if (buttonLeftMF != null) {
            buttonLeftMR = buttonLeftMF.gameObject.GetComponent<MeshRenderer>();
            GeometryUtils.ChangeMeshColor(buttonLeftMF.mesh,
                                GeometryUtils.ColorChannel.ALPHA, 0.3f);

            buttonLeftMF.transform.localScale = buttonLeftOriginScale;
            lastButtonLeftProgress = buttonLeftProgress = 0.0f;
        }

        if (buttonRightMF != null) {
            buttonRightMR = buttonRightMF.gameObject.GetComponent<MeshRenderer>();
            GeometryUtils.ChangeMeshColor(buttonRightMF.mesh,
                                GeometryUtils.ColorChannel.ALPHA, 0.3f);

            buttonRightMF.transform.localScale = buttonRightOriginScale;
            lastButtonRightProgress = buttonRightProgress = 0.0f;
        }

        if (buttonJumpMF != null) {
            buttonJumpMR = buttonJumpMF.gameObject.GetComponent<MeshRenderer>();
            GeometryUtils.ChangeMeshColor(buttonJumpMF.mesh,
                                GeometryUtils.ColorChannel.ALPHA, 0.3f);

            buttonJumpMF.transform.localScale = buttonJumpOriginScale;
            lastButtonJumpProgress = buttonJumpProgress = 0.0f;
        }

        // Placement touches the arrow meshes, so it runs after they have been found.
        ChangeMoveButtonsByDevice();
    }

    /// <summary>
    /// Re-runs Init so the buttons are reset and repositioned, then shows them. It always returns
    /// true, so InputControl.SetInputController accepts this controller.
    /// </summary>
    public override bool EnableControl(bool showMessage) {
        Debug.Log("ENABLING " + "SCREEN" + " " + "DPADINPUT" + " SET");
        Init();
        changeVisibility(true);

        return true;
    }

    /// <summary>
    /// Only hides the buttons; on its next frame Update disables the renderers and sets the meshes'
    /// alpha to 0.
    /// </summary>
    public override bool DisableControl() {
        Debug.Log("DISABLING " + "SCREEN" + " " + "DPADINPUT" + " SET");
        changeVisibility(false);

        return true;
    }

    /// <summary>
    /// Records the flag that Update uses for the mesh renderers, then activates or deactivates the
    /// two button objects; a button that is not assigned is skipped.
    /// </summary>
    public void changeVisibility(bool how) {
        Debug.Log("[changing Dpad visibility]: " + how);

        this.visible = how;
        if (buttonJump != null) {
            buttonJump.gameObject.SetActive(how);
        }

        if (buttonJoystick != null) {
            buttonJoystick.gameObject.SetActive(how);
        }

    }

    /// <summary>
    /// On a phone the joystick anchor sits at viewport x 0.2 and the arrows are moved 0.25 units
    /// left and right of it. On any other device the anchor sits at x 0.15 and both arrows sit at
    /// its centre. Nothing moves when the joystick has no CameraPositioning component.
    /// </summary>
    private void ChangeMoveButtonsByDevice() {
        //position move buttons based on device
        if (QualitySettingsManager.device == QualitySettingsManager.Device.Phone) {
            if (buttonMoveParent != null) {
                buttonMoveParent.viewportPoint = new Vector3(0.2f, 0.1f, 0.4f);
                buttonMoveParent.UpdatePosition();

                if (buttonLeftMF != null)
                    buttonLeftMF.transform.localPosition = new Vector3(-0.25f, 0.0f, 0.0f);
                if (buttonRightMF != null)
                    buttonRightMF.transform.localPosition = new Vector3(0.25f, 0.0f, 0.0f);
            }
        }
        //adjust to tablet ones:
        else {
            if (buttonMoveParent != null) {
                buttonMoveParent.viewportPoint = new Vector3(0.15f, 0.1f, 0.4f);
                buttonMoveParent.UpdatePosition();

                if (buttonLeftMF != null)
                    buttonLeftMF.transform.localPosition = Vector3.zero;
                if (buttonRightMF != null)
                    buttonRightMF.transform.localPosition = Vector3.zero;
            }
        }

    }

    /// <summary>
    /// Returns the joystick's x axis, or 0 when no joystick is assigned, and stores it in
    /// directionX for the arrow highlight in Update.
    /// </summary>
    public override float getHorizontal() {
        //check dpad for horizontal and return it
        directionX = 0.0f;

        if (buttonJoystick != null) {
            Vector2 axis = buttonJoystick.getAxis();
            directionX = axis.x;
        }

        return directionX;
    }

    /// <summary>
    /// True when the jump button is touched or the base class reports a jump. With no jump button
    /// assigned it returns false without asking the base class.
    /// </summary>
    public override bool GetJumpButton() {
        //check dpad for jump button and return it

        inputJumpPressed = false;

        if (buttonJump != null) {
            inputJumpPressed = buttonJump.isBeingTouched() || base.GetJumpButton();
        }

        return inputJumpPressed;
    }

    /// <summary>
    /// Runs each frame unless the in-game menu is showing or either button is missing; while it is
    /// skipped, progress and mesh appearance stay frozen.
    /// </summary>
    protected virtual void Update() {
        if (InGameMenuGUI.visible) {
            return;
        }

        if (this.buttonJump == null || this.buttonJoystick == null) {
            return;
        }

        float delta = MenuCameraGUI.deltaTime;

        // Each progress value moves a fraction delta times SPEED of its remaining distance, toward
        // 1 while its input is active and toward 0 otherwise. Example: from progress 0 with delta
        // 0.02, the first frame gives 0 + 1 × 0.2 = 0.2 and the next gives 0.2 + 0.8 × 0.2 = 0.36.
        if (directionX < 0.0f)
            buttonLeftProgress += (1.0f - buttonLeftProgress) * delta * DpadInput.SPEED;
        else
            buttonLeftProgress += (0.0f - buttonLeftProgress) * delta * DpadInput.SPEED;

        if (directionX > 0.0f)
            buttonRightProgress += (1.0f - buttonRightProgress) * delta * DpadInput.SPEED;
        else
            buttonRightProgress += (0.0f - buttonRightProgress) * delta * DpadInput.SPEED;

        if (inputJumpPressed)
            buttonJumpProgress += (1.0f - buttonJumpProgress) * delta * DpadInput.SPEED;
        else
            buttonJumpProgress += (0.0f - buttonJumpProgress) * delta * DpadInput.SPEED;

        // Clamping keeps each progress between 0 and 1 even when delta times SPEED exceeds 1 and a
        // step overshoots its target.
        buttonLeftProgress = Mathf.Clamp01(Maths.CutDigits(buttonLeftProgress, 2));
        buttonRightProgress = Mathf.Clamp01(Maths.CutDigits(buttonRightProgress, 2));
        buttonJumpProgress = Mathf.Clamp01(Maths.CutDigits(buttonJumpProgress, 2));

        //update meshfilters' appearance (on this side, so multiple controllers queries don't overcall them)
        if (buttonLeftMF != null) {
            // While visible, a renderer found disabled is first restored to resting scale and
            // alpha 0.3 and then enabled. While hidden, an enabled renderer is disabled and its
            // mesh is reset to resting scale and alpha 0.
            if (visible) {
                if (!buttonLeftMR.enabled) {
                    //basically doing mouseUp things (restoring button)
                    buttonLeftMF.transform.localScale = buttonLeftOriginScale;
                    GeometryUtils.ChangeMeshColor(buttonLeftMF.mesh,
                                        GeometryUtils.ColorChannel.ALPHA, 0.3f);

                    buttonLeftMR.enabled = true;
                }

                // With progress, the scale grows by up to 20 percent and alpha rises from 0.3 to
                // 1.0. Example: progress 0.5 gives 1.1 times the resting scale and alpha 0.65. The
                // jump mesh at progress 1 reaches 1.3 × 1.2 = 1.56.
                if (buttonLeftProgress != lastButtonLeftProgress) {
                    buttonLeftMF.transform.localScale = buttonLeftOriginScale * (1.0f + buttonLeftProgress * 0.2f);
                    GeometryUtils.ChangeMeshColor(buttonLeftMF.mesh,
                                            GeometryUtils.ColorChannel.ALPHA, 0.3f + buttonLeftProgress * 0.7f);

                    lastButtonLeftProgress = buttonLeftProgress;
                }
            } else {
                if (buttonLeftMR.enabled) {
                    buttonLeftMR.enabled = false;

                    //basically doing mouseUp things (restoring button)
                    buttonLeftMF.transform.localScale = buttonLeftOriginScale;
                    GeometryUtils.ChangeMeshColor(buttonLeftMF.mesh,
                                    GeometryUtils.ColorChannel.ALPHA, 0.0f);
                }
            }
        }

        // Applies the same restore, highlight and hide steps as the left arrow, here to the right
        // arrow.
        if (buttonRightMF != null) {
            if (visible) {
                if (!buttonRightMR.enabled) {
                    buttonRightMR.enabled = true;
                    //basically doing mouseUp things (restoring button)
                    buttonRightMF.transform.localScale = buttonRightOriginScale;
                    GeometryUtils.ChangeMeshColor(buttonRightMF.mesh,
                                        GeometryUtils.ColorChannel.ALPHA, 0.3f);

                }

                if (buttonRightProgress != lastButtonRightProgress) {
                    buttonRightMF.transform.localScale = buttonRightOriginScale * (1.0f + buttonRightProgress * 0.2f);
                    GeometryUtils.ChangeMeshColor(buttonRightMF.mesh,
                                            GeometryUtils.ColorChannel.ALPHA, 0.3f + buttonRightProgress * 0.7f);

                    lastButtonRightProgress = buttonRightProgress;
                }
            } else {
                if (buttonRightMR.enabled) {
                    buttonRightMR.enabled = false;

                    //basically doing mouseUp things (restoring button)
                    buttonRightMF.transform.localScale = buttonRightOriginScale;
                    GeometryUtils.ChangeMeshColor(buttonRightMF.mesh,
                                    GeometryUtils.ColorChannel.ALPHA, 0.0f);
                }
            }
        }

        // Applies the same steps to the jump mesh, driven by inputJumpPressed rather than by the
        // joystick direction.
        if (buttonJumpMF != null) {
            if (visible) {
                if (!buttonJumpMR.enabled) {
                    buttonJumpMR.enabled = true;

                    //basically doing mouseUp things (restoring button)
                    buttonJumpMF.transform.localScale = buttonJumpOriginScale;
                    GeometryUtils.ChangeMeshColor(buttonJumpMF.mesh,
                                        GeometryUtils.ColorChannel.ALPHA, 0.3f);
                }

                if (buttonJumpProgress != lastButtonJumpProgress) {
                    buttonJumpMF.transform.localScale = buttonJumpOriginScale * (1.0f + buttonJumpProgress * 0.2f);
                    GeometryUtils.ChangeMeshColor(buttonJumpMF.mesh,
                                            GeometryUtils.ColorChannel.ALPHA, 0.3f + buttonJumpProgress * 0.7f);

                    lastButtonJumpProgress = buttonJumpProgress;
                }
            } else {
                if (buttonJumpMR.enabled) {
                    buttonJumpMR.enabled = false;

                    //basically doing mouseUp things (restoring button)
                    buttonJumpMF.transform.localScale = buttonJumpOriginScale;
                    GeometryUtils.ChangeMeshColor(buttonJumpMF.mesh,
                                    GeometryUtils.ColorChannel.ALPHA, 0.0f);
                }

            }
        }

    }


}
