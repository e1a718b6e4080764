// Stand-in for the store's billing service (Google Play in-app billing): it connects, reports the prices in
// `prices` (none unless test code adds some), and refuses every purchase (failed, or canceled when `cancel` is
// set), so nothing is ever granted. Only test code may set `paid`; nothing in the game or the host does.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class StoreBilling
{
	public enum Result { PURCHASED, FAILED, CANCELED }

	public static bool paid;
	public static bool cancel;
	public static readonly Dictionary<string, string> prices = new Dictionary<string, string>();

	public static void Connect(Action<bool> onConnected)
	{
		Debug.Log("StoreBilling.Connect");
		onConnected(true);
	}

	public static string GetPrice(string productID)
	{
		string price;
		return productID != null && prices.TryGetValue(productID, out price) ? price : null;
	}

	public static void Purchase(string productID, Action<Result> onResult)
	{
		Result result = paid ? Result.PURCHASED : cancel ? Result.CANCELED : Result.FAILED;
		Debug.Log("StoreBilling.Purchase " + productID + ": " + result);
		onResult(result);
	}

	public static void Consume(string productID) { Debug.Log("StoreBilling.Consume " + productID); }

	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void Init()
	{
		Player.Resetting += () => { paid = false; cancel = false; prices.Clear(); };
	}
}
