/*
 * Calls die(false) on CheckPointManager.mimpi when its position is inside the billboard's lethal
 * area and not under any cloud from cloudManager.kopie, and passes each cloud's rectangle to the
 * billboard material. Each frame it skips all work when the billboard is outside the camera
 * frustum. Otherwise it converts each cloud's first solid box collider into billboard-local space,
 * counts the shelter columns that contain mimpi, and then tests a shrunken billboard rectangle.
 * OnDrawGizmosSelected draws the same rectangles in the editor.
 */
using UnityEngine;

public class LavaRainBillboard : MonoBehaviour {
	public CloudPuzzleManager cloudManager;
	public MeshFilter billboardMF;
	public MeshRenderer billboardMR;
	/// <summary>
	/// These bounds are used for the frustum test, and each visible frame replaces them with the
	/// mesh bounds at a depth of 1.
	/// </summary>
	public Bounds bounds = new Bounds(Vector3.zero, new Vector3(5, 5, 0.01f));
	private float expandColliders = 0.1f;
	/// <summary>
	/// Fraction of the billboard's width and height that is lethal, which leaves a safe 4% margin
	/// on each side.
	/// </summary>
	private float killerBoundsSize = 0.92f;
	
	// Update is called once per frame
	void Update () {
		if(!CameraManager.IsInFrustum (transform,bounds))return;

		if(cloudManager != null && billboardMF != null && billboardMR != null) {
			Material  material = billboardMR.material;
			if(cloudManager.kopie != null && material != null) {
				Mesh mesh = billboardMF.mesh;
				Vector3 mimpiPosition = billboardMF.transform.InverseTransformPoint(CheckPointManager.MimpiPosition);
				int cloudCollidersCounter = 0;
				bounds = new Bounds(mesh.bounds.center, new Vector3(mesh.bounds.size.x, mesh.bounds.size.y, 1));
				Bounds localBounds = new Bounds(Vector3.zero, Vector3.one);
				Bounds localExpandedBounds = new Bounds(Vector3.zero, Vector3.one);
				for(int i=0; i<cloudManager.kopie.Count; i++) {
					CloudController cloudController = cloudManager.kopie[i];
					if(cloudController == null) continue;
					BoxCollider boxCollider = cloudController.solidControlers[0].collider as BoxCollider;
					if(boxCollider == null) continue;
					localBounds.center = billboardMF.transform.InverseTransformPoint(boxCollider.transform.position + boxCollider.center);
					// Converts the collider's world size into billboard-local units by
					// transforming it as an offset from the billboard origin.
					localBounds.size = billboardMF.transform.InverseTransformPoint(billboardMF.transform.position + boxCollider.size);
					// The shelter column covers the cloud's x range, from the billboard bottom up
					// to the cloud's underside, at depth -1 to 1, and is then grown by
					// expandColliders.
					localExpandedBounds.min = new Vector3(localBounds.min.x, bounds.min.y, -1);
					localExpandedBounds.max = new Vector3(localBounds.max.x, localBounds.min.y, 1);
					localExpandedBounds.Expand (expandColliders);
					if(localExpandedBounds.Contains(mimpiPosition)) cloudCollidersCounter++;
					// Only clouds whose _Cloud{i} property exists on the material receive the
					// vector (min x, min y, max x, billboard top).
					if(material.HasProperty("_Cloud" + i)) {
						material.SetVector("_Cloud" + i, new Vector4(localBounds.min.x, localBounds.min.y, localBounds.max.x, bounds.max.y));
					}
				}
				
				Bounds killerBounds = new Bounds(bounds.center, new Vector3(bounds.size.x * killerBoundsSize, bounds.size.y * killerBoundsSize, 1));
				// Death requires mimpi to be inside the lethal rectangle and in no shelter column
				// at all.
				if(killerBounds.Contains(mimpiPosition) && cloudCollidersCounter == 0 && CheckPointManager.mimpi != null) {
					CheckPointManager.mimpi.die(false);
				}
			}
		}
	}
	
	void OnDrawGizmosSelected() {
		if(billboardMF != null && billboardMF.sharedMesh != null) {
			bounds = billboardMF.sharedMesh.bounds;
		}
		Gizmos.color = Color.red;
		Bounds killerBounds = new Bounds(bounds.center, new Vector3(bounds.size.x * killerBoundsSize, bounds.size.y * killerBoundsSize, 0));
		Gizmos.DrawWireCube(transform.position + killerBounds.center, killerBounds.size);
		Gizmos.color = Color.green;
		if(cloudManager != null && billboardMF != null && cloudManager.kopie != null) {
			Bounds localBounds = new Bounds(Vector3.zero, Vector3.one);
			Bounds localExpandedBounds = new Bounds(Vector3.zero, Vector3.one);
			for(int i=0; i<cloudManager.kopie.Count; i++) {
				CloudController cloudController = cloudManager.kopie[i];
				if(cloudController == null) continue;
				BoxCollider boxCollider = cloudController.solidControlers[0].collider as BoxCollider;
				if(boxCollider == null) continue;
				localBounds.center = billboardMF.transform.InverseTransformPoint(boxCollider.transform.position + boxCollider.center);
				localBounds.size = billboardMF.transform.InverseTransformPoint(billboardMF.transform.position + boxCollider.size);
				localExpandedBounds.min = new Vector3(localBounds.min.x, bounds.min.y, 0);
				localExpandedBounds.max = new Vector3(localBounds.max.x, localBounds.min.y, 0);
				localExpandedBounds.Expand (expandColliders);
				Gizmos.DrawWireCube(billboardMF.transform.position + localExpandedBounds.center, localExpandedBounds.size);
			}
		}
	}
	
}
