/*
 * The statistics of a save slot: lifetime counters and the statistics of each level played.
 */
using UnityEngine;

[System.Serializable]
public class SavePlayerStats{
	public int bonesCollected;
	public int bulbsCollected;
	public SavePlayerLevelStats[] levelStats = new SavePlayerLevelStats[0];
}
