/*
 * Skips the paywall: after an outgoing transition it restores input, ends letterboxing and loads
 * the loading scene aimed at the after-paywall level.
 */
using UnityEngine;

public class SkipButtonGUI : FunctionButtonGUI
{
    protected override void DoAction()
    {
        AnalyticsManager.Action("click skip donate");

        base.DoAction();

        MenuTransition.CreateTransition(MenuTransition.TransitionState.OUT, MenuCameraGUI.GetCamera(), OnTransitionComplete);
    }

    private void OnTransitionComplete()
    {
        Debug.Log("Unlock Demo Transition Complete");

        MenuTransition.blackScreen = ScreenTransitionControl.CreateBlackScreen();

        if (FingerGestures.Instance != null)
        {
            FingerGestures.Instance.enabled = true;
        }

        AbstractInput.enableInput = true;

        LetterBoxController.cinematic = false;

        // Reads the level from the LvlToLoad in the scene and sets its checkpoint UID to -1 before
        // LoadScene picks it up.
        LvlToLoad lvlToLoad = (LvlToLoad)FindObjectOfType(typeof(LvlToLoad));

        lvlToLoad.levelToLoad = lvlToLoad.levelToLoadAfterPaywall;
        lvlToLoad.checkPointToLoadUID = -1;

        Application.LoadLevel("LoadScene");
    }
}
