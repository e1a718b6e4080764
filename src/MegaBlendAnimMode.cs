/// <summary>
/// Two blend modes: Replace is zero and Additive is one.
/// </summary>
public enum MegaBlendAnimMode
{
	Replace,
	Additive,
}
