/*
 * Gradient settings for a spline: offset, scale, angle, start and end colors, and a positioning
 * flag.
 */
using UnityEngine;

public interface ISplineGradient
{
	Vector2 Offset { get; set; }
	float Scale { get; set; }
	float Angle { get; set; }
	Color StartColor { get; set; }
	Color EndColor { get; set; }
	bool StyleLocalPositioning { get; set; }
}
