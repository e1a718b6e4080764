/*
 * Per-scene controller for checkpoints and respawning. Awake finds the scene's CheckPoint objects,
 * orders them by the level's checkpoint data, and works out the level from the first one. It then
 * chooses the checkpoint to load, marks checkPointsUsed, subscribes save to each checkpoint, and
 * starts AwakeSpawn, which spawns or finds the player, snaps the camera and fades in. Much state
 * is static (player, components, lastSave, lastSpawn, position snapshots) so other scripts can
 * read it, and OnDestroy clears it. Respawn picks a checkpoint, resets the used flags, and moves
 * the player either directly or behind a screen transition chosen by quality level.
 */
using UnityEngine;
using System.Collections;

public class CheckPointManager : MonoBehaviour
{
	public GameObject playerPrefab;

	/// <summary>
	/// Holds the timeScale seen on the previous Update, so a change between paused and running can
	/// be detected.
	/// </summary>
	public static float lastTimeScale = 0.0f;
	
	public static GameObject player = null;
	public static Mimpi mimpi = null;
	public static MimpiMotorRigid motor=null;
	
	public static float elapsedTime=0.0f;
	
	public static CheckPointManager Instance;
	
	public static bool spawnedFromBeginning = false;

	public static bool respawned = false;
	
	/// <summary>
	/// Set in Awake from the first checkpoint's data; BoneBag reads it to count the level's bones.
	/// </summary>
	public static int levelLoadedUID = -1;
	
	public TouchButton buttonRight;
	public TouchButton buttonLeft;
	public TouchButton buttonJump;
	public TouchJoystick buttonJoystick=null;

    public static Vector3 MimpiPosition = Vector3.zero;
    /// <summary>
    /// This is the displacement over one frame in world units, not a per-second velocity.
    /// </summary>
    public static Vector3 MimpiVelocity = Vector3.zero;
    public static float MimpiLowestPosition = 0.0f;

    public static float MimpiHighestPosition = 0.0f;

    /// <summary>
    /// The radius of the player's SphereCollider, cached by getPlayer; Update uses it to derive the
    /// lowest and highest points of the player.
    /// </summary>
    public static float playerColR = 0.0f;
	
	protected Vector3 lastMimpiPosition = Vector3.zero;

	public CheckPoint[] checkPoints;
	/// <summary>
	/// Parallel to checkPoints. Index i is true when checkpoint i counts as reached, and
	/// getLastCheckPoint returns the highest true index.
	/// </summary>
	public bool[] checkPointsUsed;
	
	public static CheckPoint lastSave;
	public static CheckPoint lastSpawn;
	/// <summary>
	/// True when getPlayer created the player from the prefab rather than finding one tagged
	/// Player. spawn then calls Respawn to place it, and Respawn clears the flag after one direct
	/// placement.
	/// </summary>
	public static bool instanced = false;

    protected int levelUID = -1;

	/// <summary>
	/// Returns the cached player. Otherwise it looks for an object tagged Player and, failing that,
	/// instantiates playerPrefab at the origin, which needs Instance to be set. It then caches the
	/// Mimpi and motor components, links the Mimpi back to this manager, and stores the collider
	/// radius.
	/// </summary>
	static public GameObject getPlayer()
    {

		if (player == null)//celkem zbytecny
        {
			player = GameObject.FindWithTag ("Player");
				
            if (player != null)
            {
                Debug.Log("player found");
            }
            else
            {
                player = (GameObject)Instantiate(Instance.playerPrefab, Vector3.zero, Quaternion.identity);
			    instanced = true;
            }

			if (player != null)
            {
				
				mimpi = player.GetComponent<Mimpi>();
				motor = player.GetComponent<MimpiMotorRigid>();

                mimpi.chMan = Instance;
                
                SphereCollider col=player.GetComponent<SphereCollider>();
                playerColR = col.radius;
            }
			
		}
		
		return player;
	}

	void Awake ()
    {
        // nastevit kvalitu na maximum

        QualitySettingsManager qsm = gameObject.GetComponent<QualitySettingsManager>();

        if (qsm != null)
        {
            qsm.enabled = true;
            // The quality manager is enabled and its Awake is invoked directly here, before the
            // rest of the setup runs.
            qsm.Awake();
        }

        InGameMenuGUI.Init();

		Instance = this;
        lastTimeScale = Time.timeScale;

		// Precondition: the array must have a non-null first element, because checkPoints[0].UID
		// is read at once. An empty array or an unmatched first data entry would throw.
		checkPoints = findAllcheckpointsInScene();
        CheckPointData cpData = GameData.data.checkPointManager.GetItem(checkPoints[0].UID);

        if (cpData != null)
        {
            levelLoadedUID = levelUID = cpData.LevelUID;

            AnalyticsManager.StartTrackingLevel(levelUID);
            AnalyticsManager.AddLevel(levelUID);
        }

		respawned = false;
		spawnedFromBeginning = true;
		elapsedTime = 0.0f;

        AchievementsManager.InitCache();

        LvlToLoad ltl = (LvlToLoad)FindObjectOfType(typeof(LvlToLoad));

        // lastVisitedCheckpoint becomes LvlToLoad's checkpoint when it maps to known data;
        // otherwise it becomes the level's first checkpoint.
        if (ltl != null)
        {
            CheckPointData cpDataToLoad=GameData.data.checkPointManager.GetItem(ltl.checkPointToLoadUID);

            if (cpDataToLoad != null)
            {
                SaveManager.GetCurrentSlot().lastVisitedCheckpoint = cpDataToLoad.UID;

                AnalyticsManager.AddCheckpoint(cpDataToLoad.UID);
            }
            else if (cpData != null)
            {
                SaveManager.GetCurrentSlot().lastVisitedCheckpoint = cpData.UID;

                AnalyticsManager.AddCheckpoint(cpData.UID);
            }
        }
        else if (cpData != null)
        {
            SaveManager.GetCurrentSlot().lastVisitedCheckpoint = cpData.UID;

            AnalyticsManager.AddCheckpoint(cpData.UID);
        }

        if (MenuTransition.blackScreen == null)
        {
            MenuTransition.blackScreen = ScreenTransitionControl.CreateBlackScreen();
        }

		// At first only index 0, the level's first checkpoint, is marked as used.
		checkPointsUsed = new bool[checkPoints.Length];
		checkPointsUsed[0] = true;

		navesEventy();

        if (ltl != null && GameData.data != null && checkPoints != null)
        {
            // A checkPointToLoadUID of -1 means start from the level's first checkpoint; any other
            // UID means the player is not starting from the beginning.
            if (ltl.checkPointToLoadUID == -1 && cpData != null)
            {
                ltl.checkPointToLoadUID = cpData.UID;
            }

            if (cpData != null && ltl.checkPointToLoadUID != cpData.UID)
            {
                spawnedFromBeginning = false;
            }

            CheckPointData cpDataToLoad = GameData.data.checkPointManager.GetItem(ltl.checkPointToLoadUID);

            if (cpDataToLoad != null)
            {
                if (checkPoints.Length > 0)
                {
                    bool found = false;

                    // Walking backward, entries after the target are set false, and the target and
                    // everything before it are set true. For example, with 5 checkpoints and the
                    // target at index 2 the result is [T,T,T,F,F], and lastSave becomes the
                    // target.
                    for (int i = checkPoints.Length - 1; i >= 0; i--)
                    {
                        if (checkPoints[i] != null)
                        {
                            if (checkPoints[i].UID == cpDataToLoad.UID)
                            {
                                found = true;
                                lastSave = checkPoints[i];
                            }
                        }

                        if (found)
                        {
                            checkPointsUsed[i] = true;
                        }
                        else
                        {
                            checkPointsUsed[i] = false;
                        }
                    }
                }
            }
        }

        // Only a fresh start records and saves the first checkpoint here; loading a later
        // checkpoint saves nothing at this point.
        if (spawnedFromBeginning && cpData != null)
        {
            SaveManager.AddCheckpoint(cpData.UID);
            SaveManager.Save();
        }

		StartCoroutine (AwakeSpawn());
	}

    /// <summary>
    /// Waits until the end of the current frame, then spawns. After two more frames it snaps the
    /// camera and hides the in-game menu, and after one more frame it fades in from the HUD camera
    /// over 3 seconds.
    /// </summary>
    IEnumerator AwakeSpawn()
    {
        yield return new WaitForEndOfFrame();

        spawn();

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        UpdateCamera();

        InGameMenuGUI.HideInGameMenu();

        yield return new WaitForEndOfFrame();

        MenuTransition.CreateTransition(MenuTransition.TransitionState.IN, CameraManager.GetCamera(CameraManager.CameraType.hud), 3.0f, null);
    }
    void OnEnabled()
    {
    }
    void Start ()
    {
    }
	void Update ()
    {
        if (player != null)
        {
            float delta = Time.deltaTime;

            MimpiPosition = player.transform.position;
            MimpiLowestPosition = MimpiPosition.y - playerColR;
            MimpiHighestPosition = MimpiPosition.y + playerColR;

            // For example, a move from (0,0,0) to (0.1,0.05,0) in one frame gives (0.1,0.05,0).
            MimpiVelocity = MimpiPosition - lastMimpiPosition;
            lastMimpiPosition = MimpiPosition;

            // A timeScale of 0 is treated as paused, so neither analytics nor elapsedTime gains
            // time.
            if (Time.timeScale != 0.0f)
            {
                AnalyticsManager.AddTimeElapsedTotal(delta);
                elapsedTime += delta;
            }
        }

        // Any change of timeScale goes through here. A change to 0 stops level tracking, and any
        // other change, including 1 to 0.5, restarts tracking.
        if (lastTimeScale != Time.timeScale)
        {
            if (Time.timeScale == 0)
            {
                AnalyticsManager.StopTrackingLevel();
            }
            else
            {
                AnalyticsManager.StartTrackingLevel(levelUID);
            }

            lastTimeScale = Time.timeScale;
        }
	}

    /// <summary>
    /// Unsubscribing must happen before checkPoints is nulled, because zrusEventy walks that array.
    /// The static fields are reset so the next scene starts clean.
    /// </summary>
    void OnDestroy()
    {
        AnalyticsManager.StopTrackingLevel();
        levelUID=-1;

        lastTimeScale = Time.timeScale;
		zrusEventy();
        checkPoints = null;
        checkPointsUsed = null;


        Instance=null;
        player = null;
        mimpi=null;
        motor=null;
        lastSave = null;
        lastSpawn = null;
        instanced = false;
        respawned = false;
    }

    /// <summary>
    /// Finds the level whose SceneName matches the loaded scene and, if found, returns the scene's
    /// checkpoints ordered like that level's checkpoint data. Data entries with no matching scene
    /// object stay null, and scene checkpoints absent from the data are dropped. Without GameData
    /// or a matching level, the unordered scene list is returned.
    /// </summary>
    protected CheckPoint[] findAllcheckpointsInScene()
    {
        CheckPoint[] cpList = FindObjectsOfType(typeof(CheckPoint)) as CheckPoint[];

        CheckPointData[] cpData = null;

        if (GameData.data != null)
        {
            LevelData[] levelDataArray = GameData.data.GetLevels();

            int levelUID=-1;

            for (int i = 0; i < levelDataArray.Length; i++)
            {
                if (levelDataArray[i].SceneName == Application.loadedLevelName)
                {
                    levelUID = levelDataArray[i].UID;
                    break;
                }
            }

            if (levelUID >= 0)
            {
                cpData = GameData.data.checkPointManager.GetItemsByLevel(levelUID);
            }
            else
            {
                Debug.Log("Cannot found scene name: " + Application.loadedLevel);
            }
        }

        if (cpData != null)
        {
            CheckPoint[] orderedCheckpoints=new CheckPoint[cpData.Length];

            for (int i = 0; i < cpData.Length; i++)
            {
                for (int c = 0; c < cpList.Length; c++)
                {
                    if (cpData[i].UID == cpList[c].UID)
                    {
                        orderedCheckpoints[i] = cpList[c];
                        break;
                    }
                }
            }

            cpList = orderedCheckpoints;
        }
        
        return cpList;
    }

    /// <summary>
    /// Subscribes save to every non-null checkpoint's onCheckPoint; zrusEventy undoes this over the
    /// same array.
    /// </summary>
    void navesEventy()
    {
        for (int i = 0; i < checkPoints.Length; i++)
        {
            if (checkPoints[i] == null)
            {
                continue;
            }

            checkPoints[i].onCheckPoint += save;
        }
    }

    void zrusEventy()
    {
        for (int i = 0; i < checkPoints.Length; i++)
        {

            if (checkPoints[i] == null)
            {
                continue;
            }

            checkPoints[i].onCheckPoint -= save;
        }
    }

    public int findCheckPoint(CheckPoint obj)
    {
        for (int i = 0; i < checkPoints.Length; i++)
        {
            if (checkPoints[i] == null)
            {
                continue;
            }

            if (checkPoints[i] == obj)
            {
                return i;
            }
        }

        return -1;
    }
    /// <summary>
    /// Returns true only the first time a known checkpoint is marked as used, and makes it
    /// lastSave. It returns false for a checkpoint not in the array or already marked.
    /// </summary>
    public bool save(CheckPoint savePoint)//true kdyz novy tadaa
    {
        int index = findCheckPoint(savePoint);

        if ((index >= 0) && (checkPointsUsed[index] == false))
        {
			if (index >= 0)
			{
            	checkPointsUsed[index] = true;
			}
            lastSave = savePoint;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the highest-index used checkpoint, or null if none is marked; that slot itself may
    /// be null if the ordering left a gap.
    /// </summary>
    public CheckPoint getLastCheckPoint() 
    {
        for (int i = checkPointsUsed.Length - 1; i >= 0; i--)
        {
            if (checkPointsUsed[i])
            {
                return checkPoints[i];
            }
        }
        return null;
    }


    /// <summary>
    /// Resolves the player, links the DPAD input, camera target and level menu to it, and, only
    /// when the player was just instantiated, places it at a checkpoint through Respawn.
    /// </summary>
    public void spawn(  )
    {
        getPlayer();

        lastMimpiPosition = player.transform.position;

        DpadInput pi = (DpadInput)InputControl.getInputControl(InputControl.ControlType.DPAD);
        pi.assignScreenComponents(buttonJoystick, buttonJump);

        CameraManager cameraManager = GetComponent<CameraManager>();
        if (cameraManager != null)
            cameraManager.target = player;

        LevelMenu menu = GetComponent<LevelMenu>();
        if (menu != null)
            menu.dog = mimpi;

        if (CheckPointManager.instanced)
        {
            Respawn();
        }
    }

    /// <summary>
    /// Runs CameraFollow's LateUpdate by hand and then forces an update, so the camera snaps to the
    /// player after a teleport instead of waiting for the next frame.
    /// </summary>
    protected static void UpdateCamera()
    {
        if (CameraFollow.Instance != null)
        {
            CameraFollow.Instance.LateUpdate();
        }

        CameraFollow.ForceCameraUpdate();
    }

    /// <summary>
    /// The high-quality path fades out with both cameras. OnTransitionOutComplete then starts the
    /// fade in, which ends in OnTransitionInComplete restoring input. Respawn moves the player
    /// right after this call returns.
    /// </summary>
    public void RespawnTransition()
    {
        lastMimpiPosition = mimpi.transform.position;

        ScreenTransitionControl.CreateTransition(ScreenTransitionControl.TransitionState.OUT, CameraManager.GetCamera(CameraManager.CameraType.hud), CameraManager.GetCamera(CameraManager.CameraType.main), OnTransitionOutComplete);

        StartCoroutine(RespawnTransitionPostprocess());
    }
    IEnumerator RespawnTransitionPostprocess()
    {
        yield return new WaitForEndOfFrame();

        UpdateCamera();
    }

    /// <summary>
    /// The classic path freezes time and fades out on the HUD camera. Its callback resets the level
    /// part and moves the player, then OnTransitionClassicInStart takes over.
    /// </summary>
    public void RespawnClassicTransition()
    {
        lastMimpiPosition = mimpi.transform.position;

        Time.timeScale = 0.0f;

        MenuTransition.CreateTransition(MenuTransition.TransitionState.OUT, CameraManager.GetCamera(CameraManager.CameraType.hud), delegate()
        {
            if (lastSpawn != null)
            {
                lastSpawn.resetLevelPart();
				
                player.transform.position = lastSpawn.getSpawnPos();
                ResetMimpiAnimation(lastSpawn);
            }

            if (MenuTransition.blackScreen == null)
            {
                MenuTransition.blackScreen = ScreenTransitionControl.CreateBlackScreen();
            }

            StartCoroutine(OnTransitionClassicInStart());
        });
    }
    /// <summary>
    /// Time runs at normal speed for five frames after the move, then the camera is snapped, time
    /// is frozen again, the black screen is removed, and the fade in starts.
    /// </summary>
    IEnumerator OnTransitionClassicInStart()
    {
        Time.timeScale = 1.0f;

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        UpdateCamera();
        Time.timeScale = 0.0f;

        if (MenuTransition.blackScreen != null)
        {
            Destroy(MenuTransition.blackScreen);
        }

        MenuTransition.CreateTransition(MenuTransition.TransitionState.IN, CameraManager.GetCamera(CameraManager.CameraType.hud), OnTransitionInComplete);
    }

    /// <summary>
    /// Uses the given checkpoint, else the last used one, else the first. It marks that checkpoint
    /// and all earlier ones as used and later ones as unused; for example, 4 checkpoints with index
    /// 1 chosen give [T,T,F,F]. A freshly instantiated player is placed directly. Otherwise input
    /// and gestures are disabled and a transition matching the quality level moves the player.
    /// </summary>
    public static void Respawn(CheckPoint checkPoint = null)
    {
        if (Instance == null)
            return;

        if (Instance.checkPoints.Length == 0)
        {
            return;
        }

        if (checkPoint == null)
        {
            checkPoint = Instance.getLastCheckPoint();
        }

        if (checkPoint == null)
        {
            checkPoint = Instance.checkPoints[0];
        }

        bool found = false;

        for (int i = Instance.checkPoints.Length - 1; i >= 0; i--)
        {
            if (Instance.checkPoints[i] == checkPoint)
            {
                found = true;
                Instance.checkPointsUsed[i] = true;
            }
            else if (found)
            {
                Instance.checkPointsUsed[i] = true;
            }
            else
            {
                Instance.checkPointsUsed[i] = false;
            }
        }

        lastSpawn = checkPoint;

        // Clearing the flag here makes only the first spawn after instantiation take the direct
        // path; later respawns go through a transition.
        if (CheckPointManager.instanced)
        {

            CheckPointManager.instanced = false;

            if (checkPoint != null)
            {
                checkPoint.resetLevelPart();
                player.transform.position = checkPoint.getSpawnPos();

                if (checkPoint.genBubble)
                {
                    mimpi.bubble.turnOn();
                }
                else
                {
                    mimpi.bubble.turnOff();
                }
            }
        }
        else
        {
            respawned = true;

			FingerGestures.ReleaseAllFingers();
			FingerGestures.Instance.enabled = false;

            AbstractInput.enableInput = false;

            if (QualitySettingsManager.GetQuality() == QualitySettingsManager.Quality.HIGH)
            {
                Instance.RespawnTransition();

                if (checkPoint != null)
                {
                    checkPoint.resetLevelPart();
                    player.transform.position = checkPoint.getSpawnPos();
                    ResetMimpiAnimation(checkPoint);
                }

            }
            else
            {
                Instance.RespawnClassicTransition();
            }
        }
    }

	/// <summary>
	/// Matches the player's look to the checkpoint: with genBubble the bubble goes on and the swim
	/// activity is set, otherwise the bubble goes off and the stand activity is set.
	/// </summary>
	private static void ResetMimpiAnimation(CheckPoint checkpoint)
	{
		if (checkpoint.genBubble)
        {
            mimpi.bubble.turnOn();
            mimpi.animControl.setActivity(MimpiAnimationController.activity.swim, false, true);
        }
        else
        {
           	mimpi.bubble.turnOff();
			mimpi.animControl.setActivity(MimpiAnimationController.activity.stand, false, true);
        }
	}
 
    void OnTransitionOutComplete()
    {
        ScreenTransitionControl.CreateTransition(ScreenTransitionControl.TransitionState.IN, CameraManager.GetCamera(CameraManager.CameraType.hud), CameraManager.GetCamera(CameraManager.CameraType.main), OnTransitionInComplete);
    }
    /// <summary>
    /// The end of every respawn transition: it clears dying, re-enables motor input, restores
    /// timeScale 1 and re-enables gestures and the input flag disabled in Respawn.
    /// </summary>
    void OnTransitionInComplete()
    {
        mimpi.dying = false;

        motor.enableInput();

        Time.timeScale = 1.0f;

		FingerGestures.ReleaseAllFingers();
		FingerGestures.Instance.enabled = true;
        
        AbstractInput.enableInput = true;
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawSphere (transform.position, 0.1f);

        foreach (CheckPoint cp in checkPoints)
        {
            if (cp == null)
            {
                continue;
            }

            Gizmos.DrawSphere(cp.gameObject.transform.position, 0.1f);
            Gizmos.DrawLine(transform.position, cp.gameObject.transform.position);
        }
    }
}
