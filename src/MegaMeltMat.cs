/// <summary>
/// Melt material presets Ice, Glass, Jelly and Plastic, with Custom last.
/// </summary>
public enum MegaMeltMat
{
	Ice,
	Glass,
	Jelly,
	Plastic,
	Custom,
}
