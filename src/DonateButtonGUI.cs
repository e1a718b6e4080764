/*
 * A donation button using the same store flow as the bulb button, but it passes false as
 * MakePayment's second argument, shows no connecting popup, and runs base handling before
 * starting. A completed purchase hides the popup and calls Donate. Failures, cancels, unavailable
 * payments and missing internet each show a message with a dismiss action.
 */
using UnityEngine;

public class DonateButtonGUI : FunctionButtonGUI 
{
	// Public Variables
	public string productID;

	// Protected Override Functions
	protected override void DoAction()
	{
		base.DoAction();
		
		AnalyticsManager.Action("click donate");
		
		// If the store is not initialised, Init runs first and OnInitStore starts the payment on
		// INIT_COMPLETED.
		if ( PaymentManager.initialised )
		{
			PaymentManager.MakePayment( productID, false, OnPayment );
		}
		else
		{
			PaymentManager.Init( OnInitStore );
		}
	}
	
	// Protected Functions
	protected virtual void OnPayment( PaymentManager.PaymentMessage message )
	{
		// Any message not listed here leaves the UI unchanged.
		switch ( message )
		{
			case PaymentManager.PaymentMessage.PURCHASE_COMPLETED:
				// No thanks popup here; HidePopup just clears whatever popup is showing.
				MenuCameraGUI.HidePopup();
				Donate();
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
	
	protected virtual void OnInitStore( PaymentManager.PaymentMessage message )
	{
		// INIT_FAILED, INIT_TIMEOUT and CANT_MAKE_PAYMENTS all show the same can't-make-payments
		// message; other messages are ignored.
		switch ( message )
		{
			case PaymentManager.PaymentMessage.INIT_COMPLETED:
				PaymentManager.MakePayment( productID, false, OnPayment );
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
	
	protected void Donate()
	{
	}
}
