using System.Collections.Generic;
using System.Xml.Serialization;
using System;
using UnityEngine;
#if UNITY_ANDROID
using UnityEngine.Android;
#endif

public class savedatascript : MonoBehaviour
{
    public newSaveScreenScript saveScreen;
    public static savedatascript s;
    public savedata data;
    public Dictionary<uint, tosaveitemscript> items;

    public Dictionary<Vector2d, List<uint>> itemChunks = new Dictionary<Vector2d, List<uint>>();
    public static double itemChunkSize = 25000;
    public bool ignoringSave;
    public uint ignoreSaveLastID;
    private GameObject tempG;
    public Vector3 tempPos;
    public Vector3 tempRot;
    private sandstormscript tempCurrentStorm;
    private void Awake()
    {
        s = this;
    }
    public void FixLoadStuff()
    {
        if (data.itemData == null)
        {
            data.itemData = new itemDataClass();
        }
        if (data.itemData.items == null)
        {
            data.itemData.items = new List<save_item>();
        }
    }
    public void FStart()
    {
        items = new Dictionary<uint, tosaveitemscript>();
    }
    public void AddNew(tosaveitemscript _tosave)
    {
        uint _key = GetNewKey();
        items.Add(_key, _tosave);
        _tosave.idInSave = _key;
        AddedNew(_key);
    }
    public void SetNewKeyIgnoreSave(bool _enable)
    {
        ignoringSave = _enable;
    }
    public uint GetNewKey()
    {
        if(ignoringSave)
        {
            return GetNewKeyIgnoreSave();
        }

        if(data.lastID == 0)
        {
            data.lastID = 1;
        }
        if(data.lastID < ignoreSaveLastID )
        {
            data.lastID = ignoreSaveLastID + 1;
        }

        foreach (KeyValuePair<uint, tosaveitemscript> item in items)
        {
            if(data.lastID <= item.Key)
            {
                data.lastID = item.Key;
            }
        }
        //lastID теперь самый макс ключ
        foreach (save_item i in data.itemData.items)
        {
            if (data.lastID <= i.id)
            {
                data.lastID = i.id;
            }
        }
        //уже с учетом save_item lastID тоже самый макс ключ
        data.lastID += 1;
        return data.lastID ;
    }
    public uint GetNewKeyIgnoreSave()
    {

        if (ignoreSaveLastID == 0)
        {
            ignoreSaveLastID = 1;
        }

        foreach (KeyValuePair<uint, tosaveitemscript> item in items)
        {
            if (ignoreSaveLastID <= item.Key)
            {
                ignoreSaveLastID = item.Key;
            }
        }
        ignoreSaveLastID += 1;
        return ignoreSaveLastID;
    }
    public void AddNew(tosaveitemscript _tosave, uint _key)
    {
        if(items.ContainsKey(_key))
        {
            return;
        }
        items.Add(_key, _tosave);
        _tosave.idInSave = _key;
        AddedNew(_key);
    }
    public void AddedNew(uint _key)
    {
    }
    public void AddToFarStuff(tosaveitemscript _tosave)
    {
        SaveToDictionary(_tosave, data.itemData);
        AddToChunk(_tosave.transform.position, _tosave.idInSave );
    }
    public void AddToFarStuff(itemDataClass _item)
    {
        data.itemData.Append(_item );
        foreach(save_item i in _item.items)
        {
            AddToChunk(i.transform.pos, i.id );
        }
    }

    public void AddToChunk(Vector3 _upos, uint id)
    {
        AddToChunk(-mainscript.s.visszarakva.x + _upos.x, -mainscript.s.visszarakva.z + _upos.z , id );
    }
    public void AddToChunk(Vector3d _dpos, uint id)
    {
        AddToChunk(_dpos.x, _dpos.z,id);
    }
    public void AddToChunk(double x, double z, uint id)
    {
        try
        {
            Vector2d _dpos = SnapChunkPos(x, z);

            if (!itemChunks.ContainsKey(_dpos))
            {
                itemChunks.Add(_dpos, new List<uint>());
            }
            itemChunks[_dpos].Add(id);
        }
        catch(Exception e)
        {
             Debug.Log("CLOG AddToChunk ERROR: "+ e.Message + "\n" + e.StackTrace);
        }
    }
    public void RemoveFromChunk(tosaveitemscript _tosave)
    {
        Vector2d _dpos = SnapChunkPos(_tosave.transform.position );
        if (itemChunks.ContainsKey(_dpos))
        {
            if (itemChunks[_dpos].Contains(_tosave.idInSave))
            {
                itemChunks[_dpos].Remove(_tosave.idInSave);
            }
        }
    }
    public static Vector2d SnapChunkPos(Vector3 _upos)
    {
        return SnapChunkPos(_upos.x, _upos.z);
    }
    public static Vector2d SnapChunkPos(float x, float z)
    {
        return SnapChunkPos(-mainscript.s.visszarakva.x + x, -mainscript.s.visszarakva.z + z);
    }
    public static Vector2d SnapChunkPos(Vector3d _dpos)
    {
        Vector2d result;
        result.x = Math.Truncate(_dpos.x / itemChunkSize) * itemChunkSize;
        result.y = Math.Truncate(_dpos.z / itemChunkSize) * itemChunkSize;
        return result;
    }
    public static Vector2d SnapChunkPos(double x, double z)
    {
        Vector2d result;
        result.x = Math.Truncate(x / itemChunkSize) * itemChunkSize;
        result.y = Math.Truncate(z / itemChunkSize) * itemChunkSize;
        return result;
    }
    public static void SaveToDictionary(tosaveitemscript _tosave, itemDataClass _data)
    {
        if (_tosave == null)
        {
            Debug.Log("CLOG ERROR SaveToDictionary _tosave=null");
            return;
        }
        if (_tosave.useThisForDistance == null)
        {
            Debug.Log("CLOG ERROR SaveToDictionary _tosave.useThisForDistance=null");
            return;
        }
        save_item _value = new save_item(_tosave.idInSave, _tosave.id, _tosave.useThisForDistance.position - mainscript.s.visszarakva, _tosave.transform.eulerAngles);

        _value.buried = _tosave.buried;
        //partcondition
        Save(_data.partconditions, _tosave.partconditions, _tosave);
        //ammo
        if (_tosave.ammo != null)
        {
            Save(_data.ammo, _tosave);
        }
        //weapon
        if (_tosave.weapon != null)
        {
            Save(_data.weapon, _tosave);
        }
        //tank
        Save(_data.tanks, _tosave.tanks, _tosave);
        //usables
        Save(_data.usable, _tosave.usables, _tosave);
        //meter
        if (_tosave.meter != null)
        {
            Save(_data.meter, _tosave);
        }
        //car
        if (_tosave.car != null)
        {
            Save(_data.car, _tosave);
        }
        //engine
        if (_tosave.engine != null)
        {
            Save(_data.engine, _tosave);
        }
        //attachable
        if (_tosave.attachable != null)
        {
            Save(_data.attachable, _tosave);
        }
        //nyul
        if (_tosave.nyul != null)
        {
            Save(_data.nyul, _tosave);
        }
        //ragdollpos
        if (_tosave.ragdollPos != null)
        {
            Save(_data.ragdollpos, _tosave);
        }
        //busdoor
        if (_tosave.busdoorscript != null)
        {
            Save(_data.busdoorscript, _tosave);
        }
        //colorscript
        Save(_data.colors, _tosave.colors, _tosave);

        if(_tosave.slideOnCollider != null)
        {
            Save(_data.slideOnCollider, _tosave );
        }
        if (_tosave.rendszam != null)
        {
            Save(_data.rendszam, _tosave);
        }
        Save(_data.randoms, _tosave.randoms, _tosave);
        Save(_data.door_rots, _tosave.door_rots, _tosave);
        if (_tosave.ginlamp != null)
        {
            Save(_data.ginlamp, _tosave);
        }
        if (_tosave.wear != null)
        {
            Save(_data.wear, _tosave);
        }
        if (_tosave.food != null)
        {
            Save(_data.food, _tosave);
        }
        if (_tosave.outfit != null)
        {
            Save(_data.outfit, _tosave);
        }
        Save(_data.randomScales, _tosave.randomScales, _tosave);

        if (_tosave.painting != null)
        {
            Save(_data.painting, _tosave);
        }
        if (_tosave.npc != null)
        {
            Save(_data.newai, _tosave);
        }
        Save(_data.physLocks, _tosave.physLocks, _tosave);
        int _index;
        if (IndexOfID(_data.items, _tosave.idInSave, out _index))
        {
            _data.items[_index] = _value;
            return;
        }
        _data.items.Add(_value);
        return;
    }

    public static void RearrangeID(itemDataClass _itemData,uint _offset)
    {
        Dictionary <uint,uint> newIds = new Dictionary<uint,uint>();
        uint i = _offset;
        
        foreach (save_item item in _itemData.items)
        {
            newIds.Add(item.id, i);
            i++;
        }
        foreach(save_attachable attachable in _itemData.attachable)
        {
            uint target;
            if(attachable != null)
            {
                if(newIds.TryGetValue(attachable.parentid, out target))
                {
                    attachable.parentid = target;
                }
            }
        }
        foreach (save_physicslock physLock in _itemData.physLocks)
        {
            if (physLock != null)
            {
                for (int j = 0; j < physLock.IDs.Length; j++ )
                {
                    uint target;
                    if (newIds.TryGetValue(physLock.IDs[j], out target))
                    {
                        physLock.IDs[j] = target;
                    }
                }

            }
        }
        RearrangeID1<save_item>(_itemData.items, newIds);
        RearrangeID2<save_partcondition>(_itemData.partconditions, newIds);
        RearrangeID1<save_ammo>(_itemData.ammo, newIds);
        RearrangeID1<save_weapon>(_itemData.weapon, newIds);
        RearrangeID2<save_tankscript>(_itemData.tanks, newIds);
        RearrangeID2<save_usablescript>(_itemData.usable, newIds);
        RearrangeID1<save_meterscript>(_itemData.meter, newIds);
        RearrangeID1<save_carscript>(_itemData.car, newIds);
        RearrangeID1<save_engine>(_itemData.engine, newIds);
        RearrangeID1<save_attachable>(_itemData.attachable, newIds);
        RearrangeID1<save_nyulscript>(_itemData.nyul, newIds);
        RearrangeID1<save_ragdollpos>(_itemData.ragdollpos, newIds);
        RearrangeID1<save_busdoors>(_itemData.busdoorscript, newIds);
        RearrangeID2<save_color>(_itemData.colors, newIds);
        RearrangeID1<save_slideOnCollider>(_itemData.slideOnCollider, newIds);
        RearrangeID1<save_rendszam>(_itemData.rendszam, newIds);
        RearrangeID2<save_randomType>(_itemData.randoms, newIds);
        RearrangeID2<save_door_rot>(_itemData.door_rots, newIds);
        RearrangeID1<save_ginlamp>(_itemData.ginlamp, newIds);
        RearrangeID1<save_wear>(_itemData.wear, newIds);
        RearrangeID1<save_food>(_itemData.food, newIds);
        RearrangeID1<save_outfit>(_itemData.outfit, newIds);
        RearrangeID2<save_randomScale>(_itemData.randomScales, newIds);
        RearrangeID1<save_newai>(_itemData.newai, newIds);
        RearrangeID1<save_painting>(_itemData.painting, newIds);
        RearrangeID2<save_physicslock>(_itemData.physLocks, newIds);

    }
    public GameObject SpawnItem(save_item _value)
    {
        tempPos = mainscript.UnityPosFromGlobal(_value.transform.pos);
        tempRot = _value.transform.rot.Load();
        if (itemdatabase.s.Item(_value.prefabID, out tempG))
        {
            return Instantiate(tempG, tempPos, Quaternion.Euler(tempRot));
        }
        else
        {
            if (menuhandler.s.currentMainMap != null && menuhandler.s.currentMainMap.PlaceFromMapStuff(_value.id, tempPos, Quaternion.Euler(tempRot), out tempG))
            {
                return tempG;
            }
            else
            {
                return Instantiate(itemdatabase.s.Item(_value.prefabID), tempPos, Quaternion.Euler(tempRot));
            }
        }
    }
    public tosaveitemscript InitAfterSpawn(GameObject _GO, uint _key)
    {

        tosaveitemscript _tosave = _GO.GetComponent<tosaveitemscript>();
        if(_tosave == null)
        {
            if (_GO.GetComponent<childunparent>() != null)
            {
                _tosave = _GO.GetComponent<childunparent>().g.GetComponent<tosaveitemscript>();
                if (_tosave != null)
                {
                    _tosave.FStart(_key);
                }
            }
        }
        else
        {
            _tosave.FStart(_key);
        }
         
        if (_tosave != null && _tosave.RB != null)
        {
            _tosave.RB.isKinematic = true;
        }
        return _tosave;
    }

    public void LoadStuff(savedata _data, uint _key)
    {
        LoadStuff(_data, _key, false);
    }
    public void LoadStuff(savedata _data, uint _key, bool _clientDontAskOnSpawn)
    {
        
        int index;
        if (!IndexOfID(_data.itemData.items, _key, out index))
        {
            Debug.Log("nokey: " + _key.ToString() + " in itemData");
            return;
        }
        if(!items.ContainsKey(_key))
        {
            Debug.Log("nokey: " + _key.ToString() + " item: " + itemdatabase.s.Item(_data.itemData.items[index].prefabID));
            return;
        }
        tosaveitemscript tosave = items[_key];
        if (tosave.loaded)
        {
            return;
        }
        if (!syncScript.IsHostOrSingle() && !_clientDontAskOnSpawn)
        {
            syncScript.s.SendAskItemData( _key);
            return;
        }
        tosave.PreLoadStuff();
        tosave.buried = _data.itemData.items[index].buried;
        Load(tosave, tosave.partconditions, _data.itemData.partconditions);
        if (tosave.ammo != null)
        {
            Load(tosave, _data.itemData.ammo);
        }
        if (tosave.weapon != null)
        {
            Load(tosave, _data.itemData.weapon);
        }
        Load(tosave, tosave.tanks, _data.itemData.tanks);
        Load(tosave, tosave.usables, _data.itemData.usable);
        if (tosave.meter != null)
        {
            Load(tosave, _data.itemData.meter);
        }
        if (tosave.car != null)
        {
            Load(tosave, _data.itemData.car);
        }
        if (tosave.engine != null)
        {
            Load(tosave, _data.itemData.engine);
        }
        if (tosave.attachable != null)
        {
            Load(tosave, _data.itemData.attachable);
        }
        if (tosave.nyul != null)
        {
            Load(tosave, _data.itemData.nyul);
        }
        if (tosave.ragdollPos != null)
        {
            Load(tosave, _data.itemData.ragdollpos);
        }
        if (tosave.busdoorscript != null)
        {
            Load(tosave, _data.itemData.busdoorscript);
        }
        Load(tosave, tosave.colors, _data.itemData.colors);
        if (tosave.slideOnCollider != null)
        {
            Load(tosave, _data.itemData.slideOnCollider);
        }
        if (tosave.rendszam != null)
        {
            Load(tosave, _data.itemData.rendszam);
        }
        Load(tosave, tosave.randoms, _data.itemData.randoms);
        Load(tosave, tosave.door_rots, _data.itemData.door_rots);
        if (tosave.ginlamp != null)
        {
            Load(tosave, _data.itemData.ginlamp);
        }
        if (tosave.wear != null)
        {
            Load(tosave, _data.itemData.wear);
        }
        if (tosave.food != null)
        {
            Load(tosave, _data.itemData.food);
        }
        if (tosave.outfit != null)
        {
            Load(tosave, _data.itemData.outfit);
        }
        Load(tosave, tosave.randomScales, _data.itemData.randomScales);
        if (tosave.painting != null)
        {
            Load(tosave, _data.itemData.painting);
        }
        if (tosave.npc != null)
        {
            Load(tosave, _data.itemData.newai);
        }
        Load(tosave, tosave.physLocks, _data.itemData.physLocks);
        tosave.loaded = true;
        _data.itemData.RemoveID(_key);
    }

    public void RefreshProperties(saveproperties _properties)
    {
        _properties.date = System.DateTime.Now.ToString("yyyy.MM.dd. HH:mm");
        _properties.seed = DataFromMenuScript.s.seed;
        _properties.version = Application.version;
        _properties.startCar = (int)mainscript.s.StartCar;
        _properties.currentCar = (int)mainscript.s.currentCar;
        _properties.driven = data.properties.driven;
        _properties.map = menuhandler.s.currentMainMap.mapClass;
    }

    public void SaveToData(savedata _data)
    {
        _data.time = mainscript.s.GetCurrentT();
        _data.visszarakva = mainscript.s.visszarakva;
        try
        {
            _data.player = new save_player(mainscript.s.player);

        }
        catch(Exception e)
        {
            Debug.Log("Player Save Error\n" + e.Message + "\n" + e.StackTrace);

        }
        //item
        if (Application.isEditor)
        {

            foreach (KeyValuePair<uint, tosaveitemscript> item in items)
            {
                item.Value.Refresh();
                SaveToDictionary(item.Value, _data.itemData);
            }
        }
        else
        {

            foreach (KeyValuePair<uint, tosaveitemscript> item in items)
            {

                item.Value.Refresh();
                try
                {
                    SaveToDictionary(item.Value, _data.itemData);
                }
                catch (Exception e)
                {
                    Debug.Log("Item Save Error itemType:" + item.Value.id + " ; IDInSave: " + item.Value.idInSave + "\n" + e.Message + "\n" + e.StackTrace);
                }
            }
        }

        int poiCount = 0;
        try
        {
            _data.pois = new List<save_poi>();

            for (int i = 0; i < menuhandler.s.currentMainMap.poiGens.Count; i++)
            {
                foreach (poiGenScript.chunkClass _chunk in menuhandler.s.currentMainMap.poiGens[i].chunks.Values)
                {
                    foreach (KeyValuePair<Vector3d, poiGenScript.poiClass> poiKVP in _chunk.pois)
                    {
                        if (poiKVP.Value.spawnedItems)
                        {

                            _data.pois.Add(new save_poi(poiKVP.Value));
                            poiCount++;
                        }
                    }
                }

                //spawned
                foreach (KeyValuePair<Vector3d, save_poi> poiKVP in menuhandler.s.currentMainMap.poiGens[i].poisFromSave)
                {
                    _data.pois.Add(new save_poi(poiKVP.Value));
                    poiCount++;
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log("Poi Save Error\n" + e.Message + "\n" + e.StackTrace);
        }
        int objCount = 0;
        try
        {
            if (menuhandler.s.currentMainMap.objGens != null && menuhandler.s.currentMainMap.objGens.Count > 0)
            {
                _data.objs = new List<save_obj>();
                for (int i = 0; i < menuhandler.s.currentMainMap.objGens.Count; i++)
                {
                    for (int k = 0; k < menuhandler.s.currentMainMap.objGens[i].categories.Count; k++)
                    {
                        foreach (KeyValuePair<Vector3d, List<Vector3d>> kvp in menuhandler.s.currentMainMap.objGens[i].categories[k].destroyed)
                        {
                            for (int j = 0; j < kvp.Value.Count; j++)
                            {
                                _data.objs.Add(new save_obj(i,
                                    menuhandler.s.currentMainMap.objGens[i].categories[k].rndCategoryOffset,
                                    kvp.Value[j]));
                                objCount++;
                            }
                        }
                    }

                }
            }
            else
            {
                _data.objs = null;
            }
        }
        catch (Exception e)
        {
            Debug.Log("ObjGen Save Error\n" + e.Message + "\n" + e.StackTrace);
        }

        try
        {
            if (mainscript.s.sandStormSpawn != null)
            {

                _data.sandstormLastTime = mainscript.s.sandStormSpawn.lastTime - Time.time;
                _data.sandstormNextTime = mainscript.s.sandStormSpawn.nextTime;

                if (napszakvaltakozas.s.sandStorms != null && napszakvaltakozas.s.sandStorms.Count > 0)
                {
                    _data.sandstorms = new List<save_sandstorm>();
                    for (int i = 0; i < napszakvaltakozas.s.sandStorms.Count; i++)
                    {
                        _data.sandstorms.Add(new save_sandstorm(napszakvaltakozas.s.sandStorms[i]));
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log("Sandstorm Save Error\n" + e.Message + "\n" + e.StackTrace);
        }
        Debug.Log("SAVE, Items:" + _data.itemData.items.Count + " ; POIs: " + poiCount + " ; Objs: " + objCount);
    }
    public void LoadPlayerStuff()
    {
        if (data.player != null)
        {
            data.player.LoadSit(mainscript.s.player);
            data.player.LoadInventory(mainscript.s.player);
        }
    }
    public void SetDataFromSave()
    {
        int itemCount = 0, poiCount = 0,objCount = 0;
        if (data != null)
        {
            if(data.itemData != null)
            {
                if(data.itemData.items != null)
                {
                    itemCount = data.itemData.items.Count;
                }
                else
                {
                    itemCount = -1;
                }
            }
            else
            {
                itemCount = -2;
            }
            if (data.pois != null)
            {
                poiCount = data.pois.Count;
            }
            else
            {
                poiCount = -1;
            }
            if(data.objs != null)
            {
                objCount = data.objs.Count;
            }
            else
            {
                objCount = -1;
            }
            Debug.Log("LOAD, Items: " + itemCount + " ; POIs: " + poiCount + " ; OBJs: " + objCount);
        }
        else
        {
            Debug.Log("LOAD, data=null");
        }

        data.properties.version = Application.version;
        napszakvaltakozas.SetStartTime(data.time);
        mainscript.s.visszarakva = data.visszarakva;
        if (data.player != null)
        {
            data.player.Load(mainscript.s.player);
        }

        foreach(save_item _save in data.itemData.items)
        {
            AddToChunk(_save.transform.pos, _save.id);
        }

        if (mainscript.s.sandStormSpawn != null)
        {
            mainscript.s.sandStormSpawn.lastTime = Time.time + data.sandstormLastTime;
            mainscript.s.sandStormSpawn.nextTime = data.sandstormNextTime;

            if (data.sandstorms != null && data.sandstorms.Count > 0)
            {
                for (int i = 0; i < data.sandstorms.Count; i++)
                {
                    tempCurrentStorm = Instantiate(itemdatabase.s.storms[data.sandstorms[i].prefabid],
                        (Vector3)data.sandstorms[i].transform.pos,
                        Quaternion.Euler(data.sandstorms[i].transform.rot.Load())
                        ).GetComponent<sandstormscript>();
                    data.sandstorms[i].Load(tempCurrentStorm);
                }
            }
        }
    }

    public static bool IndexOfID<T>(List<T> _list, uint _id, out int _index) where T : iid
    {
        for (int i = _list.Count - 1; i >= 0; i--)
        {
            if (_list[i].id == _id)
            {
                _index = i;
                return true;
            }
        }
        _index = -1;
        return false;
    }
    public static bool IndexOfID2<T>(List<T> _list, uint _id, out int _index) where T : iid2
    {
        for (int i = _list.Count - 1; i >= 0; i--)
        {
            if (_list[i].id == _id)
            {
                _index = i;
                return true;
            }
        }
        _index = -1;
        return false;
    }
    public static bool IndexOfID<T>(List<T> _list, uint _id,int _ind, out int _index) where T : iid2
    {
        for (int i = _list.Count - 1; i >= 0; i--)
        {
            if (_list[i].id == _id)
            {
                if(_list[i].ind == _ind)
                {
                    _index = i;
                    return true;
                }
            }
        }
        _index = -1;
        return false;
    }
    public static void Save<T>(List<T> _data, tosaveitemscript _tosave) where T : iid, new()
    {
        T _temp = new T();
        if (!_temp.NeedsSave(_tosave))
        {
            return;
        }
        _temp.Save(_tosave);
        _data.Add(_temp);
    }
    public static void Save<T, T2>(List<T> _data, List<T2> _list, tosaveitemscript _tosave) where T : iid2, new()
    {
        if (_list == null || _list.Count == 0)
        {
            return;
        }
        for (int i = 0; i < _list.Count; i++)
        {
            T _temp = new T();
            if (_temp.NeedsSave(_tosave, i))
            {
                _temp.Save(_tosave, i);
                _data.Add(_temp);
            }
        }
    }
    public static void Load<T>(tosaveitemscript _tosave, List<T> _list) where T : iid
    {
        try
        {
            int index;
            if (IndexOfID(_list, _tosave.idInSave, out index))
            {
                _list[index].Load(_tosave);
            }
        }
        catch (Exception e)
        {
            Debug.Log("Error " + typeof (T) + " load " + _tosave.gameObject.name + "\n" + e.Message);
        }
    }
    public static void Load<T2, T>(tosaveitemscript _tosave, List<T2> _list2, List<T> _list) where T : iid2
    {
        try
        {

            if (_list2 == null || _list2.Count == 0)
            {
                return;
            }
            for (int i = 0; i < _list2.Count; i++)
            {
                int index;

                if (IndexOfID(_list, _tosave.idInSave, i, out index))
                {
                    _list[index].Load(_tosave, i);
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log("Error " + typeof(T) + " load " + _tosave.gameObject.name + "\n" + e.Message + "\n" + e.StackTrace);
        }
    }
    public static void Copy<T>(ref List<T> _to, List<T> _from) where T : ICopyable<T>
    {
        if (_to != null)
        {
            _to.Clear();
        }
        else
        {
            _to = new List<T>();
        }
        if (_from != null)
        {
            for (int i = 0; i < _from.Count; i++)
            {
                _to.Add(_from[i].Copy());
            }
        }
    }
    public static void Remove<T>(List<T> _list, uint _id) where T : iid
    {
        int index;
        while (true)
        {
            if (IndexOfID(_list, _id, out index))
            {
                _list.RemoveAt(index);
                continue;
            }
            break;
        }
    }
    public static void Remove2<T>(List<T> _list, uint _id) where T : iid2
    {
        int index;
        while (true)
        {
            if (IndexOfID2(_list, _id, out index))
            {
                _list.RemoveAt(index);
                continue;
            }
            break;
        }
    }

    public static void RearrangeID1<T>(List<T> _items,Dictionary<uint,uint > _dic) where T : iid
    {
        uint newId;
        foreach(T t in _items)
        {
            if (t != null)
            {
                if (_dic.TryGetValue(t.id, out newId))
                {
                    t.id = newId;
                }
            }
        }
    }
    public static void RearrangeID2<T>(List<T> _items, Dictionary<uint, uint> _dic) where T : iid2
    {
        uint newId;
        foreach (T t in _items)
        {
            if (t != null)
            {
                if (_dic.TryGetValue(t.id, out newId))
                {
                    t.id = newId;
                }
            }
        }
    }
}
[System.Serializable]
public class savedata
{
    public uint lastID;
    public saveproperties properties = new saveproperties();
    public float time;
    public Vector3d visszarakva;
    public save_player player;
    public itemDataClass itemData = new itemDataClass();
    public List<save_poi> pois = new List<save_poi>();
    public List<save_obj> objs = new List<save_obj>();

    public List<save_sandstorm> sandstorms = new List<save_sandstorm>();
    public float sandstormLastTime;
    public float sandstormNextTime;
    public int lastPlacedRoadIndex;

    public savedata()
    {

    }
    public savedata(savedata _from)
    {
        CopyPartial(_from);
    }
    public void CopyPartial(savedata _from)
    {
        itemData.Copy(_from.itemData);
        pois = new List<save_poi>();
        for (int i = 0; i < _from.pois.Count; i++)
        {
            pois.Add(new save_poi(_from.pois[i]));
        }
    }
}
