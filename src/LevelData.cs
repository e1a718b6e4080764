/*
 * A level of the game: its name and the scene that holds it.
 */
using UnityEngine;

[System.Serializable]
public class LevelData : CoreData{
	public string name;
	public string SceneName;
	public LevelData(int UID): base(UID){}
}
