/*
 * A full-screen post-process material on a camera. EnablePostProcess switches every one on or
 * off (the pause menu turns them off while it shows); with none in the scene it does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraPostProcess : MonoBehaviour {

	public Material material;

	private static List<CameraPostProcess> effects = new List<CameraPostProcess>();

	public static void EnablePostProcess(bool on){
		foreach(CameraPostProcess effect in effects)
			effect.enabled = on;
	}

	void Awake(){
		effects.Add(this);
	}

	void OnDestroy(){
		effects.Remove(this);
	}

	void OnRenderImage(RenderTexture source, RenderTexture destination){
		Graphics.Blit(source, destination, material, 0);
	}

}
