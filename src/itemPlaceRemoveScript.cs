/*
 * Every checkInterval seconds, this streams saved items in and out around the map's genAround
 * points. RemoveStuff measures each live item against its nearest genAround. Depending on that
 * distance it destroys, freezes or unfreezes the item, then prunes dead entries from
 * savedatascript.s.items. PlaceStuff then spawns any saved record lying within itemSpawnDist in
 * the 3x3 chunk blocks around each genAround. GetOne gives other code a live item by id, spawning
 * it from save data if needed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class itemPlaceRemoveScript : MonoBehaviour {
    /// <summary>
    /// Set in Awake; other scripts reach this component through it.
    /// </summary>
    public static itemPlaceRemoveScript s;
    public bool started;

    private List<uint> removeFromTosave = new List<uint>();
    private List<uint> removeFromFar = new List<uint>();
    public List<Vector2d> placeChunks = new List<Vector2d>();
    public List<uint> addFromFar = new List<uint>();
    public float itemRemoveDist;
    public float itemFreezeDist;
    public float itemUnFreezeDist;
    public float itemSpawnDist;

    private float nearestDist;
    private float centreDist;
    private Vector2d centreChunk;
    private Vector2d aroundChunk;
    private uint farId;

    /// <summary>
    /// Read once when DoUpd builds its WaitForSeconds, so changing it later does not affect a loop
    /// already running.
    /// </summary>
    public static float checkInterval = 1f;

    private bool clientDontAskOnSpawn;

    void Awake(){
        s = this;
    }
    public void FStart(){
        started = true;
        StartCoroutine(DoUpd());
    }
    public IEnumerator DoUpd() {
        var w = new WaitForSeconds(checkInterval);
        // The loop ends as soon as started is false or no main map is loaded; only a new FStart
        // call restarts it.
        while (started && menuhandler.s.currentMainMap != null) {
            Upd();
            yield return w;
        }
    }
    public void Upd() {
        RemoveStuff();
        PlaceStuff();
    }
    public void RemoveStuff() {
        // meghajazni amit muszaj, illetve befagyasztani ami tul tavol van a jatekostol
        foreach (KeyValuePair<UInt32, tosaveitemscript> entry in savedatascript.s.items) {
            if (entry.Value == null)
                continue;
            // With no genArounds this stays float.MaxValue, so the item falls into the remove
            // branch.
            nearestDist = float.MaxValue;
            foreach (mapSettingScript.genAround g in menuhandler.s.currentMainMap.genArounds) {
                centreDist = (entry.Value.transform.position - g.upos).magnitude;
                if (centreDist < nearestDist) {
                    nearestDist = centreDist;
                }
            }
            // Checks run from farthest to nearest. Between itemUnFreezeDist and itemFreezeDist
            // nothing changes: with freeze 200 and unfreeze 150, an item at 180 keeps its current
            // frozen state.
            if (nearestDist > itemRemoveDist) {
                if (entry.Value.transform.parent == null) {
                    entry.Value.Remove();
                    Destroy(entry.Value.gameObject);
                }
                else {
                    // For a parented item, every tosaveitemscript under the same root is removed
                    // along with it.
                    tosaveitemscript[] hierarchyItems = entry.Value.transform.root.GetComponentsInChildren<tosaveitemscript>();
                    foreach (tosaveitemscript item in hierarchyItems) { //hogyha falba van terve magas tornyok eseteben a noha csak a legfelso reszt toroljuk az is lepuffan
                        item.Remove();
                        Destroy(item.gameObject);
                    }
                }
            }
            else if (nearestDist > itemFreezeDist) {
                entry.Value.DistFreezeRB();
            }
            else if (nearestDist < itemUnFreezeDist) {
                entry.Value.DistUnFreezeRB();
            }
        }
        // Entries are pruned in a second pass because a Dictionary cannot be modified while it is
        // enumerated. Unity's Destroy takes effect after the current frame, so items destroyed
        // above compare equal to null only on a later pass.
        removeFromTosave.Clear();
        foreach (KeyValuePair<UInt32, tosaveitemscript> entry in savedatascript.s.items) {
            if (entry.Value == null) {
                removeFromTosave.Add(entry.Key);
            }
        }
        for (int i = 0; i < removeFromTosave.Count; i++) {
            savedatascript.s.items.Remove(removeFromTosave[i]);
        }
    }
    public void PlaceStuff() {
        //far stuffok felpakolasa
        addFromFar.Clear();
        placeChunks.Clear();
        // A chunk shared by two genArounds is added twice, so its items can appear twice in
        // addFromFar.
        for (int i = 0; i < menuhandler.s.currentMainMap.genArounds.Count; i++){
                centreChunk = savedatascript.SnapChunkPos(menuhandler.s.currentMainMap.genArounds[i].upos);
                for (int k = -1; k <= 1; k++) {
                    for (int l = -1; l <= 1; l++) {
                        // Columns step with l and rows with k. With centre (100, 200) and
                        // itemChunkSize 50, x spans 50 to 150 and y spans 150 to 250.
                        aroundChunk.x = centreChunk.x + savedatascript.itemChunkSize * l;
                        aroundChunk.y = centreChunk.y + savedatascript.itemChunkSize * k;
                        placeChunks.Add(aroundChunk);
                    }
                }
            } 
        foreach (Vector2d chunkPos in placeChunks) {
            if (savedatascript.s.itemChunks.ContainsKey(chunkPos)) {
                foreach (UInt32 itemId in savedatascript.s.itemChunks[chunkPos]) {
                    int index;
                    if (savedatascript.IndexOfID(savedatascript.s.data.itemData.items, itemId, out index)) {
                        foreach (mapSettingScript.genAround g in menuhandler.s.currentMainMap.genArounds) {
                            // The genAround position is converted with GlobalFromUnityPos before
                            // it is compared with the saved item pos. The break adds each item
                            // once per chunk occurrence.
                            if ((mainscript.GlobalFromUnityPos(g.upos) - savedatascript.s.data.itemData.items[index].transform.pos).magnitude < itemSpawnDist) {
                                addFromFar.Add(itemId);
                                break;
                            }
                        }
                    }
                }
            }
        }

        for (int l = 0; l < addFromFar.Count; l++) {
            farId = addFromFar[l];
            int index;
            if (savedatascript.IndexOfID(savedatascript.s.data.itemData.items, farId, out index)) {
                tosaveitemscript prev;
                // If a live item with this id exists and is not mapSpawned, the saved record is
                // dropped instead of spawning a second copy.
                if (savedatascript.s.items.TryGetValue(farId, out prev) && !prev.mapSpawned) {
                    savedatascript.s.data.itemData.items.RemoveAt(index);
                    continue;
                }
                PlaceOne(farId, index);
            }
        }
    }
    /// <summary>
    /// The item is read back from savedatascript.s.items, so InitAfterSpawn must have registered it
    /// under _idInSave. It stays frozen until RemoveStuff finds it within itemUnFreezeDist.
    /// </summary>
    public tosaveitemscript PlaceOne(uint _idInSave, int _index){
        savedatascript.s.InitAfterSpawn(savedatascript.s.SpawnItem(savedatascript.s.data.itemData.items[_index]), _idInSave);
        savedatascript.s.LoadStuff(savedatascript.s.data, _idInSave, clientDontAskOnSpawn);
        savedatascript.s.items[_idInSave].DistFreezeRB();
        return savedatascript.s.items[_idInSave];
    }
    public bool GetOne(uint _idInSave, out tosaveitemscript _item){
        int index;
        // If the dictionary still holds a destroyed entry for this id, TryGetValue succeeds,
        // nothing is spawned and the method returns false.
        if (!savedatascript.s.items.TryGetValue(_idInSave, out _item) && savedatascript.IndexOfID(savedatascript.s.data.itemData.items, _idInSave, out index)){
           _item = PlaceOne(_idInSave, index);
        }
        return _item != null;
    }

    /// <summary>
    /// While set, every PlaceOne call passes true to LoadStuff, until ResetClientDontAskOnSpawn
    /// clears it.
    /// </summary>
    public void SetClientDontAskOnSpawn() {
        clientDontAskOnSpawn = true;
    }
    public void ResetClientDontAskOnSpawn() {
        clientDontAskOnSpawn = false;
    }


    [Serializable]public class tosaveDebugClass {
        public uint idInSave;
        public tosaveitemscript tosave;
        public tosaveDebugClass(uint _idInSave, tosaveitemscript _tosave) {
            idInSave = _idInSave;
            tosave = _tosave;
        }
    }
    [Serializable]public class farstuffDebugClass {
        public uint idInSave;
        public save_item tosave;
        public farstuffDebugClass(uint _idInSave, save_item _tosave) {
            idInSave = _idInSave;
            tosave = _tosave;
        }
    }
}
