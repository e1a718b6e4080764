/*
 * A hint zone of a level (HintTrigger.UID); its hints are set on the zone in the scene.
 */
using UnityEngine;

[System.Serializable]
public class HintData : CoreData, ILevel{
	public int LevelUID;
	public HintData(int UID): base(UID){}
	
//	ILevel
	public int levelUID{
		get{return LevelUID;}
		set{LevelUID = value;}
	}
}
