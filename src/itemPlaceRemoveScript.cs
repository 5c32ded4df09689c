using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class itemPlaceRemoveScript : MonoBehaviour {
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

    private float dist;
    private float dist2;
    private Vector2d gchunk;
    private Vector2d cchunk;
    private uint cid;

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
        while (started && menuhandler.s.currentMainMap != null) {
            Upd();
            yield return w;
        }
    }
    public void Upd() {
        RemoveStuff();
        PlaceStuff();
    }
    /// <summary>
    /// Removes, freezes or unfreezes each live saved item by its distance to the nearest generation
    /// centre.
    /// </summary>
    public void RemoveStuff() {
        // meghajazni amit muszaj, illetve befagyasztani ami tul tavol van a jatekostol
        foreach (KeyValuePair<UInt32, tosaveitemscript> i in savedatascript.s.items) {
            if (i.Value == null)
                continue;
            // With no generation centres, every item counts as infinitely far and is removed.
            dist = float.MaxValue;
            foreach (mapSettingScript.genAround g in menuhandler.s.currentMainMap.genArounds) {
                dist2 = (i.Value.transform.position - g.upos).magnitude;
                if (dist2 < dist) {
                    dist = dist2;
                }
            }
            // Between the unfreeze and freeze distances the item keeps its current state, which
            // prevents flickering at one boundary.
            if (dist > itemRemoveDist) {
                if (i.Value.transform.parent == null) {
                    i.Value.Remove();
                    Destroy(i.Value.gameObject);
                }
                else {
                    // A parented item takes its whole hierarchy with it, so a tower does not lose
                    // only its top part.
                    tosaveitemscript[] tsis = i.Value.transform.root.GetComponentsInChildren<tosaveitemscript>();
                    foreach (tosaveitemscript ii in tsis) { //hogyha falba van terve magas tornyok eseteben a noha csak a legfelso reszt toroljuk az is lepuffan
                        ii.Remove();
                        Destroy(ii.gameObject);
                    }
                }
            }
            else if (dist > itemFreezeDist) {
                i.Value.DistFreezeRB();
            }
            else if (dist < itemUnFreezeDist) {
                i.Value.DistUnFreezeRB();
            }
        }
        removeFromTosave.Clear();
        // Destroyed entries turn null and are removed in a second pass, since a dictionary cannot
        // be changed while it is enumerated.
        foreach (KeyValuePair<UInt32, tosaveitemscript> i in savedatascript.s.items) {
            if (i.Value == null) {
                removeFromTosave.Add(i.Key);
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
        // Collects the 3×3 item chunks around each generation centre; overlapping centres can add
        // the same chunk twice.
        for (int i = 0; i < menuhandler.s.currentMainMap.genArounds.Count; i++){
                gchunk = savedatascript.SnapChunkPos(menuhandler.s.currentMainMap.genArounds[i].upos);
                for (int k = -1; k <= 1; k++) {
                    for (int l = -1; l <= 1; l++) {
                        cchunk.x = gchunk.x + savedatascript.itemChunkSize * l;
                        cchunk.y = gchunk.y + savedatascript.itemChunkSize * k;
                        placeChunks.Add(cchunk);
                    }
                }
            } 
        foreach (Vector2d i in placeChunks) {
            if (savedatascript.s.itemChunks.ContainsKey(i)) {
                foreach (UInt32 j in savedatascript.s.itemChunks[i]) {
                    int ff;
                    if (savedatascript.IndexOfID(savedatascript.s.data.itemData.items, j, out ff)) {
                        foreach (mapSettingScript.genAround g in menuhandler.s.currentMainMap.genArounds) {
                            // Chunk membership only narrows the search; the exact spawn check uses
                            // global positions.
                            if ((mainscript.GlobalFromUnityPos(g.upos) - savedatascript.s.data.itemData.items[ff].transform.pos).magnitude < itemSpawnDist) {
                                addFromFar.Add(j);
                                break;
                            }
                        }
                    }
                }
            }
        }

        for (int l = 0; l < addFromFar.Count; l++) {
            cid = addFromFar[l];
            int ccid;
            if (savedatascript.IndexOfID(savedatascript.s.data.itemData.items, cid, out ccid)) {
                tosaveitemscript prev;
                // A live item that was not spawned by distance already owns this ID, so the stale
                // save entry is dropped instead.
                if (savedatascript.s.items.TryGetValue(cid, out prev) && !prev.mapSpawned) {
                    savedatascript.s.data.itemData.items.RemoveAt(ccid);
                    continue;
                }
                PlaceOne(cid, ccid);
            }
        }
    }
    public tosaveitemscript PlaceOne(uint _idInSave, int _index){
        // Spawns from saved data, registers it under its ID and loads its state; new items start
        // frozen.
        savedatascript.s.InitAfterSpawn(savedatascript.s.SpawnItem(savedatascript.s.data.itemData.items[_index]), _idInSave);
        savedatascript.s.LoadStuff(savedatascript.s.data, _idInSave, clientDontAskOnSpawn);
        savedatascript.s.items[_idInSave].DistFreezeRB();
        return savedatascript.s.items[_idInSave];
    }
    public bool GetOne(uint _idInSave, out tosaveitemscript _item){
        int ff;
        // Returns the live item, or spawns it from save data when it exists there only.
        if (!savedatascript.s.items.TryGetValue(_idInSave, out _item) && savedatascript.IndexOfID(savedatascript.s.data.itemData.items, _idInSave, out ff)){
           _item = PlaceOne(_idInSave, ff);
        }
        return _item != null;
    }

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
