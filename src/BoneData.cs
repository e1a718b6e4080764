/*
 * A bone to collect in a level.
 */
using UnityEngine;

[System.Serializable]
public class BoneData : CoreData, ILevel{
	public int LevelUID;
	public BoneData(int UID): base(UID){}
	
//	ILevel
	public int levelUID{
		get{return LevelUID;}
		set{LevelUID = value;}
	}
}
