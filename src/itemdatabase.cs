using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The prefabs that spawning and saves look up by id: items (tosaveitemscript.id), buildings
/// (points of interest), road pieces and sandstorms.
/// </summary>
public class itemdatabase : MonoBehaviour
{
    public static itemdatabase s;

    public enum CarType
    {
        car01, car02, car02k, car03, car03k, car04, car05, car06, car06p, car08, car08c, car09, car09P, car10, car10k
    }

    // Item ids: the index of the prefab in items.
    public enum i
    {
        beer, crowbar, geppityu, geppityuammo, magnum, revolverammo, shotgun1, shotgunammo, snowball, snowwall, szalonna
    }

    // Building ids: the index of the prefab in buildings.
    public enum b
    {
    }

    /// <summary>
    /// A road piece for a biome, with or without snow, for one kind of road.
    /// </summary>
    [Serializable]
    public class roadClass
    {
        public int biome;
        public bool snow;
        public roadGenScript.roadTypeEmu roadType;
        public GameObject prefab;
    }

    public List<GameObject> items = new List<GameObject>();
    public List<GameObject> buildings = new List<GameObject>();
    // Fixed points of interest (id -1) have no prefab here; this blank one stands for them.
    public GameObject noBuilding;
    public List<roadClass> roads = new List<roadClass>();
    public GameObject rPowerPole;
    public List<GameObject> storms = new List<GameObject>();

    private void Awake()
    {
        s = this;
    }

    public GameObject Item(i _id)
    {
        return Item((int)_id);
    }

    public GameObject Item(int _id)
    {
        Item(_id, out GameObject g);
        return g;
    }

    public bool Item(int _id, out GameObject _prefab)
    {
        _prefab = (_id >= 0 && _id < items.Count) ? items[_id] : null;
        return _prefab != null;
    }

    public GameObject Building(int _id)
    {
        return (_id >= 0 && _id < buildings.Count) ? buildings[_id] : noBuilding;
    }

    /// <summary>
    /// The road piece for the biome, snow and road kind: the first piece that matches all three,
    /// else the first of that road kind.
    /// </summary>
    public int RoadID(int _biome, bool _snow, roadGenScript.roadTypeEmu _roadType)
    {
        int found = -1;
        for (int a = 0; a < roads.Count; a++)
        {
            if (roads[a].roadType != _roadType) continue;
            if (roads[a].biome == _biome && roads[a].snow == _snow) return a;
            if (found < 0) found = a;
        }
        return found;
    }

    public GameObject Road(int _id)
    {
        return roads[_id].prefab;
    }

    /// <summary>
    /// Fills in how a point of interest of the type sits by the road, from its prefab: the
    /// distance is drawn between the prefab's nearest and farthest distance.
    /// </summary>
    public void SetTempPoi(int _tipus, poiGenScript.tempPoiClass _poi, System.Random _rnd)
    {
        poiScript p = Building(_tipus).GetComponent<poiScript>();
        _poi.roadDist = Mathf.Lerp(p.roadMinDist, p.roadMaxDist, (float)_rnd.NextDouble());
        _poi.maxDist = p.roadMaxDist;
        _poi.minSlope = p.roadMinSlope;
        _poi.maxSlope = p.roadMaxSlope;
    }
}
