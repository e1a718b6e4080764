/*
 * The settings of a save slot: volumes (0..1) and the chosen input controller.
 */
using UnityEngine;

[System.Serializable]
public class SavePlayerSettings{
	public float musicVolume = 1f;
	public float soundVolume = 1f;
	public string controller;
}
