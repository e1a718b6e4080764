/*
 * The skins screen's shared state: skinPath is the resource path of the hero's chosen skin, and
 * skinPrefab loads it (once per path), or gives null when no path is set.
 */
using UnityEngine;

public class SkinControlGUI : MonoBehaviour {

	public static string skinPath;

	private static string loadedPath;
	private static GameObject loadedPrefab;

	public static GameObject skinPrefab{
		get{
			if(string.IsNullOrEmpty(skinPath))
				return null;
			if(loadedPath != skinPath || loadedPrefab == null){
				loadedPrefab = Resources.Load(skinPath) as GameObject;
				loadedPath = skinPath;
			}
			return loadedPrefab;
		}
	}

}
