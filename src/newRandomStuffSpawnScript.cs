using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A spawn point that, by chanceToSpawn, places one item picked from items by their chances and
/// randomizes it with that entry's settings.
/// </summary>
public class newRandomStuffSpawnScript : MonoBehaviour
{
	[System.Serializable]
	public class item
	{
		public GameObject prefab;
		public float chance = 1f;
		// Condition range for the item's part condition; 0 and 0 keep the item's own.
		public int ir1;
		public int ir2;
		public bool overrideFluidAmount;
		public float minFluid;
		public float maxFluid;
		public bool overrideFluidType;
		public List<mainscript.fluidenum> fluids;
		public bool noMixedFluids;
		public bool overrideMixChance;
		public float mixChance;
	}

	public List<item> items = new List<item>();
	public float chanceToSpawn = 1f;

	public void Spawn()
	{
		if (Random.Range(0f, 1f) > chanceToSpawn) return;
		float sum = 0f;
		foreach (item i in items) sum += i.chance;
		float r = Random.Range(0f, sum);
		foreach (item i in items)
		{
			r -= i.chance;
			if (r <= 0f)
			{
				tosaveitemscript t = Instantiate(i.prefab, transform.position, transform.rotation).GetComponent<tosaveitemscript>();
				t.FStart();
				t.RandomSpawned(i);
				return;
			}
		}
	}
}
