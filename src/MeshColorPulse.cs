/*
 * Each frame replaces the quad's mesh with a fresh unit square centred on the origin, whose four
 * vertex colors share one color oscillating between fromColor and toColor. The previous mesh is
 * destroyed each time.
 */
using UnityEngine;

public class MeshColorPulse : MonoBehaviour {

	public Color fromColor;
	public Color toColor;
	public float pulseSpeed = 1f;
	public float pulseOffset;
	private Color destinationColor;
	public MeshFilter quad;
	

	// Update is called once per frame
	protected void Update () {
		// The blend factor 0.5 + 0.5·sin stays within 0..1, and unscaled time keeps the pulse
		// running when timeScale is 0.
		destinationColor = Color.Lerp(fromColor, toColor, 0.5f + Mathf.Sin(Time.unscaledTime * pulseSpeed + pulseOffset) * 0.5f);
		UpdateMesh();
	}
	
	private void UpdateMesh() 
	{
		if(quad == null) return;
		
		Mesh mesh = new Mesh();
		
		mesh.vertices = new Vector3[] { 
			new Vector3(-0.5f, -0.5f, 0),
			new Vector3(0.5f, -0.5f, 0),
			new Vector3(-0.5f, 0.5f, 0),
			new Vector3(0.5f, 0.5f, 0),
		};
		
		mesh.triangles = new int[] { 
			0, 1, 2,
			1, 3, 2
		};
		
		mesh.uv = new Vector2[] { 
			new Vector2(0, 0),
			new Vector2(1, 0),
			new Vector2(0, 1),
			new Vector2(1, 1),
		};
		mesh.colors = new Color[] {
			destinationColor,
			destinationColor,
			destinationColor,
			destinationColor
		};
		
		
		quad.mesh.RecalculateBounds();
		Destroy(quad.mesh);
		quad.mesh = mesh;
	}
}
