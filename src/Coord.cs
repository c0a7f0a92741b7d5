/// <summary>
/// A tile coordinate on a map. Two coordinates with the same x and y are equal, so they can key a
/// HashSet or a Dictionary.
/// </summary>
public struct Coord
{
	public int x;
	public int y;

	public Coord(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	public override bool Equals(object obj)
	{
		return obj is Coord && ((Coord)obj).x == x && ((Coord)obj).y == y;
	}

	public override int GetHashCode()
	{
		return x * 7919 + y;
	}

	public override string ToString()
	{
		return "(" + x + ", " + y + ")";
	}
}
