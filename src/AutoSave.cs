/*
 * Created by SaveManager.Init: lives through scene loads and saves the game when the application is
 * paused or quits.
 */
using UnityEngine;

public class AutoSave : MonoBehaviour {

	public static bool AplicationQuitting = false;

	void Awake() {
		DontDestroyOnLoad(gameObject);
	}

	void OnApplicationPause(bool paused) {
		if (paused) SaveManager.Save(true);
	}

	void OnApplicationQuit() {
		AplicationQuitting = true;
		SaveManager.Save(true);
	}

	public void DestroyGameObject() {
		Destroy(gameObject);
	}
}
