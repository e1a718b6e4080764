/*
 * Shows store prices on the mega pack items when the menu reaches the pack store screen. Menu
 * transition events, subscribed in Awake, enable the component only for that screen and start
 * PaymentManager.Init on arrival. OnInitStore then fills in prices or shows a popup whose OK
 * handler closes it. The static initStore flag, shared across instances, gates whether an arrival
 * starts initialisation.
 */
using UnityEngine;

public class MegaPacksPaymentManager : MonoBehaviour
{
	public PackItemGUI[]  	packItems;

    /// <summary>
    /// Reset to true in Awake and OnDestroy so each new instance initialises on its first arrival.
    /// </summary>
    public static bool          initStore = true;

    protected virtual void OnMenuTransitionPrerender(MenuCameraGUI.MenuScreen renderScreen)
    {
        if (renderScreen == MenuCameraGUI.MenuScreen.STORE_PACKS)
        {
            enabled = true;
        }
        else
        {
            enabled = false;
        }
    }

    protected virtual void OnMenuTransitionChanged(MenuCameraGUI.MenuScreen renderScreen)
    {
        if (renderScreen == MenuCameraGUI.MenuScreen.STORE_PACKS)
        {
            OnScreenEnabled();
        }
    }

    protected virtual void OnInitStore(PaymentManager.PaymentMessage message)
    {
        // Cleared whatever the message, so even a failed init is not retried on the very next
        // arrival.
        initStore = false;

		switch (message)
		{
		case PaymentManager.PaymentMessage.INIT_COMPLETED:
			{
                Debug.Log("Init completed");
                // A successful init either swaps the connecting popup for a debug notice or closes
                // it.
                if (PaymentManager.debugPayments)
                    MenuCameraGUI.ShowPopup(OnPopupOk, null, false, "Debug Payments");
                else
                    MenuCameraGUI.HidePopup();
                UpdatePrices();
			}
			break;
		case PaymentManager.PaymentMessage.INIT_FAILED:
			{
                Debug.Log("Init failed");
                MenuCameraGUI.ShowPopup(OnPopupOk, null, false, GlobalMessages.CANT_MAKE_PAYMENTS);
			}
			break;
		case PaymentManager.PaymentMessage.INIT_TIMEOUT:
			{
                Debug.Log("Init timeout");
                MenuCameraGUI.ShowPopup(OnPopupOk, null, false, GlobalMessages.CANT_MAKE_PAYMENTS);
			}
			break;

			case PaymentManager.PaymentMessage.CANT_MAKE_PAYMENTS:
			{
                Debug.Log("Init cant make payments");
                MenuCameraGUI.ShowPopup(OnPopupOk, null, false, GlobalMessages.CANT_MAKE_PAYMENTS);
			}
			break;

			case PaymentManager.PaymentMessage.NO_INTERNET_CONNECTION:
			{
                Debug.Log("Init no internet connection");
                MenuCameraGUI.ShowPopup(OnPopupOk, null, false, GlobalMessages.NO_INTERNET_CONNECTION);
            }
			break;
		}
    }

    protected virtual void OnPopupOk(TouchGUI button)
    {
        Debug.Log("OnPopupOk");

        MenuCameraGUI.HidePopup();
    }

    protected virtual void UpdatePrices() 
    {
        // For the Samsung store the tags stay hidden and no price is read.
        if (PaymentManager.storeType == STORE_TYPE.SAMSUNG)
        {
            ShowPrice(false);
            return;
        }

        if (packItems != null)
		{
			// All tags are shown first, then UpdatePriceOnButton sets each item's tag from whether
			// its price was filled in, so the per-item result is what remains.
			ShowPrice(true);
			for (int a = 0; a < packItems.Length; a++)
			{
				UpdatePriceOnButton(packItems[a]);
			}
		}
    }

	protected virtual void UpdatePriceOnButton(PackItemGUI button)
	{
		if (button != null)
		{
			// Stays false unless a product ID, a non-null price from PaymentManager and a price
			// text are all present.
			bool isFound = false;

			if (button.productID != null)
			{
				string price = PaymentManager.GetProductPrice(button.productID);
				if (price != null)
				{
					if (button.priceText != null)
					{
						isFound = true;
						button.priceText.text = price;
						button.priceText.Commit();
					}
				}
			}
			
			if (button.priceTag != null)
			{
                button.priceTag.SetActive(isFound);
			}
		}
	}

    protected virtual void Awake()
    {
        MenuCameraGUI.OnMenuTransitionPrerenderHandler += OnMenuTransitionPrerender;
        MenuCameraGUI.OnMenuTransitionChangedHandler += OnMenuTransitionChanged;

        initStore = true;

        ShowPrice(false);
    }

    protected virtual void OnScreenEnabled()
    {
        // An arrival with the flag cleared skips Init and sets it again, so the arrival after that
        // initialises anew.
        if (initStore)
        {
            if (QualitySettingsManager.supportInAppPurchases)
            {
                // The connecting popup passes no callback and true, while the result popups pass
                // OnPopupOk and false.
                MenuCameraGUI.ShowPopup(null, null, true, GlobalMessages.CONNECTING_STORE);
                PaymentManager.Init(OnInitStore);
            }
		}
		else
		{
			initStore = true;
		}
    }

    public void ShowPrice(bool value)
    {
        if (packItems != null)
		{
			for (int a = 0; a < packItems.Length; a++)
			{
				// Null entries in the array are skipped.
				if (packItems[a] != null)
				{
					packItems[a].priceTag.SetActive(value);
				}
			}
		}
    }

    protected virtual void OnDisable()
    {
    }

    private void OnDestroy()
    {
        // Detaches from the static events so the destroyed component is no longer called.
        MenuCameraGUI.OnMenuTransitionPrerenderHandler -= OnMenuTransitionPrerender;
        MenuCameraGUI.OnMenuTransitionChangedHandler -= OnMenuTransitionChanged;

        initStore = true;
    }
}
