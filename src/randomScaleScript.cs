/*
 * Gives groups of objects random scales. Each group draws one scale within its own per-axis limits
 * and applies it to every object in that group.
 */
using System;
using UnityEngine;

public class randomScaleScript : MonoBehaviour
{
	[Serializable]
	public class cscale
	{
		public Vector3 scale;

		public bool one;

		public Vector3 minScale;

		public Vector3 maxScale;

		public GameObject[] objs;
	}

	public tosaveitemscript tosave;

	public bool loaded;

	public cscale[] scales;

	public void NewRandom()
	{
		for (int i = 0; i < scales.Length; i++)
		{
			scales[i].scale.x = UnityEngine.Random.Range(scales[i].minScale.x, scales[i].maxScale.x);
			if (scales[i].one)
			{
				// Uniform groups reuse the X value for all three axes, so only minScale.x and
				// maxScale.x matter.
				scales[i].scale.y = scales[i].scale.x;
				scales[i].scale.z = scales[i].scale.x;
			}
			else
			{
				scales[i].scale.y = UnityEngine.Random.Range(scales[i].minScale.y, scales[i].maxScale.y);
				scales[i].scale.z = UnityEngine.Random.Range(scales[i].minScale.z, scales[i].maxScale.z);
			}
		}
	}

	public void FStart()
	{
		// A loaded item keeps its stored scales; those are applied by calling Refresh directly.
		if (!loaded)
		{
			NewRandom();
			Refresh();
		}
	}

	public void Refresh()
	{
		for (int i = 0; i < scales.Length; i++)
		{
			for (int j = 0; j < scales[i].objs.Length; j++)
			{
				scales[i].objs[j].transform.localScale = scales[i].scale;
			}
		}
	}
}
