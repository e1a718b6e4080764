/*
 * The statistics of one checkpoint (UID) of a level.
 */
using UnityEngine;

[System.Serializable]
public class SavePlayerCheckpointStats{
	public int UID;
	public int timesDied;
	public float timeElapsed;
	public int hintsUsed;
}
