/*
 * The popup dialog prefab (Resources/GUIScreens/ScreenPopup): its buttons, progress indicator,
 * text and navigation, which MenuCameraGUI.ShowPopup configures after Reset puts them back to the
 * closed default (no buttons, no progress, empty text).
 */
using UnityEngine;

public class PopUpManager : MonoBehaviour {

	public TouchGUI okButtonMiddle;
	public TouchGUI okButtonRight;
	public TouchGUI cancelButtonLeft;
	public GameObject progressIndicator;
	public tk2dTextMesh textMesh;
	public MenuNavigation menuNavigation;

	public void Reset(){
		TouchGUI[] buttons = { okButtonMiddle, okButtonRight, cancelButtonLeft };
		foreach(TouchGUI button in buttons){
			button.OnActionHandler = null;
			button.menuNavCanSelect = false;
			button.gameObject.SetActive(false);
		}
		progressIndicator.SetActive(false);
		textMesh.text = string.Empty;
		textMesh.Commit();
	}

}
