using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fills a new box item: between minCount and maxCount items from prefabs at random points of the
/// box's local size around its centre.
/// </summary>
public class spawnInBoxScript : MonoBehaviour
{
	public List<GameObject> prefabs = new List<GameObject>();
	public int minCount;
	public int maxCount;
	public Vector3 size;

	public void FStart()
	{
		int count = Random.Range(minCount, maxCount + 1);
		for (int i = 0; i < count; i++)
		{
			Vector3 p = new Vector3(Random.Range(-0.5f, 0.5f) * size.x, Random.Range(-0.5f, 0.5f) * size.y, Random.Range(-0.5f, 0.5f) * size.z);
			mainscript.s.PostSpawn(Instantiate(prefabs[Random.Range(0, prefabs.Count)], transform.TransformPoint(p), transform.rotation));
		}
	}
}
