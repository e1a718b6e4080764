/// <summary>
/// Four color channels, Red through Alpha, numbered zero to three.
/// </summary>
public enum MegaChannel
{
	Red,
	Green,
	Blue,
	Alpha,
};
