/*
 * One tappable comics thumbnail. It loads its sprite, price and texture name from comics data by
 * UID, and counts as unlocked while total bones reach the price, showing a price tag otherwise. A
 * tap with little finger travel opens the viewer when unlocked or a locked-item popup when not.
 * Raising the static update event makes every other enabled item refresh.
 */
using UnityEngine;

public class ComicsItemGUI : FunctionButtonGUI, IObjectUID {

	public delegate void OnUpdateDelegate (ComicsItemGUI comicsItem);
	public static OnUpdateDelegate OnUpdateHandler;

	public int UID = -1;
	public int index;
	public string comicsTexture;
	public int price = 1;
	public tk2dSprite thumbnail;
	public GameObject priceTag;
	public tk2dTextMesh priceText;
	private float fingerMaxTravelDistance;
	private float fingerTravelDistance;
	private Vector2 lastFingerPos;

	/// <summary>
	/// Set only by UpdateComics; it decides whether a tap opens the viewer and which colour the
	/// thumbnail fades to.
	/// </summary>
	private bool _unlocked;

	public int GetUID () {
		return UID;
	}

	public void SetUID (int value) {
		UID = value;
	}

	protected override void Awake() {
		if (thumbnail != null) {
			// Update sprite by script
			thumbnail.autoUpdate = false;
		}
		base.Awake();
		// 1% of the screen diagonal in pixels, the tap-versus-drag limit.
		fingerMaxTravelDistance = Mathf.Sqrt((float) (Screen.width * Screen.width + Screen.height * Screen.height)) * 0.01f;
	}
	
	protected override void ResetGraphics () {
		base.ResetGraphics();
		UpdateComics();
	}

	protected override void OnEnable() {
		base.OnEnable();
		OnUpdateHandler += OnUpdateListener;
	}

	protected override void OnDisable() {
		base.OnDisable();
		OnUpdateHandler -= OnUpdateListener;
	}

	/// <summary>
	/// The item that raised the event is skipped.
	/// </summary>
	protected void OnUpdateListener (ComicsItemGUI comicsItem) {
		if (comicsItem == this) {	// it will update self state later on when screen opens.
			return;
		}
		UpdateComics();
	}

	public void UpdateComics () {
		if (thumbnail != null) {
			// Comics data is read only when a thumbnail is assigned; without data, the price keeps
			// its current value.
			ComicsData comicsData = GameData.data.comicsManager.GetItem(UID);
			if (comicsData != null) {
				if (comicsData.thumbnailPrefab != null) {
					tk2dSprite sprite = comicsData.thumbnailPrefab.GetComponent<tk2dSprite>();
					if (sprite != null) {
						thumbnail.SwitchCollectionAndSprite(sprite.collection, sprite.spriteId);
					}
				}
				price = comicsData.price;
				comicsTexture = comicsData.comicsTexture;
			}
		}
		// E.g. 3 bones against price 5 is locked, so the price tag shows.
		_unlocked = SaveManager.GetTotalBones() >= price;
		bool _isActive = !_unlocked;
		if (priceTag != null) {
			if (_isActive) {
				if (!priceTag.active) {
					priceTag.SetActive(true);
				}
			} else {
				if (priceTag.active) {
					priceTag.SetActive(false);
				}
			}
		}
		if (priceText != null) {
			priceText.text = price.ToString();
			priceText.Commit();
		}
	}

	protected override void onFingerDown (int finger, Vector2 coords) {
		base.onFingerDown(finger, coords);
		fingerTravelDistance = 0;
		if (mouseDown) {
			lastFingerPos = coords;
		}
	}

	protected override void OnFingerMove (int finger, Vector2 coords) {
		base.OnFingerMove(finger, coords);
		if (fingerDown == finger) {
			fingerTravelDistance += (coords - lastFingerPos).magnitude;
			lastFingerPos = coords;
		}
	}
	
	/// <summary>
	/// Does not call base.onFingerUp; the touch state is reset here instead. With multitouch off, a
	/// second finger on screen cancels the tap.
	/// </summary>
	protected override void onFingerUp (int finger, Vector2 coords, float time) {
		bool _fingerUp = false;
		if (mouseDown && finger == fingerDown) {
			if (fingerTravelDistance <= fingerMaxTravelDistance) {
				_fingerUp = true;
				if (!_multitouch && FingerGestures.Touches.Count>1) {
					_fingerUp = false;
				}
			}
			
			if (_fingerUp) {
				LastScreenTouch = coords;
				if (OnFingerUpHandler != null) {
					OnFingerUpHandler(finger, coords, time);
				}
				DoAction();
			}
		}
		hover = mouseDown = false;
		fingerDown = -1;
		fingerTravelDistance = 0;
	}

	protected override void DoAction () {
		base.DoAction();
		if (_unlocked) {
			// The texture name is set on the static field before switching screens.
			ComicsViewerGUI.comicsTexture = comicsTexture;
			MenuCameraGUI.SetScreen(MenuCameraGUI.MenuScreen.COMICS_VIEWER);
		} else {
			SkinsPaymentManager.initStore = false;
			MenuCameraGUI.ShowPopup((TouchGUI t) => {
				MenuCameraGUI.HidePopup();
			}, null, false, GlobalMessages.ITEM_LOCKED);
		}
	}

	protected override void Update () {
		base.Update();
		float _elapsed = MenuCameraGUI.deltaTime;
		// Fades to gray when unlocked and to fully transparent when locked, at a factor of ten
		// times the frame time.
		if (_unlocked) {
			thumbnail.color = Color.Lerp(thumbnail.color, Color.gray, _elapsed*10);
		} else {
			thumbnail.color = Color.Lerp(thumbnail.color, Color.clear, _elapsed*10);
		}
	}

}
