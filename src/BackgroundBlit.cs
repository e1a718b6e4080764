/*
 * Blits aTexture through mat every frame and logs an error if no texture is assigned.
 */
using UnityEngine;

public class	BackgroundBlit : MonoBehaviour {
	public	Texture		aTexture;
	public	Material	mat;
	
	void Awake() {
		if (!aTexture)
			Debug.LogError("A texture is missing.");
	}
 
	void Update() {
		Graphics.Blit(aTexture, mat);
	}
}
