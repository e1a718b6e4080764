/// <summary>
/// Two morph animation types: Bezier is zero and Hermite is one.
/// </summary>
public enum MegaMorphAnimType
{
	Bezier,
	Hermite,
}
