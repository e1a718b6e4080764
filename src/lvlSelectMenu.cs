/*
 * Draws a column of level buttons only while StartMenu.ShowDebugMenu is set; pressing one stores
 * its name in the scene's LvlToLoad and loads loaderScene.
 */
using System;
using UnityEngine;

public class lvlSelectMenu : MonoBehaviour
{
    public string loaderScene;
    public string[] levelName;
    public LvlToLoad lvlToLoad;

    void Awake()
    {
        lvlToLoad = (LvlToLoad)FindObjectOfType(typeof(LvlToLoad));
    }

    void OnGUI()
    {
        if (!StartMenu.ShowDebugMenu)
            return;

        int buttonWidth = Screen.width / 3;
        int buttonHeight = Screen.height / 10;
        int paddingX = Screen.width / 3;
        int paddingY = Screen.height / 6;
        for (int i = 0; i < levelName.Length; i++)
        {
            String name = levelName[i];
            if (name != null) 
            {
                // Rows start a sixth of the screen down and each is a tenth tall; a null entry
                // gets no button but keeps its row empty.
                if (GUI.Button(new Rect(paddingX, paddingY + buttonHeight * i, buttonWidth, buttonHeight), name))
                {
                    lvlToLoad.levelToLoad = name;
                    Application.LoadLevel(loaderScene);
                }
            }
        }
    }
}
