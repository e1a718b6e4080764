/*
 * The statistics of one level (UID) in a save slot. bestTime stays float.MaxValue until a time is set.
 */
using UnityEngine;

[System.Serializable]
public class SavePlayerLevelStats{
	public int UID;
	public int timesPlayed;
	public int timesDied;
	public float timeElapsedTotal;
	public float bestTime = float.MaxValue;
	public int improvedBestTimeCount;
	public int bonesCollected;
	public int bulbsCollected;
	public int hintsUsed;
	public int fliesKilled;
	public int fishFeeded;
	public float footTraveledMeters;
	public float bubbleTraveledMeters;
	public float fishTraveledMeters;
	public float cloudTraveledMeters;
	public SavePlayerCheckpointStats[] checkpointStats;
}
