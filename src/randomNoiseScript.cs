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
		GameObject gameObject = GameObject.Find("DataFromMenu");
		if (gameObject != null)
		{
			gameObject.GetComponent<DataFromMenuScript>();
		}
	}

	public float Randomize(float x, float y, Vector3 pV)
	{
		// Only x and z of pV are used; height has no effect on the sample.
		Vector2 vector = new Vector2(x, y) + new Vector2(pV.x, pV.z);
		float num = 0f;
		for (int i = 0; i < Biomes.Count; i++)
		{
			float num2 = FSeed * (float)(i + 1);
			// A larger BXScale or BYScale gives broader features; a scale of zero divides by zero.
			// Each biome offsets its sample by FSeed times (i+1).
			float num3 = Mathf.PerlinNoise(num2 + vector.x * (1f / Biomes[i].BXScale * MXScale), num2 + vector.y * (1f / Biomes[i].BYScale * MYScale));
			// Maps the biome mask so values at or below BMinHeight weigh 0 and 1 weighs 1.
			// Example: BMinHeight 0.6 and noise 0.8 give 0.5.
			num3 = Mathf.InverseLerp(Biomes[i].BMinHeight, 1f, num3);
			for (int j = 0; j < Biomes[i].Noises.Count; j++)
			{
				float num4 = FSeed * (float)(j + 1);
				// Subtracting 0.5 centres each layer on zero, so terrain goes both up and down by
				// up to NHeight/2 times the mask.
				num += (Mathf.PerlinNoise(num4 + vector.x * (1f / Biomes[i].Noises[j].NXScale * MXScale), num4 + vector.y * (1f / Biomes[i].Noises[j].NYScale * MYScale)) - 0.5f) * Biomes[i].Noises[j].NHeight * num3;
			}
		}
		return num * MHeight;
	}
}
