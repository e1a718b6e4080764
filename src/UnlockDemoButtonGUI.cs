/*
 * Handles the purchase that unlocks the full game from a demo build. Awake removes the button
 * outside the payWall scene when the build is not a demo or the unlock is already saved. A click
 * logs analytics and then either unlocks at once, if the save says it is unlocked, or shows a
 * connecting popup and starts a payment, first initialising the store through OnInitStore when
 * needed. OnPayment turns store results into popups. On success, UnlockDemo saves the unlock,
 * disables input and plays a transition whose completion loads the after-paywall level.
 * paymentInProgress blocks repeat clicks while a request is open.
 */
using UnityEngine;

public class UnlockDemoButtonGUI : FunctionButtonGUI
{
    /// <summary>
    /// Set when a store request starts and cleared when a result popup is dismissed; while it is
    /// set, clicks do nothing.
    /// </summary>
    private bool paymentInProgress;

    protected override void Awake()
    {
        paymentInProgress = false;

        // In the payWall scene the button always stays; elsewhere it is removed, and base.Awake is
        // skipped, once the build is not a demo or the unlock is saved.
        if (Application.loadedLevelName != "payWall")
        {
            if (!PaymentManager.isDemo || SaveManager.unlockedDemo)
            {
                DestroyDemo();
                return;
            }
        }

        base.Awake();
    }

    protected override void DoAction()
    {
        AnalyticsManager.Action("click Unlock Demo");

        BuyFullVersion();

        base.DoAction();
    }

    private void BuyFullVersion()
    {
        Debug.Log("paymentInProgress " + paymentInProgress);
        Debug.Log("SaveManager.unlockedDemo " + SaveManager.unlockedDemo);

        // Ignores clicks while a request is open, so a double tap cannot start two payments.
        if (paymentInProgress)
        {
            return;
        }

        if (!SaveManager.unlockedDemo)
        {
            paymentInProgress = true;

            // Shown with no callbacks; the result handlers below call ShowPopup or HidePopup again
            // once the store answers.
            MenuCameraGUI.ShowPopup(null, null, true, GlobalMessages.CONNECTING_STORE);

            // If the store is not ready, Init runs first and OnInitStore continues on to the
            // payment.
            if (PaymentManager.initialised)
            {
                PaymentManager.MakePayment("com.galledex.mimpi.unlockdemo", false, OnPayment);
            }
            else
            {
                PaymentManager.Init(OnInitStore);
            }
        }
        else
        {
            // The save already records the unlock, so no store call is made and the unlock
            // transition starts directly.
            UnlockDemo();
        }
    }

    /// <summary>
    /// Saves the unlock first, then disables gesture and input handling for the transition;
    /// OnTransitionComplete turns both back on.
    /// </summary>
    public void UnlockDemo()
    {
        MenuCameraGUI.HidePopup();

        SaveManager.UnlockDemo();

        if (FingerGestures.Instance != null)
        {
            FingerGestures.Instance.enabled = false;
        }

        AbstractInput.enableInput = false;

        Debug.Log("Unlock Demo");

        MenuTransition.CreateTransition(MenuTransition.TransitionState.OUT, MenuCameraGUI.GetCamera(), OnTransitionComplete);
    }

    private void OnTransitionComplete()
    {
        Debug.Log("Unlock Demo Transition Complete");

        // Same completion steps as the skip button: restore input, end letterboxing, point
        // LvlToLoad at the after-paywall level with checkpoint -1, and load LoadScene.
        MenuTransition.blackScreen = ScreenTransitionControl.CreateBlackScreen();

        if (FingerGestures.Instance != null)
        {
            FingerGestures.Instance.enabled = true;
        }

        AbstractInput.enableInput = true;

        LetterBoxController.cinematic = false;

        LvlToLoad lvlToLoad = (LvlToLoad)FindObjectOfType(typeof(LvlToLoad));

        lvlToLoad.levelToLoad = lvlToLoad.levelToLoadAfterPaywall;
        lvlToLoad.checkPointToLoadUID = -1;

        Application.LoadLevel("LoadScene");
    }

    private void DestroyDemo()
    {
        // Deactivated first so it vanishes this frame, because Destroy only takes effect at the
        // end of the frame.
        gameObject.SetActive(false);
        Destroy(gameObject);
    }

    protected virtual void OnPayment(PaymentManager.PaymentMessage message)
    {
        // Each failure case shows its message with an OK action that clears paymentInProgress so
        // the player can try again; messages not listed are ignored and leave the flag set.
        switch (message)
        {
            case PaymentManager.PaymentMessage.PURCHASE_COMPLETED:
                // On success the thanks popup is shown and UnlockDemo runs at once, without
                // waiting for it; dismissing the popup clears the flag and removes the button.
                MenuCameraGUI.ShowPopup(delegate (TouchGUI a)
                                            {
                                                MenuCameraGUI.HidePopup();

                                                paymentInProgress = false;

                                                DestroyDemo();
                                            },
                                        null,
                                        false,
                                        GlobalMessages.PURCHASE_THANKS);

                UnlockDemo();
                break;

            case PaymentManager.PaymentMessage.PURCHASE_FAILED:
                MenuCameraGUI.ShowPopup(delegate (TouchGUI a)
                                            {
                                                MenuCameraGUI.HidePopup();

                                                paymentInProgress = false;
                                            },
                                        null,
                                        false,
                                        GlobalMessages.PURCHASE_FAILED);
                break;

            case PaymentManager.PaymentMessage.PURCHASE_CANCELED:
                MenuCameraGUI.ShowPopup(delegate (TouchGUI a)
                                            {
                                                MenuCameraGUI.HidePopup();

                                                paymentInProgress = false;
                                            },
                                        null,
                                        false,
                                        GlobalMessages.PURCHASE_CANCELED);
                break;

            case PaymentManager.PaymentMessage.CANT_MAKE_PAYMENTS:
                MenuCameraGUI.ShowPopup(delegate (TouchGUI a)
                                            {
                                                MenuCameraGUI.HidePopup();

                                                paymentInProgress = false;
                                            },
                                        null,
                                        false,
                                        GlobalMessages.CANT_MAKE_PAYMENTS);
                break;

            case PaymentManager.PaymentMessage.NO_INTERNET_CONNECTION:
                MenuCameraGUI.ShowPopup(delegate (TouchGUI a)
                                            {
                                                MenuCameraGUI.HidePopup();

                                                paymentInProgress = false;
                                            },
                                        null,
                                        false,
                                        GlobalMessages.NO_INTERNET_CONNECTION);
                break;

            default:
                break;
        }
    }

    protected virtual void OnInitStore(PaymentManager.PaymentMessage message)
    {
        switch (message)
        {
            // Rechecks the save after initialising. If it is unlocked, the popup closes and the
            // button is removed without buying; otherwise the payment starts with OnPayment as its
            // callback.
            case PaymentManager.PaymentMessage.INIT_COMPLETED:
                if (!SaveManager.unlockedDemo)
                {
                    PaymentManager.MakePayment("com.galledex.mimpi.unlockdemo", false, OnPayment);
                    paymentInProgress = true;
                }
                else
                {
                    paymentInProgress = true;

                    MenuCameraGUI.HidePopup();

                    DestroyDemo();
                }
                break;

            // Init failure, timeout and cannot-pay all show the same cannot-pay message; only a
            // missing connection gets its own message.
            case PaymentManager.PaymentMessage.INIT_FAILED:
                {
                    MenuCameraGUI.ShowPopup(delegate (TouchGUI a)
                                            {
                                                MenuCameraGUI.HidePopup();

                                                paymentInProgress = false;
                                            },
                                        null,
                                        false,
                                        GlobalMessages.CANT_MAKE_PAYMENTS);
                }
                break;

            case PaymentManager.PaymentMessage.INIT_TIMEOUT:
                {
                    MenuCameraGUI.ShowPopup(delegate (TouchGUI a)
                                            {
                                                MenuCameraGUI.HidePopup();

                                                paymentInProgress = false;
                                            },
                                        null,
                                        false,
                                        GlobalMessages.CANT_MAKE_PAYMENTS);
                }
                break;

            case PaymentManager.PaymentMessage.CANT_MAKE_PAYMENTS:
                {
                    MenuCameraGUI.ShowPopup(delegate (TouchGUI a)
                                            {
                                                MenuCameraGUI.HidePopup();

                                                paymentInProgress = false;
                                            },
                                        null,
                                        false,
                                        GlobalMessages.CANT_MAKE_PAYMENTS);
                }
                break;

            case PaymentManager.PaymentMessage.NO_INTERNET_CONNECTION:
                {
                    MenuCameraGUI.ShowPopup(delegate (TouchGUI a)
                                            {
                                                MenuCameraGUI.HidePopup();

                                                paymentInProgress = false;
                                            },
                                        null,
                                        false,
                                        GlobalMessages.NO_INTERNET_CONNECTION);
                }
                break;
        }
    }
}
