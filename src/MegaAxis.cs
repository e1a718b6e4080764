/// <summary>
/// The three axes X, Y and Z, numbered zero to two.
/// </summary>
public enum MegaAxis
{
	X,
	Y,
	Z
}
