/*
 * Provides double-precision vector arithmetic, projection, interpolation and conversion to and
 * from Unity's Vector3, plus noy flattening. DataByteConverterScript sends it as three doubles.
 */
using System;
using UnityEngine;

/// <summary>
/// Double-precision 3D vector for global positions far from the origin. Equality and hashing are
/// by value, so it serves as a dictionary key for chunks and places.
/// </summary>
[Serializable]
public struct Vector3d : IEquatable<Vector3d>
{
	public double x;

	public double y;

	public double z;

	public static Vector3d zero
	{
		get
		{
			return new Vector3d(0.0, 0.0, 0.0);
		}
	}

	public static Vector3d up
	{
		get
		{
			return new Vector3d(0.0, 1.0, 0.0);
		}
	}

	public static Vector3d down
	{
		get
		{
			return new Vector3d(0.0, -1.0, 0.0);
		}
	}

	public static Vector3d left
	{
		get
		{
			return new Vector3d(-1.0, 0.0, 0.0);
		}
	}

	public static Vector3d right
	{
		get
		{
			return new Vector3d(1.0, 0.0, 0.0);
		}
	}

	public static Vector3d forward
	{
		get
		{
			return new Vector3d(0.0, 0.0, 1.0);
		}
	}

	public static Vector3d back
	{
		get
		{
			return new Vector3d(0.0, 0.0, -1.0);
		}
	}

	public Vector3d(double _x, double _y, double _z)
	{
		x = _x;
		y = _y;
		z = _z;
	}

	public double magnitude
	{
		get
		{
			return Math.Sqrt(x * x + y * y + z * z);
		}
	}

	public Vector3d normalized
	{
		get
		{
			double m = magnitude;
			// Example: (3, 0, 4) has magnitude 5 and normalizes to (0.6, 0, 0.8). Below a length
			// of 1E-05 the vector is treated as zero rather than divided by a near-zero length.
			return m > 1E-05 ? this / m : zero;
		}
	}

	/// <summary>The same vector with y set to 0.</summary>
	public Vector3d noy
	{
		get
		{
			return new Vector3d(x, 0.0, z);
		}
	}

	public static double Dot(Vector3d a, Vector3d b)
	{
		return a.x * b.x + a.y * b.y + a.z * b.z;
	}

	public static Vector3d Cross(Vector3d a, Vector3d b)
	{
		return new Vector3d(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
	}

	public static Vector3d Project(Vector3d vector, Vector3d onNormal)
	{
		double sq = Dot(onNormal, onNormal);
		// double.Epsilon is the smallest positive double, so only a normal whose squared length is
		// zero returns zero. Example: Project((2,3,0), (0,2,0)) has sq 4 and dot 6, giving (0,2,0)
		// * 1.5 = (0,3,0).
		if (sq < double.Epsilon)
		{
			return zero;
		}
		return onNormal * (Dot(vector, onNormal) / sq);
	}

	public static Vector3d ClampMagnitude(Vector3d vector, double maxLength)
	{
		double m = vector.magnitude;
		// Example: (6, 8, 0) with maxLength 5 has magnitude 10 and is scaled by 0.5 to (3, 4, 0).
		return m > maxLength ? vector * (maxLength / m) : vector;
	}

	public static Vector3d Lerp(Vector3d a, Vector3d b, double t)
	{
		return LerpUnclamped(a, b, Math.Clamp(t, 0.0, 1.0));
	}

	public static Vector3d LerpUnclamped(Vector3d a, Vector3d b, double t)
	{
		return new Vector3d(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
	}

	public static Vector3d operator +(Vector3d a, Vector3d b)
	{
		return new Vector3d(a.x + b.x, a.y + b.y, a.z + b.z);
	}

	public static Vector3d operator -(Vector3d a, Vector3d b)
	{
		return new Vector3d(a.x - b.x, a.y - b.y, a.z - b.z);
	}

	public static Vector3d operator -(Vector3d a)
	{
		return new Vector3d(0.0 - a.x, 0.0 - a.y, 0.0 - a.z);
	}

	public static Vector3d operator *(Vector3d a, double d)
	{
		return new Vector3d(a.x * d, a.y * d, a.z * d);
	}

	public static Vector3d operator /(Vector3d a, double d)
	{
		return new Vector3d(a.x / d, a.y / d, a.z / d);
	}

	public static implicit operator Vector3d(Vector3 v)
	{
		return new Vector3d(v.x, v.y, v.z);
	}

	/// <summary>
	/// The cast is explicit because float loses precision. Near 100000, floats are spaced 0.0078125
	/// apart, so finer detail of a far position is rounded away.
	/// </summary>
	public static explicit operator Vector3(Vector3d v)
	{
		return new Vector3((float)v.x, (float)v.y, (float)v.z);
	}

	public bool Equals(Vector3d other)
	{
		// double.Equals counts NaN as equal to NaN, so a vector holding NaN still matches itself
		// as a dictionary key.
		return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z);
	}

	public override bool Equals(object other)
	{
		return other is Vector3d && Equals((Vector3d)other);
	}

	// Deterministic across runs: callers seed their random generators with it.
	public override int GetHashCode()
	{
		// The hash is built only from the components' hashes, so equal vectors always hash alike.
		// The shifts make swapped coordinates, such as (1,2,0) and (2,1,0), mix differently.
		return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2);
	}
}
