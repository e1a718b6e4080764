/*
 * A mega pack sold in the store (productID): the bulbs and the skins it gives.
 */
using UnityEngine;

[System.Serializable]
public class MegaPackData : CoreData{
	public string productID;
	public int bulbs;
	public int[] skins;
	public MegaPackData(int UID): base(UID){}
}
