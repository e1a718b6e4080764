/// <summary>
/// Two handle modes, Position and Free, numbered zero and one.
/// </summary>
public enum MegaHandleType
{
	Position,
	Free
}
