/*
 * Records game analytics and per-level player statistics through static methods. Menu screen
 * changes become "gameScreen" custom events, and Action and PurchaseCompleted send their own event
 * or transaction; Init starts the SDK. AddLevel or AddCheckpoint selects the saved stats records
 * held in currentLevel and currentCheckpoint. The Add counters then update those records and pass
 * the same increments to AchievementsManager. StartTrackingLevel and StopTrackingLevel bracket a
 * level, and stopping sends a name event and then a stats event whose values ApproxNumber turns
 * into coarse range labels.
 */
using UnityEngine;
using UnityEngine.Cloud.Analytics;

using System.Collections.Generic;

/// <summary>
/// Every member is static, so the selected level, checkpoint, tracking flag and last screen are
/// shared by all callers.
/// </summary>
public class AnalyticsManager
{
    /// <summary>
	/// Contants
	/// </summary>
	private const string MENU = "Menu ";		// Menu / [TYPE]
	/// <summary>
	/// LEVEL is the name of the event StopTrackingLevel sends, and with the level name appended it
	/// also names the per-level stats event from ReportLevel.
	/// </summary>
	private const string LEVEL = "Level ";		// Level / [TYPE]
	private const string PURCHASE = "Purchase ";	// Purchase / [TYPE]
	/// <summary>
	/// Both Action overloads send under this single event name, with the type and optional content
	/// as parameters.
	/// </summary>
	private const string ACTION = "Action";		// Action / [TYPE] / [STRING DATA]
	
	private const string PURCHASE_COMPLETED = "Purchase Success";
	private const string PURCHASE_CANCELED = "Purchase Canceled";
	private const string PURCHASE_FAILED = "Purchase Failed";
	
	/// <summary>
	/// Screen names carry the MENU prefix, so COMICS becomes "Menu Comics"; INGAME_MENU and
	/// COMPLETED_GAME have no prefix.
	/// </summary>
	private const string COMICS = MENU + "Comics";
	private const string COMICS_VIEWER = MENU + "Comics Viewer";
	private const string HINTS = MENU + "Hints";
	private const string INFO = MENU + "Info";
	private const string INGAME_MENU = "Ingame Menu";
	private const string SAVE_SLOTS = MENU + "Save Slots";
	private const string SETTINGS = MENU + "Settings";
	private const string SOCIAL = MENU + "Social";
	private const string START = MENU + "Start";
	private const string STORE = MENU + "Store";
	private const string STORE_BULBS = MENU + "Store Bulbs";
	private const string STORE_SKINS = MENU + "Store Skins";
	private const string TIMELINE = MENU + "Timeline";
    private const string COMPLETED_GAME = "Game Completed";

	#region New Analytics Code

    private const string projectId = "YOUR_ANALYTICS_PROJECT_ID";

	/// <summary>
	/// Static Variables
	/// </summary>
	protected static SavePlayerLevelStats currentLevel;
	/// <summary>
	/// Set only by AddCheckpoint. AddLevel does not clear it, so it keeps its last record until
	/// AddCheckpoint runs again; per-checkpoint counters skip it while it is null.
	/// </summary>
	protected static SavePlayerCheckpointStats currentCheckpoint;

	/// <summary>
	/// lastLevelData and trackingLevel bracket one level: StartTrackingLevel sets both, and
	/// StopTrackingLevel reports and clears them.
	/// </summary>
	protected static LevelData lastLevelData;
	protected static bool trackingLevel;

    /// <summary>
    /// Guards Init so the SDK start runs only on the first call.
    /// </summary>
    protected static bool initialised = false;

	// Access to current screen
	protected static string lastScreenName = null;

    /// <summary>
    /// Initialisation
    /// </summary>
    public static void Init()
    {
        // Later calls return here, so StartSDK runs at most once per process.
        if (initialised == true)
            return;

        UnityAnalytics.StartSDK(projectId);

        initialised = true;
    }

	/// <summary>
	/// Add Screen Name
	/// </summary>
	public static void ChangeScreen( MenuCameraGUI.MenuScreen screen )
	{
		// Skip if the screen doesn't change
		if( lastScreenName == GetScreenName(screen) )
			return;

		// Skip Popup Dialog Screen
		if( screen == MenuCameraGUI.MenuScreen.POPUP_DIALOG ) 
			return;

		// Send last screen if valid
		if( lastScreenName != null )
		{
			// The screen being left is sent first, then the new one, so one change produces two
			// events; going from START to SETTINGS sends "Menu Start" and then "Menu Settings".
			Dictionary<string,object> parameters = new Dictionary<string, object>();
			parameters.Add("screen", lastScreenName);

			// Tag gameScreen event with last screen name
			UnityAnalytics.CustomEvent("gameScreen", parameters );
		}

		// Skip "None" screen
		if( screen == MenuCameraGUI.MenuScreen.NONE )
		{
			// Clearing the name means the next real screen is sent alone, with no event for the
			// screen before NONE.
			lastScreenName = null;
			return;
		}

		// Convert to tracking ID
		string screenName = GetScreenName( screen );
		// screenName is null for NONE, for POPUP_DIALOG and for any enum value without a case in
		// GetScreenName; a null result sends nothing and is stored as the last screen.
		if( screenName != null )
		{
			Dictionary<string,object> parameters = new Dictionary<string, object>();
			parameters.Add("screen", screenName);

			// Tag gameScreen event with current screen name
			UnityAnalytics.CustomEvent("gameScreen", parameters );
		}

		// Store last screen data
		lastScreenName = screenName;
	}

    /// <summary>
    /// Add Purchase
    /// </summary>
    public static void PurchaseCompleted( string productID )
    {
        // A null product ID records nothing.
        if( productID == null )
            return;

        // Each completed purchase is sent as a transaction with amount 1, whatever the product, so
        // the analytics count purchases instead of totalling prices.
        UnityAnalytics.Transaction(productID, new decimal(1f), string.Empty);
    }

    /// <summary>
    /// Purchase Canceled
    /// </summary>
    public static void PurchaseCanceled(string productID, string message)
    {
        if (productID == null || message == null)
            return;
    }

    /// <summary>
    /// Purchase Failed
    /// </summary>
    public static void PurchaseFailed(string productID, string message)
    {
        if (productID == null || message == null)
            return;
    }

    /// <summary>
    /// Generic action
    /// </summary>
    public static void Action(string type, string content)
    {
        // An empty type is rejected, but an empty content string is still sent.
        if (type == null || type == string.Empty || content == null)
            return;

        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("Content", content);
        parameters.Add("Type", type);

        // Both overloads use the same event name, so the two forms differ only in whether a
        // "Content" key is present.
        UnityAnalytics.CustomEvent(ACTION, parameters);
    }

    /// <summary>
    /// Generic action
    /// </summary>
    public static void Action(string type)
    {
        if (type == null || type == string.Empty)
            return;

        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("Type", type);

        UnityAnalytics.CustomEvent(ACTION, parameters);
    }

	/// <summary>
	/// Maps a menu screen to its tracking string. It returns null for NONE, POPUP_DIALOG and any
	/// value without a case, and ChangeScreen sends nothing for a null name.
	/// </summary>
	protected static string GetScreenName( MenuCameraGUI.MenuScreen screen )
	{
        string screenName = null;

		switch( screen )
		{
		case MenuCameraGUI.MenuScreen.COMICS:			screenName = COMICS;			break;
		case MenuCameraGUI.MenuScreen.COMICS_VIEWER:	screenName = COMICS_VIEWER;		break;
		case MenuCameraGUI.MenuScreen.HINTS:			screenName = HINTS;				break;
		case MenuCameraGUI.MenuScreen.INFO:				screenName = INFO;				break;
		case MenuCameraGUI.MenuScreen.INGAME_MENU:		screenName = INGAME_MENU;		break;
		case MenuCameraGUI.MenuScreen.NONE:				screenName = null;				break;
		case MenuCameraGUI.MenuScreen.POPUP_DIALOG:		screenName = null;				break;
		case MenuCameraGUI.MenuScreen.SAVE_SLOT:		screenName = SAVE_SLOTS;		break;
		case MenuCameraGUI.MenuScreen.SETTINGS:			screenName = SETTINGS;			break;
		case MenuCameraGUI.MenuScreen.SOCIAL:			screenName = SOCIAL;			break;
		case MenuCameraGUI.MenuScreen.START:			screenName = START;				break;
		case MenuCameraGUI.MenuScreen.STORE:			screenName = STORE;				break;
		case MenuCameraGUI.MenuScreen.STORE_BULBS:		screenName = STORE_BULBS;		break;
		case MenuCameraGUI.MenuScreen.STORE_SKINS:		screenName = STORE_SKINS;       break;
		case MenuCameraGUI.MenuScreen.TIMELINE:			screenName = TIMELINE;			break;
		}

		return screenName;
	}

    /// <summary>
    /// Starts to track level data
    /// </summary>
    /// <param name="UID"></param>
    public static void AddLevel(int UID)
    {
        // Try to get reference to a level
        currentLevel = SaveManager.GetLevelStats(UID);
                // A level seen for the first time gets a fresh record registered with SaveManager;
                // later calls reuse the stored record, so its counters keep adding up.
                if (currentLevel == null)
        {
            // Add new level
            currentLevel = new SavePlayerLevelStats();
            currentLevel.UID = UID;

            // Add new level stats
            SaveManager.AddLevelStats(currentLevel);
        }

        // Track times played
        currentLevel.timesPlayed++;
    }

    /// <summary>
    /// Selects the checkpoint record that counters also update. If no level is active, it finds the
    /// checkpoint's level and calls AddLevel first, which also counts a play.
    /// </summary>
    public static void AddCheckpoint(int UID)
    {
        if (currentLevel == null)
        {
            CheckPointData checkPointData = GameData.data.checkPointManager.GetItem(UID);

            if (checkPointData == null)
            {
                // With an unknown checkpoint UID and no active level, it only logs; currentLevel
                // stays null and currentCheckpoint keeps its old value.
                Debug.LogWarning("Analytics Manager / checkpoint UID " + UID + " does not exist!");
                return;
            }

            AddLevel(checkPointData.LevelUID);
        }



        // The lookup is scoped to the current level's stats, and a missing record is created and
        // stored under currentLevel.UID.
        currentCheckpoint = SaveManager.GetCheckpointStats(currentLevel, UID);
        if (currentCheckpoint == null)
        {
            // Add new checkpoint
            currentCheckpoint = new SavePlayerCheckpointStats();
            currentCheckpoint.UID = UID;

            SaveManager.AddChecpointStats(currentLevel.UID, currentCheckpoint);
        }
    }

    /// <summary>
    /// Adds 1 death
    /// </summary>
    public static void AddTimesDied()
    {
        // All Add counters do nothing until AddLevel or AddCheckpoint has set currentLevel.
        if (currentLevel == null)
            return;

        currentLevel.timesDied++;

        // A death counts toward the level, and also toward the checkpoint if one is selected.
        if (currentCheckpoint != null)
            currentCheckpoint.timesDied++;
    }

    /// <summary>
    /// Level and checkpoint times add up in the caller's units. ReportLevel divides them by 60 and
    /// labels them in minutes, so it expects seconds.
    /// </summary>
    public static void AddTimeElapsedTotal(float deltaTime)
    {
        if (currentLevel == null)
            return;

        // Add Total
        currentLevel.timeElapsedTotal += deltaTime;

        // Add checkpoint
        if (currentCheckpoint == null)
            return;

        currentCheckpoint.timeElapsed += deltaTime;
    }

    /// <summary>
    /// Adds the best time for a current level
    /// </summary>
    /// <param name="time"></param>
    public static void AddBestTime(float time)
    {
        // Only a strictly lower time replaces bestTime. The stored value must start high for a
        // first run to register, and DebugLevelStats treats float.MaxValue as unset.
        if (currentLevel == null)
            return;


        // Better time!
        if (time < currentLevel.bestTime)
        {
            Debug.Log("You have beaten your best time! by " + (currentLevel.bestTime - time) + " seconds.");
            currentLevel.bestTime = time;

            // The running count of improvements is passed on, so the third improvement reports 3.
            currentLevel.improvedBestTimeCount++;
            AchievementsManager.ReportImprovedBestTime(currentLevel.improvedBestTimeCount);

            AchievementsManager.ReportBestTime(time, currentLevel.UID);
        }
    }

    /// <summary>
    /// Adds a single Bone
    /// </summary>
    public static void AddBonesCollected()
    {
        if (currentLevel == null)
            return;

        currentLevel.bonesCollected++;

        // Update
        AchievementsManager.ReportBoneCollected();

        // After each bone, and after each bulb in AddBulbsCollected, the level is checked for full
        // collection and may report the scavenged achievement.
        CheckLevelScavenged();
    }

    /// <summary>
    /// Adds a single Bulb
    /// </summary>
    public static void AddBulbsCollected()
    {
        if (currentLevel == null)
            return;

        currentLevel.bulbsCollected++;

        // Update
        AchievementsManager.ReportBulbsCollected();

        CheckLevelScavenged();
    }

    /// <summary>
    /// Adds a single fish fed
    /// </summary>
    public static void AddFishFeeded()
    {
        if (currentLevel == null)
            return;

        currentLevel.fishFeeded++;

        AchievementsManager.ReportFishFeeded();
    }

    /// <summary>
    /// Adds a single hints used
    /// </summary>
    public static void AddHintsUsed()
    {
        if (currentLevel == null)
            return;

        currentLevel.hintsUsed++;

        // Add checkpoint
        if (currentCheckpoint == null)
            return;

        // Hints count toward the level, and also toward the current checkpoint when one is
        // selected.
        currentCheckpoint.hintsUsed++;
    }

    /// <summary>
    /// Adds a single flies killed
    /// </summary>
    public static void AddFliesKilled()
    {
        if (currentLevel == null)
            return;

        currentLevel.fliesKilled++;

        // The single-kill overload reports 1, so achievements get the same increment as the stats.
        AchievementsManager.ReportFliesKilled(1);
    }

    public static void AddFliesKilled(int count)
    {
        if (currentLevel == null)
            return;

        // count is added as given, and zero or negative values are passed through as well.
        currentLevel.fliesKilled += count;

        AchievementsManager.ReportFliesKilled(count);
    }

    /// <summary>
    /// Adds Distance as Bubble
    /// </summary>
    public static void AddBubbleTraveledMeters(float distance)
    {
        if (currentLevel == null)
            return;

        currentLevel.bubbleTraveledMeters += distance;

        // The distance is added to the level total and the same amount goes to achievements; the
        // foot, fish and cloud methods follow this pattern.
        AchievementsManager.ReportBubbleTraveledMeters(distance);
    }

    /// <summary>
    /// Adds Distance as Foot
    /// </summary>
    public static void AddFootTraveledMeters(float distance)
    {
        if (currentLevel == null)
            return;

        currentLevel.footTraveledMeters += distance;

        AchievementsManager.ReportFootTraveledMeters(distance);
    }

    /// <summary>
    /// Adds Distance as Fish
    /// </summary>
    public static void AddFishTraveledMeters(float distance)
    {
        if (currentLevel == null)
            return;

        currentLevel.fishTraveledMeters += distance;

        AchievementsManager.ReportFishTraveledMeters(distance);
    }

    /// <summary>
    /// Adds Distance as Cloud
    /// </summary>
    public static void AddCloudTraveledMeters(float distance)
    {
        if (currentLevel == null)
            return;

        currentLevel.cloudTraveledMeters += distance;

        AchievementsManager.ReportCloudTraveledMeters(distance);
    }

    public static void StartTrackingLevel(int UID)
    {
        // A second start before StopTrackingLevel is ignored and keeps the first level's data.
        if (trackingLevel == true)
            return;

        trackingLevel = true;

        // Get level UID
        lastLevelData = GameData.data.GetLevel( UID );
        // If the UID has no level data, tracking still counts as started. StopTrackingLevel then
        // only resets the flag and sends nothing.
        if (lastLevelData == null)
            return;
    }

    public static void StopTrackingLevel()
    {
        if (trackingLevel == false)
            return;

        trackingLevel = false;

        if (lastLevelData == null)
            return;

        // Sends level stats to cloud
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        // This event carries only the level name; the detailed stats go in a separate event from
        // ReportLevel.
        parameters.Add("Level", lastLevelData.name );

        // Report data
        UnityAnalytics.CustomEvent(LEVEL, parameters);
        // Stats are fetched by UID from SaveManager, not taken from currentLevel, so a level with
        // no stored stats gets no second event.
        ReportLevel( SaveManager.GetLevelStats( lastLevelData.UID ) );

        // No longer needed, level ended
        lastLevelData = null;
    }

    public static void CompletedGame()
    {
        // Marks the current save slot as completed before the event is sent.
        SaveManager.GetCurrentSlot().completedGame = true;
        UnityAnalytics.CustomEvent(COMPLETED_GAME, null);
    }

    #region Helper Methods

    /// <summary>
    /// Checks if a level has been fully scavenged (Bones & Bulbs)
    /// </summary>
    protected static void CheckLevelScavenged()
    {
        // Returns at the first bone or bulb of the level not yet owned, so the achievement is
        // reported only when every item is owned.
        if (currentLevel == null)
        {
            Debug.Log("ANALYTICS / CheckLevelScavenged / Current Level null");
            return;
        }

        int levelUID = currentLevel.UID;

        // Get all collection items in the current level
        BoneData[] boneKeys = GameData.data.boneManager.GetItemsByLevel(levelUID);
        BulbData[] bulbKeys = GameData.data.bulbManager.GetItemsByLevel(levelUID);

        // Check if we have all the bones
        if (boneKeys != null)
        {
            for (int i = 0; i < boneKeys.Length; ++i)
            {
                // Skip to next
                if (SaveManager.HasBone(boneKeys[i].UID) == true)
                    continue;

                // We lack that item
                return;
            }
        }

        // Check if we have all the bulbs
        if (bulbKeys != null)
        {
            // A null array counts as nothing to collect and an empty array as fully collected. The
            // report still needs at least one of the two arrays to be non-null.
            for (int i = 0; i < bulbKeys.Length; ++i)
            {
                // Skip to next
                if (SaveManager.HasBulb(bulbKeys[i].UID) == true)
                    continue;

                // We lack that item
                return;
            }
        }

        // Report existence of either bones or bulbs
        if(boneKeys != null || bulbKeys != null)
            AchievementsManager.ReportLevelScavengedAchievement( levelUID );
    }

    /// <summary>
    /// Reports level stats
    /// </summary>
    protected static void ReportLevel(SavePlayerLevelStats stats)
    {
        // Missing stats or missing level data return without sending any event.
        if (stats == null)
            return;
        
        LevelData levelData = GameData.data.GetLevel(stats.UID);
        if (levelData == null)	// Level missing?
            return;
        
        string levelName = levelData.name;

        // Every value is sent as a bucket label from ApproxNumber instead of an exact number. With
        // 0 to 20 in 10 steps, 7 deaths become "6 - 8". Time Elapsed is added only when positive:
        // 730 seconds round to 12 minutes, which falls in "10.5 - 16" on the 5 to 60 scale.
        Dictionary<string, object> parameters = new Dictionary<string, object>
        {
            { "Times Died", ApproxNumber( stats.timesDied, 0, 20, 10 ) },
            { "Times Played", ApproxNumber( stats.timesPlayed, 0, 20, 10 ) },
        };

        // Time elapsed total in minutes
        if (stats.timeElapsedTotal > 0)
            parameters.Add("Time Elapsed", ApproxNumber(Mathf.RoundToInt(stats.timeElapsedTotal / 60f), 5, 60, 10));

        // Hints used
        parameters.Add("Hints Used", ApproxNumber(stats.hintsUsed, 0, 20, 10));
        
        // Bones / Bulbs
        parameters.Add("Bones Collected", ApproxNumber(stats.bonesCollected, 0, 20, 10));
        parameters.Add("Bulbs Collected", ApproxNumber(stats.bulbsCollected, 0, 20, 10));

        // Checkpoints
        if (stats.checkpointStats != null)
        {
            CheckPointData checkPointData = null;

            // Checkpoints with no record or no game data are skipped. Each remaining one adds a
            // key built from its name, and Dictionary.Add throws on a repeated key, so these names
            // must be distinct.
            foreach (SavePlayerCheckpointStats checkpoint in stats.checkpointStats)
            {
                if (checkpoint == null)
                    continue;

                checkPointData = GameData.data.checkPointManager.GetItem(checkpoint.UID);

                if (checkPointData == null)
                    continue;
                
                // 200 seconds give 3 minutes after rounding, which lands in the first bucket,
                // about "1 - 3.9", on the 1 to 30 scale with 10 steps.
                if (checkpoint.timeElapsed > 0)
                    parameters.Add("CH_" + checkPointData.name + " TimeElapsed", ApproxNumber(Mathf.RoundToInt(checkpoint.timeElapsed / 60), 1, 30, 10));
            }
        }

        // The level name is appended to the event name, so each level reports under its own event.
        UnityAnalytics.CustomEvent(LEVEL + levelName, parameters);
    }

    /// <summary>
    /// Turns a number into a range label over samples equal buckets between min and max.
    /// </summary>
    protected static string ApproxNumber(float value, float min, float max, int samples)
    {
        // The bounds checks below are inclusive, so min itself gives " < min" and max gives " >
        // max"; 0 deaths report as " < 0".
        float range = max - min;
        float step = range / (float)samples;

        // Special cases
        if (value <= min)
            return " < " + min.ToString();
        else if (value >= max)
            return " > " + max.ToString();

        // Bucket i covers min + step*(i-1) up to, but not including, min + step*i. For 7 on 0 to
        // 20 with 10 samples, step is 2 and the fourth bucket gives "6 - 8".
        int prev = 0;
        for (int i = 1; i <= samples; i++)
        {
            // Calculate
            if (value >= min + (step * prev) && value < min + (step * i))
            {
                return (min + (step * prev)).ToString() + " - " + (min + (step * i)).ToString();
            }

            prev = i;
        }

        // We got to here, value is inbetween
        return " < " + (min + step).ToString();
    }


    #endregion

    #region Debug methods

    /// <summary>
    /// Adds up every non-null level record in the current slot and logs the totals. bestTime leaves
    /// out float.MaxValue, which marks a level with no recorded best.
    /// </summary>
    public static void DebugLevelStats()
    {
        int timesDied = 0;
        int timesPlayed = 0;
        float bestTime = 0f;
        float timeElapsedTotal = 0f;

        int bonesCollected = 0;
        int bulbsCollected = 0;
        int hintsUsed = 0;
        int fliesKilled = 0;
        int fishFeeded = 0;
        float footTraveledMeters = 0f;
        float bubbleTraveledMeters = 0f;
        float fishTraveledMeters = 0f;
        float cloudTraveledMeters = 0f;

        // Needs a current slot whose levelStats array is not null; the loop reads the array
        // directly.
        SavePlayerLevelStats[] statsArray = SaveManager.GetCurrentSlot().stats.levelStats;

        foreach (SavePlayerLevelStats stats in statsArray)
        {
            if (stats == null)
                continue;

            timesDied += stats.timesDied;
            timesPlayed += stats.timesPlayed;
            if (stats.bestTime != float.MaxValue) bestTime += stats.bestTime;
            timeElapsedTotal += stats.timeElapsedTotal;

            bonesCollected += stats.bonesCollected;
            bulbsCollected += stats.bulbsCollected;
            hintsUsed += stats.hintsUsed;
            fliesKilled += stats.fliesKilled;
            fishFeeded += stats.fishFeeded;
            footTraveledMeters += stats.footTraveledMeters;
            bubbleTraveledMeters += stats.bubbleTraveledMeters;
            fishTraveledMeters += stats.fishTraveledMeters;
            cloudTraveledMeters += stats.cloudTraveledMeters;
        }

        Debug.Log("Current Slot: " + SaveManager.currentSlotIndex);
        Debug.Log("timesDied: " + timesDied);
        Debug.Log("timesPlayed: " + timesPlayed);
        Debug.Log("bestTime: " + bestTime);
        Debug.Log("timeElapsedTotal: " + timeElapsedTotal);

        Debug.Log("bonesCollected: " + bonesCollected);
        Debug.Log("bulbsCollected: " + bulbsCollected);
        Debug.Log("hintsUsed: " + hintsUsed);
        Debug.Log("fliesKilled: " + fliesKilled);
        Debug.Log("fishFeeded: " + fishFeeded);
        Debug.Log("footTraveledMeters: " + footTraveledMeters);
        Debug.Log("bubbleTraveledMeters: " + bubbleTraveledMeters);
        Debug.Log("fishTraveledMeters: " + fishTraveledMeters);
        Debug.Log("cloudTraveledMeters: " + cloudTraveledMeters);
    }

    #endregion

	#endregion
}
