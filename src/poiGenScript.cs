/*
 * Places points of interest (buildings with their own terrain, quad and item data) in square
 * chunks around every generation position of the map. Placement follows the map seed, so the same
 * chunk always yields the same layout. Each Upd call recomputes draw distances and places the
 * start house once. It then makes sure the 3x3 block of chunks around each position has chosen its
 * points and types (GenChunk, RandomPoints, chunkClass.SelectTypes), and turns pending points into
 * poiClass records once roads there are finished (AddPois, AlignPosToRoad, AddPoi). The same call
 * spawns records in LOD range and saves and destroys those beyond the remove range. Saved state is
 * keyed by a snapped position ID, loaded in FStart and used up when the matching record is
 * created, while PoisNear and TerrainAlignsValue let terrain code query the records.
 */
using System.Collections.Generic;
using UnityEngine;
using AlletraSteamP2PBase;

public class poiGenScript : MonoBehaviour
{
	/// <summary>
	/// Saved POI states keyed by snapped position ID; AddPoi removes an entry once it is applied,
	/// so each saved state is loaded into a record at most once.
	/// </summary>
	public Dictionary<Vector3d, save_poi> poisFromSave = new Dictionary<Vector3d, save_poi>();

    /// <summary>
    /// Inputs for deguTest only; chunk generation in Upd uses minCount, maxCount, minDistBetween
    /// and chunkSize instead.
    /// </summary>
    public int _minCount, _maxCount;
    public double _minDist;
    public Vector3d _center;
    public Vector2Int cid;
    public double _chunkSize;
    /// <summary>
    /// Outputs of the last deguTest call.
    /// </summary>
    public List<Vector3d> degutest;
    public List<int> deguseeds;
    public int deguseed;

    /// <summary>
    /// Scene-placed POI objects that FStart registers under id -1; RemovePoi deactivates them
    /// instead of destroying them.
    /// </summary>
    public List<poiScript> fixPois;

    /// <summary>
    /// Lists of POI types per category; allbiomes applies everywhere, and the entry of biomes at a
    /// chunk's biome index adds to it in SelectTypes.
    /// </summary>
    [System.Serializable]
    public class perBiomeClass
    {
        public List<itemdatabase.b> poisMainRoad;
        public List<itemdatabase.b> poisSideRoad;
        public List<itemdatabase.b> poisFar;
    }
    public perBiomeClass allbiomes;
    public List<perBiomeClass> biomes;
    /// <summary>
    /// Relative weights, not probabilities: SelectTypes draws within the sum of the weights that
    /// apply to the chunk, so they need not add up to 1.
    /// </summary>
    public float mainRoadPOIChance, sideRoadPOIChance, farPOIChance;

    /// <summary>
    /// Index of this generator, checked in FStart against the saved POI list and passed to each
    /// spawned poiScript.
    /// </summary>
    public int index;

    public mapSettingScript mapSetting;
    public terrainGenSettings terrainGen;
    /// <summary>
    /// roadAffects turns on road alignment and road-aware heights in AddPois and StartHouseStart.
    /// </summary>
    public bool roadAffects;
    public bool genNearRoad, genDistant;
    public roadGenScript roadgen;

    /// <summary>
    /// Edge length of a chunk in world units; chunk keys are chunk centres, as the debug drawing in
    /// Upd assumes when it offsets by half this size to reach a corner.
    /// </summary>
    public float chunkSize;
    public float minDistBetween;
    public int minCount, maxCount;
    /// <summary>
    /// lodDistance is the horizontal spawn radius and removeDistance the despawn radius; keep
    /// removeDistance above lodDistance, or a POI between the two is spawned and removed again on
    /// alternate calls.
    /// </summary>
    [System.Serializable]
    public struct drawDistSetting
    {
        public float placeDistance;
        public float lodDistance;
        public float removeDistance;
    }
    /// <summary>
    /// minDrawSetting and maxDrawSetting are blended by the player's draw distance setting;
    /// noDistTerrainDrawSetting is used as it is when distant terrain is off.
    /// </summary>
    public drawDistSetting noDistTerrainDrawSetting, minDrawSetting, maxDrawSetting;
    /// <summary>
    /// Grid step that mainscript.Snap uses to turn a position into a POI's posID; two POIs that
    /// snap to the same ID in one chunk collapse into one record.
    /// </summary>
    public float round;
    /// <summary>
    /// Multiplies each terrain align marker's scale to get the outer radius of its blending.
    /// </summary>
    public float alignMaxRadiusMultiplier;

    public bool placeStartHouse;
    public itemdatabase.b startHouseType;
    public Transform startHousePos;
    /// <summary>
    /// Set on the first StartHouseStart call, so the start house is considered only once per
    /// generator.
    /// </summary>
    public bool startHouseStarted;

    /// <summary>
    /// Chunk records keyed by chunk position; entries are kept after their POIs are removed, so
    /// returning to an area reuses the records without generating again.
    /// </summary>
    public Dictionary<Vector3d, chunkClass> chunks = new Dictionary<Vector3d, chunkClass>();
    /// <summary>
    /// Global positions of every generation point in the current Upd call, rebuilt on each call.
    /// </summary>
    public List<Vector3d> ppos = new List<Vector3d>();
    /// <summary>
    /// Distinct chunks in the 3x3 blocks around those points, rebuilt on each call; AddPois works
    /// only through these.
    /// </summary>
    public List<Vector3d> chunksNeeded = new List<Vector3d>();

    public float placeDistance, lodDistance, removeDistance;
    /// <summary>
    /// Scratch values for Upd and AddPoi; each is set before it is read, so they carry nothing from
    /// one call to the next.
    /// </summary>
    Vector3d currentPos, currentChunk;
    double currentDist;
    bool remove;
    float drawLerp;
    double lit = 0.1;
    bool stop;

    save_poi currentPoiSave;

    /// <summary>
    /// When the kaposztaleves.s.settings.bacon flag is on, draws the points for the underscore
    /// fields' settings as red vertical lines; it uses the same RandomPoints as chunk generation,
    /// so it previews a chunk's layout.
    /// </summary>
    public void deguTest()
	{
        if (!kaposztaleves.s.settings.bacon) return;
        if (RandomPoints(_minCount, _maxCount, _minDist, _center, cid, _chunkSize, mapSetting.seed, out degutest, out deguseeds, out deguseed))
        {
            foreach (Vector3d deguelem in degutest)
            {
                deguScript.Line(deguelem, deguelem + Vector3d.up * 10d, Color.red, 2f);
            }
        }
    }

    /// <summary>
    /// Must run before Upd: stores the map settings and generator index, loads saved POIs and
    /// registers the scene-placed fixed POIs so they join the chunk records.
    /// </summary>
    public void FStart(mapSettingScript _mapSetting, int _index)
	{
        mapSetting = _mapSetting;
        index = _index;
        if (savedatascript.s != null)
        {
            if (savedatascript.s.data != null)
            {
                if (savedatascript.s.data.pois != null)
                {
                    if (index < savedatascript.s.data.pois.Count)
                    {
                        if (savedatascript.s.data.pois[index] != null)
                        {
                            // Once the entry at this generator's index exists, every entry of the
                            // saved list is keyed by its posID; on a duplicate ID the first entry
                            // wins.
                            poisFromSave = new Dictionary<Vector3d, save_poi>();
                            for(int i = 0; i < savedatascript.s.data.pois.Count; i++)
							{
                                if (!poisFromSave.ContainsKey(savedatascript.s.data.pois[i].posID))
								{
                                    poisFromSave.Add(savedatascript.s.data.pois[i].posID, savedatascript.s.data.pois[i]);
                                }
                            }
                        }
                    }
                }
            }
        }
        // Fixed POIs are registered after the save is loaded, so AddPoi can apply a matching saved
        // state to them at once.
        if (fixPois != null)
		{
            for (int i = 0; i < fixPois.Count; i++)
            {
                AddFixPoi(fixPois[i]);
            }
        }
    }

    /// <summary>
    /// Drops pending saved states so records created later start fresh; records that already loaded
    /// keep their state.
    /// </summary>
    public void RemoveData()
	{
        poisFromSave = new Dictionary<Vector3d, save_poi>();
    }

    /// <summary>
    /// Places the start house at most once. Without a marker transform it needs road generation: it
    /// finishes roads at the origin and sets the house beside the main road found near the origin,
    /// and if no main road is found no house is placed. With a marker, the marker's position and
    /// rotation are used and the house counts as not aligned to a road.
    /// </summary>
    public void StartHouseStart()
	{
        if (startHouseStarted) return;
        startHouseStarted = true;
        if (!placeStartHouse) return;
        Vector3d pos = Vector3d.zero;
        Vector3 rot = Vector3.zero;
        bool isMainRoad = false;
        bool done = false;
        bool aligned = false;
		if (startHousePos == null)
		{
			if (roadAffects && roadgen != null)
			{
                roadgen.Upd(Vector3d.zero);
                startHousePos = new GameObject().transform;
                startHousePos.gameObject.name = "StartHousePos";
                // With _middle set and both slope bounds 0, the distance is Lerp(45, 45, ...) =
                // 45, whatever road parameter comes back.
                done = AlignPosToRoad(Vector3d.zero, out pos, out rot, out isMainRoad, true, alignToRoadEmu.onlyMainRoad, 45f, 0f, 0f, 45f);
                aligned = done;
			}
        } else
		{
            pos = mainscript.GlobalFromUnityPos(startHousePos.position);
            rot = startHousePos.eulerAngles;
            done = true;
        }
		if (done)
		{
            poiClass poi = AddPoi(pos, rot, startHouseType, aligned);
            // Spawns and teleports only in a new game or for a joining client whose spawn type is
            // atStart; otherwise the record is only created, and Upd spawns it by distance like
            // any other POI.
            if (DataFromMenuScript.s.newgame || (!syncScript.IsHostOrSingle() && syncScript.GetSpawnType() == SteamP2PMenuHandlerScript.startSpawnType.atStart))
            {
                Spawn(poi);
                Transform t = poi.pobj.transform.Find("PlayerStart");
                if (t != null)
                {
                    if (mainscript.s.player != null)
                    {
                        mainscript.s.player.Teleport(t.position, t.eulerAngles);
                        // Respawn puts the player back here.
                        mainscript.s.playerSpawnStartPos = mainscript.GlobalFromUnityPos(t.position);
                    }
                }
            }
            // Set in every case where the house is placed; Upd still calls SpawnStuff for it while
            // spawnedFixed is false.
            poi.spawnedItems = true;
        }
	}

    /// <summary>
    /// Forwards SyncAll to every POI that has an object, whether that object is active or hidden.
    /// </summary>
    public void SyncAll()
	{
        foreach (var chunkQ in chunks)
        {
            foreach (var poiQ in chunkQ.Value.pois)
            {
                if (poiQ.Value.pobj != null)
                {
                    poiQ.Value.pobj.SyncAll();
                }
            }
        }
    }

    /// <summary>
    /// Per-frame driver. With _moreFrame true the spawn and remove pass ends after the first spawn,
    /// so at most one POI is instantiated per call and the rest wait for later calls; with false
    /// every POI in range spawns in one call.
    /// </summary>
    public void Upd(bool _moreFrame)
    {
		// While the generator is inactive, every spawned POI is saved and destroyed (or hidden if
		// fixed); the records stay, so the POIs spawn again once it is enabled.
		if (!isActiveAndEnabled)
		{
            foreach (var chunkQ in chunks)
            {
                foreach (var poiQ in chunkQ.Value.pois)
                {
                    RemovePoi(poiQ.Value);
                }
            }
            return;
        }
        // Example: a lerp of 0.5 with a minimum lodDistance of 1000 and a maximum of 3000 gives
        // 2000.
        drawLerp = settingsscript.s.S.GetDrawDistanceLerp();
        if (settingsscript.s.S.GetDistantTerrain())
        {
            placeDistance = Mathf.Lerp(minDrawSetting.placeDistance, maxDrawSetting.placeDistance, drawLerp);
            lodDistance = Mathf.Lerp(minDrawSetting.lodDistance, maxDrawSetting.lodDistance, drawLerp);
            removeDistance = Mathf.Lerp(minDrawSetting.removeDistance, maxDrawSetting.removeDistance, drawLerp);
        } else
        {
            placeDistance = noDistTerrainDrawSetting.placeDistance;
            lodDistance = noDistTerrainDrawSetting.lodDistance;
            removeDistance = noDistTerrainDrawSetting.removeDistance;
        }
        // Runs before chunk generation so the start house record exists before the spawn pass;
        // after the first call it returns at once.
        StartHouseStart();
        ppos.Clear();
        chunksNeeded.Clear();
        foreach (var a in mapSetting.genArounds)
        {
            currentPos = mainscript.GlobalFromUnityPos(a.upos);
            ppos.Add(currentPos);
            // Each generation position needs the 3x3 chunks around its own chunk; the Contains
            // check keeps overlapping blocks from being listed twice.
            for (int y = -1; y <= 1; y++)
            {
                for (int x = -1; x <= 1; x++)
                {
                    currentChunk = mainscript.GetChunkPos(currentPos, x, y, chunkSize);
                    if (!chunksNeeded.Contains(currentChunk))
                    {
                        chunksNeeded.Add(currentChunk);
                    }
                }
            }
        }
        foreach (var chunk in chunksNeeded)
        {
            GenChunk(chunk);
        }
        // Must follow GenChunk, which fills the pending lists that AddPois uses up.
        AddPois();

        stop = false;
        foreach (var chunk in chunks)
        {
            foreach (var poi in chunk.Value.pois)
            {
                // Not spawned, or hidden: it is spawned if any generation position is within
                // lodDistance, measured horizontally.
                if (poi.Value.pobj == null || !poi.Value.pobj.gameObject.activeSelf)
                {
                    foreach (var pos in ppos)
                    {
                        Vector3d diff = poi.Value.pos - pos;
                        diff.y = 0;
                        currentDist = diff.magnitude;
                        if (currentDist < lodDistance)
                        {
                            Spawn(poi.Value);
							// Without _moreFrame only the position loop ends, so a POI is not
							// spawned twice when two positions are near it.
							if (!_moreFrame)
							{
                                break;
							} else
							{
                                stop = true;
                                break;
                            }
                        }
                    }
					if (stop)
					{
                        break;
					}
                } else
				{
                    // Spawned and active: it stays while any position is within removeDistance,
                    // and within the item spawn distance its contents and rope are also set up.
                    remove = true;
                    foreach (var pos in ppos)
                    {
                        Vector3d diff = poi.Value.pos - pos;
                        diff.y = 0;
                        currentDist = diff.magnitude;
                        if (currentDist < removeDistance)
                        {
                            remove = false;
                            if (currentDist < itemPlaceRemoveScript.s.itemSpawnDist)
                            {
                                if (!poi.Value.spawnedItems || !poi.Value.spawnedFixed)
                                {
                                    poi.Value.pobj.SpawnStuff(poi.Value);
                                }
                                if (!poi.Value.pobj.connectedRope)
                                {
                                    poi.Value.pobj.ConnectRope();
                                }
                            }
                        }
                    }
                    // RemovePoi leaves the record in its chunk, so the POI can spawn again with
                    // its saved state.
                    if (remove)
					{
                        RemovePoi(poi.Value);
                    }
                }
                if (stop) break;
            }
            if (stop) break;
        }

        // Debug view under the kaposztaleves.s.settings.bacon flag: a tall line per POI, greener
        // when road-aligned, and its name at a height seeded by the POI, so labels of nearby POIs
        // are spread out yet stay put from frame to frame; each chunk also gets two edges drawn at
        // terrain height plus 125.
        if (kaposztaleves.s.settings.bacon)
        {
            foreach (var chunk in chunks)
            {
                foreach (var poi in chunk.Value.pois)
                {
                    deguScript.Line(poi.Value.pos + Vector3d.up * 25f, poi.Value.pos + Vector3d.up * 20000f, poi.Value.alignedToRoad ? new Color(0.25f, 0.5f, 0f) : new Color(0.35f, 0.4f, 0.1f), 20f);
                    deguScript.Text(poi.Value.pos + Vector3d.up * new System.Random((poi.Value.posID + poi.Value.pos).GetHashCode() + poi.Value.id).Next(1000, 4000), poi.Value.poiName, new Color(0.7513577f, 1f, 0f), 2500f);
                }
            }
            foreach (var chunk in chunks)
            {
                // Chunk keys are centres, so subtracting half a chunk in x and z gives the corner
                // from which the two edges are drawn.
                Vector3d xy = chunk.Key + new Vector3d(-chunkSize, 0f, -chunkSize) * 0.5;
                Vector3d referenceA = xy;
                Vector3d referenceB = xy + Vector3.right * chunkSize;
                Vector3d referenceC = xy;
                Vector3d referenceD = xy + Vector3.forward * chunkSize;
                referenceA.y = terrainGenSettings.GetFirstHeight(referenceA) + 125;
                referenceB.y = terrainGenSettings.GetFirstHeight(referenceB) + 125;
                referenceC.y = terrainGenSettings.GetFirstHeight(referenceC) + 125;
                referenceD.y = terrainGenSettings.GetFirstHeight(referenceD) + 125;
                deguScript.Line(referenceA, referenceB, new Color(1f, 0.25f, 0f), 20f);
                deguScript.Line(referenceC, referenceD, new Color(1f, 0.25f, 0f), 20f);
            }
        }
    }

    /// <summary>
    /// Which roads a POI may align to; none places it by terrain height alone.
    /// </summary>
    public enum alignToRoadEmu
    {
        none,
        anyRoad,
        onlyMainRoad,
        onlySideRoad
    }

    /// <summary>
    /// Finds the nearest point on the nearest allowed road and puts _pos beside it. With _middle
    /// the anchor is the road point nearest the road's midpoint. Otherwise _gpos slides along the
    /// road to at most half the road length less 10 units from the midpoint (a 100-unit road keeps
    /// it within 40 units of the middle), and the anchor is the road point nearest that. The offset
    /// runs horizontally from the anchor toward the moved point, its length blended from _dist to
    /// maxDist by where the returned road parameter lies between minSlope and maxSlope.
    /// </summary>
    public bool AlignPosToRoad(Vector3d _gpos, out Vector3d _pos, out Vector3 _rot, out bool _isMainRoad, bool _middle, alignToRoadEmu align, float _dist, float minSlope, float maxSlope, float maxDist)
	{
        roadGenScript.roadClass road = roadGenScript.NearestPointOnRoadBone(_gpos, roadgen.RoadsNear(_gpos, true, align), out _pos);
        _rot = Vector3.zero;
        if (road != null)
        {
            float lerp;
            Vector3d alignPos;
            Vector3d dir;
            Vector3d posT = _gpos;
            if (_middle)
            {
                alignPos = roadGenScript.NearestPointOnRoadBone(Vector3d.Lerp(road.start, road.end, 0.5d), road, out dir, out lerp);
                posT = alignPos + Vector3d.Project(_gpos - alignPos, dir).normalized;
            } else
			{
                double rd = 10f;
                dir = (road.end - road.start);
                dir.y = 0d;
                Vector3d alignPosMiddle = Vector3d.Lerp(road.start, road.end, 0.5d);
                double mag = dir.magnitude;
                alignPosMiddle.y = _gpos.y;
                alignPosMiddle = _gpos + Vector3d.Project(alignPosMiddle - _gpos, dir);
                posT = alignPosMiddle + Vector3d.ClampMagnitude(_gpos - alignPosMiddle, mag * 0.5d - rd);
                alignPos = roadGenScript.NearestPointOnRoadBone(posT, road, out lerp);
            }
            dir = alignPos;
            dir.y = posT.y;
            dir = posT - dir;
            dir = dir.normalized;
            _pos = alignPos + dir * Mathf.Lerp(_dist, maxDist, Mathf.InverseLerp(minSlope, maxSlope, lerp));
            // The yaw faces from _pos back toward the road, then turns 90 degrees about the
            // vertical axis.
            _rot = (Quaternion.Euler(0f, 90f, 0f) * Quaternion.LookRotation(-(Vector3)dir)).eulerAngles;
            _isMainRoad = road.roadType == roadGenScript.roadTypeEmu.mainRoad;
            return true;
        }
        // _rot stays zero here; callers act only on the return value.
        _isMainRoad = false;
        return false;
    }

    /// <summary>
    /// Creates the chunk record if needed and chooses its points and types only once; RandomPoints
    /// is seeded by the map seed and chunk ID, so a chunk gets the same layout every time. If it
    /// draws no points, the chunk stays ungenerated and is tried again on later calls, with the
    /// same result.
    /// </summary>
    public void GenChunk(Vector3d _chunk)
	{
        chunkClass c;
        if (!chunks.TryGetValue(_chunk, out c))
        {
            c = new chunkClass();
            chunks.Add(_chunk, c);
        }
        if (!c.generated)
        {
            if (RandomPoints(minCount, maxCount, minDistBetween, _chunk, mainscript.GetChunkID(_chunk, chunkSize), chunkSize, mapSetting.seed, out List<Vector3d> pos, out List<int> seeds, out int chunkseed))
            {
                c.SelectTypes(this, pos, seeds, _chunk, chunkseed, terrainGen.GetBiomeInt(_chunk));
                c.generated = true;
            }
        }
    }

    /// <summary>
    /// Turns pending points of the needed chunks into records. A point whose roads are not finished
    /// stays pending and is retried on a later call, so road-aligned POIs are placed only against
    /// finished roads.
    /// </summary>
    public void AddPois()
	{
        chunkClass c;
        foreach (var chunk in chunksNeeded)
        {
            if (chunks.TryGetValue(chunk, out c))
            {
                if (c.poiToPlace != null)
                {
                    if (c.poiToPlace.Count > 0)
                    {
                        for (int i = 0; i < c.poiToPlace.Count; i++)
                        {
                            // A point waits while road generation at its position is unfinished.
                            if (roadAffects && roadgen != null)
                            {
                                if (!roadgen.RoadsDoneAtPlace(c.poiToPlace[i].pos))
                                {
                                    continue;
                                }
                            }
                            Vector3d getPos = c.poiToPlace[i].pos;
                            Vector3 getRot = Vector3.zero;
                            bool done = false;
                            bool isMainRoad = false;
                            // Road-aligned types take their position and rotation from
                            // AlignPosToRoad; other types sit at terrain height with zero
                            // rotation.
                            if (roadAffects && roadgen != null && c.poiToPlace[i].roadType != alignToRoadEmu.none)
                            {
                                done = AlignPosToRoad(c.poiToPlace[i].pos, out getPos, out getRot, out isMainRoad, false, c.poiToPlace[i].roadType, c.poiToPlace[i].roadDist, c.poiToPlace[i].minSlope, c.poiToPlace[i].maxSlope, c.poiToPlace[i].maxDist);
                            } else
                            {
                                getPos.y = terrainGen.Height(getPos);
                            }
                            // If alignment failed or was not tried, the height is computed again
                            // with the nearby roads passed in.
                            if (roadAffects && !done)
                            {
                                List<roadGenScript.roadClass> near = mapSettingScript.RoadsNear(getPos);
                                getPos.y = terrainGen.Height(getPos, near);
                            }
                            AddPoi(getPos, getRot, c.poiToPlace[i].tipus, done);
                            // Removing the point and stepping back keeps the index on the next
                            // point; skipped points stay in the list.
                            c.poiToPlace.RemoveAt(i);
                            i--;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Overload taking the type enum; its int value is used as the building id.
    /// </summary>
    public poiClass AddPoi(Vector3d _pos, Vector3 _rot, itemdatabase.b _poiType, bool _alignedToRoad)
	{
        return AddPoi(_pos, _rot, (int)_poiType, _alignedToRoad);
    }

    /// <summary>
    /// Stores the POI under the chunk containing _pos, keyed by its posID snapped to round. If a
    /// record with that ID already exists, its position, rotation and id are kept and only the save
    /// lookup runs again. A matching saved state is loaded into the record, which is then marked as
    /// having its items and fixed parts placed, and the state is dropped from poisFromSave so it
    /// applies once. Returns the stored record.
    /// </summary>
    public poiClass AddPoi(Vector3d _pos, Vector3 _rot, int _id, bool _alignedToRoad)
	{
        Vector3d chunkPos = mainscript.GetChunkPos(_pos, chunkSize);
        Vector3d posID = mainscript.Snap(_pos, round);
        if (!chunks.ContainsKey(chunkPos))
          chunks.Add(chunkPos, new chunkClass());
        if (!chunks[chunkPos].pois.ContainsKey(posID))
            chunks[chunkPos].pois.Add(posID,
                new poiClass(posID, _id, _pos, _rot, itemdatabase.s.Building(_id), alignMaxRadiusMultiplier, _alignedToRoad));
		if (poisFromSave.TryGetValue(posID, out currentPoiSave))
		{
            currentPoiSave.Load(chunks[chunkPos].pois[posID]);
            chunks[chunkPos].pois[posID].spawnedItems = true;
            chunks[chunkPos].pois[posID].spawnedFixed = true;
            poisFromSave.Remove(posID);
        }
        return chunks[chunkPos].pois[posID];
	}

    /// <summary>
    /// Registers a scene-placed POI at its current transform under id -1 and attaches the existing
    /// object, then hides it until Upd finds it within lodDistance and reactivates it through
    /// Spawn.
    /// </summary>
    public void AddFixPoi(poiScript _poi)
	{
        AddPoi(mainscript.GlobalFromUnityPos(_poi.transform.position), _poi.transform.eulerAngles, -1, false).pobj = _poi;
        _poi.gameObject.SetActive(false);
    }

    /// <summary>
    /// Reactivates an existing object, or instantiates the prefab for the id at the record's
    /// position. Child randomRock components are seeded from the map seed, the posID hash and their
    /// index, so the same POI gets the same rocks on every spawn. The record's saved state is then
    /// loaded, except into a fixed POI that has already loaded its own.
    /// </summary>
    public GameObject Spawn(poiClass _poi)
    {
        GameObject ret;
        if (_poi.pobj != null)
        {
            _poi.pobj.gameObject.SetActive(true);
            ret = _poi.pobj.gameObject;
        } else {
            ret = Instantiate(itemdatabase.s.Building(_poi.id), mainscript.UnityPosFromGlobal(_poi.pos), Quaternion.Euler(_poi.rot));
            randomRock[] rnds = ret.GetComponentsInChildren<randomRock>();
            for (int i = 0; i < rnds.Length; i++)
            {
                rnds[i].FStart(mapSetting.seed + _poi.posID.GetHashCode() + i);
            }
            // The prefab must carry poiScript at its root; if it does not, pobj stays null and Upd
            // instantiates the prefab again on the next call.
            _poi.pobj = ret.GetComponent<poiScript>();
        }
        if (_poi.pobj != null)
        {
            _poi.pobj.roadgen = roadgen;
            _poi.pobj.FStart(index, _poi.posID);
			if (!_poi.pobj.isFixPOI || !_poi.pobj.fixPoiLoaded)
			{
				if (_poi.save != null)
				{
					_poi.save.Load(_poi.pobj);
				}
			}
        }
        return ret;
	}
    
    /// <summary>
    /// Same query with no tile padding.
    /// </summary>
    public List<poiClass> PoisNear(Vector3d _gpos)
    {
        return PoisNear(_gpos, 0f);
    }

    /// <summary>
    /// Collects records in the 3x3 chunks around _gpos whose horizontal distance is below their
    /// largest terrain align reach plus _terrainTileSize. Records without align markers have a
    /// reach of 0, so with no padding they are never returned.
    /// </summary>
    public List<poiClass> PoisNear(Vector3d _gpos, float _terrainTileSize)
    {
        List<poiClass> prt = new List<poiClass>();
        chunkClass q;
        for (int y = -1; y <= 1; y++)
        {
            for (int x = -1; x <= 1; x++)
            {
                Vector3d c = mainscript.GetChunkPos(_gpos, x, y, chunkSize);
                if (chunks.TryGetValue(c, out q))
                {
                    foreach (var w in q.pois)
                    {
                        Vector3d diff = w.Value.pos - _gpos;
                        diff.y = 0d;
                        if (diff.magnitude < w.Value.maxAlignEffectRange + _terrainTileSize)
						{
                            prt.Add(w.Value);
                        }
                    }
                }
            }
        }
        return prt;
    }

    /// <summary>
    /// Returns the record horizontally closest to _gpos, the first one on ties, or null for an
    /// empty list.
    /// </summary>
    public static poiClass NearestPoi(Vector3d _gpos, List<poiClass> _poiList)
    {
        Vector3d o;
        double w, currentdistance;
        poiClass nearest = null;
        w = double.MaxValue;
        for (int i = 0; i < _poiList.Count; i++)
        {
            o = _poiList[i].pos;
            o.y = _gpos.y;
            currentdistance = (o - _gpos).magnitude;
            if (currentdistance < w)
            {
                w = currentdistance;
                nearest = _poiList[i];
            }
        }
        return nearest;
    }

    /// <summary>
    /// Result of TerrainAlignsValue: the target height and its blend weight from 0 to 1.
    /// </summary>
    [System.Serializable]
    public class terrainAlignValueClass
	{
        public double height;
        public double lerp;

        public terrainAlignValueClass(double _height, double _lerp)
		{
            height = _height;
            lerp = _lerp;
		}
	}

    /// <summary>
    /// Finds the strongest terrain align around _gpos. A marker's weight eases from 0 at maxRadius
    /// to 1 at minRadius along a sine curve: with minRadius 10 and maxRadius 20, distance 15 gives
    /// InverseLerp 0.5, angle 0, sine 0 and weight 0.5, while distance 12.5 gives 0.75, 45 degrees
    /// and about 0.85. The highest weight wins, and equal non-zero weights go to the nearer marker.
    /// When no marker gives a weight above 0, the result is height 0 with weight 0.
    /// </summary>
    public static terrainAlignValueClass TerrainAlignsValue(Vector3d _gpos, List<poiClass> _pois)
    {
        double nearest = double.MaxValue;
        double dist;
        double height = 0d;
        double temp = 0d;
        double lit = 0d;
        Vector3d pos;
        foreach (var w in _pois)
        {
            foreach (var q in w.terrainAligns)
            {
                pos = _gpos;
                pos.y = q.gpos.y;
                dist = (pos - q.gpos).magnitude;
                lit = Mathd.InverseLerp(-1f, 1f, Mathd.Sin(Mathd.Lerp(-90d, 90d, Mathd.InverseLerp(q.maxRadius, q.minRadius, dist)) * Mathd.Deg2Rad));
                if (lit > temp || ((lit != 0f) && (lit == temp) && (dist < nearest)))
                {
                    temp = lit;
                    nearest = dist;
                    height = q.gpos.y;
                }
            }
        }
        return new terrainAlignValueClass(height, temp);
    }

    /// <summary>
    /// A chunk's placed records keyed by posID, plus its pending points; generated is set once
    /// SelectTypes has run.
    /// </summary>
    [System.Serializable]
    public class chunkClass
    {
        public Dictionary<Vector3d, poiClass> pois = new Dictionary<Vector3d, poiClass>();
        public List<tempPoiClass>poiToPlace;
        public bool generated;
        /// <summary>
        /// Fills poiToPlace with one pending entry per point. The candidate pools are the all-biome
        /// lists plus the chunk biome's lists; biome side types already among the main ones, and
        /// biome far types already among main or side ones, are left out. Each pick removes the
        /// type from its pool, so a chunk repeats a type only after its pool runs empty and is
        /// refilled, this time without the filtering.
        /// </summary>
        public void SelectTypes(poiGenScript _script, List<Vector3d> _pos, List<int> _seeds, Vector3d _chunk, int _cseed, int _biome)
		{
            List<int> mains = new List<int>();
            List<int> sides = new List<int>();
            List<int> fars = new List<int>();
            poiToPlace = new List<tempPoiClass>(_pos.Count);
            for(int i = 0; i < _script.allbiomes.poisMainRoad.Count; i++)
			{
                mains.Add((int)_script.allbiomes.poisMainRoad[i]);
			}
            if (_script.biomes != null)
            {
                if (_biome >= 0)
                {
                    if (_biome < _script.biomes.Count)
                    {
                        if (_script.biomes[_biome] != null)
                        {
                            if (_script.biomes[_biome].poisMainRoad != null)
                            {
                                for(int i = 0; i < _script.biomes[_biome].poisMainRoad.Count; i++)
                                {
                                    mains.Add((int)_script.biomes[_biome].poisMainRoad[i]);
                                }
							}
						}
					}
				}
			}
            for(int i = 0; i < _script.allbiomes.poisSideRoad.Count; i++)
			{
                sides.Add((int)_script.allbiomes.poisSideRoad[i]);
            }
            if (_script.biomes != null)
            {
                if (_biome >= 0)
                {
                    if (_biome < _script.biomes.Count)
                    {
                        if (_script.biomes[_biome] != null)
                        {
                            if (_script.biomes[_biome].poisSideRoad != null)
                            {
                                for (int i = 0; i < _script.biomes[_biome].poisSideRoad.Count; i++)
                                {
                                    if (!mains.Contains((int)_script.biomes[_biome].poisSideRoad[i]))
									{
                                        sides.Add((int)_script.biomes[_biome].poisSideRoad[i]);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            for(int i = 0; i < _script.allbiomes.poisFar.Count; i++)
			{
                fars.Add((int)_script.allbiomes.poisFar[i]);
            }
            if (_script.biomes != null)
            {
                if (_biome >= 0)
                {
                    if (_biome < _script.biomes.Count)
                    {
                        if (_script.biomes[_biome] != null)
                        {
                            if (_script.biomes[_biome].poisFar != null)
                            {
                                for (int i = 0; i < _script.biomes[_biome].poisFar.Count; i++)
                                {
                                    if (!mains.Contains((int)_script.biomes[_biome].poisFar[i]) && !sides.Contains((int)_script.biomes[_biome].poisFar[i]))
                                    {
                                        fars.Add((int)_script.biomes[_biome].poisFar[i]);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            for (int i = 0; i < _pos.Count; i++)
            {
				tempPoiClass poiTemp = new tempPoiClass();
                poiTemp.pos = _pos[i];
				// A pool emptied by earlier picks is refilled before the next point draws from it.
				if (mains.Count == 0)
				{
                    for(int j = 0; j < _script.allbiomes.poisMainRoad.Count; j++)
					{
                        mains.Add((int)_script.allbiomes.poisMainRoad[j]);
                    }
                    if (_script.biomes != null)
                    {
						if (_biome >= 0)
						{
                            if (_biome < _script.biomes.Count)
							{
                                if (_script.biomes[_biome] != null)
                                {
                                    if (_script.biomes[_biome].poisMainRoad != null)
                                    {
                                        for(int j = 0; j < _script.biomes[_biome].poisMainRoad.Count; j++)
										{
                                            mains.Add((int)_script.biomes[_biome].poisMainRoad[j]);
                                        }
                                    }
                                }
							}
						}
                    }
                }
                if (sides.Count == 0)
                {
                    for(int j = 0; j < _script.allbiomes.poisSideRoad.Count; j++)
					{
                        sides.Add((int)_script.allbiomes.poisSideRoad[j]);
                    }
                    if (_script.biomes != null)
                    {
                        if (_biome >= 0)
                        {
                            if (_biome < _script.biomes.Count)
                            {
                                if (_script.biomes[_biome] != null)
                                {
                                    if (_script.biomes[_biome].poisSideRoad != null)
                                    {
                                        for (int j = 0; j < _script.biomes[_biome].poisSideRoad.Count; j++)
                                        {
                                            sides.Add((int)_script.biomes[_biome].poisSideRoad[j]);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                if (fars.Count == 0)
                {
                    for(int j = 0; j < _script.allbiomes.poisFar.Count; j++)
					{
                        fars.Add((int)_script.allbiomes.poisFar[j]);
                    }
                    if (_script.biomes != null)
                    {
                        if (_biome >= 0)
                        {
                            if (_biome < _script.biomes.Count)
                            {
                                if (_script.biomes[_biome] != null)
                                {
                                    if (_script.biomes[_biome].poisFar != null)
                                    {
                                        for (int j = 0; j < _script.biomes[_biome].poisFar.Count; j++)
                                        {
                                            fars.Add((int)_script.biomes[_biome].poisFar[j]);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Each point's own seed drives its pick, so the choices repeat whenever the same
                // chunk is generated.
                System.Random rnd = new System.Random(_seeds[i]);
				if (_script.roadgen != null)
				{
					// Main-road types are considered only in chunks whose x coordinate is 0, and
					// only when there is a main road. Example with weights main 1, side 2, far 1:
					// the draw falls in [0, 4), so 0.5 picks main, 2.5 leaves 1.5, which is below
					// 2, and picks side, and 3.5 picks far.
					if (_script.roadgen.hasMainRoad && _chunk.x == 0)
					{
                        if (_script.roadgen.hasSideRoad)
                        {
                            float lit = (float)rnd.NextDouble() * (_script.mainRoadPOIChance + _script.sideRoadPOIChance + _script.farPOIChance);
                            if (lit < _script.mainRoadPOIChance)
                            {
                                poiTemp.roadType = alignToRoadEmu.onlyMainRoad;
                                int z = rnd.Next(mains.Count);
                                poiTemp.tipus = mains[z];
                                mains.RemoveAt(z);
                                // Road types pass the type, entry and generator to
                                // itemdatabase.s.SetTempPoi; far types skip it and keep the
                                // entry's default road fields.
                                itemdatabase.s.SetTempPoi(poiTemp.tipus, poiTemp, rnd);
                            } else if (lit - _script.mainRoadPOIChance < _script.sideRoadPOIChance)
                            {
                                poiTemp.roadType = alignToRoadEmu.onlySideRoad;
                                int z = rnd.Next(sides.Count);
                                poiTemp.tipus = sides[z];
                                sides.RemoveAt(z);
                                itemdatabase.s.SetTempPoi(poiTemp.tipus, poiTemp, rnd);
                            } else
                            {
                                poiTemp.roadType = alignToRoadEmu.none;
                                int z = rnd.Next(fars.Count);
                                poiTemp.tipus = fars[z];
                                fars.RemoveAt(z);
                            }
                        } else
                        {
                            float lit = (float)rnd.NextDouble() * (_script.mainRoadPOIChance + _script.farPOIChance);
                            if (lit < _script.mainRoadPOIChance)
                            {
                                poiTemp.roadType = alignToRoadEmu.onlyMainRoad;
                                int z = rnd.Next(mains.Count);
                                poiTemp.tipus = mains[z];
                                mains.RemoveAt(z);
                                itemdatabase.s.SetTempPoi(poiTemp.tipus, poiTemp, rnd);
                            } else
                            {
                                poiTemp.roadType = alignToRoadEmu.none;
                                int z = rnd.Next(fars.Count);
                                poiTemp.tipus = fars[z];
                                fars.RemoveAt(z);
                            }
                        }
                    } else if (_script.roadgen.hasSideRoad)
					{
                        float lit = (float)rnd.NextDouble() * (_script.sideRoadPOIChance + _script.farPOIChance);
                        if (lit < _script.sideRoadPOIChance)
                        {
                            poiTemp.roadType = alignToRoadEmu.onlySideRoad;
                            int z = rnd.Next(sides.Count);
                            poiTemp.tipus = sides[z];
                            sides.RemoveAt(z);
                            itemdatabase.s.SetTempPoi(poiTemp.tipus, poiTemp, rnd);
                        } else
                        {
                            poiTemp.roadType = alignToRoadEmu.none;
                            int z = rnd.Next(fars.Count);
                            poiTemp.tipus = fars[z];
                            fars.RemoveAt(z);
                        }
                    } else
					{
                        poiTemp.roadType = alignToRoadEmu.none;
                        int z = rnd.Next(fars.Count);
                        poiTemp.tipus = fars[z];
                        fars.RemoveAt(z);
                    }
                }
                poiToPlace.Add(poiTemp);
            }
        }
    }
    /// <summary>
    /// A chosen point and type waiting in poiToPlace; roadDist, minSlope, maxSlope and maxDist are
    /// passed to AlignPosToRoad.
    /// </summary>
    [System.Serializable]
    public class tempPoiClass
    {
        public Vector3d pos;
        public int tipus;
        public alignToRoadEmu roadType;
        public float roadDist;
        public float minSlope;
        public float maxSlope;
        public float maxDist;
    }
    /// <summary>
    /// Placed POI record that outlives its spawned object; its terrain aligns and quads come from
    /// the prefab, so they exist whether or not the object is spawned.
    /// </summary>
    [System.Serializable]
    public class poiClass
    {
        public int id;
        public Vector3d posID;
        public Vector3d pos;
        public Vector3 rot;
        public poiScript pobj;
        public string poiName;
        public bool spawnedItems;
        public bool spawnedFixed;
        public save_poi save;
        public float maxAlignEffectRange;
        public bool alignedToRoad;
        public List<alignClass> terrainAligns = new List<alignClass>();
        public List<quadClass> terrainHoleQuads = new List<quadClass>();
        public List<quadClass> noObjQuads = new List<quadClass>();

        /// <summary>
        /// Reads the name, align markers and quads from the prefab, not from a spawned instance.
        /// </summary>
        public poiClass(Vector3d _posID, int _id, Vector3d _pos, Vector3 _rot, GameObject _prefab, float _alignMaxRadiusMultiplier, bool _alignedToRoad)
        {
            poiName = _prefab.name;
            Construct(_posID, _id, _pos, _rot, _alignedToRoad);
            UpdTerrainAligns(_prefab, _alignMaxRadiusMultiplier);
            UpdQuads(_prefab);
        }

        private void Construct(Vector3d _posID, int _id, Vector3d _pos, Vector3 _rot, bool _alignedToRoad)
        {
            posID = _posID;
            id = _id;
            pos = _pos;
            rot = _rot;
            alignedToRoad = _alignedToRoad;
        }

        /// <summary>
        /// Includes inactive children. maxAlignEffectRange ends as the largest reach of any marker,
        /// or 0 without markers, and PoisNear uses it to decide which records can affect a point.
        /// </summary>
        private void UpdTerrainAligns(GameObject _prefab, float _alignMaxRadiusMultiplier)
        {
            maxAlignEffectRange = 0f;
            foreach (var q in _prefab.GetComponentsInChildren<terrainHeightAlignToBuildingScript>(true))
            {
                alignClass newAlign = new alignClass(pos, rot, q, _alignMaxRadiusMultiplier);
                if (maxAlignEffectRange < newAlign.maxEffectRange)
                {
                    maxAlignEffectRange = newAlign.maxEffectRange;
                }
                terrainAligns.Add(newAlign);
            }
        }

        /// <summary>
        /// Quads whose vertices are null are skipped; only the terrainHole and noObj types are
        /// stored, each in world space.
        /// </summary>
        private void UpdQuads(GameObject _prefab)
        {
            foreach (var q in _prefab.GetComponentsInChildren<POIQuadScript>(true))
            {
                Vector3[] cnrs = q.GetVertices();
                if (cnrs != null)
                {
                    quadClass newQuad = new quadClass(pos, rot, cnrs);
                    if (q.tip == POIQuadScript.quadType.terrainHole)
                    {
                        terrainHoleQuads.Add(newQuad);
                    } else
                    if (q.tip == POIQuadScript.quadType.noObj)
                    {
                        noObjQuads.Add(newQuad);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Terrain align marker in world space; TerrainAlignsValue weights gpos.y by horizontal
    /// distance between minRadius and maxRadius.
    /// </summary>
    [System.Serializable]
    public class alignClass
    {
        public Vector3d gpos;
        public float minRadius;
        public float maxRadius;
        public float maxEffectRange;

        /// <summary>
        /// The marker's local offset is rotated by the POI rotation, and minRadius is its x scale.
        /// Example: an offset of length 30, x scale 10 and multiplier 3 give minRadius 10,
        /// maxRadius 30 and a reach of 60; rotation keeps the offset's length, so no horizontal
        /// point past the reach can be within maxRadius.
        /// </summary>
        public alignClass(Vector3d _pos, Vector3 _rot, terrainHeightAlignToBuildingScript _align, float _alignMaxRadiusMultiplier)
        {
            gpos = _pos + Quaternion.Euler(_rot) * _align.transform.localPosition;
            minRadius = _align.transform.localScale.x;
            maxRadius = minRadius * _alignMaxRadiusMultiplier;
            maxEffectRange = _align.transform.localPosition.magnitude + maxRadius;
        }
    }
    /// <summary>
    /// Quad corners in world space, from prefab-local vertices rotated by the POI rotation.
    /// </summary>
    [System.Serializable]
    public class quadClass
    {
        public Vector3d[] corners;

        public quadClass(Vector3d _pos, Vector3 _rot, Vector3[] _vertices)
        {
            corners = new Vector3d[_vertices.Length];
            for (int i = 0; i < corners.Length; i++)
            {
                corners[i] = _pos + Quaternion.Euler(_rot) * _vertices[i];
            }
        }

        /// <summary>
        /// True when any corner lies strictly inside the square of half-size _range around _gpos in
        /// x and z; only corners are tested, so a quad crossing the square with no corner inside
        /// returns false.
        /// </summary>
        public bool InsideTile(Vector3d _gpos, double _range)
        {
            for (int i = 0; i < corners.Length; i++)
            {
                if (corners[i].x > _gpos.x - _range && corners[i].x < _gpos.x + _range && corners[i].z > _gpos.z - _range && corners[i].z < _gpos.z + _range)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Builds a jittered grid of points from a generator seeded by the map seed plus the chunk ID
    /// hash, which first draws the chunk seed and then the count. The grid is side by side with
    /// side = ceil(sqrt(count)): a count of 5 in a 1000-unit chunk gives side 3, spacing intr 500
    /// and range 375, so grid lines at the centre minus 375, at 0 and at plus 375, and a minDist of
    /// 100 allows jitter of up to 200 either way per axis. Random points are then dropped down to
    /// the count.
    /// </summary>
    public static bool RandomPoints(int _minCount, int _maxCount, double _minDist, Vector3d _center, Vector2Int _cid, double _chunkSize, int seed, out List<Vector3d> points, out List<int> seeds, out int chseed)
    {
        System.Random rnd = new System.Random(seed + _cid.GetHashCode());
        chseed = rnd.Next(int.MinValue, int.MaxValue);
        if (_maxCount < _minCount)
        {
            int a = _maxCount;
            _maxCount = _minCount;
            _minCount = a;
        }
        // Draws the target count from the range after the swap, so passing min and max in either
        // order gives the same range. Next excludes its upper bound, hence the + 1.
        int maxCount = rnd.Next(_minCount, _maxCount + 1);
        // A drawn count of 0 gives side 0 and no points.
        int side = Mathf.CeilToInt(Mathf.Sqrt(maxCount));
        if (side < 1)
        {
            points = null;
            seeds = null;
            return false;
        }
        points = new List<Vector3d>(side * side);
        seeds = new List<int>(side * side);
        Vector3d mp = new Vector3d(0d, _center.y, 0d);
        double intr = 0d;
        // A single-point grid has intr 0, so its jitter range is 0.
        if (side - 1 != 0)
        {
            intr = _chunkSize / (side - 1);
        }
        if (_minDist < 0f)
        {
            _minDist = 0f;
        }
        // Jitter is half of the spacing left after minDist, clamped at 0.
        double randomOffsetRange = (intr - _minDist) * 0.5d;
        if (randomOffsetRange < 0)
        {
            randomOffsetRange = 0f;
        }
        double range = (_chunkSize - intr * 0.5d) * 0.5d;
        Vector2d ispos;
        int cseed;
        for (int y = 0; y < side; y++)
        {
            for (int x = 0; x < side; x++)
            {
                ispos.x = Mathd.InverseLerp(0d, side - 1, x);
                ispos.y = Mathd.InverseLerp(0d, side - 1, y);
                // Each point's seed comes from the chunk seed and its normalized grid cell, so its
                // jitter repeats, and SelectTypes reuses the seed for its type.
                cseed = chseed + ispos.GetHashCode();
                System.Random rnd2 = new System.Random(cseed);
                mp.x = _center.x + Mathd.Lerp(-range, range, ispos.x) + (rnd2.NextDouble() - 0.5d) * 2d * randomOffsetRange;
                mp.z = _center.z + Mathd.Lerp(-range, range, ispos.y) + (rnd2.NextDouble() - 0.5d) * 2d * randomOffsetRange;
                points.Add(mp);
                seeds.Add(cseed);
            }
        }
        int remov;
        // Trims the grid back to the drawn count by dropping random points with their seeds, still
        // using the chunk's generator, so the trimming is reproducible.
        while (points.Count > maxCount)
        {
            remov = rnd.Next(points.Count);
            points.RemoveAt(remov);
            seeds.RemoveAt(remov);
            if (points.Count <= 0)
            {
                break;
            }
        }
        return true;
    }

    /// <summary>
    /// Fixed POIs are only hidden and keep their scene object; other POIs have their state captured
    /// in save before the object is destroyed, and Spawn loads it back. The record stays in its
    /// chunk, and Unity reports the destroyed object as null, so Upd spawns the POI again when it
    /// is in range.
    /// </summary>
    public void RemovePoi(poiClass _poi)
	{
        if (_poi.pobj != null)
		{
            if (_poi.pobj.isFixPOI)
			{
                _poi.pobj.gameObject.SetActive(false);
			} else
			{
                _poi.save = new save_poi(_poi.pobj);
                Destroy(_poi.pobj.gameObject);
            }
		}
	}
}
