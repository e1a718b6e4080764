/*
 * Draws editor gizmos, also in edit mode, for the shared mesh of its MeshFilter: a small cube at
 * each vertex, an optional normal line, and wire boxes for testOctreeBounds when showOctree is
 * set. Gizmo size grows with the vertex's distance from the drawing camera, so it stays about the
 * same size on screen. vertexColors tint the gizmos only when their count matches the vertex
 * count.
 */
using UnityEngine;
[ExecuteInEditMode()]
public class VertexPaintEditorHelper : MonoBehaviour {
	/// <summary>
	/// Draw wires with vertex positions and normals.
	/// </summary>
	
	// Public Variables.
	public Color[] vertexColors;
	public bool showNormals;
	public Bounds[] testOctreeBounds;
	public bool showOctree;

	public float gizmoSize = 0.01f;
	public bool showVertices = true;
	
	void OnDrawGizmos() {
		/////////////////////
		// APPLY MATRIX
		Matrix4x4 previousMatrix = Gizmos.matrix;
		
		//BOUNDS
		if(testOctreeBounds != null && showOctree) {
			Gizmos.matrix = transform.localToWorldMatrix;
			
			for (int i = 0; i < testOctreeBounds.Length; ++i) {
				Gizmos.DrawWireCube(testOctreeBounds[i].center, testOctreeBounds[i].size);
			}
			// Restored because the vertex gizmos below are already turned into world space by
			// hand.
			Gizmos.matrix = previousMatrix;
		}
		/////////////////////
		// MESH
		MeshFilter m = this.gameObject.GetComponent<MeshFilter>();
		if(m == null) {
			return;
		}
		
		//mesh info
		Mesh mesh = m.sharedMesh;
		if(mesh == null) {
			return;
		}
		
		if(mesh.vertexCount == 0) {
			return;
		}
		int verticesCount = mesh.vertexCount;
		
		//cam pos
		Camera camera = Camera.current;
		Vector3 cameraPos = camera.transform.position;
		
		// Missing or mismatched normals clear the public flag itself, so it stays off afterwards.
		if(mesh.normals == null) {
			showNormals = false;
		} else if(mesh.normals.Length != verticesCount) {
			showNormals = false;
		}
		
		bool areColorCountOK = true;
		if(vertexColors == null) {
			areColorCountOK = false;
		} else if(vertexColors.Length != verticesCount) {
			areColorCountOK = false;
		}
		
		if(!showVertices && !showNormals) {
			return;
		}
		
		//get matrix
		Matrix4x4 localToWorld = transform.localToWorldMatrix;
		
		for(int i = 0; i < verticesCount; i++){
			//local to world
			if(areColorCountOK) {
				Gizmos.color = vertexColors[i];
			}
			Vector3 vPos = localToWorld.MultiplyPoint3x4(mesh.vertices[i]);
			float length = (vPos - cameraPos).magnitude;
			

			if(showNormals){
				//convert to world
				Gizmos.DrawLine(vPos, vPos + localToWorld.MultiplyVector(mesh.normals[i]) * length * gizmoSize * 2.0f);
			}
			if(showVertices) {
				Gizmos.DrawCube(vPos , Vector3.one * length * gizmoSize);
			}
		}
	}
}
