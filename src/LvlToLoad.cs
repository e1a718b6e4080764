/*
 * Persistent carrier of the scene and checkpoint to load next, kept alive across scene loads.
 * Awake defaults levelToLoad to the current scene and, while initMenu is set, switches to the menu
 * scene. LoadLevelOnCheckpoint maps a checkpoint UID to its level's scene, stores both, and loads
 * the loading scene.
 */
using UnityEngine;

public class LvlToLoad : MonoBehaviour
{
    public string levelToLoad;
    public string levelToLoadAfterPaywall;
    public int checkPointToLoadUID;
    public PersistentManagerWatcher watcher;
    public bool initMenu = true;

    private void Awake () {
        // Cleared on every Awake; activateLevel does nothing until a watcher is assigned.
        watcher = null;
	    if(levelToLoad==null || levelToLoad==string.Empty){
	        levelToLoad = Application.loadedLevelName;
	    }
	    DontDestroyOnLoad(transform.gameObject);

        if (initMenu) {
            // Cleared before loading, so the surviving object does not send the player to the menu
            // again.
            initMenu = false;
            Application.LoadLevel("menuScene");
        }

	    
	}
	
	public void activateLevel(){
	    if(watcher != null) {
            watcher.activatObjects();
        }
	}

    /// <summary>
    /// Returns false and loads nothing when game data, the carrier, the checkpoint or its level is
    /// missing.
    /// </summary>
    public static bool LoadLevelOnCheckpoint(int checkpointUID)
    {
        LvlToLoad lvlToLoad = (LvlToLoad)FindObjectOfType(typeof(LvlToLoad));
        if (GameData.data == null || lvlToLoad == null)
        {
            return false;
        }
        CheckPointData checkPoint = GameData.data.checkPointManager.GetItem(checkpointUID);
        if (checkPoint == null)
        {
            return false;
        }
        LevelData level = GameData.data.GetLevel(checkPoint.LevelUID);
        if (level == null)
        {
            return false;
        }

        lvlToLoad.levelToLoad = level.SceneName;
        lvlToLoad.checkPointToLoadUID = checkPoint.UID;
        lvlToLoad.initMenu = false;
        Debug.Log(lvlToLoad.levelToLoad + " " + lvlToLoad.checkPointToLoadUID);
        Application.LoadLevel("LoadScene");
        return true;
    }

}
