/*
 * The integer index of a Grid cell.
 */
public struct GridCoords
{
	public int x;
	public int y;
	public int z;

	public GridCoords(int x, int y, int z)
	{
		this.x = x;
		this.y = y;
		this.z = z;
	}
}
