/*
 * Builds a seeded, grid-based dungeon of tiles and then spawns it as prefabs. FStart runs Init,
 * Gen and Place in that order. Init seeds the shared random generator and creates an empty map
 * dictionary. Gen grows the layout through mutual recursion: GenCorner picks a room or a corridor
 * fork, and GenCorridor walks a straight line and hands its end back to GenCorner. Each tile
 * records six faces, indexed 0 forward, 1 right, 2 back, 3 left, 4 down and 5 up, and Open,
 * SetDoor and IsOpen keep the two touching faces of neighbouring tiles in step. Branches only ever
 * head left, forward or right, so the layout grows away from the entrance along +z.
 */
using System.Collections.Generic;
using UnityEngine;
using static ls;

public class dungeonGeneratorScript : MonoBehaviour
{
    public poiScript fixPoi;
    public mapSettingScript mapSetting;
    public Transform winItem;
    public List<categoryClass> rooms;
    public List<categoryClass> corridors;
    public List<tilePrefabclass> tiles;
    public float tileSize;
    public int mapSize;
    public int corridorLength;

    public float roomChance;
    public float corridor2Chance;
    public float corridor3Chance;

    public int minCorridorLength;
    public int maxCorridorLength;

    public int minRoomSize;
    public int maxRoomSize;

    public int enemyCount;
    public GameObject enemyPrefab;
    public Transform parent;
    /// <summary>
    /// Keyed by world-space tile centre, with tiles spaced tileSize apart. A key being present
    /// means the tile exists, and every neighbour lookup goes through this dictionary.
    /// </summary>
    public Dictionary<Vector3d, tileClass> map;
    /// <summary>
    /// All layout randomness comes from this one generator, seeded in Init, so the same seed and
    /// settings reproduce the same layout as long as the calls keep the same order.
    /// </summary>
    public System.Random rnd;

    Vector3d cpos;
    Vector3d lcpos;
    tileClass current;
    /// <summary>
    /// The farthest tile reached so far, updated by AddTile; it starts at zero.
    /// </summary>
    Vector3d winpos;
    /// <summary>
    /// Counts GenCorner calls; once the count passes 10000, GenCorner returns at once, which bounds
    /// the recursion.
    /// </summary>
    public int cornerNum;

    /// <summary>
    /// Scratch values reused by Place for each prefab it spawns.
    /// </summary>
    Vector3 pos;
    Quaternion rot;
    GameObject prefab;

    /// <summary>
    /// The order matters: Gen needs the map and generator from Init, and Place only renders what
    /// Gen has stored.
    /// </summary>
    public void FStart(mapSettingScript _mapSetting)
    {
        mapSetting = _mapSetting;
        Init();
        Gen();
        Place();
    }
    public void Init()
    {
        rnd = new System.Random(mapSetting.seed);
        if (parent == null) { parent = new GameObject().transform; parent.name = "DungeonParent"; }
        map = new Dictionary<Vector3d, tileClass>();
    }
    public void Gen()
    {
        // The entrance tile sits one tileSize along +z at half a tile's height, because InMap
        // rejects a z of zero or below.
        cpos = Vector3d.zero;
        cpos.y = tileSize * 0.5f;
        cpos.z = tileSize;
        GenCorner(cpos, Vector3d.forward);
        // winpos is final only after the whole recursive layout has run.
        if (winItem != null)
        {
            winItem.position = (Vector3)winpos;
        }
        // Only the host or a single player spawns enemies. This loop draws from rnd only after the
        // layout is complete, so skipping it does not change the layout.
        if (syncScript.IsHostOrSingle())
        {
            if (enemyPrefab != null && map != null && map.Count > 0)
            {
                for (int i = 0; i < enemyCount; i++) { 
                    // The float is truncated to an entry number, and the loop walks the dictionary
                    // to that entry. Each enemy lands on the centre of a random existing tile, and
                    // two enemies may share a tile.
                    int r = (int)RandomF(map.Count);
                    int index = 0;
                    foreach (KeyValuePair<Vector3d, tileClass> entry in map)
                    {
                        if (r == index)
                        {
                            Instantiate(enemyPrefab, (Vector3)entry.Key, Quaternion.identity, fixPoi.transform);
                            break;
                        }
                        index++;
                    }
                }
            }
        }
        cpos = Vector3d.zero;
        cpos.y = tileSize * 0.5f;
        cpos.z = tileSize;
        // The origin holds no tile, so only the entrance tile is marked: it gets a door on its
        // face toward the origin (face 2), provided tileSize exceeds 0.5 as VectorToInt requires.
        SetDoor(Vector3d.zero, cpos);
    }
    public void GenCorner(Vector3d _pos, Vector3d _dir)
    {
        cornerNum ++;
        if (cornerNum > 10000) { return; }
        // One draw decides between a room and a corridor fork; a room also continues the layout
        // from its centre.
        float r = RandomF();
        if (r < roomChance)
        {
            // Truncation means a size normally ranges from minRoomSize to maxRoomSize - 1; for
            // example, 2 and 5 give widths of 2, 3 or 4.
            int roomWidth = (int)RandomF(minRoomSize, maxRoomSize);
            int roomDepth = (int)RandomF(minRoomSize, maxRoomSize);
            tileTipus roomTip = RandomTile(rooms);
            Vector3d roompos = _pos;
            // Heading left, the room's right-most column lands on _pos. Heading forward, the room
            // gets a random sideways shift. Heading right, it starts at _pos and extends toward
            // +x. Depth always extends along +z from _pos.
            if (_dir.Equals(Vector3d.left))
            {
                roompos.x -= (roomWidth - 1) * tileSize;
            }
            else if (_dir.Equals(Vector3d.forward))
            {
                // For example, width 5 gives RandomF(-2, 2). Casting toward zero maps any value in
                // (-1, 1) to 0, so the centred position is the most likely.
                roompos.x += (int)RandomF((-(roomWidth - 1)/2), ((roomWidth -1)/2)) * tileSize;
            }
            int roomMaxY = 1;
            if (roomTip == tileTipus.room2)
            {
                // Only room2 rooms stack 1 to 3 floors; other types stay one tile high.
                roomMaxY = (int)RandomF(1, 4);
            }
            Vector3d currentposRoom = roompos;
            // Room tiles retype any tile already there (changeIfExists), so a room cuts through
            // earlier corridors or rooms, though those tiles keep their existing faces.
            for (int y = 0; y < roomMaxY; y++)
            {
                for (int z = 0; z < roomDepth; z++)
                {
                    for (int x = 0; x < roomWidth; x++)
                    {
                        currentposRoom = roompos + new Vector3d(x,y,z) * tileSize;
                        AddTile(currentposRoom, roomTip, true, true);
                    }
                }
            }
            // Opening is a second pass so that both tiles of each pair already exist, since Open
            // only clears faces of tiles that are in the map. Each tile opens toward +x, +z and
            // +y, which covers every interior pair once.
            for (int y = 0; y < roomMaxY; y++)
            {
                for (int z = 0; z < roomDepth; z++)
                {
                    for (int x = 0; x < roomWidth; x++)
                    {
                        currentposRoom = roompos + new Vector3d(x,y,z) * tileSize;
                        if (x < roomWidth - 1) { Open(currentposRoom, currentposRoom + Vector3d.right * tileSize); }
                        if (z < roomDepth - 1) { Open(currentposRoom, currentposRoom + Vector3d.forward * tileSize); }
                        if (y < roomMaxY - 1) { Open(currentposRoom, currentposRoom + Vector3d.up * tileSize); }
                    }
                }
            }
            // The layout continues from the centre tile. Corridors starting there walk through
            // room tiles and open the room wall where they first add a new tile.
            GenCorner(roompos + new Vector3d(roomWidth / 2, 0, roomDepth / 2) * tileSize, Vector3d.forward);
            // Doors are set after that recursion, so the corridors it carved are present. The loop
            // covers a one-tile ring around the floor layer and checks each tile's +x and +z
            // neighbours, so every face of the bottom layer is tested. A door goes wherever an
            // open face joins tiles that differ in room flag or type.
            for (int z = -1; z <= roomDepth; z++)
            {
                for (int x = -1; x <= roomWidth; x++)
                {
                    currentposRoom = roompos + new Vector3d(x,0,z) * tileSize;
                    SetDoorIfOpenAndDifferent(currentposRoom, currentposRoom + Vector3d.right * tileSize);
                    SetDoorIfOpenAndDifferent(currentposRoom, currentposRoom + Vector3d.forward * tileSize);
                }
            }
        }
        else
        {
            // Arriving while heading left, the fork only continues left or forward. A fresh draw
            // splits the single-corridor case 50/50.
            if (_dir.Equals(Vector3d.left))
            {
                r = RandomF();
                if (r < corridor2Chance)
                {
                    GenCorridor(_pos, Vector3d.left, (int)RandomF(minCorridorLength, maxCorridorLength));
                    GenCorridor(_pos, Vector3d.forward, (int)RandomF(minCorridorLength, maxCorridorLength));
                    return;
                }
                r = RandomF();
                if (r < 0.5f)
                {
                    GenCorridor(_pos, Vector3d.left, (int)RandomF(minCorridorLength, maxCorridorLength));
                    return;
                }
                GenCorridor(_pos, Vector3d.forward, (int)RandomF(minCorridorLength, maxCorridorLength));
            }
            else if (_dir.Equals(Vector3d.forward))
            {
                r = RandomF();
                if (r < corridor3Chance)
                {
                    GenCorridor(_pos, Vector3d.left, (int)RandomF(minCorridorLength, maxCorridorLength));
                    GenCorridor(_pos, Vector3d.forward, (int)RandomF(minCorridorLength, maxCorridorLength));
                    GenCorridor(_pos, Vector3d.right, (int)RandomF(minCorridorLength, maxCorridorLength));   
                    return; 
                } 
                r = RandomF();
                if (r < corridor2Chance)
                {
                    GenCorridor(_pos, Vector3d.left, (int)RandomF(minCorridorLength, maxCorridorLength));
                    GenCorridor(_pos, Vector3d.right, (int)RandomF(minCorridorLength, maxCorridorLength));     
                    return;
                }
                // r is reused here and is at least corridor2Chance. For example, with
                // corridor2Chance 0.4 the left branch is never taken, forward takes r in [0.4,
                // 0.666) and right takes the rest.
                if (r < 0.333f) { GenCorridor(_pos, Vector3d.left, (int)RandomF(minCorridorLength, maxCorridorLength)); return; }
                if (r < 0.666f) { GenCorridor(_pos, Vector3d.forward, (int)RandomF(minCorridorLength, maxCorridorLength)); return; }
                GenCorridor(_pos, Vector3d.right, (int)RandomF(minCorridorLength, maxCorridorLength));
            }
            else if (_dir.Equals(Vector3d.right))
            {
                r = RandomF();
                if (r < corridor2Chance)
                {
                    GenCorridor(_pos, Vector3d.forward, (int)RandomF(minCorridorLength, maxCorridorLength));
                    GenCorridor(_pos, Vector3d.right, (int)RandomF(minCorridorLength, maxCorridorLength));
                    return;
                }
                // r is reused, so forward gets a share of 0.5 minus corridor2Chance when that is
                // positive, and no share otherwise.
                if (r < 0.5f) { GenCorridor(_pos, Vector3d.forward, (int)RandomF(minCorridorLength, maxCorridorLength)); return; }
                GenCorridor(_pos, Vector3d.right, (int)RandomF(minCorridorLength, maxCorridorLength));
            }
        }
    }
    public void GenCorridor(Vector3d _pos, Vector3d _dir, int _length)
    {
        Vector3d currentpos = _pos;
        Vector3d lastpos = _pos;
        // Stays _pos unless a new tile is added; it marks where the next corner starts.
        Vector3d lastvalidpos = _pos;
        // One tile type is drawn per corridor and shared by all its new tiles.
        tileTipus currenttip = RandomTile(corridors);
        for (int i = 0; i < _length; i++)
        {
            lastpos = currentpos;
            // Step 0 is _pos itself. Opening a tile to itself does nothing, because VectorToInt
            // returns -1 for a zero offset.
            currentpos = _pos + _dir * i *  tileSize;
            if (!InMap(currentpos)) { break; }
            // A new tile is joined to the previous step; if that step is a room tile, this opens
            // the room wall toward the corridor.
            if (AddTile(currentpos, currenttip, false, false))
            {
                Open(lastpos, currentpos);
                lastvalidpos = currentpos;
                continue;
            }
            // Existing room tiles are walked through unchanged. Hitting an existing non-room tile
            // after step 0 puts a door between the two tiles and resets lastvalidpos, so the
            // corridor merges without spawning a corner.
            if (i != 0 && !map[currentpos].room) { SetDoor(lastpos, currentpos); lastvalidpos = _pos; break; }
        }
        // A corner grows only from a corridor that added at least one tile; a run cut short by the
        // map edge still continues from its last placed tile.
        if (!lastvalidpos.Equals(_pos))
        {
            if (InMap(lastvalidpos))
            {
                // Normalising turns the tileSize step back into a unit direction, so that
                // GenCorner's Equals tests against left, forward and right can match.
                GenCorner(lastvalidpos, (currentpos - lastpos).normalized);
            }
        }
    }
    public bool InMap(Vector3d _pos)
    {
        // Bounds are in world units, not tiles. With mapSize 100, x may run from -50 to 50 and z
        // from above 0 up to 100, and y is not checked. Room tiles are added without this test.
        return(Mathd.Abs(_pos.x) <= mapSize / 2 && Mathd.Abs(_pos.z) <= mapSize && _pos.z > 0);
    }

    public float RandomF()
    {
        return RandomF(0f,1f);
    }
    public float RandomF(float _max)
    {
        return RandomF(0f, _max);
    }
    public float RandomF(float _min, float _max)
    {
        // NextDouble lies in [0, 1), so the result runs from _min up toward _max.
        return Mathf.Lerp(_min, _max, (float)rnd.NextDouble());
    }
    public int RandomFromList(List<float> _chances)
    {
        // Builds running totals and returns the first index whose total reaches a draw in [0,
        // sum]. For example, chances 1 and 3 give totals 1 and 4, so a draw of 2.5 picks index 1
        // and the odds are 1:3. An empty list returns -1.
        List<float> incrementalChances = new List<float>(_chances.Count);
        float maxNr = 0f;
        for (int i = 0; i < _chances.Count; i++)
        {
            maxNr += _chances[i];
            incrementalChances.Add(maxNr);
        }
        float randomInZeroToMax = RandomF(maxNr);
        for (int i = 0; i < incrementalChances.Count; i++)
        {
            if (randomInZeroToMax <= incrementalChances[i])
            {
                return i;
            }
        }
        return -1;
    }
    public tileTipus RandomTile(List<categoryClass> _category)
    {
        List<float> chances = new List<float>(_category.Count);
        for (int i = 0; i < _category.Count; i++)
        {
            chances.Add(_category[i].chance);
        }
        // An empty category list gives index -1, and indexing with it throws
        // ArgumentOutOfRangeException.
        return _category[RandomFromList(chances)].tileType;
    }
    public bool AddTile(Vector3d _pos, tileTipus _type, bool _room, bool _changeIfExists)
    {
        tileClass tile;
        // Returns true only when a new tile is created. An existing tile is retyped only when
        // _changeIfExists is set, and it keeps its faces either way.
        if(map.TryGetValue(_pos, out tile))
        {
            if (_changeIfExists)
            {
                tile.tipus = _type;
                tile.room = _room;
            }
            return false;
        }
        map.Add(_pos, new tileClass(_type, _room));
        // winpos follows the farthest tile along +z, with ties going to the larger |x|. For
        // example, after (0, y, 10), a tile at (4, y, 10) replaces it but one at (-3, y, 9) does
        // not.
        if ((_pos.z > winpos.z) || ((_pos.z >= winpos.z) && Mathd.Abs(_pos.x) > Mathd.Abs(winpos.x))) { winpos = _pos; }
        return true;
    }
    public void Open(Vector3d _t1, Vector3d _t2)
    {
        // An offset with no matching face gives -1 and changes nothing; either tile may be absent
        // from the map.
        int index1 = VectorToInt(_t2 - _t1);
        if (index1 == -1) { return; }
        int index2 = InvertInt(index1);
        tileClass tc;
        if (map.TryGetValue(_t1, out tc))
        {
            tc.wall[index1] = false;
            tc.door[index1] = false;
        }
        if (map.TryGetValue(_t2, out tc))
        {
            tc.wall[index2] = false;
            tc.door[index2] = false;
        }
    }
    public int VectorToInt(Vector3d _v)
    {
        // The dot product uses the raw offset, so a tileSize step maps to a face only when
        // tileSize exceeds 0.5. The checks run in this order, so a mixed offset such as (0, 0.5,
        // 1) counts as forward.
        if (Vector3d.Dot(_v, Vector3d.forward) > 0.5f) { return 0; }//forward
        if (Vector3d.Dot(_v, Vector3d.right) > 0.5f) { return 1; }//right
        if (Vector3d.Dot(_v, Vector3d.back) > 0.5f) { return 2; }//back
        if (Vector3d.Dot(_v, Vector3d.left) > 0.5f) { return 3; }//left
        if (Vector3d.Dot(_v, Vector3d.down) > 0.5f) { return 4; }//down
        if (Vector3d.Dot(_v, Vector3d.up) > 0.5f) { return 5; }//up
        return -1;
    }
    public Vector3d IntToVector(int _i)
    {
        switch (_i)
        {
            case (0): return Vector3d.forward;
            case (1): return Vector3d.right;
            case (2): return Vector3d.back;
            case (3): return Vector3d.left;
            case (4): return Vector3d.down;
            case (5): return Vector3d.up;
        }
        return Vector3d.zero;
    }
    public Vector3d RandomDir()
    {
        // Next(0, 4) excludes 4, so only the four horizontal faces can come out.
        return IntToVector(rnd.Next(0, 4));
    }
    public int InvertInt(int _i)
    {
        switch (_i)
        {
            case (0):return 2;
            case (1):return 3;
            case (2):return 0;
            case (3):return 1;
            case (4):return 5;
            case (5):return 4;
        }
        return -1;
    }
    public void SetDoor(Vector3d _t1, Vector3d _t2)
    {
        // Clears the wall and sets a door on each side that exists. When both tiles are room
        // tiles, the door flags are cleared again, leaving an open gap between them.
        int index1 = VectorToInt(_t2 - _t1);
        if(index1 == -1) { return; }
        int index2 = InvertInt(index1);

        tileClass tc1;
        tileClass tc2;
        bool b1 = map.TryGetValue(_t1, out tc1);
        bool b2 = map.TryGetValue(_t2, out tc2);

        if (b1)
        {
            tc1.wall[index1] = false;
            tc1.door[index1] = true;
        }
        if (b2)
        {
            tc2.wall[index2] = false;
            tc2.door[index2] = true;
        }

        if (b1 && b2)
        {
            if (tc1.room && tc2.room)
            {
                tc1.door[index1] = false;
                tc2.door[index2] = false;
            }
        } 
    }
    public void SetDoorIfOpenAndDifferent(Vector3d _t1, Vector3d _t2)
    {
        tileClass tc1;
        tileClass tc2;
        bool b1 = map.TryGetValue(_t1, out tc1);
        bool b2 = map.TryGetValue(_t2, out tc2);
        if (b1 && b2)
        {
            if (IsOpen(_t1, _t2))
            {
                // Needs an open face between the tiles and a difference in room flag or in type.
                if (tc1.room != tc2.room || tc1.tipus != tc2.tipus) { SetDoor(_t1, _t2); }
            }
        }
    }
    public bool IsOpen(Vector3d _t1, Vector3d _t2)
    {
        int index1 = VectorToInt(_t2 - _t1);
        if (index1 == -1) { return false; }
        int index2 = InvertInt(index1);

        tileClass tc1;
        tileClass tc2;
        bool b1 = map.TryGetValue(_t1, out tc1);
        bool b2 = map.TryGetValue(_t2, out tc2);
        // Both tiles must exist and neither facing side may be walled.
        return (b1 && b2 && !tc1.wall[index1] && !tc2.wall[index2]);
    }
    public void Place()
    {
        // Every true wall face spawns one prefab from tiles, indexed by the tile's enum value, so
        // tiles needs an entry for each tileTipus in enum order. Faces 0-3 use the wall prefab, 4
        // the floor and 5 the ceiling, all placed at the tile centre.
        foreach(KeyValuePair<Vector3d, tileClass> entry in map)
        {
            for (int i = 0; i < entry.Value.wall.Length;i++)
            {
                if (entry.Value.wall[i])
                {
                    pos = (Vector3)entry.Key;
                    rot = GetRot(i);  
                    switch (i)
                    {
                        case 0: prefab = tiles[(int)entry.Value.tipus].wall;break;
                        case 1: prefab = tiles[(int)entry.Value.tipus].wall;break;
                        case 2: prefab = tiles[(int)entry.Value.tipus].wall;break;
                        case 3: prefab = tiles[(int)entry.Value.tipus].wall;break;
                        case 4: prefab = tiles[(int)entry.Value.tipus].floor;break;
                        case 5: prefab = tiles[(int)entry.Value.tipus].ceiling;break;
                    }
                    Instantiate(prefab, pos, rot, parent);
                }
            }
            for (int i = 0; i < entry.Value.door.Length;i++)
            {
                if (entry.Value.door[i])
                {
                    pos = (Vector3)entry.Key;
                    rot = GetRot(i);  
                    switch (i)
                    {
                        case 0: prefab = tiles[(int)entry.Value.tipus].door;break;
                        case 1: prefab = tiles[(int)entry.Value.tipus].door;break;
                        case 2: prefab = tiles[(int)entry.Value.tipus].door;break;
                        case 3: prefab = tiles[(int)entry.Value.tipus].door;break;
                        // Door entries on faces 4 and 5 are instead shifted half a tile down or
                        // up.
                        case 4: prefab = tiles[(int)entry.Value.tipus].floor;pos += -Vector3.up * tileSize * 0.5f;break;
                        case 5: pos += Vector3.up * tileSize * 0.5f; prefab = tiles[(int)entry.Value.tipus].ceiling;break;
                    }
                    Instantiate(prefab, pos, rot, parent);
                }
            }
        }
    }
    public Quaternion GetRot(int _i)
    {
        // Each side face is turned so the prefab's forward axis points against the face direction;
        // for example, face 0 (+z) looks toward -z. Floor, ceiling and any other index keep the
        // identity facing.
        Quaternion rot = Quaternion.LookRotation(Vector3.forward);
        switch (_i)
        {
            case 0: rot = Quaternion.LookRotation(Vector3.back); break;
            case 1: rot = Quaternion.LookRotation(Vector3.left); break;
            case 2: rot = Quaternion.LookRotation(Vector3.forward); break;
            case 3: rot = Quaternion.LookRotation(Vector3.right); break;
            case 4: rot = Quaternion.LookRotation(Vector3.forward); break;
            case 5: rot = Quaternion.LookRotation(Vector3.forward); break;
        }
        return rot;
    }

    [System.Serializable]
    public class tilePrefabclass
    {
        public GameObject wall;
        public GameObject door;
        public GameObject floor;
        public GameObject ceiling;
    }
    /// <summary>
    /// Enum values double as indices into tiles, so reordering them changes which prefabs are used.
    /// </summary>
    public enum tileTipus { cellar, corridor, room, bath, cellar2, room2, corridor2, brick, rice, room3 }
    [System.Serializable]
    public class categoryClass
    {
        public tileTipus tileType;
        public float chance;
    }
    [System.Serializable]
    public class tileClass
    {
        public bool room;
        public tileTipus tipus;
        public bool[] wall;
        public bool[] door;
        /// <summary>
        /// This constructor leaves tipus at its default, the first enum value.
        /// </summary>
        public tileClass(bool _room)
        {
            Close();
            room = _room;
        }
        public tileClass(tileTipus _type, bool _room)
        {
            tipus = _type;
            Close();
            room = _room;
        }
        public void Close()
        {
            wall = new bool[6];
            for (int i = 0; i < wall.Length;i++)
            {
                wall[i] = true;
            }
            door = new bool[6];
            for (int i = 0; i < door.Length;i++)
            {
                door[i] = false;
            }
        }
    }
}

//floor 4, wall 0-3, celing 5
