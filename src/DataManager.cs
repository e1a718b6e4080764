/*
 * The records of one kind in GameData (in game order): found by UID, by index, or by level for records
 * that belong to a level (ILevel).
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class DataManager<T> where T : CoreData{
	public List<T> Internal_Data = new List<T>();

	public T GetItem(int UID){
		int index = GetItemIndex(UID);
		return index < 0 ? null : Internal_Data[index];
	}

	public T[] GetItems(){
		return Internal_Data.ToArray();
	}

	public T[] GetItemsByLevel(int levelUID){
		List<T> items = new List<T>();
		for(int i = 0; i < Internal_Data.Count; i++){
			ILevel item = Internal_Data[i] as ILevel;
			if(item != null && item.levelUID == levelUID) items.Add(Internal_Data[i]);
		}
		return items.ToArray();
	}

	public T GetItemByIndex(int index){
		if(index < 0 || index >= Internal_Data.Count) return null;
		return Internal_Data[index];
	}

	public int GetItemIndex(int UID){
		for(int i = 0; i < Internal_Data.Count; i++){
			if(Internal_Data[i] != null && Internal_Data[i].UID == UID) return i;
		}
		return -1;
	}
}
