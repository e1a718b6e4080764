/*
 * Draws an immediate-mode GUI panel with two sliders for a material's _OverlayMix and
 * _OverlayStretch floats, each limited to 0 to 1, and writes a value back only when its slider
 * moved. GUI calls work only during OnGUI, so the caller must run it there and supply the box
 * position.
 */
using UnityEngine;

public class MyVectorMatSlider : MonoBehaviour {
	public Material[] mats;
	
	public bool showSettings = false;
	
	protected void showMatSettings(Material mat, int boxX, int boxY) {
			

		int width = 180;
		int height = 80;
		
		GUI.Box( new Rect(boxX, boxY, width, height), string.Empty);


		
		float mix = mat.GetFloat("_OverlayMix");
		// Each label sits 20 px above its slider, giving four 20 px rows in the 80 px box.
		GUI.Label( new Rect(boxX + 10, boxY, width - 20, height), "mix: " + mix.ToString("F2"));
		Rect sliderPos = new Rect(boxX + 10, boxY + 20, width - 20, 20);
		
		float newMix = GUI.HorizontalSlider(sliderPos, mix, 0.0f, 1.0f);
		if(mix != newMix) {
			mat.SetFloat("_OverlayMix", newMix);
		}
		

		
		float stretch = mat.GetFloat("_OverlayStretch");
		GUI.Label( new Rect(boxX + 10, boxY + 40, width - 20, height), "stretch: " + stretch.ToString("F2"));
		Rect sliderPos2 = new Rect(boxX + 10, boxY + 60, width - 20, 20);
		
		float newStretch = GUI.HorizontalSlider(sliderPos2, stretch, 0.0f, 1.0f);
		if(stretch != newStretch) {
			mat.SetFloat("_OverlayStretch", newStretch);
		}
	}
}
