/// <summary>
/// Ten link source choices, from position through per-plane rotation pairs.
/// </summary>
public enum MegaLinkSrc
{
	Position,
	LocalPosition,
	Rotation,
	LocalRotation,
	Scale,
	DotRotation,
	Angle,
	RotationXY,
	RotationXZ,
	RotationYZ
}
