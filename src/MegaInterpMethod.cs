/// <summary>
/// Interpolation choices None, Linear and Bez, numbered zero to two.
/// </summary>
public enum MegaInterpMethod
{
	None,
	Linear,
	Bez
}
