using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Terrain height and biome of a generated map at a global position: layered noise offset by the
/// map seed, or the height image of an image map. Pure maths, so the far terrain thread can use it.
/// </summary>
public class terrainGenSettings : MonoBehaviour
{
	public static terrainGenSettings s;

	[System.Serializable]
	public class noiseClass
	{
		public float scale;
		public float height;
	}
	public List<noiseClass> noises = new List<noiseClass>();
	public float baseHeight;
	public float biomeScale = 10000f;
	// The biomes that GetBiomeIntNoSnow picks from; snowBiome is given above snowHeight.
	public List<int> biomes = new List<int> { 0 };
	public int snowBiome = 1;
	public float snowHeight = 400f;
	public imageMapLoadScript imageMap;
	public float offsetX;
	public float offsetY;

	void Awake()
	{
		s = this;
	}

	public void FStart(mapSettingScript _mapSetting)
	{
		s = this;
		imageMap = _mapSetting.imageMapLoad;
		System.Random rnd = new System.Random(_mapSetting.seed);
		offsetX = rnd.Next(0, 10000);
		offsetY = rnd.Next(0, 10000);
	}

	/// <summary>
	/// The height of the current map before roads shape it.
	/// </summary>
	public static double GetFirstHeight(Vector3d _gpos)
	{
		return s.Height(_gpos);
	}

	public double Height(Vector3d _gpos)
	{
		if (imageMap != null) return imageMap.Height(_gpos);
		double h = baseHeight;
		for (int i = 0; i < noises.Count; i++)
		{
			// Each layer is centred on zero, so it moves the ground up or down by half its height.
			h += (Mathf.PerlinNoise(offsetX + i * 100f + (float)(_gpos.x / noises[i].scale), offsetY + i * 100f + (float)(_gpos.z / noises[i].scale)) - 0.5f) * noises[i].height;
		}
		return h;
	}

	/// <summary>
	/// The height with the nearest road pressed in: at the road height within the road's
	/// terrainAlignMinDist, fading back to the ground by terrainAlignMaxDist.
	/// </summary>
	public double Height(Vector3d _gpos, List<roadGenScript.roadClass> _roads)
	{
		double h = Height(_gpos);
		roadGenScript.roadClass road = roadGenScript.NearestPointOnRoadBone(_gpos, _roads, out Vector3d onRoad);
		if (road != null)
		{
			Vector3d diff = onRoad - _gpos;
			diff.y = 0;
			h = Mathd.Lerp(h, onRoad.y, Mathd.InverseLerp(road.terrainAlignMaxDist, road.terrainAlignMinDist, diff.magnitude));
		}
		return h;
	}

	public int GetBiomeIntNoSnow(Vector3d _gpos)
	{
		float n = Mathf.PerlinNoise(offsetY + (float)(_gpos.x / biomeScale), offsetX + (float)(_gpos.z / biomeScale));
		return biomes[Mathf.Clamp((int)(n * biomes.Count), 0, biomes.Count - 1)];
	}

	public int GetBiomeInt(Vector3d _gpos)
	{
		return Height(_gpos) > snowHeight ? snowBiome : GetBiomeIntNoSnow(_gpos);
	}
}
