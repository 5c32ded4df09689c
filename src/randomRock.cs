/*
 * Picks a material and a uniform scale from a seed, so the same seed always gives the same rock.
 */
using UnityEngine;

public class randomRock : MonoBehaviour
{
	public Material[] materials;

	public float sizeMin;

	public float sizeMax;

	public Renderer r;

	public bool noScale;

	public void FStart(int _seed)
	{
		System.Random random = new System.Random(_seed);
		if (r != null)
		{
			// The material is drawn before the size; keep this order or seeded results change.
			r.sharedMaterial = materials[random.Next(0, materials.Length)];
		}
		if (!noScale)
		{
			transform.localScale = Vector3.one * Mathf.Lerp(sizeMin, sizeMax, (float)random.NextDouble());
		}
	}
}
