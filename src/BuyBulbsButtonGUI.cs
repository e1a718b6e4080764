/*
 * A purchase button for a bulb pack. A press shows a connecting popup, then pays at once if the
 * store is initialised, or initialises it first and pays from the init callback. Payment results
 * each replace the popup with a message and a dismiss action. A completed purchase adds the
 * configured quantity to the saved bulb count and saves.
 */
using UnityEngine;

public class BuyBulbsButtonGUI : FunctionButtonGUI 
{
	// Public Variables
	public string productID;
	public int quantity;

	public GameObject priceTag;
	public tk2dTextMesh priceText;
	
	// Protected Override Functions
	protected override void DoAction()
	{
		AnalyticsManager.Action("click buy bulbs", productID);
		
		BulbsPaymentManager.initStore = false;
		
		// Shown with no callbacks; each handled result below shows its own dismissible popup in
		// its place.
		MenuCameraGUI.ShowPopup( null,  null, true, GlobalMessages.CONNECTING_STORE );
		
		if ( PaymentManager.initialised )
		{
			// The second argument is true here, while the donate button passes false for the same
			// call.
			PaymentManager.MakePayment( productID, true, OnPayment );
		}
		else
		{
			// When the store is not ready, the payment is started later by OnInitStore on
			// INIT_COMPLETED.
			PaymentManager.Init( OnInitStore );
		}
		
		base.DoAction();
	}
	
	// Protected Functions
	protected virtual void OnPayment( PaymentManager.PaymentMessage message )
	{
		// Any message not listed, such as an init message, is ignored and leaves the current popup
		// showing.
		switch ( message )
		{
			case PaymentManager.PaymentMessage.PURCHASE_COMPLETED:
				MenuCameraGUI.ShowPopup( delegate( TouchGUI v ){
					MenuCameraGUI.HidePopup();
				}, null, false, GlobalMessages.PURCHASE_THANKS );
				
				// Bulbs are granted only on PURCHASE_COMPLETED, after the thanks popup is shown.
				AddBulbs();
				
				break;
			case PaymentManager.PaymentMessage.PURCHASE_FAILED:
				MenuCameraGUI.ShowPopup( delegate( TouchGUI v ){
					MenuCameraGUI.HidePopup();
				}, null, false, GlobalMessages.PURCHASE_FAILED );
				break;
			case PaymentManager.PaymentMessage.PURCHASE_CANCELED:
				MenuCameraGUI.ShowPopup( delegate( TouchGUI v ){
					MenuCameraGUI.HidePopup();
				}, null, false, GlobalMessages.PURCHASE_CANCELED );
				break;
				
			case PaymentManager.PaymentMessage.CANT_MAKE_PAYMENTS:
				MenuCameraGUI.ShowPopup( delegate( TouchGUI v ){
					MenuCameraGUI.HidePopup();
				}, null, false, GlobalMessages.CANT_MAKE_PAYMENTS );
				break;
				
			case PaymentManager.PaymentMessage.NO_INTERNET_CONNECTION:
				MenuCameraGUI.ShowPopup( delegate( TouchGUI v ){
					MenuCameraGUI.HidePopup();
				}, null, false, GlobalMessages.NO_INTERNET_CONNECTION );
				break;
		}
	}
	
	/// <summary>
	/// Init success chains straight into MakePayment with the same product and OnPayment callback;
	/// INIT_FAILED, INIT_TIMEOUT and CANT_MAKE_PAYMENTS all report the can't-make-payments message.
	/// </summary>
	protected virtual void OnInitStore( PaymentManager.PaymentMessage message )
	{
		switch ( message )
		{
			case PaymentManager.PaymentMessage.INIT_COMPLETED:
				PaymentManager.MakePayment( productID, true, OnPayment );
				break;
			case PaymentManager.PaymentMessage.INIT_FAILED:
				MenuCameraGUI.ShowPopup( delegate( TouchGUI v ){
					MenuCameraGUI.HidePopup();
				}, null, false, GlobalMessages.CANT_MAKE_PAYMENTS );
				break;
			case PaymentManager.PaymentMessage.INIT_TIMEOUT:
				MenuCameraGUI.ShowPopup( delegate( TouchGUI v ){
					MenuCameraGUI.HidePopup();
				}, null, false, GlobalMessages.CANT_MAKE_PAYMENTS );
				break;
			case PaymentManager.PaymentMessage.CANT_MAKE_PAYMENTS:
				MenuCameraGUI.ShowPopup( delegate( TouchGUI v ){
					MenuCameraGUI.HidePopup();
				}, null, false, GlobalMessages.CANT_MAKE_PAYMENTS );
				break;
			case PaymentManager.PaymentMessage.NO_INTERNET_CONNECTION:
				MenuCameraGUI.ShowPopup( delegate( TouchGUI v ){
					MenuCameraGUI.HidePopup();
				}, null, false, GlobalMessages.NO_INTERNET_CONNECTION );
				break;
		}
	}
	
	protected void AddBulbs()
	{
		// Adds quantity to the saved payment data and writes it out at once through
		// SaveManager.Save.
		SaveManager.GetPayments().bulbs += quantity;
		SaveManager.Save();
	}
}
