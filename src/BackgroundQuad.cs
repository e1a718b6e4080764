/*
 * Builds a flat 2×2 quad mesh at startup and, if a camera is assigned, makes the quad a child of
 * that camera and places and scales it so it exactly fills the camera's view at a fixed distance.
 * Start calls genQuad first, which adds the MeshFilter and MeshRenderer and applies mat, and then
 * does the fitting math.
 */
using UnityEngine;

public class BackgroundQuad : MonoBehaviour {
	
	public Material mat;
	
	public Camera cameraToFit;
	
	protected MeshFilter mesh_filter;
	protected MeshRenderer mesh_renderer;
	
	public float camDepth = 10f;
	
	private void Start () {
		genQuad();
		if (cameraToFit != null) {
			transform.parent = cameraToFit.gameObject.transform;
            // The distance from the camera is nearClipPlane plus camDepth; for example, a near
            // plane of 0.3 with the default camDepth of 10 gives 10.3.
            float camNear = cameraToFit.nearClipPlane + camDepth;
			transform.position = cameraToFit.transform.position + cameraToFit.transform.forward * camNear;
                
			// tan(fov/2) times the distance is half the visible height at that distance, and the
			// quad's vertices span -1..1, so this scale covers the view exactly. For example, fov
			// 60 at distance 10.3 gives tan(30°)·10.3 ≈ 5.95. The width is that value times
			// aspect, and the z scale of 0 keeps the quad flat.
			float Height = Mathf.Tan(cameraToFit.fov * Mathf.Deg2Rad * 0.5f) * camNear;
			transform.localScale = new Vector3( Height*cameraToFit.aspect, Height, 0f );
		}
	}
	
	void genQuad () {
		
	    // Build quad mesh
	    Vector3[] vertices = new Vector3[4];
	
	    // The vertices run top-left, top-right, bottom-right, bottom-left, and the UVs below
	    // follow the same order, so texture v=1 is at the top.
	    vertices[0] = new Vector3(-1f, 1f, 0.0f);
	    vertices[1] = new Vector3(1f, 1f, 0.0f);
	    vertices[2] = new Vector3(1f, -1f, 0.0f);
	    vertices[3] = new Vector3(-1f, -1f, 0.0f);
	
	    Vector3[] normals = new Vector3[4];
	    for(int i=0; i<4; i++){
	        normals[i] = Vector3.forward;
	    }
	
	    Vector2[] uvs = new Vector2[4];
	    uvs[0] = new Vector2(0f, 1f);
	    uvs[1] = new Vector2(1f, 1f);
	    uvs[2] = new Vector2(1f, 0f);
	    uvs[3] = new Vector2(0f, 0f);
	
	    // Create Triangles
	    int[] triangles = new int[6];
	    // The two triangles (0,1,2) and (0,2,3) split the quad along its top-left to bottom-right
	    // diagonal, both wound clockwise when seen looking along +z.
	    triangles[0] = 0;
	    triangles[1] = 1;
	    triangles[2] = 2;
	    triangles[3] = 0;
	    triangles[4] = 2;
	    triangles[5] = 3;
	
	    // Create Color Vertices
	    Color[] colors = new Color[4];
	    for(int i=0; i<4; i++)
	        colors[i] = Color.white;
	
	    // Create a new Mesh and populate with the data
	    mesh_filter = this.gameObject.AddComponent("MeshFilter") as MeshFilter;
		mesh_filter.mesh = new Mesh();
		
	    mesh_filter.mesh.vertices = vertices;
	    mesh_filter.mesh.normals = normals;
	    mesh_filter.mesh.uv = uvs;
	    mesh_filter.mesh.triangles = triangles;
	    mesh_filter.mesh.colors = colors;
	
	    // Set up game object with mesh;
	    mesh_renderer = this.gameObject.AddComponent("MeshRenderer") as MeshRenderer;
	    mesh_renderer.material = mat;
	}
}
