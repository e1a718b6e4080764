/*
 * One save slot: progress (UIDs of checkpoints, bones, bulbs, tutorials, achievements, comics), bought
 * hints, the active skin, statistics and settings.
 */
using UnityEngine;

[System.Serializable]
public class SavePlayerData{
	public bool unlocked;
	public bool completedGame;
	public SavePlayerStats stats = new SavePlayerStats();
	public int[] checkpoints;
	public int[] bones;
	public int[] bulbs;
	public SaveHintData[] hints;
	public int[] tutorials;
	public int[] achievements;
	public int[] comics;
	public int activeSkinUID = -1;
	public int lastVisitedCheckpoint = -1;
	public SavePlayerSettings settings = new SavePlayerSettings();
}
