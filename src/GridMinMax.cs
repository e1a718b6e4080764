/*
 * The inclusive range of Grid cell indices that a Bounds covers; equal when all six match.
 */
public struct GridMinMax
{
	public int minX, maxX, minY, maxY, minZ, maxZ;

	public GridMinMax(int minX, int maxX, int minY, int maxY, int minZ, int maxZ)
	{
		this.minX = minX;
		this.maxX = maxX;
		this.minY = minY;
		this.maxY = maxY;
		this.minZ = minZ;
		this.maxZ = maxZ;
	}

	public static bool operator ==(GridMinMax a, GridMinMax b)
	{
		return a.minX == b.minX && a.maxX == b.maxX && a.minY == b.minY && a.maxY == b.maxY && a.minZ == b.minZ && a.maxZ == b.maxZ;
	}

	public static bool operator !=(GridMinMax a, GridMinMax b)
	{
		return !(a == b);
	}

	public override bool Equals(object o)
	{
		return o is GridMinMax && this == (GridMinMax)o;
	}

	public override int GetHashCode()
	{
		return minX ^ maxX << 5 ^ minY << 10 ^ maxY << 15 ^ minZ << 20 ^ maxZ << 25;
	}
}
