/*
 * Page-indicator button for the comics viewer: its dot fades to full alpha while the viewer shows
 * this button's index and to 0.3 otherwise, and tapping selects that index.
 */
using UnityEngine;

public class ComicsButtonGUI : FunctionButtonGUI {
	public ComicsViewerGUI comicsViewer;
	public int index;
	public MeshFilter dotMF;
	private float dotAlpha;
	
	protected override void Update () {
		base.Update();
		
		float _elapsed = MenuCameraGUI.deltaTime * 10;
		if (comicsViewer != null) {
			if (comicsViewer.index == index) {
				dotAlpha = Mathf.Lerp(dotAlpha, 1, _elapsed);
			} else {
				dotAlpha = Mathf.Lerp(dotAlpha, 0.3f, _elapsed);
			}
			if (dotMF!=null) {
				GeometryUtils.ChangeMeshColor(dotMF.mesh, GeometryUtils.ColorChannel.ALPHA, dotAlpha);
			}
		}
	}

	protected override void DoAction () {
		comicsViewer.index = index;
		base.DoAction();
	}
}
