using System;

/// <summary>
/// Double-precision 2D vector; equality and hashing are by value (item chunk keys).
/// </summary>
[Serializable]
public struct Vector2d : IEquatable<Vector2d>
{
	public double x;

	public double y;

	public Vector2d(double _x, double _y)
	{
		x = _x;
		y = _y;
	}

	public static Vector2d operator -(Vector2d a, Vector2d b)
	{
		return new Vector2d(a.x - b.x, a.y - b.y);
	}

	public bool Equals(Vector2d other)
	{
		return x.Equals(other.x) && y.Equals(other.y);
	}

	public override bool Equals(object other)
	{
		return other is Vector2d && Equals((Vector2d)other);
	}

	// Deterministic across runs: callers seed their random generators with it.
	public override int GetHashCode()
	{
		return x.GetHashCode() ^ (y.GetHashCode() << 2);
	}
}
