/// <summary>
/// Internal set of four directions plus NONE, numbered zero through four.
/// </summary>
internal enum DIRECTION
{
	RIGHT,
	LEFT,
	UP,
	DOWN,
	NONE
}
