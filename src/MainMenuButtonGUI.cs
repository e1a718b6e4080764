/*
 * Asks for confirmation and, if the player accepts, leaves the current scene for the menu scene
 * behind an outgoing transition.
 */
using UnityEngine;

public class MainMenuButtonGUI : FunctionButtonGUI
{
    protected override void DoAction()
    {
        // The first delegate is the confirm action and the second is cancel. On confirm, history
        // is reset to START with TIMELINE as the default screen, and input stays off until
        // OnTransitionComplete turns it back on.
        MenuCameraGUI.ShowPopup(delegate(TouchGUI a)
        {
            MenuCameraGUI.HidePopup();
            MenuCameraGUI.ClearHistory();
            MenuCameraGUI.AddHistory(MenuCameraGUI.MenuScreen.START);
            MenuCameraGUI.defaultScreen = MenuCameraGUI.MenuScreen.TIMELINE;

            if (FingerGestures.Instance != null)
            {
                FingerGestures.Instance.enabled = false;
            }

            AbstractInput.enableInput = false;

            MenuTransition.CreateTransition(MenuTransition.TransitionState.OUT, MenuCameraGUI.GetCamera(), OnTransitionComplete);
        },
        delegate(TouchGUI a)
        {
            MenuCameraGUI.HidePopup();
        },
        false,
        GlobalMessages.EXIT_TO_MAIN_MENU);

        // Runs as soon as the popup opens, not after the player answers.
        base.DoAction();
    }

    private void OnTransitionComplete()
    {
        MenuTransition.blackScreen = ScreenTransitionControl.CreateBlackScreen();

        if (FingerGestures.Instance != null)
        {
            FingerGestures.Instance.enabled = true;
        }

        // Input is turned back on before the load, so the next scene does not start with it
        // disabled.
        AbstractInput.enableInput = true;

        Application.LoadLevel("menuScene");
    }
}
