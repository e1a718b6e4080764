/*
 * The purchases, shared by all save slots: bought bulbs, owned skins and mega packs, the unlocked demo.
 */
using UnityEngine;

[System.Serializable]
public class SavePayments{
	public int bulbs;
	public int[] skins;
	public int[] megaPacks;
	public bool unlockedDemo;
}
