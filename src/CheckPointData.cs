/*
 * A checkpoint of a level; the first of a level is where the level starts.
 */
using UnityEngine;

[System.Serializable]
public class CheckPointData : CoreData, ILevel{
	public int LevelUID;
	public string name;
	public CheckPointData(int UID): base(UID){}
	
//	ILevel
	public int levelUID{
		get{return LevelUID;}
		set{LevelUID = value;}
	}
}
