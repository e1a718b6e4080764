/*
 * Makes plain textures filled with one colour (GUI backgrounds).
 */
using UnityEngine;

public static class PaintTexture
{
	public static Texture2D MakeTex(int width, int height, Color32 col)
	{
		Color[] pix = new Color[width * height];
		for (int i = 0; i < pix.Length; i++) {
			pix[i] = col;
		}
		Texture2D result = new Texture2D(width, height);
		result.SetPixels(pix);
		result.Apply();
		return result;
	}
}
