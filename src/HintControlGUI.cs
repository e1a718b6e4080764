/*
 * Rebuilds the hint row of a scroll view whenever the hints screen is about to render for a hint
 * set other than the last one built. The prerender handler destroys the old items and creates one
 * HintItemGUI per entry of HintController.hints under the scroll foreground. It then sets the
 * scroll speed from the row's width, and a coroutine refreshes menu navigation at the end of the
 * frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Hint control GUI.
/// </summary>
public class HintControlGUI : MonoBehaviour 
{	
	public static HintControlGUI Instance;
	public ScrollContentGUI scrollContent;
	public GameObject hintItemPrefab;
	public MenuNavigation navigation;
    /// <summary>
    /// Horizontal distance between neighbouring item centres, in world units.
    /// </summary>
    private float itemSpace = 6.5F;
	void OnMenuTransitionPrerenderHandler(MenuCameraGUI.MenuScreen renderScreen)
	{
		if (renderScreen == MenuCameraGUI.MenuScreen.HINTS && lastUID != HintController.HintUID) {
			lastUID = HintController.HintUID;
			if (scrollContent.items !=null) {
				for (int i=0; i<scrollContent.items.Length; i++){
			    	if(scrollContent.items[i] == null){
				    	continue;
			    	}
			    	Destroy(scrollContent.items[i].gameObject);
					scrollContent.items[i] = null;
			   }
				scrollContent.items = null;
			}
			scrollContent.ScrollToPosition(0F, true);
			if (HintController.hints !=null) {
				scrollContent.items = new TouchGUI[HintController.hints.Length];
				
				Vector3 position =  scrollContent.transform.position;
				GameObject hintItem;
				HintItemGUI hint;
				int lastIndex = scrollContent.items.Length - 1;
                // tam is half the row width, capped at one spacing. With 3 hints, tam = 2 × 6.5 ×
                // 0.5 = 6.5, the items sit at x−6.5, x and x+6.5, and d = −13 + 13 = 0. With 5
                // hints, tam stays 6.5 and d = −26 + 13 = −13.
                float tam = Mathf.Clamp(lastIndex * itemSpace * 0.5F, 0, 1 * itemSpace);
                float firstPoint = position.x - tam;
                float d = -(lastIndex) * itemSpace + (tam * 2);
				for ( int c = 0; c < scrollContent.items.Length; ++c ) {
                    position.x = firstPoint + c * itemSpace;
					hintItem = (GameObject) Instantiate(hintItemPrefab, position, scrollContent.transform.rotation);
					hintItem.transform.parent = scrollContent.foreground.transform;
				
					hint = hintItem.GetComponent<HintItemGUI>() as HintItemGUI;		
					hint.hintDef = HintController.hints[c];
					hint.index = c;
					hint.hintUID = HintController.HintUID;
				
					scrollContent.items[c] = hint;
						if (HintController.hints[c].hint !=null){
							hint.hintHolder = (GameObject) Instantiate(HintController.hints[c].hint, position, hintItem.transform.rotation);
							hint.hintHolder.transform.parent = hintItem.transform;
                            hint.hintHolder.transform.localPosition = new Vector3(0, 0, -0.1F);
                            hint.hintHolder.transform.localScale = new Vector3(6.4f, 6.4f, 6.4f);						
						}
					hint.Reset();
					hint.UpdateHint();
				}
				// d is zero for one to three items, so it is nudged to a small negative value.
				if (d == 0) {
					d = - 0.001F;
				}
				scrollContent.foregroundScrollingSpeed = d;
				scrollContent.dragVelocity = - 2F;
			}
			StartCoroutine(CacheTouchButtons());
		}
	}
	
	/// <summary>
	/// Starts at −1 so the first HINTS render always builds the row, unless HintController.HintUID
	/// is also −1.
	/// </summary>
	int lastUID = -1;
	
	IEnumerator CacheTouchButtons(){
		// By the end of the frame the deferred Destroy of the old items has taken effect, before
		// navigation caches its buttons.
		yield return new WaitForEndOfFrame();
		navigation.CacheTouchButtons();
		// Reselects only when a button was selected before and the rebuild left none selected.
		if (MenuNavigation.lastSelectedButton != null && navigation.currentSelectedButton == null) {
			navigation.SelectSomething();
		}
	}
	
	void Awake () {
		Instance = this;
	}
	
	void OnEnable () {
		MenuCameraGUI.OnMenuTransitionPrerenderHandler += OnMenuTransitionPrerenderHandler;
	}

	void OnDisable () {
		MenuCameraGUI.OnMenuTransitionPrerenderHandler -= OnMenuTransitionPrerenderHandler;
	}
	
	void OnDestroy() {
		Instance = null;
	}
}
