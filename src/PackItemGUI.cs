using System;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Shop button for one pack, chosen by UID. It removes itself once the pack is owned, starts a
/// store purchase when tapped, and records the pack as owned when the purchase completes.
/// </summary>
public class PackItemGUI : FunctionButtonGUI, IObjectUID
{
	public MeshFilter iconMF;
	public MeshFilter circleMF;
	public MeshFilter priceMF;
	public tk2dTextMesh bulbText;
	public GameObject priceTag;
	public tk2dTextMesh priceText;

	[NonSerialized]
	[HideInInspector]
	public string price;

	[NonSerialized]
	[HideInInspector]
	public string productID;

	[HideInInspector]
	public int UID = -1;

	/// <summary>
	/// Tap tolerance, set in Awake to 1% of the screen diagonal. For example, on 1920x1080 this is
	/// sqrt(4852800) * 0.01, about 22 pixels. It is only set when the pack is not yet owned.
	/// </summary>
	private float fingerMaxTravelDistance;

	/// <summary>
	/// Total path length of the pressed finger, not its straight-line distance from where it went
	/// down.
	/// </summary>
	private float fingerTravelDistance;

	private Vector2 lastFingerPos;

	public PackItemGUI()
	{
	}

	public int GetUID()
	{
		return this.UID;
	}

	public void SetUID(int value)
	{
		this.UID = value;
	}

	protected override void Awake()
	{
		base.Awake();
		if (this.UID >= 0)
		{
			// If no item matches, productID stays null and DoAction starts no purchase.
			MegaPackData item = GameData.data.megaPackManager.GetItem(this.UID);
			if (item != null)
			{
				this.productID = item.productID;
				if (this.bulbText != null)
				{
					// Zero or negative bulb counts leave the label blank.
					if (item.bulbs <= 0)
					{
						this.bulbText.text = string.Empty;
					}
					else
					{
						tk2dTextMesh str = this.bulbText;
						// With 50 bulbs this gives "+50¥". The unused null slots join as empty
						// text.
						string[] strArrays = new string[] { "+", null, null, null, null };
						strArrays[1] = item.bulbs.ToString();
						strArrays[2] = "¥";
						str.text = string.Concat(strArrays);
					}
					// Pushes the changed text to the mesh.
					this.bulbText.Commit();
				}
			}
		}
		// An already owned pack hides its price tag and destroys its button right away.
		if (!SaveManager.HasMegaPack(this.UID))
		{
			this.fingerMaxTravelDistance = Mathf.Sqrt((float)(Screen.width * Screen.width + Screen.height * Screen.height)) * 0.01f;
		}
		else
		{
			if (this.priceTag != null)
			{
				this.priceTag.SetActive(false);
			}
			base.gameObject.SetActive(false);
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	protected override void DoAction()
	{
		base.DoAction();
		if (this.productID != null)
		{
			AnalyticsManager.Action("click buy MegaPack", this.productID);
			// The flag is reset before the store is contacted.
			MegaPacksPaymentManager.initStore = false;
			MenuCameraGUI.ShowPopup(null, null, true, GlobalMessages.CONNECTING_STORE);
			// If the store is not set up, Init runs first, and OnInitStore goes on to MakePayment
			// only on INIT_COMPLETED.
			if (!PaymentManager.initialised)
			{
				PaymentManager.Init(new PaymentManager.OnMessageDelegate(this.OnInitStore));
			}
			else
			{
				PaymentManager.MakePayment(this.productID, false, new PaymentManager.OnMessageDelegate(this.OnPayment));
			}
		}
	}

	protected virtual void OnInitStore(PaymentManager.PaymentMessage message)
	{
		// Any other message changes nothing, so the connecting popup stays up.
		switch (message)
		{
			case PaymentManager.PaymentMessage.INIT_FAILED:
			{
				MenuCameraGUI.ShowPopup((TouchGUI a) => MenuCameraGUI.HidePopup(), null, false, GlobalMessages.CANT_MAKE_PAYMENTS);
				break;
			}
			case PaymentManager.PaymentMessage.INIT_TIMEOUT:
			{
				MenuCameraGUI.ShowPopup((TouchGUI a) => MenuCameraGUI.HidePopup(), null, false, GlobalMessages.CANT_MAKE_PAYMENTS);
				break;
			}
			case PaymentManager.PaymentMessage.CANT_MAKE_PAYMENTS:
			{
				MenuCameraGUI.ShowPopup((TouchGUI a) => MenuCameraGUI.HidePopup(), null, false, GlobalMessages.CANT_MAKE_PAYMENTS);
				break;
			}
			case PaymentManager.PaymentMessage.INIT_COMPLETED:
			{
				PaymentManager.MakePayment(this.productID, false, new PaymentManager.OnMessageDelegate(this.OnPayment));
				break;
			}
			case PaymentManager.PaymentMessage.NO_INTERNET_CONNECTION:
			{
				MenuCameraGUI.ShowPopup((TouchGUI a) => MenuCameraGUI.HidePopup(), null, false, GlobalMessages.NO_INTERNET_CONNECTION);
				break;
			}
		}
	}

	protected virtual void OnPayment(PaymentManager.PaymentMessage message)
	{
		switch (message)
		{
			case PaymentManager.PaymentMessage.PURCHASE_FAILED:
			{
				MenuCameraGUI.ShowPopup((TouchGUI a) => MenuCameraGUI.HidePopup(), null, false, GlobalMessages.PURCHASE_FAILED);
				break;
			}
			case PaymentManager.PaymentMessage.PURCHASE_CANCELED:
			{
				MenuCameraGUI.ShowPopup((TouchGUI a) => MenuCameraGUI.HidePopup(), null, false, GlobalMessages.PURCHASE_CANCELED);
				break;
			}
			case PaymentManager.PaymentMessage.PURCHASE_COMPLETED:
			{
				MenuCameraGUI.ShowPopup((TouchGUI a) => {
					Debug.Log(MenuCameraGUI.lastScreen);
					MenuCameraGUI.HidePopup();
				}, null, false, GlobalMessages.PURCHASE_THANKS);
				// Only records ownership. Update then removes the button on a later frame, once
				// its screen is current.
				this.UnlockPack();
				break;
			}
			case PaymentManager.PaymentMessage.CANT_MAKE_PAYMENTS:
			{
				MenuCameraGUI.ShowPopup((TouchGUI a) => MenuCameraGUI.HidePopup(), null, false, GlobalMessages.CANT_MAKE_PAYMENTS);
				break;
			}
			case PaymentManager.PaymentMessage.NO_INTERNET_CONNECTION:
			{
				MenuCameraGUI.ShowPopup((TouchGUI a) => MenuCameraGUI.HidePopup(), null, false, GlobalMessages.NO_INTERNET_CONNECTION);
				break;
			}
		}
	}

	protected override void onFingerDown(int finger, Vector2 coords)
	{
		base.onFingerDown(finger, coords);
		this.fingerTravelDistance = 0f;
		// The start point is only stored if the base class took the press.
		if (this.mouseDown)
		{
			this.lastFingerPos = coords;
		}
	}

	protected override void onFingerUp(int finger, Vector2 coords, float time)
	{
		bool flag = false;
		// A tap needs the same finger that went down and travel within tolerance. It is also
		// refused when other touches are present on a button without multitouch.
		if (this.mouseDown && finger == this.fingerDown && this.fingerTravelDistance <= this.fingerMaxTravelDistance)
		{
			flag = true;
			if (!this._multitouch && FingerGestures.Touches.Count > 1)
			{
				flag = false;
			}
		}
		if (flag)
		{
			TouchGUI.LastScreenTouch = coords;
			if (this.OnFingerUpHandler != null)
			{
				this.OnFingerUpHandler(finger, coords, time);
			}
			this.DoAction();
		}
		// Press state is cleared whether or not the tap fired, so the next press starts fresh.
		this.hover = false;
		this.mouseDown = false;
		this.fingerDown = -1;
		this.fingerTravelDistance = 0f;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	protected override void OnDisable()
	{
		base.OnDisable();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
	}

	protected override void OnFingerMove(int finger, Vector2 coords)
	{
		base.OnFingerMove(finger, coords);
		if (this.fingerDown == finger)
		{
			// Adds each segment, so a drag that goes out and comes back still counts its full
			// length and cancels the tap.
			this.fingerTravelDistance = this.fingerTravelDistance + (coords - this.lastFingerPos).magnitude;
			this.lastFingerPos = coords;
		}
	}

	protected override void ResetGraphics()
	{
		base.ResetGraphics();
	}

	public override void Reset()
	{
		this.ResetGraphics();
	}

	protected override void Update()
	{
		base.Update();
		// Ownership is only checked while this button's screen is showing.
		if (MenuCameraGUI.currentScreen != this.CullingScreen)
		{
			return;
		}
		if (!SaveManager.HasMegaPack(this.UID))
		{
			return;
		}
		if (this.priceTag != null)
		{
			this.priceTag.SetActive(false);
		}
		base.gameObject.SetActive(false);
		UnityEngine.Object.Destroy(base.gameObject);
	}

	protected virtual void UnlockPack()
	{
		// Negative UIDs are never saved as owned.
		if (this.UID >= 0)
		{
			SaveManager.AddMegaPack(this.UID);
		}
	}
}
