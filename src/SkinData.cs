/*
 * A skin of the hero: skinPrefab is the resource path of its prefab.
 */
using UnityEngine;

[System.Serializable]
public class SkinData : CoreData{
	public string skinPrefab;
	public SkinData(int UID): base(UID){}
}
