/*
 * Rebuilds the comics list each time the COMICS screen is about to render: old items are
 * destroyed, one prefab instance is made per comics entry and laid out horizontally, and the
 * scroll speed is set from the row length. The scroll position is saved when COMICS is left and
 * restored on return from COMICS_VIEWER. After the frame ends, menu navigation re-caches its
 * buttons and selects one if none is selected.
 */
using UnityEngine;
using System.Collections;

public class ComicsControlGUI : MonoBehaviour {

	public static ComicsControlGUI Instance;
	public ScrollContentGUI scrollContent;
	public GameObject comicsItemPrefab;
	public MenuNavigation navigation;
	private float itemSpace = 4;
	private float lastScrollPosition;
	private MenuCameraGUI.MenuScreen lastScreen;

	/// <summary>
	/// The rebuild reads lastScreen before it is updated at the end, so lastScreen still names the
	/// screen being left.
	/// </summary>
	private void OnMenuTransitionPrerenderHandler (MenuCameraGUI.MenuScreen renderScreen) {
		if (renderScreen == MenuCameraGUI.MenuScreen.COMICS) {
			// Remove old
			if (scrollContent.items != null) {
				for (int i=0; i<scrollContent.items.Length; i++) {
					if (scrollContent.items[i] == null) {
						continue;
					}
					Destroy(scrollContent.items[i].gameObject);
					scrollContent.items[i] = null;
				}
				scrollContent.items = null;
			}
			// Create new
			ComicsData[] datas = GameData.data.comicsManager.GetItems();
			// Reset position
			scrollContent.ScrollToPosition(0, true);
			if (datas != null) {
				scrollContent.items = new TouchGUI[datas.Length];
				GameObject newItem;
				ComicsItemGUI item;
				Vector3 pos = scrollContent.transform.position;
				int _index = scrollContent.items.Length - 1;
				// With itemSpace 4 and 6 items: index 5, space clamp(10, 0, 8) = 8, items from -8
				// to 12, length -20 + 16 = -4. With up to 5 items the length works out to 0.
				float _space = Mathf.Clamp(_index*itemSpace*0.5f, 0, 2*itemSpace);
				float _offset = pos.x - _space;
				float _length = -_index * itemSpace + _space*2;
				for (int i=0; i<scrollContent.items.Length; i++) {
					pos.x = _offset + i * itemSpace;
					newItem = (GameObject) Instantiate(comicsItemPrefab, pos, scrollContent.transform.rotation);
					// Inactive while parented and configured, then activated.
					newItem.active = false;
					newItem.transform.parent = scrollContent.foreground.transform;
					item = newItem.GetComponent<ComicsItemGUI>();
					item.index = i;
					item.UID = datas[i].UID;
					item.CullingScreen = MenuCameraGUI.MenuScreen.COMICS;
					scrollContent.items[i] = item;
					item.Reset();
					item.UpdateComics();
					newItem.active = true;
				}
				// A zero length is replaced by a small negative value.
				if (_length == 0) {
					_length = -0.001f;
				}
				scrollContent.foregroundScrollingSpeed = _length;
				scrollContent.dragVelocity = -0.5f;
			}
			// Scroll for last position
			if (lastScreen == MenuCameraGUI.MenuScreen.COMICS_VIEWER) {
				scrollContent.ScrollToPosition(lastScrollPosition, true);
			}
			StartCoroutine(CacheTouchButtons());
		}

		// Saved while leaving COMICS, for restoring on return from COMICS_VIEWER.
		if (lastScreen == MenuCameraGUI.MenuScreen.COMICS) {
			lastScrollPosition = scrollContent.GetScrollingPosition();
		}

		lastScreen = renderScreen;
		
	}

	private IEnumerator CacheTouchButtons () {
		// Waits for end of frame so the new items exist before navigation caches them.
		yield return new WaitForEndOfFrame();
		// Save navigation, because of sorting it.
		navigation.CacheTouchButtons();
		if (MenuNavigation.lastSelectedButton != null) {	// Cant connect them, need to find them first. mb reconnecting old version of buttons.
			if (navigation.currentSelectedButton == null) {
				// Hard code of navigation
				navigation.SelectSomething();
			}
		}
	}

	private void Awake () {
		Instance = this;
		Camera _cam = MenuCameraGUI.GetCamera();
		// Spacing grows with the camera aspect, e.g. 1.5 gives 4.05.
		itemSpace = _cam.aspect * 2.7f;
	}

	private void OnEnable () {
		MenuCameraGUI.OnMenuTransitionPrerenderHandler += OnMenuTransitionPrerenderHandler;
	}

	private void OnDisable () {
		MenuCameraGUI.OnMenuTransitionPrerenderHandler -= OnMenuTransitionPrerenderHandler;
	}

	private void OnDestroy () {
		Instance = null;
	}
}
