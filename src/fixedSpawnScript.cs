using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The content a POI spawns at fixed places: FStart turns each item child into a saved item of
/// its own, no longer held by the POI.
/// </summary>
public class fixedSpawnScript : MonoBehaviour
{
	public void FStart()
	{
		List<tosaveitemscript> children = new List<tosaveitemscript>();
		foreach (Transform child in transform)
		{
			tosaveitemscript t = child.GetComponent<tosaveitemscript>();
			if (t != null) children.Add(t);
		}
		foreach (tosaveitemscript t in children)
		{
			t.transform.SetParent(null);
			mainscript.s.PostSpawn(t.gameObject);
		}
	}
}
