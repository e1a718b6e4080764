/*
 * A control point of a ribbon line: position, direction, half-width and colour.
 */
using UnityEngine;

[System.Serializable]
public class LineSegment
{
	public Vector3 position;
	public Vector3 rotation;
	public float size = 1f;
	public Color color = Color.white;

	public LineSegment() {}

	public LineSegment(Vector3 position, Vector3 rotation, float size, Color color)
	{
		this.position = position;
		this.rotation = rotation;
		this.size = size;
		this.color = color;
	}

	public LineSegment(LineSegment other)
	{
		position = other.position;
		rotation = other.rotation;
		size = other.size;
		color = other.color;
	}
}
