/*
 * Works out which prefabs to place on terrain vertices using Perlin noise, on a worker thread.
 * NewTerrain queues a terrain's offset, vertices and parent under a lock. masik loops without end,
 * processes the front queued terrain vertex by vertex through CalcStuff, and only then removes it.
 * CalcStuff appends its results to kesz, and Spawn instantiates one such result; Unity's
 * Instantiate has to run on the main thread, not in masik.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public class stuffSpawnOnTerrain : MonoBehaviour
{
	[Serializable]
	public class newSpawnable
	{
		public GameObject prefab;

		public int chance;
	}

	public randomNoiseScript rns;

	public newNewRandomMapGen rnd;

	public float destroyDist;

	public float maxChance;

	public List<newSpawnable> SpawnableObjects;

	public Thread th;

	[Serializable]
	public class computed
	{
		public GameObject prefab;

		public Vector3 pos;

		public Quaternion rot;

		public Transform parent;

		public computed(GameObject pPrefab, Vector3 pPos, Quaternion pRot, Transform pParent)
		{
			prefab = pPrefab;
			pos = pPos;
			rot = pRot;
			parent = pParent;
		}
	}

	public List<computed> kesz;

	[Serializable]
	public class cterrain
	{
		public Vector3 p;

		public Vector3[] v;

		public Transform parent;

		public cterrain(Vector3 pP, Vector3[] pV, Transform pParent)
		{
			p = pP;
			v = pV;
			parent = pParent;
		}
	}

	public List<cterrain> terrains;

	public float fs;

	public void NewTerrain(Vector3 p, Vector3[] v, Transform parent)
	{
		// The worker thread takes terrains off the same list.
		lock (terrains)
		{
			terrains.Add(new cterrain(p, v, parent));
		}
	}

	public void Spawn(computed p)
	{
		UnityEngine.Object.Instantiate(p.prefab, p.pos, p.rot, p.parent);
	}

	public void masik()
	{
		while (true)
		{
			// Waits for NewTerrain to queue something.
			if (terrains.Count <= 0)
			{
				continue;
			}
			Thread.Sleep(10);
			// The front terrain stays at index 0 until its last vertex is done, so terrains
			// appended meanwhile queue up behind it.
			Vector3[] v = terrains[0].v;
			foreach (Vector3 vec in v)
			{
				CalcStuff(vec + terrains[0].p, terrains[0].parent);
			}
			lock (terrains)
			{
				terrains.RemoveAt(0);
			}
		}
	}

	public void CalcStuff(Vector3 v, Transform t)
	{
		// The gate noise decides whether this vertex gets anything at all; only values below
		// maxChance pass.
		float gate = Mathf.PerlinNoise(fs + v.x * 367.125f, fs + v.y * 367.125f);
		if (gate < maxChance)
		{
			// A second, seed-offset and much finer noise sample chooses which prefab to use,
			// independently of the gate.
			float pickOffset = rns.FSeed * 0.395f;
			float pick = Mathf.PerlinNoise(pickOffset + v.x * 7367.125f, pickOffset + v.y * 7367.125f);
			int chanceSum = 0;
			foreach (newSpawnable spawnableObject in SpawnableObjects)
			{
				chanceSum += spawnableObject.chance;
			}
			// Weighted pick over the cumulative shares: with chances 1 and 3 the shares are 0.25
			// and 0.75, so pick 0.1 selects the first prefab and pick 0.3 the second.
			float cumulative = 0f;
			foreach (newSpawnable spawnableObject in SpawnableObjects)
			{
				float share = (float)spawnableObject.chance / chanceSum;
				if (pick < cumulative + share)
				{
					// The rotation reuses the gate noise, which lies below maxChance here, so its
					// range 0 to maxChance gives a yaw over the full turn.
					kesz.Add(new computed(spawnableObject.prefab, v, Quaternion.Euler(0f, Mathf.InverseLerp(0f, maxChance, gate) * 360f, 0f), t));
					break;
				}
				cumulative += share;
			}
		}
	}
}
