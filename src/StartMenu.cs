/*
 * Debug start menu switch: ShowDebugMenu turns on the debug overlays of the level menus and
 * timers. Off in a release build.
 */
using UnityEngine;

public class StartMenu : MonoBehaviour {

	public static bool ShowDebugMenu = false;

}
