/*
 * One purchasable hint in the hint row. It shows its content when unlocked and a price tag when it
 * is the next one to buy, both derived from the saved hint count for HintController.HintUID. A
 * tap, which is rejected if the finger moved too far, runs DoAction; if the player has enough
 * bulbs, DoAction unlocks and saves the hint and broadcasts through the static OnUpdateHandler so
 * every other enabled item refreshes. Otherwise a popup sends the player to the bulb store or to a
 * mini game whose win awards bulbs.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Hint item GUI.
/// </summary>
public class HintItemGUI : FunctionButtonGUI 
{
	public delegate void OnUpdateDelegate(HintItemGUI hintItem);
	public static OnUpdateDelegate OnUpdateHandler;
	public int index;
	
	public HintDef hintDef;
	public GameObject hintHolder;
	public GameObject priceTag;
	public tk2dTextMesh hintPriceText;	
	public int hintUID = -1;
	
	private	float	fingerMaxTravelDistance;
	private float	fingerTravelDistance;
	private Vector2 lastFingerPos;
    protected override void Awake()
    {
		base.Awake();
		// The tap tolerance is 1% of the screen diagonal: on 1920×1080 the diagonal is about 2203
		// px, so the limit is about 22 px.
		fingerMaxTravelDistance = Mathf.Sqrt (Screen.width * Screen.width + Screen.height * Screen.height) * 0.01f;
    }
    protected override void ResetGraphics()
    {
        base.ResetGraphics();
        UpdateHint();
    }
	
	protected override void OnEnable()
    {
        base.OnEnable();
        OnUpdateHandler += OnUpdateListener;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        OnUpdateHandler -= OnUpdateListener;
    }
	
	/// <summary>
	/// The sender already refreshed itself in DoAction, so only the other items update.
	/// </summary>
	protected void OnUpdateListener (HintItemGUI hintItem) {
		if (hintItem == this) {
			return;
		}
		
		UpdateHint();
	}

	public void UpdateHint () {
		bool priceEnabled = false;
		hintDef.unlocked = false;
		SaveHintData hint = SaveManager.GetHint(HintController.HintUID);
		if (hint != null) {
			// With a saved count of 2, items 0 and 1 are unlocked, item 2 shows the price, and
			// later items show neither.
			if (index == hint.count) {
				priceEnabled = true;
			}
			else if (index < hint.count) {
				hintDef.unlocked = true;
			}
		}
		else if (index == 0) {
			priceEnabled = true;
		}
			
		if (hintHolder != null) {
			if (hintDef.unlocked) {
				if (!hintHolder.active) {
					hintHolder.SetActive(true);
				}
			}
			else {
				if (hintHolder.active) {
					hintHolder.SetActive(false);
				}
			}
		}
		
		if (priceTag != null) {
			if (priceEnabled) {
				if (!priceTag.active) {
					priceTag.SetActive(true);
				}
			}
			else {
				if (priceTag.active) {
					priceTag.SetActive(false);
				}
			}
		}
		
		if (hintPriceText != null) {
			hintPriceText.text = hintDef.price.ToString();
			hintPriceText.Commit();
		}
	}

    protected override void onFingerDown(int finger, Vector2 coords)
    {
		base.onFingerDown (finger, coords);
		fingerTravelDistance = 0;
		if(mouseDown){
			lastFingerPos = coords;
		}
    }

    protected override void OnFingerMove(int finger, Vector2 coords)
    {
        base.OnFingerMove (finger, coords);
		if (fingerDown == finger) {
			// Sums every step, so a drag back and forth counts its full path even if it ends where
			// it began.
			fingerTravelDistance += (coords - lastFingerPos).magnitude;
			lastFingerPos = coords;
		}
    }

    protected override void onFingerUp(int finger, Vector2 coords, float time)
    {
        bool realTouch = false;
		if(mouseDown){
			if(finger == fingerDown){
				if(fingerTravelDistance <= fingerMaxTravelDistance){
					realTouch = true;	                    		
					
					// Unless multitouch is allowed, a release while more than one touch is down
					// does not count as a tap.
					if(!_multitouch && FingerGestures.Touches.Count > 1){
						realTouch = false;
					}
					
					if(realTouch){
						TouchGUI.LastScreenTouch = coords;
						if(OnFingerUpHandler != null){
							OnFingerUpHandler(finger, coords, time);
						}
						DoAction();
					}
				}
			}
		}
		
		// The press state is cleared whether or not the release counted as a tap.
		hover = mouseDown = false;
		fingerDown = -1;
		fingerTravelDistance = 0;
    }

	protected override void DoAction ()
    {
        base.DoAction();
        
		bool requestPrice = false;
		SaveHintData hint = SaveManager.GetHint(HintController.HintUID);
	
		if (hint!= null) {
			// This is the same rule as in UpdateHint: only the next hint in order, or hint 0 when
			// there is no save record, can be bought.
			if (hint.count == index && !hintDef.unlocked) {
					requestPrice = true;
				}	
		}
		else {
			if (index == 0) {
				requestPrice = true;
			}
		}
		
		if (requestPrice) {
			
			if(hintDef.price <= SaveManager.GetTotalBulbs()){
				AnalyticsManager.AddHintsUsed();
				hintDef.unlocked = true;
				SaveManager.AddHint(HintController.HintUID);
				SaveManager.Save();
				UpdateHint();
				if (OnUpdateHandler != null) {
					OnUpdateHandler (this);
				}
			}
			else if (QualitySettingsManager.supportInAppPurchases) {
				MenuCameraGUI.ShowPopup(OnPopupOk, OnPopupCancel, false, GlobalMessages.NOT_ENOUGH_BULBS);
            }
            else {
                // Mini Game
                MenuCameraGUI.ShowPopup(OnPopupOkMiniGame, OnPopupCancel, false, GlobalMessages.NOT_ENOUGH_BULBS_MINI_GAME);
			}
		}
    }

    protected virtual void OnPopupOk (TouchGUI button)
    {
        MenuCameraGUI.HidePopup();
		BulbsPaymentManager.initStore = true;
		StartCoroutine(ShowStoreBulbs());
    }

	IEnumerator ShowStoreBulbs() {
		yield return new WaitForEndOfFrame();
		MenuCameraGUI.SetScreen(MenuCameraGUI.MenuScreen.STORE_BULBS);
	}

    protected virtual void OnPopupCancel (TouchGUI button)
    {
        MenuCameraGUI.HidePopup();
    }

    protected virtual void OnPopupOkMiniGame(TouchGUI button)
    {
        int hintCount = GameData.data.hintManager.GetItemIndex(hintUID);
        // Gives 0.3 rows per unit of the value GetItemIndex returns, with a minimum of one. A
        // value of 10 gives 3 rows, and a value of 1 rounds to 0 and is raised to 1.
        TetrisManager.playRows = Mathf.Clamp(Mathf.RoundToInt(hintCount*0.3f),1,int.MaxValue);
        TetrisManager.OnWinHandler += OnMiniGameWin;
        MenuCameraGUI.HidePopup();
        MenuCameraGUI.SetScreen(MenuCameraGUI.MenuScreen.MINI_GAME);
    }

    protected virtual void OnMiniGameWin()
    {
        if (HintController.hints != null)
        {
            int bulbs = 0;
            for (int i = 0; i < HintController.hints.Length; i++)
            {
                if (HintController.hints[i] == null)
                {
                    continue;
                }

                if (!HintController.hints[i].unlocked)
                {
                    bulbs++;
                }
            }
            // Awards one bulb for each non-null hint of the current set that is still locked.
            SaveManager.GetPayments().bulbs += bulbs;
        }

        // Assigning null removes every win subscriber, not only this item's.
        TetrisManager.OnWinHandler = null;
    }
}
