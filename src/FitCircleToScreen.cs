/*
 * Reshapes a ring mesh stored as inner/outer vertex pairs, even indices inner and odd outer, so
 * its outer edge reaches the viewport corners and its inner edge sits at innerRadius. Init needs
 * _camera to be assigned, and Update rewrites the vertices only when either radius differs from
 * the last applied value.
 */
using UnityEngine;

public class FitCircleToScreen : MonoBehaviour
{
    private const float PI = 3.1415926535897932384626433832795f;

    [HideInInspector]
    public MeshFilter _meshFilter;

    [HideInInspector]
    public MeshRenderer _meshRenderer;

    public Camera _camera;
    public float innerRadius = 1;
    private float radius;
    private float _radius = -1;
    private float _innerRadius = -11;

    void Awake()
    {
        Init();
    }

    public void Init()
    {
        _meshFilter = GetComponent<MeshFilter>();
        _meshRenderer = GetComponent<MeshRenderer>();

        // Takes half the distance between opposite viewport corners at depth 0, which gives the
        // circle that circumscribes the view.
        radius =
            Vector3.Distance(_camera.ViewportToWorldPoint(new Vector3(1, 0, 0)),
                             _camera.ViewportToWorldPoint(new Vector3(0, 1, 0))) * 0.5f;
    }

    // Update is called once per frame
    void Update()
    {
        if (_meshFilter == null) return;
        if (_radius != radius || _innerRadius != innerRadius)
        {
            _radius = radius;
            _innerRadius = innerRadius;
            if (innerRadius < 0.0001) innerRadius = 0.0001f ;
            Vector3[] vertices = _meshFilter.mesh.vertices;
            int amount = vertices.Length;
            for (int i = 0; i < amount; i += 2)
            {
                vertices[i] = vertices[i].normalized*innerRadius;
                vertices[i + 1] = vertices[i + 1].normalized*radius;
            }
            _meshFilter.mesh.vertices = vertices;
        }
    }
}
