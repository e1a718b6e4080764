/// <summary>
/// Axis selections: single axes, axis pairs, all three, and None last.
/// </summary>
public enum MegaAffect 
{
	X,
	Y,
	Z,
	XY,
	XZ,
	YZ,
	XYZ,
	None,
}
