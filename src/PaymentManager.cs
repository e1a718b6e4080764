/*
 * In-app purchases through the store's billing service. Init connects to the store, MakePayment buys a product;
 * each answers once with a PaymentMessage. Callers grant the goods themselves on PURCHASE_COMPLETED.
 * This build is the demo for the Google Play store.
 */
using UnityEngine;

public class PaymentManager
{
	public enum PaymentMessage
	{
		INIT_COMPLETED,
		INIT_FAILED,
		INIT_TIMEOUT,
		PURCHASE_COMPLETED,
		PURCHASE_FAILED,
		PURCHASE_CANCELED,
		CANT_MAKE_PAYMENTS,
		NO_INTERNET_CONNECTION
	}

	public delegate void OnMessageDelegate(PaymentMessage message);

	public static bool initialised = false;

	/// <summary>
	/// These three properties return constants, so store, demo mode and payment debugging are fixed
	/// by this build rather than read at run time.
	/// </summary>
	public static STORE_TYPE storeType { get { return STORE_TYPE.GOOGLE_PLAY; } }
	public static bool isDemo { get { return true; } }
	public static bool debugPayments { get { return false; } }

	public static void Init(OnMessageDelegate callback)
	{
		StoreBilling.Connect(delegate(bool connected)
		{
			// initialised holds the last connection result. MakePayment and GetProductPrice do not
			// reach StoreBilling until it is true, so calls made before Init's callback fires get
			// CANT_MAKE_PAYMENTS or null.
			initialised = connected;
			Debug.Log("PaymentManager / Init / connected: " + connected);
			if (callback != null) callback(connected ? PaymentMessage.INIT_COMPLETED : PaymentMessage.INIT_FAILED);
		});
	}

	public static void MakePayment(string productID, bool consumable, OnMessageDelegate callback)
	{
		if (!initialised)
		{
			if (callback != null) callback(PaymentMessage.CANT_MAKE_PAYMENTS);
			return;
		}
		StoreBilling.Purchase(productID, delegate(StoreBilling.Result result)
		{
			PaymentMessage message;
			switch (result)
			{
			case StoreBilling.Result.PURCHASED:
				// Only a consumable product is passed to Consume, and only after a PURCHASED
				// result.
				if (consumable) StoreBilling.Consume(productID);
				AnalyticsManager.PurchaseCompleted(productID);
				message = PaymentMessage.PURCHASE_COMPLETED;
				break;
			case StoreBilling.Result.CANCELED:
				AnalyticsManager.PurchaseCanceled(productID, result.ToString());
				message = PaymentMessage.PURCHASE_CANCELED;
				break;
			// Every result other than PURCHASED or CANCELED becomes PURCHASE_FAILED for the
			// caller. Analytics still receive the raw result name.
			default:
				AnalyticsManager.PurchaseFailed(productID, result.ToString());
				message = PaymentMessage.PURCHASE_FAILED;
				break;
			}
			if (callback != null) callback(message);
		});
	}

	public static string GetProductPrice(string productID)
	{
		if (!initialised) return null;
		return StoreBilling.GetPrice(productID);
	}
}
