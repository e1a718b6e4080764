/*
 * Drives the menu's store screens, buy buttons and paywall through simulated taps and frames, then
 * checks popup text, saved bulbs, skins and packs, and scene changes. Each test registers a scene
 * builder with Player, opens the popup with Scenes.Popup, starts the scene and runs three frames
 * before the first tap, so components finish start-up before input arrives. StoreBilling's static
 * fields (prices, paid, cancel) set the purchase outcome each test sees. The helpers below place
 * buttons tied to one menu screen and tap them through the menu camera at a fixed 30 fps step.
 */
using UnityEngine;
using Xunit;
using Screen = MenuCameraGUI.MenuScreen;

// Store, paywall and demo. The billing stand-in answers unpaid unless a test says otherwise.
public class StoreTests : GameTest
{
	/// <summary>
	/// Frame step of one thirtieth of a second, used for every frame advance and tap in this class
	/// so timings match across tests.
	/// </summary>
	const float dt = 1f / 30f;

	/// <summary>
	/// The screen is stored as MenuCameraGUI.defaultScreen before Scenes.Menu builds the menu, then
	/// Scenes.Fingers runs on the built menu.
	/// </summary>
	static void Menu(Screen screen)
	{
		MenuCameraGUI.defaultScreen = screen;
		Scenes.Menu(screen);
		Scenes.Fingers();
	}

	/// <summary>
	/// Places a button of type T at a world position and binds it to one menu screen through
	/// CullingScreen; callers pass the same screen they gave to Menu.
	/// </summary>
	static T Button<T>(Screen screen, Vector3 position) where T : FunctionButtonGUI
	{
		T button = Scenes.Button<T>(null, position);
		button.CullingScreen = screen;
		return button;
	}

	/// <summary>
	/// Builds a buy button for 10 bulbs with a child price tag holding a tk2dTextMesh; tests read
	/// priceTag.activeSelf and priceText.text to see whether a price was found for productID.
	/// </summary>
	static BuyBulbsButtonGUI BuyBulbs(string productID, Vector3 position)
	{
		BuyBulbsButtonGUI buy = Button<BuyBulbsButtonGUI>(Screen.STORE_BULBS, position);
		buy.productID = productID;
		buy.quantity = 10;
		buy.priceTag = Scenes.Child(buy.gameObject, "price", Vector3.zero);
		buy.priceText = buy.priceTag.AddComponent<tk2dTextMesh>();
		return buy;
	}

	/// <summary>
	/// Taps through the menu camera, so every position passed here is a world coordinate seen by
	/// that camera.
	/// </summary>
	static void Tap(Vector3 world) { Scenes.Tap(MenuCameraGUI.GetCamera(), world, dt); }

	/// <summary>
	/// Finds the PopUpManager in the scene and taps its middle OK button, closing a purchase
	/// message before the next tap.
	/// </summary>
	static void TapPopupOk() { Tap(((PopUpManager)Object.FindObjectOfType(typeof(PopUpManager))).okButtonMiddle.transform.position); }

	[Fact]
	public void TheBulbStoreConnectsWhenShownAndShowsOnlyTheFoundPrices()
	{
		// Only bulbs10 gets a price, so the bulbs50 button exercises the case where no price is
		// found and its tag is hidden.
		StoreBilling.prices["bulbs10"] = "0,99 €";
		BuyBulbsButtonGUI priced = null, unpriced = null;
		Player.RegisterScene("menuScene", () =>
		{
			Menu(Screen.STORE_BULBS);
			BulbsPaymentManager store = Make("store", Vector3.zero).AddComponent<BulbsPaymentManager>();
			store.buyBulbs = new[] { priced = BuyBulbs("bulbs10", new Vector3(-2f, 0f, 0f)), unpriced = BuyBulbs("bulbs50", new Vector3(2f, 0f, 0f)) };
		});
		Scenes.Popup();
		Player.Start("menuScene");
		Player.Frames(3, dt);
		// Showing the bulb screen initialises the store, and no popup being visible shows that
		// connecting raised no message.
		Assert.True(PaymentManager.initialised);
		Assert.False(MenuCameraGUI.popupIsVisible);
		Assert.True(priced.priceTag.activeSelf);
		Assert.Equal("0,99 €", priced.priceText.text);
		Assert.False(unpriced.priceTag.activeSelf);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void WithoutInAppPurchasesTheStoreStaysOfflineAndPlatformItemsFollowTheFlag()
	{
		// With in-app purchases off, the store must not initialise, and platform rules filtered on
		// inAppPurchases take their FALSE entries.
		QualitySettingsManager.supportInAppPurchases = false;
		GameObject iapButton = null, noIapButton = null;
		MeshFilter icon = null;
		Mesh iapMesh = new Mesh(), noIapMesh = new Mesh();
		Player.RegisterScene("menuScene", () =>
		{
			Menu(Screen.STORE_BULBS);
			Make("store", Vector3.zero).AddComponent<BulbsPaymentManager>().buyBulbs = new[] { BuyBulbs("bulbs10", Vector3.zero) };
			iapButton = Make("iap", Vector3.zero);
			noIapButton = Make("noIap", Vector3.zero);
			// Both buttons apply to every device and set visible false; only the rule whose
			// inAppPurchases matches the off flag takes effect, so noIapButton is destroyed and
			// iapButton stays.
			foreach (GameObject go in new[] { iapButton, noIapButton })
				go.AddComponent<ModifyButtonByPlatformGUI>().platforms = new[] { new ModifyButtonPlatform {
					device = QualitySettingsManager.Device.UNIVERSAL, inAppPurchases = go == iapButton ? NONE_TRUE_FALSE.TRUE : NONE_TRUE_FALSE.FALSE, visible = false } };
			ModifyMeshByPlatformGUI mesh = Make("icon", Vector3.zero).AddComponent<ModifyMeshByPlatformGUI>();
			icon = mesh.mf = mesh.gameObject.AddComponent<MeshFilter>();
			// The two mesh rules differ only in inAppPurchases; with the flag off the FALSE entry
			// applies, so the icon ends up with noIapMesh.
			mesh.platforms = new[] {
				new ModifyPlatform { device = QualitySettingsManager.Device.NONE, inAppPurchases = NONE_TRUE_FALSE.FALSE, mesh = noIapMesh },
				new ModifyPlatform { device = QualitySettingsManager.Device.NONE, inAppPurchases = NONE_TRUE_FALSE.TRUE, mesh = iapMesh } };
		});
		Scenes.Popup();
		Player.Start("menuScene");
		Player.Frames(3, dt);
		Assert.False(PaymentManager.initialised);
		Assert.False(MenuCameraGUI.popupIsVisible);
		Assert.True(iapButton != null && noIapButton == null);
		Assert.Same(noIapMesh, icon.sharedMesh);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void BuyingBulbsCreditsNothingUnpaidAndTheBulbsOncePaid()
	{
		BuyBulbsButtonGUI buy = null;
		Player.RegisterScene("menuScene", () =>
		{
			Menu(Screen.STORE_BULBS);
			buy = BuyBulbs("bulbs10", new Vector3(0f, 3f, 0f));
		});
		Scenes.Popup();
		Player.Start("menuScene");
		Player.Frames(3, dt);
		// First tap while StoreBilling.paid is still false: the failure message shows and the bulb
		// total stays 0.
		Tap(buy.transform.position);
		Assert.Equal(GlobalMessages.PURCHASE_FAILED, Scenes.PopupText());
		Assert.Equal(0, SaveManager.GetTotalBulbs());

		TapPopupOk();
		Assert.False(MenuCameraGUI.popupIsVisible);
		// From here purchases succeed, so the same button credits its quantity of 10 bulbs.
		StoreBilling.paid = true;
		Tap(buy.transform.position);
		Assert.Equal(GlobalMessages.PURCHASE_THANKS, Scenes.PopupText());
		Assert.Equal(10, SaveManager.GetTotalBulbs());
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void APaidPackGrantsItsSkinsAndBulbsThenHidesAsOwned()
	{
		StoreBilling.paid = true;
		PackItemGUI pack = null;
		Player.RegisterScene("menuScene", () =>
		{
			Menu(Screen.STORE_PACKS);
			pack = Button<PackItemGUI>(Screen.STORE_PACKS, new Vector3(0f, 3f, 0f));
			// Pack UID 1 is expected to grant mega pack 1, skins 2 and 3, and 10 bulbs.
			pack.UID = 1;
		});
		Scenes.Popup();
		Player.Start("menuScene");
		Player.Frames(3, dt);
		Tap(pack.transform.position);
		Assert.Equal(GlobalMessages.PURCHASE_THANKS, Scenes.PopupText());
		Assert.True(SaveManager.HasMegaPack(1) && SaveManager.HasSkin(2) && SaveManager.HasSkin(3));
		Assert.Equal(10, SaveManager.GetTotalBulbs());
		// Closing the thanks popup and running one frame removes the owned pack button; pack ==
		// null holds for a destroyed Unity object.
		TapPopupOk();
		Player.Frame(dt);
		Assert.True(pack == null);

		// Reloading reruns the registered builder, which assigns pack a fresh button, so the null
		// check shows a new button also hides itself once the pack is owned.
		Application.LoadLevel("menuScene");
		Player.Frames(2, dt);
		Assert.True(pack == null);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void CanceledOrFailedDonationsAndARestoreGrantNothing()
	{
		DonateButtonGUI donate = null;
		RecyclePaymentsButtonGUI restore = null;
		Player.RegisterScene("menuScene", () =>
		{
			Menu(Screen.STORE);
			donate = Button<DonateButtonGUI>(Screen.STORE, new Vector3(-2f, 3f, 0f));
			donate.productID = "donate";
			restore = Button<RecyclePaymentsButtonGUI>(Screen.STORE, new Vector3(2f, 3f, 0f));
		});
		Scenes.Popup();
		Player.Start("menuScene");
		Player.Frames(3, dt);
		// With cancel set the donation shows the canceled message; clearing it while paid is still
		// false gives the failed message instead.
		StoreBilling.cancel = true;
		Tap(donate.transform.position);
		Assert.Equal(GlobalMessages.PURCHASE_CANCELED, Scenes.PopupText());
		TapPopupOk();
		StoreBilling.cancel = false;
		Tap(donate.transform.position);
		Assert.Equal(GlobalMessages.PURCHASE_FAILED, Scenes.PopupText());
		TapPopupOk();
		// Restoring with nothing paid shows no popup, payments still hold 0 bulbs and only skin 1,
		// and no Transaction analytics event was recorded.
		Tap(restore.transform.position);
		Assert.False(MenuCameraGUI.popupIsVisible);
		Assert.Equal(0, SaveManager.GetPayments().bulbs);
		Assert.Equal(new[] { 1 }, SaveManager.GetPayments().skins);
		Assert.DoesNotContain(UnityEngine.Cloud.Analytics.UnityAnalytics.events, e => e.Key == "Transaction");
		Assert.Empty(Player.errors);
	}

	// The demo wall is never locked here: SaveManager.unlockedDemo is true as written, so the paywall's unlock
	// continues without a purchase and the level's DemoTrigger removes itself.
	[Fact]
	public void ThePaywallSkipContinuesUnpaidAndItsUnlockContinuesWithoutAPurchaseAsWritten()
	{
		LvlToLoad lvl = null;
		// Player.Build creates the persistent LvlToLoad before any scene starts, so
		// levelToLoadAfterPaywall is set before the paywall runs and the object survives the loads
		// that follow.
		Player.Build(() => lvl = Scenes.Persistent());
		lvl.levelToLoadAfterPaywall = "lvl2";
		Vector3 unlock = new Vector3(-2f, 0f, 0f), skip = new Vector3(2f, 0f, 0f);
		Player.RegisterScene("payWall", () =>
		{
			Menu(Screen.PAYWALL);
			Button<UnlockDemoButtonGUI>(Screen.PAYWALL, unlock);
			Button<SkipButtonGUI>(Screen.PAYWALL, skip);
		});
		// An empty LoadScene is enough, since the asserts only read the loaded scene name and
		// lvl.levelToLoad.
		Player.RegisterScene("LoadScene", () => { });
		Player.RegisterScene("lvl2", () =>
		{
			Button<UnlockDemoButtonGUI>(Screen.START, unlock);
			Make("wall", Vector3.zero).AddComponent<DemoTrigger>();
		});
		Player.Start("payWall");
		Player.Frames(3, dt);
		// Skip leads to LoadScene with lvl2 queued and leaves unlockedDemo false; the 40 frames
		// give the scene change time to happen.
		Tap(skip);
		Player.Frames(40, dt);
		Assert.Equal("LoadScene", Application.loadedLevelName);
		Assert.Equal("lvl2", lvl.levelToLoad);
		Assert.False(SaveManager.GetPayments().unlockedDemo);

		Application.LoadLevel("payWall");
		Player.Frames(3, dt);
		Tap(unlock);
		Player.Frames(40, dt);
		Assert.Equal("LoadScene", Application.loadedLevelName);
		Assert.True(SaveManager.GetPayments().unlockedDemo);
		// PaymentManager.initialised staying false shows the unlock path did not start the store.
		Assert.False(PaymentManager.initialised);

		// One frame into lvl2, the unlock button placed on the START screen is gone as well.
		Application.LoadLevel("lvl2");
		Player.Frame(dt);
		Assert.Null(Object.FindObjectOfType(typeof(UnlockDemoButtonGUI)));
		Assert.Null(Object.FindObjectOfType(typeof(DemoTrigger)));
		Assert.Empty(Player.errors);
	}
}
