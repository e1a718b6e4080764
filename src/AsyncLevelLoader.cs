/*
 * Tracks an additive asynchronous scene load with a small state machine. StartLoad pauses time by
 * zeroing timeScale, starts the load and enters LOADING, Update moves to LOADED once the operation
 * reports done, and StartLevel restores normal time. A null level name changes nothing.
 */
using UnityEngine;

public class AsyncLevelLoader : MonoBehaviour {
	
	public enum LoadingState {
		NOT_SELECTED,
		SELECTED,
		LOADING,
		LOADED
	}
	
	public LoadingState state = LoadingState.NOT_SELECTED;

	private AsyncOperation loader = null;

	void Update() {
		
		if( state == LoadingState.LOADING)
		{
			if (loader.isDone)
				state = LoadingState.LOADED;
		} 	
	}

	void setScenesEnabled(bool enabled) {

		Transform parent = this.transform;
		while (parent.parent != null) {
			parent = parent.parent;

		}
		
		// FindObjectsOfTypeAll also returns inactive objects, so inactive LevelRoot objects can be
		// switched back on.
		LevelRoot[] roots = Resources.FindObjectsOfTypeAll(typeof(LevelRoot)) as LevelRoot[];
		foreach (LevelRoot root in roots) {
			root.gameObject.SetActive(enabled);
		}
	}
	
	public void StartLoad(string level){
		if (level != null){
			Debug.Log("loading " + level);
			state = LoadingState.LOADING;
			Time.timeScale = 0.0f;	// pause
			loader = Application.LoadLevelAdditiveAsync(level);
		}
	}
	
	public void StartLevel(){
		Time.timeScale = 1.0f;	// resume
	}
}
