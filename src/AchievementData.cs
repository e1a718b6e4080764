/*
 * An achievement: SKU is its id (the AchievementsManager constants).
 */
using UnityEngine;

[System.Serializable]
public class AchievementData : CoreData{
	public string SKU;
	public AchievementData(int UID): base(UID){}
}
