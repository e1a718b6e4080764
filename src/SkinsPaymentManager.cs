/*
 * The skins store screen: connects to the store when STORE_SKINS opens, as the bulbs and packs screens do.
 * initStore false skips that once (a popup over the screen closes).
 */
using UnityEngine;

public class SkinsPaymentManager : MonoBehaviour
{
    public static bool initStore = true;

    protected virtual void OnMenuTransitionChanged(MenuCameraGUI.MenuScreen renderScreen)
    {
        if (renderScreen == MenuCameraGUI.MenuScreen.STORE_SKINS)
        {
            OnScreenEnabled();
        }
    }

    protected virtual void OnInitStore(PaymentManager.PaymentMessage message)
    {
        initStore = false;

        switch (message)
        {
            case PaymentManager.PaymentMessage.INIT_COMPLETED:
                if (PaymentManager.debugPayments)
                    MenuCameraGUI.ShowPopup(OnPopupOk, null, false, "Debug Payments");
                else
                    MenuCameraGUI.HidePopup();
                break;
            case PaymentManager.PaymentMessage.NO_INTERNET_CONNECTION:
                MenuCameraGUI.ShowPopup(OnPopupOk, null, false, GlobalMessages.NO_INTERNET_CONNECTION);
                break;
            default:
                MenuCameraGUI.ShowPopup(OnPopupOk, null, false, GlobalMessages.CANT_MAKE_PAYMENTS);
                break;
        }
    }

    protected virtual void OnPopupOk(TouchGUI button)
    {
        MenuCameraGUI.HidePopup();
    }

    protected virtual void Awake()
    {
        MenuCameraGUI.OnMenuTransitionChangedHandler += OnMenuTransitionChanged;

        initStore = true;
    }

    protected virtual void OnScreenEnabled()
    {
        if (initStore)
        {
            if (QualitySettingsManager.supportInAppPurchases)
            {
                MenuCameraGUI.ShowPopup(null, null, true, GlobalMessages.CONNECTING_STORE);
                PaymentManager.Init(OnInitStore);
            }
        }
        else
        {
            initStore = true;
        }
    }

    private void OnDestroy()
    {
        MenuCameraGUI.OnMenuTransitionChangedHandler -= OnMenuTransitionChanged;

        initStore = true;
    }
}
