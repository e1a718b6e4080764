/*
 * Covers the screen with a black screen in Awake, waits 0.3 seconds, starts an incoming menu
 * transition on the hud camera, then destroys the cover at the end of that frame.
 */
using UnityEngine;
using System.Collections;

public class MenuFadeIn : MonoBehaviour
{
    private Camera mainCamera;
    private GameObject blackScreen;

    void Awake()
    {
        mainCamera = CameraManager.GetCamera(CameraManager.CameraType.hud);
        blackScreen = ScreenTransitionControl.CreateBlackScreen();
    }

    private IEnumerator Start()
    {
        yield return new WaitForSeconds(0.3f);
        MenuTransition.CreateTransition(MenuTransition.TransitionState.IN, mainCamera, null);
        yield return new WaitForEndOfFrame();
        Destroy(blackScreen);
        blackScreen = null;
    }
}
