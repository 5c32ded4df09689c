using System;

/// <summary>
/// Double-precision counterparts of the Mathf helpers.
/// </summary>
public static class Mathd
{
	public const double Deg2Rad = Math.PI / 180.0;

	public static double Abs(double d)
	{
		return Math.Abs(d);
	}

	public static double Min(double a, double b)
	{
		return a < b ? a : b;
	}

	public static double Sin(double d)
	{
		return Math.Sin(d);
	}

	/// <summary>1 for zero and positive values, -1 for negative ones (as Mathf.Sign).</summary>
	public static double Sign(double d)
	{
		return d >= 0.0 ? 1.0 : -1.0;
	}

	/// <summary>Rounds half to even, as Mathf.Round.</summary>
	public static double Round(double d)
	{
		return Math.Round(d);
	}

	public static int RoundToInt(double d)
	{
		return (int)Math.Round(d);
	}

	public static double Lerp(double a, double b, double t)
	{
		return a + (b - a) * Math.Clamp(t, 0.0, 1.0);
	}

	public static double InverseLerp(double a, double b, double value)
	{
		if (a != b)
		{
			return Math.Clamp((value - a) / (b - a), 0.0, 1.0);
		}
		return 0.0;
	}
}
