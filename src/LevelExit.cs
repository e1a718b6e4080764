/*
 * When an object tagged Player enters this trigger, loads loadScene, or loads newLevelName
 * directly when loadScene is empty. In both cases it records newLevelName and a checkpoint UID of
 * -1 on the LvlToLoad object found in Awake.
 */
using UnityEngine;

//Collider as trigger needed

public class LevelExit : MonoBehaviour
{
    public string loadScene; //must be loaded first (loading screen level - in build settings)
    public string newLevelName;

    protected LvlToLoad lvlToLoad;

    void Awake()
    {
        lvlToLoad = (LvlToLoad) FindObjectOfType(typeof (LvlToLoad));
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            if (loadScene != null && loadScene != string.Empty)
            {
                Application.LoadLevel(loadScene);
                lvlToLoad.levelToLoad = newLevelName;
                lvlToLoad.checkPointToLoadUID = -1;
            }
            else
            {
                Application.LoadLevel(newLevelName);
                lvlToLoad.levelToLoad = newLevelName;
                lvlToLoad.checkPointToLoadUID = -1;
            }
        }
    }
}
