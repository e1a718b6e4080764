/*
 * The game's design data: levels in game order, checkpoints, bones, bulbs, hint zones, skins, mega packs,
 * comics and achievements. data is read on first use from the JSON file Resources/GameData.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

public class GameData{
	public const string RESOURCE = "GameData";

	/// <summary>
	/// Load runs only while _data is null. When the resource is missing, Load logs an error and
	/// returns null, so every later access of data tries again, logs again and hands callers null.
	/// </summary>
	protected static GameData _data;
	public static GameData data{
		get{
			if(_data == null) _data = Load();
			return _data;
		}
	}

	public List<LevelData> Internal_LevelData = new List<LevelData>();
	public DataManager<CheckPointData> checkPointManager = new DataManager<CheckPointData>();
	public DataManager<BoneData> boneManager = new DataManager<BoneData>();
	public DataManager<BulbData> bulbManager = new DataManager<BulbData>();
	public DataManager<HintData> hintManager = new DataManager<HintData>();
	public DataManager<SkinData> skinManager = new DataManager<SkinData>();
	public DataManager<MegaPackData> megaPackManager = new DataManager<MegaPackData>();
	public DataManager<ComicsData> comicsManager = new DataManager<ComicsData>();
	public DataManager<AchievementData> achievementManager = new DataManager<AchievementData>();

	/// <summary>
	/// Linear scan in game order that skips null entries. It returns the first level with a
	/// matching UID, or null when none matches.
	/// </summary>
	public LevelData GetLevel(int UID){
		for(int i = 0; i < Internal_LevelData.Count; i++){
			if(Internal_LevelData[i] != null && Internal_LevelData[i].UID == UID) return Internal_LevelData[i];
		}
		return null;
	}

	public LevelData[] GetLevels(){
		return Internal_LevelData.ToArray();
	}

	protected static GameData Load(){
		TextAsset asset = Resources.Load(RESOURCE) as TextAsset;
		if(asset == null){
			Debug.LogError("GameData / " + RESOURCE + " not found in Resources");
			return null;
		}
		// Json.NET fills public fields by name. Fields absent from the JSON keep their
		// initialisers here, such as the empty lists and managers.
		return JsonConvert.DeserializeObject<GameData>(asset.text);
	}
}
