/*
 * Picks a prefab from items by threshold and instantiates it with a random yaw between 0 and 180
 * degrees. Both randomItem overloads return the first item in list order whose chance exceeds the
 * roll, so earlier items take precedence, and they return null when none passes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class stuffspawn : MonoBehaviour
{
	[Serializable]
	public class Item
	{
		public GameObject prefab;

		public float chance;

		public Item(GameObject pprefab, float pchance)
		{
			prefab = pprefab;
			chance = pchance;
		}
	}

	public List<Item> items;

	public GameObject randomItem()
	{
		GameObject result = null;
		foreach (Item item in items)
		{
			if (UnityEngine.Random.Range(0f, 1f) < item.chance)
			{
				result = item.prefab;
				break;
			}
		}
		return result;
	}

	public GameObject randomItem(float szam)
	{
		GameObject result = null;
		foreach (Item item in items)
		{
			// The caller supplies the roll here, and a roll of exactly zero never selects
			// anything.
			if (szam < item.chance && szam != 0f)
			{
				result = item.prefab;
				break;
			}
		}
		return result;
	}

	public GameObject Generate(GameObject prefab, Vector3 pos, Transform parent)
	{
		return UnityEngine.Object.Instantiate(prefab, pos, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 180f), 0f), parent);
	}
}
