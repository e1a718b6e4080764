/*
 * Base of the game's data records (GameData): each record has its UID.
 */
using UnityEngine;

[System.Serializable]
public class CoreData{
	public int UID;

	public CoreData(int UID){
		this.UID = UID;
	}
}
