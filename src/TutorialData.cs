/*
 * Serializable level data that exposes LevelUID through the ILevel levelUID property.
 */
using UnityEngine;

[System.Serializable]
public class TutorialData : CoreData, ILevel{
	public int LevelUID;
	public string DataUID;
	public TutorialData(int UID): base(UID){}
	
//	ILevel
	public int levelUID{
		get{return LevelUID;}
		set{LevelUID = value;}
	}
}
