/*
 * Builds a height value for a point by adding up Perlin noise layers, grouped into biomes. Each
 * biome has its own Perlin mask, which fades its noise layers in or out across the map.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class randomNoiseScript : MonoBehaviour
{
	[Serializable]
	public class Noise
	{
		public float NHeight;

		public float NXScale;

		public float NYScale;
	}

	[Serializable]
	public class Biome
	{
		public float BMinHeight;

		public float BXScale;

		public float BYScale;

		public List<Noise> Noises;
	}

	public string SSeed;

	public float FSeed;

	public float MHeight;

	public float MXScale;

	public float MYScale;

	public List<Biome> Biomes;

	private void Start()
	{
		GameObject dataFromMenu = GameObject.Find("DataFromMenu");
		if (dataFromMenu != null)
		{
			dataFromMenu.GetComponent<DataFromMenuScript>();
		}
	}

	public float Randomize(float x, float y, Vector3 pV)
	{
		Vector2 p = new Vector2(x, y) + new Vector2(pV.x, pV.z);
		float height = 0f;
		for (int i = 0; i < Biomes.Count; i++)
		{
			float biomeOffset = FSeed * (i + 1);
			// The sample coordinate is scaled by MXScale / BXScale. Each biome is shifted by FSeed
			// * (i + 1) so biomes do not sample the same noise.
			float biomeMask = Mathf.PerlinNoise(biomeOffset + p.x * (1f / Biomes[i].BXScale * MXScale), biomeOffset + p.y * (1f / Biomes[i].BYScale * MYScale));
			// The mask is 0 below BMinHeight and rises to 1. Example: with BMinHeight 0.4, a raw
			// value of 0.7 gives a mask of 0.5.
			biomeMask = Mathf.InverseLerp(Biomes[i].BMinHeight, 1f, biomeMask);
			for (int j = 0; j < Biomes[i].Noises.Count; j++)
			{
				float noiseOffset = FSeed * (j + 1);
				// Subtracting 0.5 centres each layer on zero, so the layer can raise or lower the
				// height by up to half of NHeight. Noise layers with the same index in different
				// biomes share the offset FSeed * (j + 1).
				height += (Mathf.PerlinNoise(noiseOffset + p.x * (1f / Biomes[i].Noises[j].NXScale * MXScale), noiseOffset + p.y * (1f / Biomes[i].Noises[j].NYScale * MYScale)) - 0.5f) * Biomes[i].Noises[j].NHeight * biomeMask;
			}
		}
		return height * MHeight;
	}
}
