/*
 * Tracks a player's running gameplay totals and turns level events and threshold crossings into
 * achievements. Each unlock is saved locally through SaveManager and, once signed in, sent to
 * Google Play Games services through the Prime31 PlayGameServices plugin. Init must run first: it
 * loads the achievement definitions from GameData, rebuilds the totals from the current save
 * slot's per-level stats, creates the id lists and starts sign-in. The Report* methods raise the
 * static totals and call ReportAchievement or ReportScore, which map the game's string ids to Play
 * Games ids through UID_GOOGLE_PLAY_UID. UpdateAchievements reconciles the save with the list
 * loaded through Unity's Social API.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.SocialPlatforms;
using Prime31;

/// <summary>
/// Every member is static, so callers use the class without holding an instance and all share one
/// set of totals and one sign-in flag.
/// </summary>
public class AchievementsManager : MonoBehaviour
{
	/// <summary>
	/// String ids of the achievements, matched against AchievementData.SKU in GameData and used as
	/// keys of UID_GOOGLE_PLAY_UID; this first group is picked by level position in
	/// ReportLevelCompletedAchievement.
	/// </summary>
	public const string MIMPI_LIVES 					= "com.galledex.mimpi.mimpilives";
	public const string DIVING_RANGE 					= "com.galledex.mimpi.divingrange";
	public const string JUNGLE_MASTER 					= "com.galledex.mimpi.junglemaster";
	public const string UPSIDE_DOWN						= "com.galledex.mimpi.upsidedown";
	public const string STEADY_SWIMMER					= "com.galledex.mimpi.steadyswimmer";
	public const string LAB_RAT							= "com.galledex.mimpi.labrat";
	public const string THE_DREAM_IS_COLLAPSING			= "com.galledex.mimpi.thedreamiscollapsing";
	public const string RABBIT_CRUSHA					= "com.galledex.mimpi.rabbitcrusha";
	
	/// <summary>
	/// Collection achievements granted by ReportBoneCollected and ReportBulbsCollected.
	/// </summary>
	public const string BONE_GNAWER						= "com.galledex.mimpi.bonegnawer";
	public const string BONE_COLLECTOR					= "com.galledex.mimpi.bonecollector";
	public const string BONE_TYCOON						= "com.galledex.mimpi.bonetycoon";
	public const string BONE_NINJA						= "com.galledex.mimpi.boneninja";
	public const string BULB_TYCOON						= "com.galledex.mimpi.bulbtycoon";
	
	/// <summary>
	/// Of this group, only THE_LORD_OF_FLIES, FISH_FEEDER and TWEAKER are reported by methods in
	/// this class; the rest must be passed to ReportAchievement by callers.
	/// </summary>
	public const string SUPPORTER						= "com.galledex.mimpi.supporter";
	public const string DIE_HARD_SUPPORTER				= "com.galledex.mimpi.diehardsupporter";
	public const string SILICON_JELLY_HERO				= "com.galledex.mimpi.brareliahero";
	public const string GOOD_GUY_PLAYER					= "com.galledex.mimpi.goodguyplayer";
	public const string THE_LORD_OF_FLIES				= "com.galledex.mimpi.thelordofflies";
	public const string FISH_FEEDER						= "com.galledex.mimpi.fishfeeder";
	public const string TWEAKER							= "com.galledex.mimpi.tweaker";
	
	/// <summary>
	/// Picked by level position in ReportLevelScavengedAchievement.
	/// </summary>
	public const string DREAM_SCAVENGER					= "com.galledex.mimpi.dreamscavenger";
	public const string SEA_SCAVENGER					= "com.galledex.mimpi.seascavenger";
	public const string JUNGLE_SCAVENGER				= "com.galledex.mimpi.junglescavenger";
	public const string GRAVITY_SCAVENGER				= "com.galledex.mimpi.gravityscavenger";
	public const string SEA_CAVE_SCAVENGER				= "com.galledex.mimpi.seacavescavenger";
	public const string LAB_SCAVENGER					= "com.galledex.mimpi.labscavenger";
	public const string SKY_SCAVENGER					= "com.galledex.mimpi.skyscavenger";
	public const string INTESTINES_SCAVENGER			= "com.galledex.mimpi.intestinesscavenger";

	/// <summary>
	/// The first two are granted by ReportImprovedBestTime, the rider ids by the distance
	/// reporters.
	/// </summary>
	public const string SPEED_IMPROVEMENT				= "com.galledex.mimpi.speedimprovement";
	public const string USAIN_BOLT						= "com.galledex.mimpi.usainbolt";
	public const string BUBBLE_RIDER					= "com.galledex.mimpi.bubblerider";
	public const string CLOUD_RIDER						= "com.galledex.mimpi.cloudrider";
	public const string FISH_RIDER						= "com.galledex.mimpi.fishrider";
	
	/// <summary>
	/// Picked by level position in ReportLevelCompletedWithoutDeath.
	/// </summary>
	public const string DREAM_SURVIVOR					= "com.galledex.mimpi.dreamsurvivor";
	public const string SEA_SURVIVOR					= "com.galledex.mimpi.seasurvivor";
	public const string JUNGLE_SURVIVOR					= "com.galledex.mimpi.junglesurvivor";
	public const string ANTI_G_SURVIVOR					= "com.galledex.mimpi.antigsurvivor";
	public const string SEA_CAVE_SURVIVOR				= "com.galledex.mimpi.seacavesurvivor";
	public const string LAB_SURVIVOR					= "com.galledex.mimpi.labsurvivor";
	public const string SKY_SURVIVOR					= "com.galledex.mimpi.skysurvivor";
	public const string INTESTINESS_SURVIVOR			= "com.galledex.mimpi.intestinessurvivor";

	/// <summary>
	/// Granted by ReportHiddenObjectsCompleted, one per HIDDEN_OBJECTS scene.
	/// </summary>
	public const string HIDDEN_OBJECTS_01				= "com.galledex.mimpi.ho1";
	public const string HIDDEN_OBJECTS_02				= "com.galledex.mimpi.ho2";
	public const string HIDDEN_OBJECTS_03				= "com.galledex.mimpi.ho3";
	public const string HIDDEN_OBJECTS_04				= "com.galledex.mimpi.ho4";
	public const string HIDDEN_OBJECTS_05				= "com.galledex.mimpi.ho5";
	public const string HIDDEN_OBJECTS_06				= "com.galledex.mimpi.ho6";
	public const string HIDDEN_OBJECTS_07				= "com.galledex.mimpi.ho7";

	/// <summary>
	/// Used as leaderboard ids rather than achievements: ReportBestTime submits scores under them.
	/// </summary>
	public const string SPEED_RUN_01					= "com.galledex.mimpi.speedrunlvl1";
	public const string SPEED_RUN_02					= "com.galledex.mimpi.speedrunlvl2";
	public const string SPEED_RUN_03					= "com.galledex.mimpi.speedrunlvl3";
	public const string SPEED_RUN_04					= "com.galledex.mimpi.speedrunlvl4";
	public const string SPEED_RUN_05					= "com.galledex.mimpi.speedrunlvl5";
	public const string SPEED_RUN_06					= "com.galledex.mimpi.speedrunlvl6";
	public const string SPEED_RUN_07					= "com.galledex.mimpi.speedrunlvl7";
	public const string SPEED_RUN_08					= "com.galledex.mimpi.speedrunlvl8";

	//
	// variables
	//
	
	protected static List<string> _reportedAchievements = null;
	/// <summary>
	/// This list and _reportedAchievements collect ids from UpdateAchievements; Init creates both,
	/// they stay null until then, and entries are appended with no duplicate check.
	/// </summary>
	protected static List<string> _completedAchievements = null;
	
	/// <summary>
	/// Signature of OnAuthenticateHandler; it receives the new value of _authenticated after each
	/// sign-in result.
	/// </summary>
	public delegate void OnAuthenticateDelegate( bool value );
	
	/// <summary>
	/// Set only by the GPGManager sign-in callbacks; it gates score, unlock, UI and reload calls.
	/// </summary>
	protected static bool _authenticated = false;
	public static bool authenticated { get { return _authenticated; } }
	
	/// <summary>
	/// Passed to unlockAchievement as its banner flag; UpdateAchievements turns it off while
	/// reconciling, and Init turns it on when already signed in.
	/// </summary>
	protected static bool showAchievementCompletionBanner = false;
	
	/// <summary>
	/// Guards the one-time plugin setup in Authenticate so the event handlers are added once.
	/// </summary>
	private static bool _initialised = false;
	
	/// <summary>
	/// Achievement definitions from GameData, loaded lazily by Init or GetAchievementDataByNameID.
	/// </summary>
	protected static AchievementData[] _achievements = null;
	
	/// <summary>
	/// Totals summed over all levels of the current slot by InitCache and raised by the Report*
	/// methods; nothing in this class writes them back to the save.
	/// </summary>
	protected static int timesDied = 0;
	protected static int timesPlayed = 0;
	/// <summary>
	/// float.MaxValue means no recorded time; InitCache replaces it with the sum of the per-level
	/// best times.
	/// </summary>
	protected static float bestTime = float.MaxValue;
	protected static float timeElapsedTotal = 0;
	protected static int bonesCollected = 0;
	protected static int bulbsCollected = 0;
	protected static int hintsUsed = 0;
	protected static int fliesKilled = 0;
	protected static int fishFeeded = 0;
	protected static float footTraveledMeters = 0;
	protected static float bubbleTraveledMeters = 0;
	protected static float fishTraveledMeters = 0;
	protected static float cloudTraveledMeters = 0;
	protected static int improvedBestTimeCount = 0;
	
	/// <summary>
	/// Optional callback run after either sign-in outcome.
	/// </summary>
	public static OnAuthenticateDelegate OnAuthenticateHandler = null;

	/// <summary>
	/// Rebuilds the totals from the current save slot. ClearCache runs first, so repeated calls
	/// don't double count; a null or empty levelStats array leaves every total at its start value.
	/// </summary>
	public static void InitCache()
	{
		ClearCache();
			
		SavePlayerLevelStats[] stats = SaveManager.GetCurrentSlot().stats.levelStats;
		
		if (stats == null) return;
		if (stats.Length == 0) return;
		
		foreach (SavePlayerLevelStats levelStat in stats)
		{
			// Null entries are skipped.
			if (levelStat == null) continue;
			
			timesDied+= levelStat.timesDied;
			timesPlayed+= levelStat.timesPlayed;
			// Sums best times while skipping levels without one. The sentinel counts as zero on
			// the first real time: levels with 30 and 45 plus one unplayed give 0+30, then 75. If
			// no level has a time, bestTime stays float.MaxValue.
			if (levelStat.bestTime != float.MaxValue) bestTime = (bestTime == float.MaxValue ? 0f : bestTime) + levelStat.bestTime;
			timeElapsedTotal+= levelStat.timeElapsedTotal;
			bonesCollected+= levelStat.bonesCollected;
			bulbsCollected+= levelStat.bulbsCollected;
			hintsUsed+= levelStat.hintsUsed;
			fliesKilled+= levelStat.fliesKilled;
			fishFeeded+= levelStat.fishFeeded;
			footTraveledMeters+= levelStat.footTraveledMeters;
			bubbleTraveledMeters+= levelStat.bubbleTraveledMeters;
			fishTraveledMeters+= levelStat.fishTraveledMeters;
			cloudTraveledMeters+= levelStat.cloudTraveledMeters;
			improvedBestTimeCount+= levelStat.improvedBestTimeCount;
		}
	}
	
	/// <summary>
	/// Restores each counter to its start value, with bestTime back at the float.MaxValue sentinel.
	/// </summary>
	protected static void ClearCache()
	{
		timesDied = 0;
		timesPlayed = 0;
		bestTime = float.MaxValue;
		timeElapsedTotal = 0;
		bonesCollected = 0;
		bulbsCollected = 0;
		hintsUsed = 0;
		fliesKilled = 0;
		fishFeeded = 0;
		footTraveledMeters = 0;
		bubbleTraveledMeters = 0;
		fishTraveledMeters = 0;
		cloudTraveledMeters = 0;
		improvedBestTimeCount = 0;
	}
	
	/// <summary>
	/// Builds a newline-separated list of counter names and values for logging.
	/// </summary>
	public static string DebugCache()
	{
		string debug = string.Empty;
		
		debug+= "timesDied " + timesDied.ToString() + "\n";
		debug+= "timesPlayed " + timesPlayed.ToString() + "\n";
		debug+= "bestTime " + bestTime.ToString() + "\n";
		debug+= "timeElapsedTotal " + timeElapsedTotal.ToString() + "\n";
		debug+= "bonesCollected " + bonesCollected.ToString() + "\n";
		debug+= "bulbsCollected " + bulbsCollected.ToString() + "\n";
		debug+= "hintsUsed " + hintsUsed.ToString() + "\n";
		debug+= "fliesKilled " + fliesKilled.ToString() + "\n";
		debug+= "fishFeeded " + fishFeeded.ToString() + "\n";
		debug+= "footTraveledMeters " + footTraveledMeters.ToString() + "\n";
		debug+= "bubbleTraveledMeters " + bubbleTraveledMeters.ToString() + "\n";
		debug+= "fishTraveledMeters " + fishTraveledMeters.ToString() + "\n";
		debug+= "cloudTraveledMeters " + cloudTraveledMeters.ToString() + "\n";
		debug+= "improvedBestTimeCount " + improvedBestTimeCount.ToString() + "\n";
		
		return debug;
	}
	
	/// <summary>
	/// May be called repeatedly. Definitions and cache load only while _achievements is null, so if
	/// GetAchievementDataByNameID loaded the definitions first, InitCache is skipped here.
	/// </summary>
	public static void Init()
	{
		if (_achievements == null)
		{
			_achievements = GameData.data.achievementManager.GetItems();
			InitCache();
		}
		
		if (_completedAchievements == null) _completedAchievements = new List<string>();
		if (_reportedAchievements == null) _reportedAchievements = new List<string>();
		
		// When signed out, sign-in starts; when already signed in, the unlock banner is turned
		// back on.
		if (_authenticated == false) { Authenticate(); } else { ShowDefaultAchievementCompletionBanner(true); }
	}
	
	/// <summary>
	/// Non-forced variant: after the first setup it does nothing.
	/// </summary>
	protected static void Authenticate()
	{
		Authenticate(false);
	}
	
	/// <summary>
	/// On the first call in a Google Play or Samsung store build, configures the plugin, adds the
	/// callbacks and starts sign-in; later calls retry sign-in only when force is true. For other
	/// store types nothing happens and _initialised stays false, so this check repeats on each
	/// call.
	/// </summary>
	protected static void Authenticate(bool force)
	{
		if (_initialised) { if (force) PlayGameServices.authenticate(); return; }
		
		if (PaymentManager.storeType == STORE_TYPE.GOOGLE_PLAY || PaymentManager.storeType == STORE_TYPE.SAMSUNG)
		{
			Debug.Log("Authenticate Google Play Services");
			
			// Set before setup so every later call takes the early return above and adds no
			// handlers a second time.
			_initialised = true;
			
			PlayGameServices.enableDebugLog(true);
			PlayGameServices.init("YOUR_CLIENT_ID.apps.googleusercontent.com", true, true, true);
			
			// Handlers are added here and removed nowhere in this class.
			GPGManager.authenticationSucceededEvent += OnAuthenticateSuccess;
			GPGManager.authenticationFailedEvent += OnAutheticateFailed;
			GPGManager.unlockAchievementSucceededEvent += UnlockAchievementSucceededEvent;
			GPGManager.unlockAchievementFailedEvent += UnlockAchievementFailedEvent;                 
			GPGManager.revealAchievementSucceededEvent += RevealAchievementSucceededEvent;
			GPGManager.revealAchievementFailedEvent += RevealAchievementFailedEvent;                 

			GPGManager.submitScoreSucceededEvent += SubmitScoreSucceededEvent;                           
			GPGManager.submitScoreFailedEvent += SubmitScoreFailedEvent;

			PlayGameServices.setWelcomeBackToastSettings( GPGToastPlacement.Top, 0 );
			PlayGameServices.setAchievementToastSettings( GPGToastPlacement.Top, 0 );
			
			PlayGameServices.authenticate();
		}
	}
	
	/// <summary>
	/// Both sign-in callbacks store the result and forward it to OnAuthenticateHandler if one is
	/// set; neither reloads achievements.
	/// </summary>
	protected static void OnAuthenticateSuccess(string message)
	{
		Debug.Log("Social / Authenticate Success, " + message);
		
		_authenticated = true;
			
		if (OnAuthenticateHandler != null) OnAuthenticateHandler(_authenticated);
	}
	
	protected static void OnAutheticateFailed(string message)
	{
		Debug.Log("Social / Authenticate Failed, " + message);
		
		_authenticated = false;
			
		if (OnAuthenticateHandler != null) OnAuthenticateHandler(_authenticated);
	}
	
	#region GPGManager Delegate Methods
	
	/// <summary>
	/// The GPGManager callbacks in this region only log; no state changes on success or failure, so
	/// a failed unlock is not retried here.
	/// </summary>
	protected static void UnlockAchievementSucceededEvent( string achievementId, bool newlyUnlocked)
	{
		Debug.Log("Social / Unlock Achievement Succeeded: " + achievementId + ", Newly Unlocked: " + newlyUnlocked);
	}
	
	
	protected static void UnlockAchievementFailedEvent( string achievementId, string error )
	{
		Debug.Log("Social / Unlock Achievement Failed: " + achievementId + ", " + error);
	}
	
	
	protected static void RevealAchievementSucceededEvent( string achievementId )
	{
		Debug.Log("Social / Reveal Achievement Succeeded: " + achievementId);
	}
	
	
	protected static void RevealAchievementFailedEvent( string achievementId, string error )
	{
		Debug.Log("Social / Reveal Achievement Failed: " + achievementId + ", " + error);
	}
	
	protected static void SubmitScoreSucceededEvent( string leaderboardId, Dictionary<string,object> scoreReport )
	{
		Debug.Log("Social / Submit Score Succeeded: " + leaderboardId);
	}
	
	
	protected static void SubmitScoreFailedEvent( string leaderboardId, string error )
	{
		Debug.Log("Social / Submit Score Failed: " + leaderboardId + ", " + error);
	}

	#endregion
	
	/// <summary>
	/// Linear search by SKU; loads the definitions if Init has not, and returns null when nothing
	/// matches.
	/// </summary>
	protected static AchievementData GetAchievementDataByNameID(string nameID)
	{
		if (_achievements == null) _achievements = GameData.data.achievementManager.GetItems();
		
		foreach (AchievementData achievement in _achievements)
		{
			if (achievement == null) continue;
			
			if (achievement.SKU == nameID) return achievement;
		}
		
		return null;
	}
	
	/// <summary>
	/// Lookup by numeric UID is passed to the GameData achievement manager.
	/// </summary>
	protected static AchievementData GetAchievementDataByUID(int UID)
	{
		return GameData.data.achievementManager.GetItem(UID);
	}
	
	/// <summary>
	/// Unlock state lives in the save, keyed by UID.
	/// </summary>
	protected static bool HasAchievement(int UID)
	{
		return SaveManager.HasAchievement(UID);
	}
	
	/// <summary>
	/// Resolves the string id to a UID; an id missing from GameData is logged and counts as not
	/// earned.
	/// </summary>
	protected static bool HasAchievement(string nameID)
	{
		AchievementData achievementData = GetAchievementDataByNameID(nameID);
		
		if (achievementData == null) 
		{
			Debug.Log("Social / Achievement " + nameID + " is missing in GameData!");
			return false;
		}
		
		return SaveManager.HasAchievement(achievementData.UID);
	}
	
	#region PlayGame API
	
	/// <summary>
	/// Reverse of UID_GOOGLE_PLAY_UID, built on first use by CreateInvertedDictionary.
	/// </summary>
	protected static Dictionary<string, string> GOOGLE_PLAY_UID_UID = null;
	
	/// <summary>
	/// Maps game ids to Play Games ids; an id absent here is never sent to the platform.
	/// ReportScore looks up leaderboard ids here as well.
	/// </summary>
	protected static Dictionary<string, string> UID_GOOGLE_PLAY_UID = new Dictionary<string, string>() 
	{
		{MIMPI_LIVES, "CgkI-ba6iLcaEAIQAQ" },
		{DIVING_RANGE, "CgkI-ba6iLcaEAIQAg" },
		{JUNGLE_MASTER, "CgkI-ba6iLcaEAIQAw" },
		{UPSIDE_DOWN, "CgkI-ba6iLcaEAIQBA" },
		{STEADY_SWIMMER, "CgkI-ba6iLcaEAIQBQ" },
		{LAB_RAT, "CgkI-ba6iLcaEAIQBg" },
		{THE_DREAM_IS_COLLAPSING, "CgkI-ba6iLcaEAIQBw" },
		{RABBIT_CRUSHA, "CgkI-ba6iLcaEAIQCA" },
		{BONE_GNAWER, "CgkI-ba6iLcaEAIQCQ" },
		{BONE_COLLECTOR, "CgkI-ba6iLcaEAIQCg" },
		{BONE_TYCOON, "CgkI-ba6iLcaEAIQCw" },
		{BONE_NINJA, "CgkI-ba6iLcaEAIQDA" },
		{BULB_TYCOON, "CgkI-ba6iLcaEAIQDQ" },
		{SUPPORTER, "CgkI-ba6iLcaEAIQDg" },
		{DIE_HARD_SUPPORTER, "CgkI-ba6iLcaEAIQDw" },
		{SILICON_JELLY_HERO, "CgkI-ba6iLcaEAIQEA" },
		{GOOD_GUY_PLAYER, String.Empty},
		{THE_LORD_OF_FLIES, "CgkI-ba6iLcaEAIQEQ" },
		{FISH_FEEDER, "CgkI-ba6iLcaEAIQEg" },
		{TWEAKER, "CgkI-ba6iLcaEAIQEw" },
		{DREAM_SCAVENGER, "CgkI-ba6iLcaEAIQFA" },
		{SEA_SCAVENGER, "CgkI-ba6iLcaEAIQFQ" },
		{JUNGLE_SCAVENGER, "CgkI-ba6iLcaEAIQFg" },
		{GRAVITY_SCAVENGER, "CgkI-ba6iLcaEAIQFw" },
		{SEA_CAVE_SCAVENGER, "CgkI-ba6iLcaEAIQGA" },
		{LAB_SCAVENGER, "CgkI-ba6iLcaEAIQGQ" },
		{SKY_SCAVENGER, "CgkI-ba6iLcaEAIQGg" },
		{INTESTINES_SCAVENGER, "CgkI-ba6iLcaEAIQGw" },
		{SPEED_IMPROVEMENT, "CgkI-ba6iLcaEAIQHA" },
		{USAIN_BOLT, "CgkI-ba6iLcaEAIQHQ" },
		{BUBBLE_RIDER, "CgkI-ba6iLcaEAIQHg" },
		{CLOUD_RIDER, "CgkI-ba6iLcaEAIQHw" },
		{FISH_RIDER, "CgkI-ba6iLcaEAIQIA" },
		{DREAM_SURVIVOR, "CgkI-ba6iLcaEAIQIQ" },
		{SEA_SURVIVOR, "CgkI-ba6iLcaEAIQIg" },
		{JUNGLE_SURVIVOR, "CgkI-ba6iLcaEAIQIw" },
		{ANTI_G_SURVIVOR, "CgkI-ba6iLcaEAIQJA" },
		{SEA_CAVE_SURVIVOR, "CgkI-ba6iLcaEAIQJQ" },
		{LAB_SURVIVOR, "CgkI-ba6iLcaEAIQJg" },
		{SKY_SURVIVOR, "CgkI-ba6iLcaEAIQJw" },
		{INTESTINESS_SURVIVOR, "CgkI-ba6iLcaEAIQKA" },
		{HIDDEN_OBJECTS_01, "CgkI-ba6iLcaEAIQKQ" },
		{HIDDEN_OBJECTS_02, "CgkI-ba6iLcaEAIQKg" },
		{HIDDEN_OBJECTS_03, "CgkI-ba6iLcaEAIQKw" },
		{HIDDEN_OBJECTS_04, "CgkI-ba6iLcaEAIQLA" },
		{HIDDEN_OBJECTS_05, "CgkI-ba6iLcaEAIQLQ" },
		{HIDDEN_OBJECTS_06, "CgkI-ba6iLcaEAIQLg" },
		{HIDDEN_OBJECTS_07, "CgkI-ba6iLcaEAIQLw" },
		{SPEED_RUN_01, "CgkI-ba6iLcaEAIQMA" },
		{SPEED_RUN_02, "CgkI-ba6iLcaEAIQMQ" },
		{SPEED_RUN_03, "CgkI-ba6iLcaEAIQMg" },
		{SPEED_RUN_04, "CgkI-ba6iLcaEAIQMw" },
		{SPEED_RUN_05, "CgkI-ba6iLcaEAIQNA" },
		{SPEED_RUN_06, "CgkI-ba6iLcaEAIQNQ" },
		{SPEED_RUN_07, "CgkI-ba6iLcaEAIQNg" },
		{SPEED_RUN_08, "CgkI-ba6iLcaEAIQNw" }
	};
	
	/// <summary>
	/// Submits only when signed in and the leaderboard id has a mapping; an unmapped id is dropped
	/// without a log.
	/// </summary>
	public static void ReportScore(long score, string leaderboardID)
	{
        if (!_authenticated) return;
		
		string leaderboardUID = FromUIDToGooglePlayID(leaderboardID);
		if (leaderboardUID != null) PlayGameServices.submitScore(leaderboardUID, score, String.Empty);
	}
	
	/// <summary>
	/// Grants an achievement once. If the save already has it, nothing happens, platform call
	/// included. Otherwise the UID is saved before the sign-in check, so an unlock earned while
	/// signed out is kept locally for UpdateAchievements to report later.
	/// </summary>
	public static void ReportAchievement(string achievementID)
	{
		if (achievementID == null) return;
		
		if (!HasAchievement(achievementID))
		{
			AchievementData achievementData = GetAchievementDataByNameID(achievementID);
			
			if (achievementData != null) 
			{
				// An id without a GameData entry is not saved, so HasAchievement still treats it
				// as unearned on the next call.
				SaveManager.AddAchievement(achievementData.UID);
			}
			else
			{
				Debug.LogWarning("Social / Achievement is not present in GameData !!!");
			}
			
	        if (!_authenticated) return;
			
			string achievementUID = FromUIDToGooglePlayID(achievementID);
			if (achievementUID != null)
			{
				// Revealed first, then unlocked with the current banner flag.
				PlayGameServices.revealAchievement(achievementUID);
				PlayGameServices.unlockAchievement(achievementUID, showAchievementCompletionBanner);
			}
		}
	}
	
	/// <summary>
	/// When signed out, starts a forced sign-in and returns false; the caller must call again once
	/// sign-in succeeds.
	/// </summary>
	public static bool ShowAchievementsUI()
	{
		if (!_authenticated) 
		{
			Authenticate(true);
			return false;
		}
		
		PlayGameServices.showAchievements();
		return true;
	}
	
	/// <summary>
	/// Returns false without retrying sign-in, unlike ShowAchievementsUI.
	/// </summary>
	public static bool ShowLeaderboardUI()
	{
        if (!_authenticated) return false;
		
		PlayGameServices.showLeaderboards();
		return true;
	}
	
	#endregion
	
	/// <summary>
	/// Entries the platform marks complete are added to the save; entries it marks incomplete while
	/// the save has them are reported at 100 percent. The banner is off during the loop and on
	/// after it. The id lists must already exist, so Init must run first.
	/// </summary>
	public static void UpdateAchievements( )
	{
        if (!_authenticated) return;
		
        // The callback runs when the load finishes; a null list leaves everything unchanged,
        // banner flag included.
        Social.LoadAchievements (achievements => {
			if (achievements != null) {
				ShowDefaultAchievementCompletionBanner(false);
				foreach (IAchievement achievement in achievements) {
					if (achievement == null) continue;
					
					string achievementID = achievement.id;
					
					if (achievementID == null) continue;
					
					// Looked up as a GameData SKU; when nothing matches, the save is left alone
					// but the id is still added to a list below.
					AchievementData achievementData = GetAchievementDataByNameID(achievementID);
					
					if (achievement.completed)
					{
						if (achievementData != null && !HasAchievement(achievementData.UID))
						{
							SaveManager.AddAchievement(achievementData.UID);
						}
						_completedAchievements.Add(achievementID);
					}
					else
					{
						if (achievementData != null && HasAchievement(achievementData.UID))
						{
							// Progress 100.0 marks it complete; the outcome is only logged.
							Social.ReportProgress(achievementID, 100.0, (bool reportSuccess) => 
							{
								if (reportSuccess) 
								{
									Debug.Log("Social / " + achievementID + ", Reported achievement succesfully");
								}
								else
								{
									Debug.Log("Social / " + achievementID + ", Failed to report achievement");
								}
							});
						}
						_reportedAchievements.Add(achievementID);
					}
				}
				ShowDefaultAchievementCompletionBanner(true);
			}
		});
	}
	
	/// <summary>
	/// Sets the flag passed to later unlockAchievement calls.
	/// </summary>
	public static void ShowDefaultAchievementCompletionBanner(bool value)
	{
		showAchievementCompletionBanner = value;	
	}
	
	/// <summary>
	/// Counts one bone and tests exact totals, so each achievement fires only on the call that
	/// reaches its count: the 3rd bone grants BONE_GNAWER, the 36th BONE_COLLECTOR. A total seeded
	/// past a count by InitCache never fires that case.
	/// </summary>
	public static void ReportBoneCollected()
	{
		bonesCollected++;
		switch (bonesCollected)
		{
			case 3: ReportAchievement(BONE_GNAWER); break;
			case 36: ReportAchievement(BONE_COLLECTOR); break;
			case 71: ReportAchievement(BONE_TYCOON); break;
			case 72: ReportAchievement(BONE_NINJA); break;
		}
	}
	
	/// <summary>
	/// A threshold test, so every call from the 11th bulb on reaches ReportAchievement, which
	/// returns early once the achievement is saved.
	/// </summary>
	public static void ReportBulbsCollected()
	{
		bulbsCollected++;
		if (bulbsCollected >= 11) ReportAchievement(BULB_TYCOON);
	}
	
	/// <summary>
	/// Distance reporters add to a running total and test a threshold; ReportAchievement ignores
	/// repeats. A total of 990 plus 15 gives 1005, crossing 1000.
	/// </summary>
	public static void ReportBubbleTraveledMeters(float meters)
	{
		bubbleTraveledMeters+= meters;
		if (bubbleTraveledMeters >= 1000) ReportAchievement(BUBBLE_RIDER);
	}
	
	/// <summary>
	/// Only accumulated; no achievement here depends on foot distance.
	/// </summary>
	public static void ReportFootTraveledMeters(float meters)
	{
		footTraveledMeters+= meters;
	}
	
	public static void ReportCloudTraveledMeters(float meters)
	{
		cloudTraveledMeters+= meters;
		if (cloudTraveledMeters >= 500) ReportAchievement(CLOUD_RIDER);
	}
	
	public static void ReportFishTraveledMeters(float meters)
	{
		fishTraveledMeters+= meters;
		if (fishTraveledMeters >= 50) ReportAchievement(FISH_RIDER);
	}
	
	public static void ReportFishFeeded()
	{
		fishFeeded++;
		if (fishFeeded >= 20) ReportAchievement(FISH_FEEDER);
	}
	
	/// <summary>
	/// Adds a whole batch, so one call with 60 passes the 50 threshold at once.
	/// </summary>
	public static void ReportFliesKilled(int flies)
	{
		fliesKilled+= flies;
		if (fliesKilled >= 50) ReportAchievement(THE_LORD_OF_FLIES);
	}
	
	
	/// <summary>
	/// Finds the level's position in Internal_LevelData and grants the achievement for positions 0
	/// to 7. An unknown UID leaves levelNumber at -1, and positions past 7 match no case; both
	/// report nothing.
	/// </summary>
	public static void ReportLevelCompletedAchievement(int LevelUID)
	{
		int levelNumber = -1;
		for (int i = 0; i < GameData.data.Internal_LevelData.Count; i++)
		{
			if (GameData.data.Internal_LevelData[i].UID == LevelUID)
			{
				levelNumber = i;
				break;
			}
		}
		
		string reportMessage = null;
		switch (levelNumber)
		{
			case 0: reportMessage = MIMPI_LIVES; break;
			case 1: reportMessage = DIVING_RANGE; break;
			case 2: reportMessage = JUNGLE_MASTER; break;
			case 3: reportMessage = UPSIDE_DOWN; break;
			case 4: reportMessage = STEADY_SWIMMER; break;
			case 5: reportMessage = LAB_RAT; break;
			case 6: reportMessage = THE_DREAM_IS_COLLAPSING; break;
			case 7: reportMessage = RABBIT_CRUSHA; break;
		}
		
		if (reportMessage != null) ReportAchievement(reportMessage);
	}
	
	/// <summary>
	/// Same position lookup; an unmatched level logs a message instead of reporting.
	/// </summary>
	public static void ReportLevelScavengedAchievement(int LevelUID)
	{
		int levelNumber = -1;
		for (int i = 0; i < GameData.data.Internal_LevelData.Count; i++)
		{
			if (GameData.data.Internal_LevelData[i].UID == LevelUID)
			{
				levelNumber = i;
				break;
			}
		}
		
		string reportMessage = null;
		switch (levelNumber)
		{
			case 0: reportMessage = DREAM_SCAVENGER; break;
			case 1: reportMessage = SEA_SCAVENGER; break;
			case 2: reportMessage = JUNGLE_SCAVENGER; break;
			case 3: reportMessage = GRAVITY_SCAVENGER; break;
			case 4: reportMessage = SEA_CAVE_SCAVENGER; break;
			case 5: reportMessage = LAB_SCAVENGER; break;
			case 6: reportMessage = SKY_SCAVENGER; break;
			case 7: reportMessage = INTESTINES_SCAVENGER; break;
		}
		
		if (reportMessage != null) ReportAchievement(reportMessage);
		else Debug.Log("Social / Scavenge level failed, reportMessage is null!");
	}
	
	/// <summary>
	/// Same position lookup for the no-death achievements; an unmatched level reports nothing and
	/// logs nothing.
	/// </summary>
	public static void ReportLevelCompletedWithoutDeath(int LevelUID)
	{
		int levelNumber = -1;
		for (int i = 0; i < GameData.data.Internal_LevelData.Count; i++)
		{
			if (GameData.data.Internal_LevelData[i].UID == LevelUID)
			{
				levelNumber = i;
				break;
			}
		}

		string reportMessage = null;
		switch (levelNumber)
		{
			case 0: reportMessage = DREAM_SURVIVOR; break;
			case 1: reportMessage = SEA_SURVIVOR; break;
			case 2: reportMessage = JUNGLE_SURVIVOR; break;
			case 3: reportMessage = ANTI_G_SURVIVOR; break;
			case 4: reportMessage = SEA_CAVE_SURVIVOR; break;
			case 5: reportMessage = LAB_SURVIVOR; break;
			case 6: reportMessage = SKY_SURVIVOR; break;
			case 7: reportMessage = INTESTINESS_SURVIVOR; break;
		}
		
		if (reportMessage != null) ReportAchievement(reportMessage);

	}

	/// <summary>
	/// Granted with no condition; ReportAchievement makes repeats a no-op.
	/// </summary>
	public static void ReportCollectRareBone()
	{
		ReportAchievement(TWEAKER);
	}
	
	/// <summary>
	/// Uses the caller's count, not improvedBestTimeCount, and matches only the exact values 2 and
	/// 4.
	/// </summary>
	public static void ReportImprovedBestTime(int totalCount)
	{
		switch (totalCount)
		{
			case 2: ReportAchievement(SPEED_IMPROVEMENT); break;
			case 4: ReportAchievement(USAIN_BOLT); break;
		}	
	}
	
	/// <summary>
	/// Turns seconds into hundredths for the score, so 12.34 s becomes 1234. The leaderboard is
	/// picked by level position as in the other lookups, and ReportScore drops the score while
	/// signed out.
	/// </summary>
	public static void ReportBestTime(float time, int LevelUID)
	{
		long convertedTime = (long)Mathf.RoundToInt(time * 100f);		
		
		int levelNumber = -1;
		for (int i = 0; i < GameData.data.Internal_LevelData.Count; i++)
		{
			if (GameData.data.Internal_LevelData[i].UID == LevelUID)
			{
				levelNumber = i;
				break;
			}
		}
		
		string reportMessage = null;
		switch (levelNumber)
		{
			case 0: reportMessage = SPEED_RUN_01; break;
			case 1: reportMessage = SPEED_RUN_02; break;
			case 2: reportMessage = SPEED_RUN_03; break;
			case 3: reportMessage = SPEED_RUN_04; break;
			case 4: reportMessage = SPEED_RUN_05; break;
			case 5: reportMessage = SPEED_RUN_06; break;
			case 6: reportMessage = SPEED_RUN_07; break;
			case 7: reportMessage = SPEED_RUN_08; break;
		}
		
		if (reportMessage != null) ReportScore(convertedTime, reportMessage); 
	}
	
	/// <summary>
	/// Returns null for an unmapped id instead of throwing.
	/// </summary>
	public static string FromUIDToGooglePlayID(string UID)
	{
		if ( UID_GOOGLE_PLAY_UID.ContainsKey(UID) )	return UID_GOOGLE_PLAY_UID[UID];
		else return null;
	}
	
	/// <summary>
	/// Builds the reverse map on first use.
	/// </summary>
	public static string FromGooglePlayIDToUID(string GooglePlayUID)
	{
		CreateInvertedDictionary();
		if ( GOOGLE_PLAY_UID_UID.ContainsKey(GooglePlayUID) ) return GOOGLE_PLAY_UID_UID[GooglePlayUID];
		else return null;
	}
	
	/// <summary>
	/// Dictionary.Add throws on a repeated key, so every Play Games id in the forward map must be
	/// distinct.
	/// </summary>
	protected static void CreateInvertedDictionary()
	{
		if (GOOGLE_PLAY_UID_UID == null)
		{
			GOOGLE_PLAY_UID_UID = new Dictionary<string, string>();
			
			Dictionary<string, string>.Enumerator enumerator = UID_GOOGLE_PLAY_UID.GetEnumerator();
			while (enumerator.MoveNext()) 
			{
				GOOGLE_PLAY_UID_UID.Add(enumerator.Current.Value, enumerator.Current.Key);
			}
		}
	}
	
    /// <summary>
    /// Picks an entry by position: chosen = RoundToInt(value * (Count - 1)) lies in 0..Count-1, and
    /// the two end positions are half as likely because rounding gives them half-width ranges. With
    /// 56 entries, value 0.5 gives 27.5, rounded to 28.
    /// </summary>
    public static string GetRandomGoogleID()
    {
        int count = 0;
        int chosen = Mathf.RoundToInt(UnityEngine.Random.value * (UID_GOOGLE_PLAY_UID.Count - 1));

        // The dictionary API does not promise an enumeration order, so a position gives no fixed
        // entry.
        foreach (KeyValuePair<string, string> kV in UID_GOOGLE_PLAY_UID)
        {
            if (count == chosen) return kV.Value;
            count++;
        }

        return null;
    }

	/// <summary>
	/// One achievement per scene value; any other enum value reports nothing.
	/// </summary>
	public static void ReportHiddenObjectsCompleted(HiddenObjects.HIDDEN_OBJECTS hiddenObjectsScene)
	{
		switch (hiddenObjectsScene)
		{
			case HiddenObjects.HIDDEN_OBJECTS.HIDDEN_OBJECTS_01:
				ReportAchievement(HIDDEN_OBJECTS_01);
				break;
			case HiddenObjects.HIDDEN_OBJECTS.HIDDEN_OBJECTS_02:
				ReportAchievement(HIDDEN_OBJECTS_02);
				break;
			case HiddenObjects.HIDDEN_OBJECTS.HIDDEN_OBJECTS_03:
				ReportAchievement(HIDDEN_OBJECTS_03);
				break;
			case HiddenObjects.HIDDEN_OBJECTS.HIDDEN_OBJECTS_04:
				ReportAchievement(HIDDEN_OBJECTS_04);
				break;
			case HiddenObjects.HIDDEN_OBJECTS.HIDDEN_OBJECTS_05:
				ReportAchievement(HIDDEN_OBJECTS_05);
				break;
			case HiddenObjects.HIDDEN_OBJECTS.HIDDEN_OBJECTS_06:
				ReportAchievement(HIDDEN_OBJECTS_06);
				break;
			case HiddenObjects.HIDDEN_OBJECTS.HIDDEN_OBJECTS_07:
				ReportAchievement(HIDDEN_OBJECTS_07);
				break;
		}
	}
}
