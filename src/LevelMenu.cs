/*
 * In-game menu controller for a level scene. Awake finds the persistent LvlToLoad, looks up the
 * level whose SceneName matches it, fetches that level's checkpoint data and resets the menu
 * screen history. Update turns escape or pause into an exit confirmation or opens the in-game
 * menu, and the hint button toggles the hints screen. OnGUI draws only while the debug menu flag
 * is set and the in-game menu is visible. showSettings and selectLevel then choose among a
 * settings column, a checkpoint list, or a single button that opens the settings.
 */
using UnityEngine;

public class LevelMenu : MonoBehaviour
{
    protected string exitScene = "menuScene";

    protected LvlToLoad lvlToLoad;
    public Mimpi dog;

    public bool showSettings;
    public bool selectLevel;
    public Texture menuTex;

    private Vector2 scrollViewPosition = Vector2.zero;

    private CheckPointData[] checkPoints;

    /// <summary>
    /// Static, so shared by every instance; each Awake replaces them with new objects.
    /// </summary>
    private static GUIStyle checkpointBGStyle;
    private static Texture2D checkpointBGNormal;
    private static Texture2D checkpointBGVisited;
    private static Texture2D checkpointBGCurrent;
    private static TouchGUI.OnActionDelegate nr;

    private void InitCheckpointBGStyle()
    {
        checkpointBGStyle = new GUIStyle();
        // Solid 2x2 row backgrounds: black for checkpoints not reached, dark green for reached,
        // amber for the last visited.
        checkpointBGNormal = PaintTexture.MakeTex(2, 2, new Color32(0, 0, 0, 255));
        checkpointBGVisited = PaintTexture.MakeTex(2, 2, new Color32(0, 100, 0, 255));
        checkpointBGCurrent = PaintTexture.MakeTex(2, 2, new Color32(150, 100, 0, 255));
    }

    void Awake()
    {
        InitCheckpointBGStyle();

        lvlToLoad = (LvlToLoad)FindObjectOfType(typeof(LvlToLoad));

        Debug.Log("lvlToLoad.levelToLoad: " + (lvlToLoad != null ? lvlToLoad.levelToLoad : null));

        if (lvlToLoad == null)
        {
            Debug.LogError("lvlToLoad not found");
        }

        if (GameData.data != null && lvlToLoad != null)
        {
            LevelData[] levels = GameData.data.GetLevels();
            // -1 means not found; the first level whose SceneName matches wins.
            int lvlID = -1;
            for (int i = 0; i < levels.Length; ++i)
            {
                if (levels[i].SceneName == lvlToLoad.levelToLoad)
                {
                    lvlID = levels[i].UID;
                    break;
                }
            }

            if (lvlID >= 0)
            {
                // checkPoints stays null when game data, the carrier or the level is missing, and
                // the checkpoint view then draws no list.
                checkPoints = GameData.data.checkPointManager.GetItemsByLevel(lvlID);
            }
            else
            {
                Debug.Log("Cannot find scene name: " + Application.loadedLevel);
            }
        }

        MenuCameraGUI.SetScreen(MenuCameraGUI.MenuScreen.NONE, true);
        // Clears screen history so the level starts with no menu screens stacked from the previous
        // scene.
        MenuCameraGUI.ClearHistory();
    }


    private void Update()
    {
        // Input is ignored while a screen or menu transition plays or a cinematic letterbox is
        // active.
        if (!ScreenTransitionControl.isPlaying && !MenuTransition.isPlaying && !LetterBoxController.cinematic)
        {
            if (InputControl.activeController.GetEscButtonDown() || 
                InputControl.activeController.GetPauseButtonDown() ||
                Input.GetKeyDown(KeyCode.Escape))
            {
                if (MenuCameraGUI.currentScreen == MenuCameraGUI.MenuScreen.INGAME_MENU)
                {
                    // The confirmation popup is not reopened when already visible. Confirming
                    // hides it and goes to the main menu; cancelling only hides it.
                    if (!MenuCameraGUI.popupIsVisible)
                    {
                        MenuCameraGUI.ShowPopup(h => 
                        {
                            MenuCameraGUI.HidePopup();
                            LoadMainMenu();
                        }, h => 
                        {
                            MenuCameraGUI.HidePopup(); 
                        }, false, GlobalMessages.EXIT_TO_MAIN_MENU);
                    }
                }
                else if (MenuCameraGUI.currentScreen == MenuCameraGUI.MenuScreen.NONE || MenuCameraGUI.currentScreen == MenuCameraGUI.MenuScreen.NONE) 
                {
                    // With no menu screen shown, escape opens the in-game menu.
                    InGameMenuGUI.ShowInGameMenu(false);   
                }
            }

            else if (InputControl.activeController.GetHintButtonDown() && HintController.hints != null)
            {
                if (!InGameMenuGUI.visible)
                {
                    InGameMenuGUI.ShowInGameMenu(MenuCameraGUI.MenuScreen.HINTS);
                }
                else if (MenuCameraGUI.currentScreen == MenuCameraGUI.MenuScreen.HINTS)
                {
                    InGameMenuGUI.HideInGameMenu();
                }
            }
        }
    }

    /// <summary>
    /// Sets up history so the menu scene opens on START with TIMELINE as default. Touch and other
    /// input are disabled while the outgoing transition plays, and OnTransitionComplete then loads
    /// the scene.
    /// </summary>
    protected void LoadMainMenu()
    {
        MenuCameraGUI.ClearHistory();
        MenuCameraGUI.AddHistory(MenuCameraGUI.MenuScreen.START);
        MenuCameraGUI.defaultScreen = MenuCameraGUI.MenuScreen.TIMELINE;

        if (FingerGestures.Instance != null)
        {
            FingerGestures.Instance.enabled = false;
        }
        AbstractInput.enableInput = false;
        MenuTransition.CreateTransition(MenuTransition.TransitionState.OUT, MenuCameraGUI.GetCamera(), OnTransitionComplete);
    }

    private void OnTransitionComplete()
    {
        // A black screen covers the scene change. Input is re-enabled before loading, since the
        // flags would otherwise stay off in the menu scene.
        MenuTransition.blackScreen = ScreenTransitionControl.CreateBlackScreen();

        if (FingerGestures.Instance != null)
        {
            FingerGestures.Instance.enabled = true;
        }
        AbstractInput.enableInput = true;
        Application.LoadLevel("menuScene");
    }

    private void OnGUI()
    {

        if (!StartMenu.ShowDebugMenu)
        {
            return;
        }

        if (!InGameMenuGUI.visible)
        {
            return;
        }

        if (showSettings)
        {
            // The column is 2 * 80 + 40 = 200 pixels wide, centered, with its top at one third of
            // the leftover height. On a 1080-pixel screen menuHeight is 648, y is 144 and the area
            // is 1296 tall, double the height so the extra buttons below fit.
            int btnWidth = 80;
            int menuWidth = btnWidth * 2 + 40;
            int menuHeight = (int)(Screen.height * 0.6f);

            int menuX = (Screen.width - menuWidth) / 2;
            int menuY = (Screen.height - menuHeight) / 3;
            Rect mainMenuRect = new Rect(menuX, menuY, menuWidth, menuHeight * 2);

            GUILayout.BeginArea(mainMenuRect);

            if (GUILayout.Button("respawn", GUILayout.Height(Screen.height * 0.08f)))
            {
                // Hides the menu before killing the dog with die(false).
                if (InGameMenuGUI.visible)
                {
                    InGameMenuGUI.HideInGameMenu();
                }

                showSettings = false;
                if (dog != null)
                {
                    dog.die(false);
                }
            }

            if (GUILayout.Button("Select Checkpoint", GUILayout.Height(Screen.height * 0.08f)))
            {
                showSettings = false;
                selectLevel = true;
            }

            // Control scheme buttons appear only when a dog is assigned.
            if (dog != null) {
				
				if (GUILayout.Button("Button Controll", GUILayout.Height(Screen.height * 0.08f)))
				{
					InputControl.SetInputController(InputControl.ControlType.DPAD);
				}
				
				if (GUILayout.Button("Joystick Controll", GUILayout.Height(Screen.height * 0.08f)))
				{
					InputControl.SetInputController(InputControl.ControlType.SWIPE);
				}
			}

            if (GUILayout.Button("main menu", GUILayout.Height(Screen.height * 0.08f)))
            {
                showSettings = false;
                Application.LoadLevel(exitScene);
            }

            if (GUILayout.Button("back", GUILayout.Height(Screen.height * 0.08f)))
            {
                showSettings = false;
            }
            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Collect all bones", GUILayout.Height(Screen.height * 0.04f)))
            {
                SaveManager.CollectAllBones();
            }
            if (GUILayout.Button("Reset All Bones", GUILayout.Height(Screen.height * 0.04f)))
            {
                SaveManager.ResetAllBones();
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Collect bulbs", GUILayout.Height(Screen.height * 0.04f)))
            {
                SaveManager.CollectAllBulbs();
            }
            if (GUILayout.Button("Reset Bulbs", GUILayout.Height(Screen.height * 0.04f)))
            {
                SaveManager.ResetAllBulbs();
            }

            GUILayout.EndHorizontal();
            if (GUILayout.Button("Reset bought bulbs", GUILayout.Height(Screen.height * 0.04f)))
            {
                // Zeroes the purchased bulb count directly on the payments record.
                SaveManager.GetPayments().bulbs = 0;
            }
            if (GUILayout.Button("Unlock all checkpoints", GUILayout.Height(Screen.height * 0.04f)))
            {
                SaveManager.UnlockAllCheckpoints();
            }
            if (GUILayout.Button("Reset all checkpoints", GUILayout.Height(Screen.height * 0.04f)))
            {
                SaveManager.ResetAllCheckpoints();
            }
            if (GUILayout.Button("Clear All Saves!!!", GUILayout.Height(Screen.height * 0.04f)))
            {
                SaveManager.ClearAllSaveData();
            }
            GUILayout.EndArea();
        }
        else if (selectLevel)
        {
            // The list area is 200 wide, starts 6.25% down and is 85% of the screen tall. The
            // 80x80 back button sits at menuX - 120, ending 40 pixels left of the list, and the
            // clear button sits 80 pixels right of it.
            int backBtnHeight = 80;
            int menuWidth = backBtnHeight * 2 + 40;
            int menuHeight = backBtnHeight + 40 + 40;

            int menuX = (Screen.width - menuWidth) / 2;
            int menuY = (Screen.height - menuHeight) / 3;
            Rect backRect = new Rect(menuX - backBtnHeight * 2 + 40, menuY, backBtnHeight, backBtnHeight);
            Rect mainMenuRect = new Rect(menuX, Screen.height * 0.0625f, menuWidth, Screen.height * 0.85f);
            Rect clearRect = new Rect(menuX+menuWidth+backBtnHeight, menuY, backBtnHeight, backBtnHeight);

            if (GUI.Button(backRect, "Back"))
            {
                showSettings = true;
                selectLevel = false;
            }

            if (GUI.Button(clearRect, "Clear \nSave"))
            {
                // Empties the current slot, saves, resets the save manager and reloads scene index
                // 0.
                selectLevel = false;
                showSettings = false;
                SaveManager.ClearCurrentSlot();
                SaveManager.Save();
                SaveManager.Reset();
                Application.LoadLevel(0);
            }

            GUILayout.BeginArea(mainMenuRect);

            if (checkPoints != null)
            {
                scrollViewPosition = GUILayout.BeginScrollView(scrollViewPosition);

                for (int i = 0; i < checkPoints.Length; ++i)
                {
                    if (checkPoints[i] == null)
                    {
                        continue;
                    }
                    // Row color: current if it is the slot's lastVisitedCheckpoint, visited if
                    // saved, else normal. The one shared style is changed before each row begins.
                    if (SaveManager.HasCheckpoint(checkPoints[i].UID))
                    {
                        if (SaveManager.GetCurrentSlot().lastVisitedCheckpoint == checkPoints[i].UID)
                        {
                            checkpointBGStyle.normal.background = checkpointBGCurrent;
                        }
                        else
                        {
                            checkpointBGStyle.normal.background = checkpointBGVisited;
                        }
                    }
                    else
                    {
                        checkpointBGStyle.normal.background = checkpointBGNormal;
                    }

                    GUILayout.BeginHorizontal(checkpointBGStyle);
                    if (GUILayout.Button(checkPoints[i].name, GUILayout.Height(Screen.height * 0.1f)))
                    {
                        // Finds live CheckPoint components in the scene and respawns at every one
                        // whose UID matches the row. A data entry with no matching scene
                        // checkpoint does nothing.
                        CheckPoint[] checkpoints = FindObjectsOfType(typeof(CheckPoint)) as CheckPoint[];
                        if (checkpoints != null)
                        {
                            for (int j = 0; j < checkpoints.Length; ++j)
                            {
                                if (checkpoints[j].UID == checkPoints[i].UID)
                                {
                                    if (InGameMenuGUI.visible)
                                    {
                                        InGameMenuGUI.HideInGameMenu();
                                    }
                                    CheckPointManager.Respawn(checkpoints[j]);
                                    showSettings = false;
                                    selectLevel = false;
                                }
                            }
                        }
                    }
                    GUILayout.EndHorizontal();
                }

                GUILayout.EndScrollView();            
            }

            GUILayout.EndArea();

        }
        else
        {
            // Default view: an 80x80 button in the bottom right corner showing menuTex.
            Rect openMenuRect = new Rect(Screen.width - 80, Screen.height - 80, 80, 80);

            if (GUI.Button(openMenuRect, menuTex))
            {
                showSettings = true;
            }
        }
    }
}
