/// <summary>
/// Three alteration choices: offset, scale, or both, numbered zero to two.
/// </summary>
public enum MegaAlter
{
	Offset,
	Scale,
	Both,
}
