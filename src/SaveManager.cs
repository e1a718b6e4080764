/*
 * Keeps the game's whole save state in one static SaveSlots object, which holds three player slots
 * plus payment data shared by all of them, and stores it in PlayerPrefs as base64 text of a
 * BinaryFormatter stream. Load reads up to four stored copies (local, backup, default, cloud) and
 * merges them with ResolveConflicts, which only adds progress: larger counts win, true flags stay
 * true and arrays become unions. Most public accessors call Init first, which creates the AutoSave
 * object once and loads on first use, so _saveSlots is set before they read it. Save writes the
 * local key and Backup writes the backup key. UnsafeSave turns merging off for one forced write,
 * so removals made by the reset and clear methods are not merged back in from the stored copies.
 */
using System;
using System.IO;
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// Save manager - saves game / serializes saves / etc.
/// </summary>
public class SaveManager
{
	/// <summary>
	/// Written as a string under LOCAL_DEMO_VERSION the first time a demo build loads.
	/// </summary>
	public const int appVersion             = 10111;
	/// <summary>
	/// The four keys below are read in this order by CompareSaveWithBackups; of these, this class
	/// writes only the local and backup keys.
	/// </summary>
	public const string LOCAL_PLAYER_DATA   = "localPlayerData";
	public const string BACKUP_PLAYER_DATA  = "backupPlayerData";
	public const string DEFAULT_PLAYER_DATA = "defaultPlayerData";
	public const string CLOUD_PLAYER_DATA   = "cloudPlayerData";
	public const string LOCAL_DEMO_VERSION  = "localDemoVersion";
    public const string PAYWALL_SCENE       = "payWall";

    public delegate void OnVolumeChanged();
    /// <summary>
    /// Destroy sets both of these to null.
    /// </summary>
    public static OnVolumeChanged onMasterSoundVolumeChanged;
    public static OnVolumeChanged onMasterMusicVolumeChanged;

	/// <summary>
	/// Null until Load runs; Reset sets it back to null, so the next accessor that calls Init
	/// reloads it from PlayerPrefs.
	/// </summary>
	protected static SaveSlots _saveSlots;
    public static SaveSlots slots
    {
        get { return _saveSlots; }
    }
    /// <summary>
    /// While true, Save merges the stored copies into the current state first, but only when the
    /// save is forced or the state is null; UnsafeSave clears it for the length of one call.
    /// </summary>
    public static bool mergeSaveData = true;

	/// <summary>
	/// Goes through GetCurrentSlot, so reading a volume can trigger Init and a full Load.
	/// </summary>
	public static float masterSoundVolume { get { return GetCurrentSlot().settings.soundVolume; } }
	public static float masterMusicVolume { get { return GetCurrentSlot().settings.musicVolume; } }

	/// <summary>
	/// Created by Init and destroyed by Reset or Destroy.
	/// </summary>
	protected static AutoSave AutoSaveInstance;

    /// <summary>
    /// True for the bundled store type, otherwise true when the payments record any mega pack, any
    /// skin or a positive bulb count, or, in a demo build only, an unlocked demo.
    /// </summary>
    public static bool isPayingUser
    {
        get
        {
            if ( PaymentManager.storeType == STORE_TYPE.BUNDLED ) return true;

            // Does not call Init, so before anything has loaded the save this returns false for
            // non-bundled stores.
            if ( _saveSlots == null ) return false;
            if ( _saveSlots.payments == null ) return false;

            bool result = false;
            if ( _saveSlots.payments.megaPacks != null && _saveSlots.payments.megaPacks.Length > 0 )
            {
                Debug.Log("User bought " + _saveSlots.payments.megaPacks.Length + " megaPacks");
                result = true;
            }
            if ( _saveSlots.payments.skins != null && _saveSlots.payments.skins.Length > 0 )
            {
                Debug.Log("User bought " + _saveSlots.payments.skins.Length + " skins");
                result = true;
            }
            if ( _saveSlots.payments.bulbs > 0 )
            {
                Debug.Log("User bought " + _saveSlots.payments.bulbs + " bulbs");
                result = true;
            }
            if ( PaymentManager.isDemo && _saveSlots.payments.unlockedDemo )
            {
                Debug.Log("Unlocked Demo");
                result = true;
            }
            return result;
        }
    }

    /// <summary>
    /// Builds the in-memory state from every stored copy, falls back to an empty SaveSlots when
    /// none can be read, applies the demo rules, then fills in default checkpoints and skins.
    /// </summary>
    public static void Load()
    {
        SaveSlots reloadSlots = null;
        // reloadSlots starts as null, so the first stored copy that deserializes is taken whole
        // and each later copy is merged into it.
        CompareSaveWithBackups( ref reloadSlots );
        
        if ( reloadSlots == null )
        {
            Debug.Log("SaveManager / Load() / Previous save does not exist, creating new");
            _saveSlots = new SaveSlots();
        }
        else
        {
            _saveSlots = reloadSlots;
        }

        if ( PaymentManager.isDemo )
        {
            if ( !PlayerPrefs.HasKey(LOCAL_DEMO_VERSION) )
            {
                Debug.Log("Save Key");
                PlayerPrefs.SetString(LOCAL_DEMO_VERSION, SaveManager.appVersion.ToString());
            }
        }
        else
        {
            Debug.Log("This is not Demo!");
            // Non-demo builds always mark the demo as unlocked, and this reaches disk with the
            // next save.
            _saveSlots.payments.unlockedDemo = true;
        }

        Debug.Log("unlockedDemo: " + unlockedDemo);

        // Runs after merging, so defaults only fill arrays that are still null or empty and never
        // replace stored progress.
        InitDefaultSaveState();
    }

    /// <summary>
    /// Local is read first, so when it deserializes it becomes the base object and backup, default
    /// and cloud only add to it; a key whose text cannot be deserialized yields null, which
    /// ResolveConflicts ignores.
    /// </summary>
    protected static void CompareSaveWithBackups( ref SaveSlots input )
    {
        if ( PlayerPrefs.HasKey(LOCAL_PLAYER_DATA) )
        {
            ResolveConflicts( ref input, Deserialize(PlayerPrefs.GetString(LOCAL_PLAYER_DATA)) );
        }
        if ( PlayerPrefs.HasKey(BACKUP_PLAYER_DATA) )
        {
            ResolveConflicts( ref input, Deserialize(PlayerPrefs.GetString(BACKUP_PLAYER_DATA)) );
        }
        if ( PlayerPrefs.HasKey(DEFAULT_PLAYER_DATA) )
        {
            ResolveConflicts( ref input, Deserialize(PlayerPrefs.GetString(DEFAULT_PLAYER_DATA)) );
        }
        if ( PlayerPrefs.HasKey(CLOUD_PLAYER_DATA) )
        {
            ResolveConflicts( ref input, Deserialize(PlayerPrefs.GetString(CLOUD_PLAYER_DATA)) );
        }
    }
    /// <summary>
    /// Merges a cloud save string into the state in memory without writing anything; when nothing
    /// has loaded yet the cloud data becomes the whole state. Null or empty strings are ignored.
    /// </summary>
    public static void ResolveConflictsFromCloud( string cloudBackup )
    {
        if ( cloudBackup == null ) return;
        if ( cloudBackup.Length == 0 ) return;
    
        SaveSlots cloudSaveData = Deserialize(cloudBackup);
        ResolveConflicts( ref _saveSlots, cloudSaveData );
    }
    /// <summary>
    /// Merges backup into input in place; input is kept and backup can only add to it. Example:
    /// bulbs 3 against 5 gives 5, and skins [1,2] against [2,4] gives [1,2,4]. Both objects must
    /// have non-null payments.
    /// </summary>
    protected static void ResolveConflicts( ref SaveSlots input, SaveSlots backup )
    {
        if ( input == null )
        {
            // The backup object itself becomes the state, not a copy, so later merges in the same
            // load change that object.
            if ( backup != null ) input = backup;
            return;
        }
        if ( backup == null ) return;

        // Purchased bulbs take the larger of the two counts; they are not added together.
        if ( input.payments.bulbs < backup.payments.bulbs )
            input.payments.bulbs = backup.payments.bulbs;
        
        if ( backup.payments.unlockedDemo ) 
            input.payments.unlockedDemo = true;
        
        ResolveConflictsArray( ref input.payments.skins, backup.payments.skins );
        ResolveConflictsArray( ref input.payments.megaPacks, backup.payments.megaPacks );

        // Each of the three slots is merged on its own by ResolveConflictsSlot.
        ResolveConflictsSlot( ref input.slot0, backup.slot0 );
        ResolveConflictsSlot( ref input.slot1, backup.slot1 );
        ResolveConflictsSlot( ref input.slot2, backup.slot2 );
    }

    /// <summary>
    /// Appends backup values that input lacks. Example: input [1,2,2] and backup [2,3,3]: every
    /// backup 2 is removed while scanning input, leaving [3,3], so the result is [1,2,2,3,3].
    /// Duplicates are not removed from input or from the remaining backup values. When nothing is
    /// appended, inputArray keeps its original array.
    /// </summary>
    protected static void ResolveConflictsArray( ref int[] inputArray, int[] backupArray )
    {
        if ( backupArray == null ) return;
        if ( backupArray.Length == 0 ) return;

        if ( inputArray == null )
        {
            // Cloned so the merged state does not share an array with the backup save.
            inputArray = (int[])backupArray.Clone();
            return;
        }
        if ( inputArray.Length == 0 )
        {
            inputArray = (int[])backupArray.Clone();
            return;
        }
        List<int> input  = new List<int>(inputArray);
        List<int> backup = new List<int>(backupArray);
        
        for ( int i = 0; i < input.Count; i++ )
        {
            for ( int j = 0; j < backup.Count; j++ )
            {
                if ( input[i] == backup[j] )
                {
                    backup.RemoveAt(j);
                    // Step back because RemoveAt shifts the next element into index j, which must
                    // still be compared.
                    j--;
                }
            }
        }
        if ( backup.Count > 0 )
        {
            input.AddRange(backup);
            inputArray = input.ToArray();
        }
    }

    /// <summary>
    /// Replaces input with fresh SaveHintData copies of the non-null backup entries, so no hint
    /// objects are shared; if every backup entry is null, input becomes an empty array.
    /// </summary>
    protected static void CloneHintsArray( ref SaveHintData[] input, SaveHintData[] backup )
    {
        if ( backup == null ) return;
        if ( backup.Length == 0 ) return;

        List<SaveHintData> output = new List<SaveHintData>();
        for ( int i = 0; i < backup.Length; i++ )
        {
            if ( backup[i] == null ) continue;
            output.Add( new SaveHintData(backup[i].UID, backup[i].count) );
        }
        input = output.ToArray();
    }
    /// <summary>
    /// Merges hints by UID: a matching UID keeps the higher count, UIDs found only in backup are
    /// appended as copies, and null entries in input are dropped. Example: input {7:1} and backup
    /// {7:3, 9:2} give {7:3, 9:2}. Unlike the int arrays, inputArray is always reassigned once both
    /// sides are non-empty.
    /// </summary>
    protected static void ResolveConflictsHints( ref SaveHintData[] inputArray, SaveHintData[] backupArray )
    {
        if ( backupArray == null ) return;
        if ( backupArray.Length == 0 ) return;

        if ( inputArray == null )
        {
            CloneHintsArray(ref inputArray, backupArray);
            return;
        }
        if ( inputArray.Length == 0 )
        {
            CloneHintsArray(ref inputArray, backupArray);
            return;
        }
        List<SaveHintData> input = new List<SaveHintData>(inputArray);
        List<SaveHintData> backup = new List<SaveHintData>();
        for ( int i = 0; i < backupArray.Length; i++ )
        {
            if ( backupArray[i] == null ) continue;
            // Copies backup entries so the counts raised or appended here do not alias objects
            // owned by the backup save.
            backup.Add( new SaveHintData(backupArray[i].UID, backupArray[i].count) );
        }
        
        for ( int i = 0; i < input.Count; i++ )
        {
            if ( input[i] == null )
            {
                // Null input entries are removed; i steps back so the entry shifted into i is
                // still checked.
                input.RemoveAt(i);
                i--;
                continue;
            }
            for ( int j = 0; j < backup.Count; j++ )
            {
                if ( backup[j] == null )
                {
                    backup.RemoveAt(j);
                    j--;
                    continue;
                }
                if ( input[i].UID == backup[j].UID )
                {
                    // Only raises a count, so a higher spent count in either copy wins.
                    if ( input[i].count < backup[j].count )
                        input[i].count = backup[j].count;

                    // A matched backup entry is consumed so it is not appended later; if backup
                    // repeats a UID, each repeat is compared and consumed against the first input
                    // entry with that UID.
                    backup.RemoveAt(j);
                    j--;
                }
            }
        }
        if ( backup.Count > 0 )
        {
            input.AddRange(backup);
        }
        inputArray = input.ToArray();
    }

    /// <summary>
    /// Merges one player slot: unlocked and completedGame stay true once either copy has them,
    /// collected bone and bulb totals take the larger value, and every progress array is unioned.
    /// When both copies have stats, the input's levelStats are left as they are.
    /// </summary>
    protected static void ResolveConflictsSlot( ref SavePlayerData input, SavePlayerData backup )
    {
        if ( input == null )
        {
            if ( backup != null ) input = backup;
            return;
        }
        if ( backup == null ) return;

        if ( backup.unlocked ) input.unlocked = true;
        if ( backup.completedGame ) input.completedGame = true;

        if ( input.stats == null )
        {
            // The backup stats object is used directly, not copied.
            if ( backup.stats != null )
                input.stats = backup.stats;
        }
        else if ( backup.stats != null )
        {
            if ( input.stats.bonesCollected < backup.stats.bonesCollected )
                input.stats.bonesCollected = backup.stats.bonesCollected;
            
            if ( input.stats.bulbsCollected < backup.stats.bulbsCollected )
                input.stats.bulbsCollected = backup.stats.bulbsCollected;
        }

        ResolveConflictsArray( ref input.checkpoints, backup.checkpoints );
        ResolveConflictsArray( ref input.bones, backup.bones );
        ResolveConflictsArray( ref input.bulbs, backup.bulbs );
        ResolveConflictsHints( ref input.hints, backup.hints );
        ResolveConflictsArray( ref input.tutorials, backup.tutorials );
        ResolveConflictsArray( ref input.achievements, backup.achievements );
        ResolveConflictsArray( ref input.comics, backup.comics );
    }

    /// <summary>
    /// Needs loaded game data; if the data, its checkpoint manager or the first checkpoint is
    /// missing, it returns before touching any slot. The UID of the first checkpoint and the first
    /// skin act as defaults, and an activeSkinUID of -1 means no skin has been chosen.
    /// </summary>
    protected static void InitDefaultSaveState()
    {
        if ( GameData.data == null ) return;
        if ( GameData.data.checkPointManager == null ) return;

        CheckPointData checkpoint = GameData.data.checkPointManager.GetItemByIndex(0);
        if ( checkpoint == null ) return;
        int default_checkpoint = checkpoint.UID;

        if ( !CheckArray(_saveSlots.slot0.checkpoints) )
            _saveSlots.slot0.checkpoints = new int[]{ default_checkpoint };

        if ( !CheckArray(_saveSlots.slot1.checkpoints) )
            _saveSlots.slot1.checkpoints = new int[]{ default_checkpoint };

        if ( !CheckArray(_saveSlots.slot2.checkpoints) )
            _saveSlots.slot2.checkpoints = new int[]{ default_checkpoint };

        // Assumes skinManager exists and has an item at index 0.
        int default_skin = GameData.data.skinManager.GetItemByIndex(0).UID;

        if ( _saveSlots.slot0.activeSkinUID == -1 )
            _saveSlots.slot0.activeSkinUID = default_skin;
        
        if ( _saveSlots.slot1.activeSkinUID == -1 )
            _saveSlots.slot1.activeSkinUID = default_skin;
        
        if ( _saveSlots.slot2.activeSkinUID == -1 )
            _saveSlots.slot2.activeSkinUID = default_skin;

        // Fills the owned skins with the default skin when it is null or empty, which makes the
        // default skin owned.
        if ( !CheckArray(_saveSlots.payments.skins) )
            _saveSlots.payments.skins = new int[]{ default_skin };
    }

    /// <summary>
    /// Replaces the current slot's checkpoints with every checkpoint UID in manager order and
    /// writes them straight away without merging.
    /// </summary>
    public static void UnlockAllCheckpoints()
    {
        CheckPointData[] allCheckpoints = GameData.data.checkPointManager.GetItems();
        SavePlayerData currentSlot = GetCurrentSlot();
        currentSlot.checkpoints = new int[ allCheckpoints.Length ];
        for ( int i = 0; i < allCheckpoints.Length; i++ )
        {
            currentSlot.checkpoints[i] = allCheckpoints[i].UID;
        }
        UnsafeSave();
    }
    /// <summary>
    /// Leaves only the first checkpoint. UnsafeSave is needed because a merging forced save would
    /// bring the older, longer lists back from the stored copies.
    /// </summary>
    public static void ResetAllCheckpoints()
    {
        SavePlayerData currentSlot = GetCurrentSlot();
        int DEFAULT_UID = GameData.data.checkPointManager.GetItemByIndex(0).UID;
        currentSlot.checkpoints = new int[]{ DEFAULT_UID };
        UnsafeSave();
    }
    /// <summary>
    /// Marks every bone as collected in the current slot and writes without merging.
    /// </summary>
    public static void CollectAllBones()
    {
        BoneData[] allBones = GameData.data.boneManager.GetItems();
        SavePlayerData currentSlot = GetCurrentSlot();
        currentSlot.bones = new int[ allBones.Length ];
        for ( int i = 0; i < allBones.Length; i++ )
        {
            currentSlot.bones[i] = allBones[i].UID;
        }
        UnsafeSave();
    }
    /// <summary>
    /// Empties the collected bones; as with the other resets, UnsafeSave keeps the stored copies
    /// from restoring them.
    /// </summary>
    public static void ResetAllBones()
    {
        SavePlayerData currentSlot = GetCurrentSlot();
        currentSlot.bones = new int[0];
        UnsafeSave();
    }
    /// <summary>
    /// Marks every bulb as collected in the current slot and writes without merging.
    /// </summary>
    public static void CollectAllBulbs()
    {
        BulbData[] allBulbs = GameData.data.bulbManager.GetItems();
        SavePlayerData currentSlot = GetCurrentSlot();
        currentSlot.bulbs = new int[ allBulbs.Length ];
        for ( int i = 0; i < allBulbs.Length; i++ )
        {
            currentSlot.bulbs[i] = allBulbs[i].UID;
        }
        UnsafeSave();
    }
    /// <summary>
    /// Empties the collected bulbs and writes without merging.
    /// </summary>
    public static void ResetAllBulbs()
    {
        SavePlayerData currentSlot = GetCurrentSlot();
        currentSlot.bulbs = new int[0];
        UnsafeSave();
    }

    /// <summary>
    /// False for null and for empty arrays, so both count as missing when defaults are applied.
    /// </summary>
    protected static bool CheckArray<T>( T[] array )
    {
        if ( array == null ) return false;
        if ( array.Length == 0 ) return false;
        return true;
    }

    /// <summary>
    /// Save system ignores ResolveConlicts.
    /// </summary>
    public static void UnsafeSave() 
    { 
        // Backup runs first so the backup key already holds the current state, and with merging
        // off Save(true) skips CompareSaveWithBackups; the flag is set back to true afterwards.
        mergeSaveData = false;

        Backup();
        Save(true);
        
        mergeSaveData = true;
    }
    /// <summary>
    /// Saves game to disk.
    /// </summary>
    public static void Save() { Save(false); }
    /// <summary>
    /// Saves game to disk.
    /// </summary>
    /// <param name="force">Flush to disk.</param>
    public static void Save( bool force ) 
    {   
        //Compare current save to backups and resolve conflicts
        if ( mergeSaveData == true )
        {
            // Merging happens only for forced saves or when nothing is loaded; in the second case
            // it reads the state back from the stored copies, so the save rewrites what was
            // stored.
            if ( force || _saveSlots == null )
            {
                CompareSaveWithBackups( ref _saveSlots );
            }
        }

        //Save
        if ( _saveSlots == null ) 
        {
            Debug.LogWarning("SaveManager / Save() / save is null!");
            return;
        }  
        string output = Serialize(_saveSlots);
        
        if ( output != null )
        {
            if ( output.Length > 0 )
            {
                // SetString updates PlayerPrefs in memory; only the forced path below calls
                // PlayerPrefs.Save to write it to disk.
                PlayerPrefs.SetString( LOCAL_PLAYER_DATA, output );
                Debug.Log("SaveManager / Save() / Saved to localPlayerData");
                
                if ( force ) 
                {
                    PlayerPrefs.Save();
                    Debug.Log("SaveManager / Save() / Forced Save to disk");
                }
            }
            else
            {
                Debug.LogWarning("SaveManager / Save() / Save string length is 0!");
            }
        }
        else
        {
            Debug.LogWarning("SaveManager / Save() / Save string is null!");
        }              
    }
    /// <summary>
    /// Serializes the current state and stores it under the backup key without flushing; it does
    /// nothing but log when the state is null or serializing fails.
    /// </summary>
    public static void Backup() 
    { 
        if ( _saveSlots == null ) 
        {
            Debug.LogWarning("SaveManager / Backup() / save is null!");
            return;
        }
        string output = Serialize(_saveSlots);
        if ( output != null )
        {
            if ( output.Length > 0 )
            {
                Backup( false, output );
            }
            else
            {
                Debug.LogWarning("SaveManager / Backup() / Save string length is 0!");
            }
        }
        else
        {
            Debug.LogWarning("SaveManager / Backup() / Save string is null!");
        }
    }
    /// <summary>
    /// Stores text that is already serialized under the backup key without flushing.
    /// </summary>
    public static void Backup( string output )
    {
        Backup( false, output );
    }
    /// <summary>
    /// Null or empty text is logged and ignored, so a failed serialization never overwrites an
    /// existing backup.
    /// </summary>
    public static void Backup( bool force, string output )
    {
        if ( output != null )
        {
            if ( output.Length > 0 )
            {
                PlayerPrefs.SetString( BACKUP_PLAYER_DATA, output );

                if ( force ) PlayerPrefs.Save();
            }
            else
            {
                Debug.LogWarning("SaveManager / Backup() / Save string length is 0!");
            }
        }
        else
        {
            Debug.LogWarning("SaveManager / Backup() / Save string is null!");
        }
    }
    /// <summary>
    /// BinaryFormatter output is base64 encoded so it fits in a PlayerPrefs string. Returns null
    /// for a null value or when serializing throws, and every caller checks for null before
    /// writing.
    /// </summary>
    private static string Serialize( SaveSlots value )
    {
        if ( value == null ) 
        {
            Debug.LogWarning("SaveManager / Serialize() / Save string is null!");            
            return null;
        }

        string output = null;
        using ( MemoryStream stream = new MemoryStream() )
        {
            BinaryFormatter bf = new BinaryFormatter();
            try
            {
                bf.Serialize(stream, value);
                stream.Flush();
                stream.Position = 0;
                output = Convert.ToBase64String( stream.ToArray() );
            }
            catch
            {
                Debug.LogWarning("SaveManager / Serialize() / Error! Cannot serialize save");            
            }
            stream.Close();
        }
        return output;
    }
    /// <summary>
    /// Deserialize into Save game structure.
    /// </summary>
    /// <param name="value">string to deserialize.</param>
    private static SaveSlots Deserialize( string value )
    {
        if ( value == null ) 
        {
            Debug.LogWarning("SaveManager / Deserialize() / Save string is null!");            
            return null;
        }
        if ( value.Length == 0 ) 
        {
            Debug.LogWarning("SaveManager / Deserialize() / Save string length is 0!");            
            return null;
        }

        SaveSlots output = null;

        byte[] data = null;
        bool success = true;
        try
        {
            data = Convert.FromBase64String(value);
        }
        catch
        {
            Debug.LogWarning("SaveManager / Deserialize() / Cannot Convert.FromBase64String");            
            success = false;
        }
        if (success) 
        {
            using ( MemoryStream stream = new MemoryStream(data) )
            {
                BinaryFormatter bf = new BinaryFormatter();
                // The binder must be set before Deserialize so every type named in the stream goes
                // through BindToType.
                bf.Binder = new SaveSerializationBinder();
                try
                {
                    stream.Seek(0, SeekOrigin.Begin);
                    // A stream whose root object is not a SaveSlots fails this cast, and that is
                    // caught below as well.
                    output = (SaveSlots)bf.Deserialize(stream);
                }
                catch
                {
                    Debug.LogWarning("SaveManager / Deserialize() / Error! Cannot deserialize save");            
                }
                stream.Close();
            }
        }
        return output;
    }

    /// <summary>
    /// Lets only save data types and plain system types be read back from a save.
    /// </summary>
    private sealed class SaveSerializationBinder : SerializationBinder
    {
        /// <summary>
        /// Resolves the type named in the stream; an unknown or refused type throws, which ends the
        /// whole deserialization.
        /// </summary>
        public override Type BindToType( string assemblyName, string typeName )
        {
            Type type = Type.GetType( typeName + ", " + assemblyName );
            if ( type == null || !IsAllowed(type) )
                throw new SerializationException("SaveManager / Deserialize() / Type not allowed: " + typeName);
            return type;
        }

        /// <summary>
        /// Arrays are judged by their element type and any type from the assembly that defines
        /// SaveSlots passes. From the core library, only primitives, enums, string, decimal,
        /// DateTime and System.Collections.Generic generics whose arguments all pass are allowed.
        /// Example: List&lt;int&gt; passes, while a core type such as Type is refused.
        /// </summary>
        private static bool IsAllowed( Type type )
        {
            if ( type.IsArray ) return IsAllowed( type.GetElementType() );
            if ( type.Assembly == typeof(SaveSlots).Assembly ) return true;
            if ( type.Assembly != typeof(int).Assembly ) return false;
            if ( type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime) ) return true;
            if ( type.IsGenericType && type.Namespace == "System.Collections.Generic" )
            {
                foreach ( Type argument in type.GetGenericArguments() )
                {
                    if ( !IsAllowed(argument) ) return false;
                }
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Safe to call repeatedly: AutoSave is created only when missing and the application is not
    /// quitting, and Load runs only while the state is null.
    /// </summary>
    public static void Init() 
    {
        if ( AutoSaveInstance == null && !AutoSave.AplicationQuitting )
        {
            Debug.Log("Create Auto Save");
            GameObject autosaveBehavior = new GameObject("AutoSave");
            AutoSaveInstance = autosaveBehavior.AddComponent<AutoSave>();
        }
        if ( _saveSlots == null ) Load();
    }
    /// <summary>
    /// Returns whether UID is present, not its index; a null array counts as not present.
    /// </summary>
    private static bool findIndex( int[] array, int UID )
    {
        if ( array == null ) return false;
        for ( int i = 0; i < array.Length; i++ ) 
        {
            if ( array[i] == UID ) return true;
        }
        return false;
    }

    public static SavePayments GetPayments()
    {
        Init();
        return _saveSlots.payments;
    }

    public static SavePlayerData GetCurrentSlot()
    {
        Init();
        return _saveSlots.GetCurrentSlot();
    }

    public static int currentSlotIndex
    {
        get { Init(); return _saveSlots.selectedSlot; }
    }

    /// <summary>
    /// Clamps the index to 0..2 and returns the previous selection; for example SelectSlot(5)
    /// selects slot 2.
    /// </summary>
    public static int SelectSlot(int index)
    {
        Init();
        int result = _saveSlots.selectedSlot;
        _saveSlots.selectedSlot = Mathf.Clamp(index, 0, 2);
        return result;
    }

    /// <summary>
    /// Clamps the index first, so -1 clears slot 0. It then reapplies the defaults and writes
    /// without merging, so stored copies do not restore the cleared progress.
    /// </summary>
    public static void ClearSlot(int index)
    {
        Init();
        index = Mathf.Clamp(index, 0, 2);
        if ( index == 1 ) _saveSlots.slot1 = new SavePlayerData();
        else if ( index == 2 ) _saveSlots.slot2 = new SavePlayerData();
        else _saveSlots.slot0 = new SavePlayerData();
        InitDefaultSaveState();
        UnsafeSave();
    }

    /// <summary>
    /// Clears whichever slot is selected.
    /// </summary>
    public static void ClearCurrentSlot()
    {
        Init();
        ClearSlot( _saveSlots.selectedSlot );
    }

    /// <summary>
    /// Drops the AutoSave object and the state without saving, so unsaved changes are lost and the
    /// next accessor reloads from PlayerPrefs.
    /// </summary>
    public static void Reset()
    {
        if ( AutoSaveInstance != null )
        {
	        AutoSaveInstance.DestroyGameObject();
			AutoSaveInstance = null;
		}
		_saveSlots = null;
	}

	/// <summary>
	/// Settings belong to the selected slot, so switching slots switches volumes.
	/// </summary>
	public static SavePlayerSettings GetSettings() { return GetCurrentSlot().settings; }

    public static int GetTotalBones() { return GetTotalBones(currentSlotIndex); }
    /// <summary>
    /// Counts the collected bone UIDs in the given slot; null counts as zero.
    /// </summary>
    public static int GetTotalBones( int slotIndex )
    {
        Init();
        SavePlayerData slotData = _saveSlots.GetSlot(slotIndex);
        int total = 0;
        if ( slotData.bones != null ) total = slotData.bones.Length;
        return Mathf.Clamp(total, 0, int.MaxValue);
    }
    public static int GetTotalBulbs() { return GetTotalBulbs(currentSlotIndex); }
    /// <summary>
    /// Available bulbs are purchased bulbs, plus the bulbs of each owned mega pack known to
    /// megaPackManager, plus bulbs collected in the slot, minus the hint counts in the slot.
    /// Example: 10 bought, one pack of 20, 5 collected and hint counts 3 and 4 give 10+20+5-7 = 28.
    /// Payments are shared by all slots, while collected bulbs and hints belong to one slot; a
    /// negative total shows as 0.
    /// </summary>
    public static int GetTotalBulbs( int slotIndex )
    {
        Init();
        SavePlayerData current = _saveSlots.GetSlot(slotIndex);

        int total = _saveSlots.payments.bulbs;

        if ( _saveSlots.payments.megaPacks != null )
        {
            int megasNum = _saveSlots.payments.megaPacks.Length;
            if ( megasNum > 0 )
            {
                MegaPackData item; 
                for ( int i = 0; i < megasNum; i++ )
                {
                    item = GameData.data.megaPackManager.GetItem(_saveSlots.payments.megaPacks[i]);
                    if ( item == null ) continue;
                    total += item.bulbs;
                }
            }
        }
        if ( current.bulbs != null )  total += current.bulbs.Length;
        if ( current.hints != null )
        {
            for ( int i = 0, n = current.hints.Length; i < n; i++ )
            {
                if ( current.hints[i] == null ) continue;
                total -= current.hints[i].count;
            }
        }
        return Mathf.Clamp(total, 0, int.MaxValue);
    }
    /// <summary>
    /// Adds the checkpoint to the current slot if it is absent, without saving.
    /// lastVisitedCheckpoint is only updated when appending to an existing list, not when the list
    /// starts as null.
    /// </summary>
    public static void AddCheckpoint( int UID )
    {
        Init();
        SavePlayerData slot = GetCurrentSlot();
        if ( slot.checkpoints == null )
        {
            slot.checkpoints = new int[]{ UID };
        }
        else
        {
            if ( !findIndex(slot.checkpoints, UID) ) 
            {
                List<int> temp = new List<int>(slot.checkpoints);
                temp.Add( UID );
                slot.checkpoints = temp.ToArray();
                slot.lastVisitedCheckpoint = UID;
            }
        }
    }
    public static bool HasCheckpoint( int UID )
    {
        Init();
        SavePlayerData slot = GetCurrentSlot();
        return findIndex(slot.checkpoints, UID);
    }
    /// <summary>
    /// Records a bone in the current slot if it is absent; like the other Add methods it does not
    /// save.
    /// </summary>
    public static void AddBone( int UID )
    {
        Init();
        SavePlayerData slot = GetCurrentSlot();
        if ( slot.bones == null )
        {
            slot.bones = new int[]{ UID };
        }
        else
        {
            if ( !findIndex(slot.bones, UID) ) 
            {
                List<int> temp = new List<int>(slot.bones);
                temp.Add( UID );
                slot.bones = temp.ToArray();
            }
        }
    }
    public static bool HasBone( int UID )
    {
        Init();
        SavePlayerData slot = GetCurrentSlot();
        return findIndex(slot.bones, UID);
    }
    /// <summary>
    /// Records a collected bulb in the current slot if it is absent, which raises GetTotalBulbs by
    /// one.
    /// </summary>
    public static void AddBulb( int UID )
    {
        Init();
        SavePlayerData slot = GetCurrentSlot();
        if ( slot.bulbs == null )
        {
            slot.bulbs = new int[]{ UID };
        }
        else
        {
            if ( !findIndex(slot.bulbs, UID) ) 
            {
                List<int> temp = new List<int>(slot.bulbs);
                temp.Add( UID );
                slot.bulbs = temp.ToArray();
            }
        }
    }
    public static bool HasBulb( int UID )
    {
        Init();
        SavePlayerData slot = GetCurrentSlot();
        return findIndex(slot.bulbs, UID);
    }
    /// <summary>
    /// Sets a hint's count to the given value, replacing the old count rather than adding to it, or
    /// adds a new entry. The search assumes no null entries, which the merge removes.
    /// </summary>
    public static void AddHint(int UID, int count)
    {
        Init();
        SavePlayerData slot = GetCurrentSlot();
        if ( slot.hints == null )
        {
            slot.hints = new SaveHintData[0];
        }
        bool hintExists = false;
        int hintIndex = 0;
        for ( hintIndex = 0; hintIndex < slot.hints.Length; hintIndex++ )
        {
            if ( slot.hints[hintIndex].UID == UID )
            {
                hintExists = true;
                break;
            }
        }
        // A loop that ends without a match leaves hintIndex equal to the length, so the flag, not
        // the index, tells whether the hint was found.
        if ( hintExists )
        {
            slot.hints[hintIndex].count = count;
        }
        else
        {
            List<SaveHintData> temp = new List<SaveHintData>(slot.hints);
            temp.Add( new SaveHintData(UID, count) );
            slot.hints = temp.ToArray();
        }
    }

    /// <summary>
    /// Raises a hint's count by one, or adds it with count 1; each counted hint takes one bulb from
    /// GetTotalBulbs.
    /// </summary>
    public static void AddHint(int UID)
    {
        Init();
        SavePlayerData slot = GetCurrentSlot();
        if ( slot.hints == null )
        {
            slot.hints = new SaveHintData[0];
        }
        bool hintExists = false;
        int hintIndex = 0;
        for ( hintIndex = 0; hintIndex < slot.hints.Length; hintIndex++ )
        {
            if ( slot.hints[hintIndex].UID == UID )
            {
                hintExists = true;
                break;
            }
        }
        if ( hintExists )
        {
            slot.hints[hintIndex].count++;
        }
        else
        {
            List<SaveHintData> temp = new List<SaveHintData>(slot.hints);
            temp.Add( new SaveHintData(UID, 1) );
            slot.hints = temp.ToArray();
        }
    }

    /// <summary>
    /// Returns the stored entry itself, so changing it changes the save, or null when absent. It
    /// also replaces a null hints array with an empty one.
    /// </summary>
    public static SaveHintData GetHint(int UID)
    {
        Init();
        SavePlayerData slot = GetCurrentSlot();
        if ( slot.hints == null ) 
        {
            slot.hints = new SaveHintData[0];
        }
        for ( int i = 0; i < slot.hints.Length; i++ )
        {
            if ( slot.hints[i].UID == UID )
            {
                return slot.hints[i];
            }
        }
        return null;
    }
    /// <summary>
    /// Records a tutorial in the current slot if it is absent.
    /// </summary>
    public static void AddTutorial( int UID )
    {
        Init();
        SavePlayerData slot = GetCurrentSlot();
        if ( slot.tutorials == null )
        {
            slot.tutorials = new int[]{ UID };
        }
        else
        {
            if ( !findIndex(slot.tutorials, UID) ) 
            {
                List<int> temp = new List<int>(slot.tutorials);
                temp.Add( UID );
                slot.tutorials = temp.ToArray();
            }
        }
    }
    public static bool HasTutorial( int UID )
    {
        Init();
        SavePlayerData slot = GetCurrentSlot();
        return findIndex(slot.tutorials, UID);
    }
    /// <summary>
    /// Records an achievement in the current slot if it is absent.
    /// </summary>
    public static void AddAchievement( int UID )
    {
        Init();
        SavePlayerData slot = GetCurrentSlot();
        if ( slot.achievements == null )
        {
            slot.achievements = new int[]{ UID };
        }
        else
        {
            if ( !findIndex(slot.achievements, UID) ) 
            {
                List<int> temp = new List<int>(slot.achievements);
                temp.Add( UID );
                slot.achievements = temp.ToArray();
            }
        }
    }
    public static bool HasAchievement( int UID )
    {
        Init();
        SavePlayerData slot = GetCurrentSlot();
        return findIndex(slot.achievements, UID);
    }
    /// <summary>
    /// Records a comic in the current slot if it is absent.
    /// </summary>
    public static void AddComics( int UID )
    {
        Init();
        SavePlayerData slot = GetCurrentSlot();
        if ( slot.comics == null )
        {
            slot.comics = new int[]{ UID };
        }
        else
        {
            if ( !findIndex(slot.comics, UID) ) 
            {
                List<int> temp = new List<int>(slot.comics);
                temp.Add( UID );
                slot.comics = temp.ToArray();
            }
        }
    }
    public static bool HasComics( int UID )
    {
        Init();
        SavePlayerData slot = GetCurrentSlot();
        return findIndex(slot.comics, UID);
    }
    /// <summary>
    /// Skins are stored in payments, so owning one applies to every slot.
    /// </summary>
    public static void AddSkin( int UID )
    {
        Init();

        if ( _saveSlots.payments.skins == null )
        {
            _saveSlots.payments.skins = new int[]{ UID };
        }
        else
        {
            if ( !findIndex(_saveSlots.payments.skins, UID) ) 
            {
                List<int> temp = new List<int>(_saveSlots.payments.skins);
                temp.Add( UID );
                _saveSlots.payments.skins = temp.ToArray();
            }
        }
    }
    public static bool HasMegaPack( int UID ) 
    { 
        Init(); 
        return findIndex(_saveSlots.payments.megaPacks, UID); 
    }
    /// <summary>
    /// Records the pack once, then grants its skins; calling it again for an owned pack still
    /// grants the skins.
    /// </summary>
    public static void AddMegaPack( int UID )
    {
        Init();
        if ( _saveSlots.payments.megaPacks == null )
        {
            _saveSlots.payments.megaPacks = new int[]{ UID };
        }
        else
        {
            if ( !findIndex(_saveSlots.payments.megaPacks, UID) ) 
            {
                List<int> temp = new List<int>(_saveSlots.payments.megaPacks);
                temp.Add( UID );
                _saveSlots.payments.megaPacks = temp.ToArray();
            }
        }
        RestoreMegaPack( UID );
    }
    /// <summary>
    /// Grants the skins listed by a mega pack; an unknown pack UID does nothing. AddSkin skips
    /// skins already owned, so repeating it is harmless, and AddSkin also calls Init.
    /// </summary>
    public static void RestoreMegaPack( int UID )
    {
        MegaPackData item = GameData.data.megaPackManager.GetItem( UID );
        if ( item != null ) 
        {
            if ( item.skins != null )
            { 
                for ( int i = 0; i < item.skins.Length; i++ )
                {
                    AddSkin( item.skins[i] );
                }
            }
        }
    }
    public static bool HasSkin( int UID )
    {
        Init();        
        return findIndex(_saveSlots.payments.skins, UID);
    }

    /// <summary>
    /// Clears save game and quits application.
    /// </summary>
    public static void ClearAllSaveData()
    {
        PlayerPrefs.DeleteAll();
        _saveSlots = new SaveSlots();
        UnsafeSave();
        Application.Quit();
    }

    /// <summary>
    /// Appends level stats only when no entry has that UID; an existing entry is left unchanged.
    /// Assumes the current slot has a stats object.
    /// </summary>
    public static void AddLevelStats(SavePlayerLevelStats stats)
    {
        if ( stats == null ) return;
        Init();
        
        SavePlayerData current = GetCurrentSlot();
        SavePlayerLevelStats levelStatsItem = GetLevelStats(stats.UID);
        if ( levelStatsItem == null )
        {
            current.stats.levelStats = AddItemToArray<SavePlayerLevelStats>( current.stats.levelStats, stats );
        }
        else
        {
            Debug.Log("SaveManager: Level Stats UID already exist, I give up!");
        }
    }
    /// <summary>
    /// Assumes levelStats is a non-null array; null entries are skipped.
    /// </summary>
    public static SavePlayerLevelStats GetLevelStats(int UID)
    {
        Init();
        SavePlayerData current = GetCurrentSlot();
        for ( int i = 0; i < current.stats.levelStats.Length; i++ )
        {
            if ( current.stats.levelStats[i] == null ) continue;
            if ( current.stats.levelStats[i].UID == UID )
            {
                return current.stats.levelStats[i];
            }
        }
        return null;
    }

    /// <summary>
    /// The level's stats must already exist through AddLevelStats, otherwise this only logs a
    /// warning; a checkpoint UID already present is left unchanged.
    /// </summary>
    public static void AddChecpointStats(int levelUID, SavePlayerCheckpointStats stats)
    {
        if ( stats == null ) return;
        Init();

        SavePlayerLevelStats levelStatsItem = GetLevelStats(levelUID);
        if ( levelStatsItem == null )
        {
            Debug.LogWarning("SaveManager / AddChecpointStats / " + levelUID + " no such level in stats!");
            return;
        }

        SavePlayerCheckpointStats checkpointStatsItem = GetCheckpointStats(levelStatsItem, stats.UID);
        if ( checkpointStatsItem == null )
        {
            levelStatsItem.checkpointStats = AddItemToArray<SavePlayerCheckpointStats>( levelStatsItem.checkpointStats, stats );
        }
        else
        {
            Debug.Log("SaveManager: Checkpoint Stats UID already exist, I give up!");
        }
    }

    /// <summary>
    /// Null level stats or a null checkpoint array give null before Init is called.
    /// </summary>
    public static SavePlayerCheckpointStats GetCheckpointStats(SavePlayerLevelStats levelStats, int UID)
    {
        if ( levelStats == null ) return null;
        if ( levelStats.checkpointStats == null ) return null;
        Init();
        for ( int i = 0; i < levelStats.checkpointStats.Length; i++ )
        {
            if ( levelStats.checkpointStats[i] == null ) continue;
            if ( levelStats.checkpointStats[i].UID == UID )
            {
                return levelStats.checkpointStats[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Always returns a new array: null entries are dropped and the item is appended without a
    /// duplicate check. Example: [a, null, b] plus c gives [a, b, c].
    /// </summary>
    protected static T[] AddItemToArray<T>( T[] array, T item )
    {
        if ( array == null ) return new T[]{ item };
        if ( array.Length == 0 ) return new T[]{ item };

        List<T> temp = new List<T>(array);
        for ( int i = 0; i < temp.Count; i++ )
        {
            if ( temp[i] == null ) 
            {
                temp.RemoveAt(i);
                i--;
            }
        }
        temp.Add(item);
        return temp.ToArray();
    }

    /*Demo*/
    public static bool unlockedDemo
    {
        // Returns true whatever payments.unlockedDemo holds.
        get 
        {   
            return true;
        }
    }

    /*Demo*/
    public static void UnlockDemo()
    {
        // Does not call Init, so the state must already be loaded; the plain Save writes the local
        // key without flushing to disk.
        _saveSlots.payments.unlockedDemo = true;
        Save();
    }

    /// <summary>
    /// Unlike Reset, keeps the loaded state and only removes AutoSave and the volume listeners.
    /// </summary>
    public static void Destroy()
    {
        if ( AutoSaveInstance != null ) AutoSaveInstance.DestroyGameObject();
        AutoSaveInstance = null;
        onMasterSoundVolumeChanged = null;
        onMasterMusicVolumeChanged = null;
    }
}
