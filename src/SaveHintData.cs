/*
 * The hints bought in one hint zone (UID): the first count hints of the zone are unlocked.
 */
using UnityEngine;

[System.Serializable]
public class SaveHintData{
	public int UID;
	public int count;

	public SaveHintData(int UID, int count){
		this.UID = UID;
		this.count = count;
	}
}
