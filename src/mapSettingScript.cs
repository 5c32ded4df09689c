using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The loaded map. FStart builds it with the generators its prefab holds: a .bsp map through
/// bspOpen, every other map through the terrain, road, POI, dungeon and far terrain generators
/// (an image map first loads its images). Each frame it follows the players with genArounds and
/// drives the generators.
/// </summary>
public class mapSettingScript : MonoBehaviour
{
	/// <summary>
	/// A point that generation and item streaming follow: a player's transform and its position.
	/// </summary>
	[System.Serializable]
	public class genAround
	{
		public Transform t;
		public Vector3 upos;
		public genAround(Transform _t)
		{
			t = _t;
			upos = _t.position;
		}
	}

	[System.Serializable]
	public class objGenClass
	{
		public List<objCategoryClass> categories = new List<objCategoryClass>();
	}
	[System.Serializable]
	public class objCategoryClass
	{
		public int rndCategoryOffset;
		// Destroyed object positions per chunk.
		public Dictionary<Vector3d, List<Vector3d>> destroyed = new Dictionary<Vector3d, List<Vector3d>>();
	}

	/// <summary>
	/// Keeps maxCount tumbleweeds of prefab around the player, spawned spawnDist away.
	/// </summary>
	[System.Serializable]
	public class thumbleweedClass
	{
		public GameObject prefab;
		public int maxCount;
		public float spawnDist;
		public float spawnHeight;
		public List<thumbleweedScript> thumbleweeds = new List<thumbleweedScript>();
	}

	public gamemodesettingsscript.mapClass mapClass;
	public string imagePathHeight;
	public string imagePathColor;
	public int seed;
	public bool newgame;
	public bool started;
	public Transform mapParent;

	public terrainGenSettings terrainSettings;
	public List<roadGenScript> roadGens = new List<roadGenScript>();
	public List<poiGenScript> poiGens = new List<poiGenScript>();
	public List<objGenClass> objGens;
	public newFarTerrainScript farTerrain;
	public float farTerrainUpdDist = 500f;
	public dungeonGeneratorScript dungeonGen;
	public bspOpenScript bspOpen;
	public imageMapLoadScript imageMapLoad;
	public List<thumbleweedClass> thumbleweeds;
	public List<tosaveitemscript> fromMapStuff = new List<tosaveitemscript>();

	public List<genAround> genArounds = new List<genAround>();

	public void FStart(int _seed, bool _newgame)
	{
		seed = _seed;
		newgame = _newgame;
		genArounds.Clear();
		AddGenAround(mainscript.s.player.transform);
		if (bspOpen != null)
		{
			// The map moves its playerStart onto one of its spawn points: that is the player.
			bspOpen.playerStart = mainscript.s.player.gameObject;
			// Items of the map are placed only in a new game; a loaded game has them in its save.
			bspOpen.Load(pathscript.mapPath(), mapClass.map.mapName, _newgame);
		}
		else
		{
			if (imageMapLoad != null)
			{
				imageMapLoad.Load(imagePathHeight, imagePathColor, mapClass);
			}
			if (terrainSettings != null)
			{
				terrainSettings.FStart(this);
			}
			foreach (roadGenScript r in roadGens)
			{
				r.FStart(this);
			}
			for (int i = 0; i < poiGens.Count; i++)
			{
				poiGens[i].FStart(this, i);
			}
			if (dungeonGen != null)
			{
				dungeonGen.FStart(this);
			}
			if (farTerrain != null)
			{
				farTerrain.enabled = settingsscript.s.S.GetDistantTerrain();
				UpdFarTerrain(true);
			}
		}
		started = true;
	}

	void Update()
	{
		if (!started)
		{
			return;
		}
		UpdGenArounds();
		foreach (roadGenScript r in roadGens)
		{
			r.Upd(true);
		}
		foreach (poiGenScript p in poiGens)
		{
			p.Upd(true);
		}
		if (farTerrain != null)
		{
			UpdFarTerrain(false);
		}
		UpdThumbleweeds();
	}

	public void AddGenAround(Transform _t)
	{
		genArounds.Add(new genAround(_t));
	}

	/// <summary>
	/// Takes every point's position from its player and drops the players that are gone.
	/// </summary>
	public void UpdGenArounds()
	{
		for (int i = genArounds.Count - 1; i >= 0; i--)
		{
			if (genArounds[i].t == null)
			{
				genArounds.RemoveAt(i);
			}
			else
			{
				genArounds[i].upos = genArounds[i].t.position;
			}
		}
	}

	/// <summary>
	/// The chunks in a _count by _count square around every gen-around point, each listed once.
	/// </summary>
	public List<Vector3d> GetChunksNeeded(float _chunkSize, int _count)
	{
		List<Vector3d> result = new List<Vector3d>();
		int half = _count / 2;
		foreach (genAround g in genArounds)
		{
			for (int y = -half; y < _count - half; y++) for (int x = -half; x < _count - half; x++)
			{
				Vector3d c = mainscript.GetChunkPos(mainscript.GlobalFromUnityPos(g.upos), x, y, _chunkSize);
				if (!result.Contains(c))
				{
					result.Add(c);
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Roads of every road generator of the current map near _pos.
	/// </summary>
	public static List<roadGenScript.roadClass> RoadsNear(Vector3d _pos)
	{
		List<roadGenScript.roadClass> result = new List<roadGenScript.roadClass>();
		foreach (roadGenScript r in menuhandler.s.currentMainMap.roadGens)
		{
			result.AddRange(r.RoadsNear(_pos, false, poiGenScript.alignToRoadEmu.anyRoad));
		}
		return result;
	}

	/// <summary>
	/// A saved item that is one of the map's own objects is not spawned: the map's object with the
	/// same id is moved to the saved place instead.
	/// </summary>
	public bool PlaceFromMapStuff(uint _id, Vector3 _pos, Quaternion _rot, out GameObject _g)
	{
		foreach (tosaveitemscript t in fromMapStuff)
		{
			if (t != null && t.idInSave == _id)
			{
				t.transform.SetPositionAndRotation(_pos, _rot);
				_g = t.gameObject;
				return true;
			}
		}
		_g = null;
		return false;
	}

	public void SyncAll()
	{
		foreach (poiGenScript p in poiGens)
		{
			p.SyncAll();
		}
	}

	public void UpdGrass(bool _enabled)
	{
		foreach (GrassMaterialRemoveScript g in GetComponentsInChildren<GrassMaterialRemoveScript>(true))
		{
			g.Upd(_enabled);
		}
	}

	/// <summary>
	/// Rebuilds the far terrain around the player once the player is farTerrainUpdDist away from
	/// where it was last built and the last build is applied.
	/// </summary>
	public void UpdFarTerrain(bool _force)
	{
		Vector3 pos = mainscript.s.player.transform.position;
		if (_force || (!farTerrain.moved && (pos - farTerrain.nrmg.playerPos).magnitude > farTerrainUpdDist))
		{
			farTerrain.nrmg.playerPos = pos;
			farTerrain.upd();
		}
	}

	public void UpdThumbleweeds()
	{
		if (thumbleweeds == null || !syncScript.IsHostOrSingle())
		{
			return;
		}
		for (int i = 0; i < thumbleweeds.Count; i++)
		{
			thumbleweedClass tc = thumbleweeds[i];
			tc.thumbleweeds.RemoveAll(x => x == null);
			if (tc.thumbleweeds.Count >= tc.maxCount)
			{
				continue;
			}
			Vector3d gpos = mainscript.GlobalFromUnityPos(mainscript.s.player.transform.position + Quaternion.Euler(0f, Random.Range(0f, 360f), 0f) * Vector3.forward * tc.spawnDist);
			if (terrainSettings != null)
			{
				gpos.y = terrainSettings.Height(gpos, RoadsNear(gpos));
			}
			GameObject g = Instantiate(tc.prefab, mainscript.UnityPosFromGlobal(gpos) + Vector3.up * tc.spawnHeight, Quaternion.Euler(0f, Random.Range(0f, 360f), 0f));
			// The index is set before the start, which adds the tumbleweed to this list.
			g.GetComponent<thumbleweedScript>().tumbleweedindex = i;
			mainscript.s.PostSpawn(g);
		}
	}
}
