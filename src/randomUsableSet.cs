/*
 * Randomizes the state of every listed door, window and misc usable. Each gets a random value from
 * 0 to 1 and random X and Y values inside that usable's own limits.
 */
using System.Collections.Generic;
using UnityEngine;

public class randomUsableSet : MonoBehaviour
{
	public static float chance = 0.25f;

	public static float individualChance = 0.25f;

	public List<usablescript> doors;

	public List<usablescript> windows;

	public List<usablescript> misc;

	public void Upd()
	{
		Debug.Log("RandomUsable", gameObject);
		foreach (usablescript door in doors)
		{
			door.Refresh(Random.Range(0f, 1f), Random.Range(door.minX, door.maxX), Random.Range(door.minY, door.maxY), 0);
		}
		foreach (usablescript window in windows)
		{
			window.Refresh(Random.Range(0f, 1f), Random.Range(window.minX, window.maxX), Random.Range(window.minY, window.maxY), 0);
		}
		foreach (usablescript item in misc)
		{
			item.Refresh(Random.Range(0f, 1f), Random.Range(item.minX, item.maxX), Random.Range(item.minY, item.maxY), 0);
		}
	}
}
