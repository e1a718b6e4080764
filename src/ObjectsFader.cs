/*
 * While changing is true, lowers the vertex-colour alpha of each listed mesh by fadeSpeed per
 * second, stopping at zero.
 */
using UnityEngine;

public class ObjectsFader : MonoBehaviour
{
    public MeshFilter[] meshes;
    public bool changing = false;
    public float fadeSpeed = 0.5f;

    void Update()
    {
        if (changing)
        {
            // For example, the default 0.5 per second takes a fully opaque mesh to transparent in
            // 2 seconds.
            float speed = fadeSpeed * Time.deltaTime;
            foreach (MeshFilter m in meshes)
            {
                changeMeshAlpha(m, speed);
            }
        }
    }

    protected void changeMeshAlpha(MeshFilter meshFilter, float speed)
    {
        // Reading .mesh gives this filter its own mesh instance, so the fade does not touch the
        // shared asset.
        Mesh mesh = meshFilter.mesh;
        Color[] cols = mesh.colors;
        for (int i = 0; i < cols.Length; i++)
        {
            cols[i].a = Mathf.Clamp01(cols[i].a - speed);
        }
        mesh.colors = cols; // Assignment is needed, otherwise new colors would not be applied to mesh.
    }
}
