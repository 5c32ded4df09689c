// Stand-in for the NoiseS3D noise library: coherent 2D noise in -1..1, handed on to
// Mathf.PerlinNoise.
using UnityEngine;

public class NoiseS3D
{
    public static double Noise(double x, double y)
    {
        return Mathf.PerlinNoise((float)x, (float)y) * 2.0 - 1.0;
    }
}
