/*
 * Builds a flat ring mesh in the XY plane from vertex pairs, each with an inner vertex at radius
 * and an outer one at radius + thickness, and joins the pairs into quads. Awake runs Init to find
 * or add the required MeshFilter and MeshRenderer. GenerateMesh returns a new Mesh but does not
 * assign it to the filter.
 */
using UnityEngine;


[RequireComponent (typeof(MeshFilter))]
[RequireComponent (typeof(MeshRenderer))]
public class CircleGenerator : MonoBehaviour {

	private const float PI = 3.1415926535897932384626433832795f;
	
	[HideInInspector]
	public MeshFilter _meshFilter;
	[HideInInspector]
	public MeshRenderer _meshRenderer;
	
	public Color color = Color.white;
	public float radius = 1;
	public float thickness = 0.1f;
	public int segments = 32;

	
	void Awake() {
		Init();
	}
	
	public void Init() {
		_meshFilter = GetComponent<MeshFilter>();
		_meshRenderer = GetComponent<MeshRenderer>();
		
		if(_meshFilter == null) _meshFilter = gameObject.AddComponent<MeshFilter>();
		if(_meshRenderer == null) _meshRenderer = gameObject.AddComponent<MeshRenderer>();
	}
	
	public Mesh GenerateMesh() {

		// Clamps the count to at least 8 and rounds odd counts up, so 9 becomes 10; the field
		// itself keeps the new value.
		if(segments < 8) segments = 8;
		segments += segments % 2;
		float start = Time.realtimeSinceStartup;
		
		// One vertex pair per segment plus a closing pair: 32 segments give 66 vertices, and the
		// last pair sits at angle 2π, on top of the first.
		Vector3[]	newVertices	= new Vector3[segments*2 + 2];
		int[]		newTriangles= new int[(newVertices.Length) * 3];
		Vector2[]	newUV		= new Vector2[(newVertices.Length)];
		Vector3[]	newNormals	= new Vector3[(newVertices.Length)];
		
		Color[] colors = new Color[newVertices.Length];

		int amount = newVertices.Length;
		
		float botX = 0;
		float botY = 0;
		
		float angle = 0;
		for (int i = 0; i < amount; i += 2) {
			angle = i / (float)(amount - 2) * 2 * PI;
			botX = Mathf.Cos(angle) * radius;
			botY = Mathf.Sin(angle) * radius;
			
			newVertices[i]		= new Vector3(botX, botY, 0);
			newUV[i].x = i / (float)(amount);
			newUV[i].y = 0;
			newNormals[i]		= Vector3.zero;
			
			botX = Mathf.Cos(angle) * (radius + thickness);
			botY = Mathf.Sin(angle) * (radius + thickness);
			
			newVertices[i+1]		= new Vector3(botX, botY, 0);
			newUV[i+1].x = i / (float)(amount);
			newUV[i+1].y = 1;
			// Inner vertices get zero normals, while outer ones point radially outward.
			newNormals[i+1]	= newVertices[i+1].normalized;
			
			colors[i] = color;
			colors[i + 1] = color;
		}

		int j = 0;
		// With 66 vertices len is 192, which fills 32 quads of two triangles each; the last six
		// slots of the 198-entry array stay zero.
		int len = (Mathf.RoundToInt(amount*3)-6);
		for (int i = 0; i < len ; i+=6) {
			newTriangles [i]		= j;
			newTriangles [i+1]		= j+2;
			newTriangles [i+2]		= j+1;
			
			newTriangles [i+3]		= j+1;
			newTriangles [i+4]		= j+2;
			newTriangles [i+5]		= j+3;

			
			j += 2;
		}
		
		Mesh resultMesh = new Mesh();
		resultMesh.vertices = newVertices;
		resultMesh.triangles = newTriangles;
		resultMesh.normals = newNormals;
		resultMesh.uv = newUV;
		resultMesh.colors = colors;
		resultMesh.RecalculateBounds();
		float stop = Time.realtimeSinceStartup - start;
		Debug.Log("Generation took: " + stop +"ms. Segments: " + segments + ", Contains " + resultMesh.vertices.Length + " vertices, " + resultMesh.triangles.Length/3 + " triangles");
		return resultMesh;
	}
}
