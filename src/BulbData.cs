/*
 * A bulb to collect in a level.
 */
using UnityEngine;

[System.Serializable]
public class BulbData : CoreData, ILevel{
	public int LevelUID;
	public BulbData(int UID): base(UID){}
	
//	ILevel
	public int levelUID{
		get{return LevelUID;}
		set{LevelUID = value;}
	}
}
