/*
 * The root of the save (SaveManager): three player slots, the selected one, and the purchases that all
 * slots share.
 */
using UnityEngine;

[System.Serializable]
public class SaveSlots{
	public SavePlayerData slot0 = new SavePlayerData();
	public SavePlayerData slot1 = new SavePlayerData();
	public SavePlayerData slot2 = new SavePlayerData();
	public SavePayments payments = new SavePayments();
	public int selectedSlot = 0;

	public SavePlayerData GetCurrentSlot(){
		return GetSlot(selectedSlot);
	}

	public SavePlayerData GetSlot(int index){
		if(index == 1) return slot1;
		if(index == 2) return slot2;
		return slot0;
	}
}
