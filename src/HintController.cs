/*
 * Shows the HUD hint bulb and bulb count, and opens the hints or comics menu from its two touch
 * buttons. HintTrigger drives it through static fields: hints and bulbBlinking are set while the
 * player is in a hint area. Update shows the bulb only then, and only outside transitions or
 * cinematics. OnDestroy clears that static state.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class HintController : MonoBehaviour {
	public static HintController Instance;

	public static bool bulbBlinking = false;
	public float bulbBlinkSpeed = 4.0f;
	
	public GameObject lightBulb;
    public tk2dTextMesh lightBulbLabel;
    static public int HintUID = -1;
    
    public TouchButton bulbButton;
    public TouchButton boneButton;
	
    protected static HintDef[] _hints;
    public static HintDef[] hints {
        get { return _hints; }
        set { _hints = value; }
    }

    public HintController() {
        Instance = this;
    }

    void Awake() {
		Instance = this;
    }

    void OnEnable() {
        bulbButton.onRelease += BulbButtonPressed;
        boneButton.onRelease += BoneButtonPressed;
    }

    void OnDisable() {
        bulbButton.onRelease -= BulbButtonPressed;
        boneButton.onRelease -= BoneButtonPressed;
    }

    void BulbButtonPressed() {
        Debug.Log("BulbButtonPressed");

		// The hints menu opens only while a hint area has published hints and no in-game menu is
		// showing.
		if(_hints != null && false == InGameMenuGUI.visible)
        {
	        InGameMenuGUI.ShowInGameMenu(MenuCameraGUI.MenuScreen.HINTS, false);
		}
    }

    void BoneButtonPressed() {
        Debug.Log("BoneButtonPressed");

		if(false == InGameMenuGUI.visible)
		{	
	        InGameMenuGUI.ShowInGameMenu(MenuCameraGUI.MenuScreen.COMICS, false);
		}
    }

    void OnDestroy() {
        _hints = null;
		Instance = null;
		bulbBlinking = false;
    }

    void Update() {
        // During transitions or cinematics the bulb is hidden and the rest of Update, label
        // refresh included, is skipped. This early exit happens only when lightBulb is assigned.
        if (ScreenTransitionControl.isPlaying || LetterBoxController.cinematic) {
            if (lightBulb != null) {
                lightBulb.SetActiveRecursively(false);
                return;
            }
        }

        if (lightBulb != null) {
            if (bulbBlinking) {
                if (!lightBulb.active) {
                    lightBulb.SetActiveRecursively(true);
                }
            } else {
                if (lightBulb.active) {
                    lightBulb.SetActiveRecursively(false); 
                }
            }

        }

        if (lightBulbLabel != null) {
            lightBulbLabel.text = SaveManager.GetTotalBulbs().ToString();
            lightBulbLabel.Commit();
        }
    }
}
