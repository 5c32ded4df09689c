using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Buries between minCount and maxCount items picked from prefabs within range of this point.
/// </summary>
public class undergroundSpawnScript : MonoBehaviour
{
	public List<GameObject> prefabs = new List<GameObject>();
	public int minCount;
	public int maxCount;
	public float range;

	public void Spawn()
	{
		int count = Random.Range(minCount, maxCount + 1);
		for (int i = 0; i < count; i++)
		{
			Vector2 p = Random.insideUnitCircle * range;
			GameObject g = Instantiate(prefabs[Random.Range(0, prefabs.Count)], transform.position + new Vector3(p.x, 0f, p.y), Quaternion.Euler(0f, Random.Range(0f, 360f), 0f));
			mainscript.s.PostSpawn(g);
			g.GetComponent<tosaveitemscript>().Bury();
		}
	}
}
