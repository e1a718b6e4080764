/*
 * A comics of the gallery: its price in bones, the resource path of its texture and its thumbnail.
 */
using UnityEngine;

[System.Serializable]
public class ComicsData : CoreData{
	public int price;
	public string comicsTexture;
	public GameObject thumbnailPrefab;
	public ComicsData(int UID): base(UID){}
}
