/*
 * Recolours every mesh on Awake, then again whenever the inherited color differs from the last
 * applied one, checked each frame.
 */
using UnityEngine;

public class MeshColorUpdater : MeshColor{

	protected Color oldColor;

	private void Awake() {
		this.oldColor = this.color;
		this.changeAllMeshes();
	}

	private void Update() {
		if (this.oldColor != this.color) {
			this.oldColor = this.color;
			this.changeAllMeshes();
		}
	}

	protected override void changeMeshColor(MeshFilter meshFilter) {
		// Reading meshFilter.mesh gives this renderer its own mesh copy, so shared assets keep
		// their colours.
		Mesh mesh = meshFilter.mesh;
		GeometryUtils.ChangeMeshColor(mesh, this.color);
	}
}
