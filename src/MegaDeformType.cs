/// <summary>
/// Three deform methods: Old, RayCast and NearPoint, numbered from zero.
/// </summary>
public enum MegaDeformType
{
	Old,
	RayCast,
	NearPoint,
};
