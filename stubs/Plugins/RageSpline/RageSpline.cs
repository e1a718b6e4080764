// Stand-in for RageSpline / RageTools (vector shapes): a RageSpline keeps its closed path's points and handles and
// its style settings; no fill or outline mesh is made.
using System.Collections.Generic;
using UnityEngine;

public interface ISpline
{
	Spline.OutlineType OutlineType { get; set; }
	int VertexDensity { get; set; }
	Spline.FillType FillType { get; set; }
	Color FillColor { get; set; }
	ISplineGradient FillGradient { get; }
	RageSpline Rs { get; }
	void RemoveAllPoints();
}

public class Spline
{
	public enum OutlineType { None }
	public enum CornerType { Default }
	public enum FillType { Solid }

	/// Adds a RageSpline to the object.
	public static ISpline Add(GameObject go) { return go.AddComponent<RageSpline>(); }
	public static ISpline GetSpline(GameObject go) { return go.GetComponent<RageSpline>(); }
}

public class RageSvgObject
{
	public GameObject Object { get; set; }
	public ISpline Spline { get; set; }

	public static RageSvgObject NewInstance() { return new RageSvgObject(); }
}

public class RageSpline : MonoBehaviour, ISpline
{
	[System.Serializable]
	public class Point
	{
		public Vector3 position, inCtrl, outCtrl;
		public float width;
		public bool natural;
	}

	class Gradient : ISplineGradient
	{
		public Vector2 Offset { get; set; }
		public float Scale { get; set; }
		public float Angle { get; set; }
		public Color StartColor { get; set; }
		public Color EndColor { get; set; }
		public bool StyleLocalPositioning { get; set; }
	}

	/// In local space; the handles are relative to their point.
	public List<Point> points = new List<Point>();
	public Spline.OutlineType outlineType;
	public int vertexDensity = 3;
	public Spline.FillType fillType = Spline.FillType.Solid;
	public Color fillColor = Color.white;
	readonly Gradient gradient = new Gradient { Scale = 1f, StartColor = Color.white, EndColor = Color.white };

	public Spline.OutlineType OutlineType { get { return outlineType; } set { outlineType = value; } }
	public int VertexDensity { get { return vertexDensity; } set { vertexDensity = value; } }
	public Spline.FillType FillType { get { return fillType; } set { fillType = value; } }
	public Color FillColor { get { return fillColor; } set { fillColor = value; } }
	public ISplineGradient FillGradient { get { return gradient; } }
	public RageSpline Rs { get { return this; } }

	public int GetPointCount() { return points.Count; }
	public Vector3 GetPositionWorldSpace(int index) { return transform.TransformPoint(points[index].position); }
	public Vector3 GetInControlPositionWorldSpace(int index) { return transform.TransformPoint(points[index].position + points[index].inCtrl); }
	public Vector3 GetOutControlPositionWorldSpace(int index) { return transform.TransformPoint(points[index].position + points[index].outCtrl); }

	public void AddPoint(int index, Vector3 position, Vector3 inCtrl, Vector3 outCtrl, float width, bool natural)
	{
		points.Insert(index, new Point { position = position, inCtrl = inCtrl, outCtrl = outCtrl, width = width, natural = natural });
	}

	public void RemoveAllPoints() { points.Clear(); }

	// Nothing is drawn: no mesh to rebuild.
	public void RefreshMeshInEditor(bool forceRefresh, bool triangulation, bool precalcNormals) { }
}
