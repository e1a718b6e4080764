/*
 * Serializable record of a hint's price, unlock flag and object, so it can be edited in the
 * Inspector.
 */
using UnityEngine;

[System.Serializable]
public class HintDef
{
	public int price;
	public bool unlocked;
	public GameObject hint;
}
