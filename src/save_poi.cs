/*
 * Holds a serializable snapshot of a point of interest: its position key plus per-item save
 * records for its usable objects and tanks. Save reads either a live poiScript, or for a poiClass
 * prefers its spawned object and otherwise copies the snapshot it already holds. Load goes the
 * other way: a poiClass gets a separate copy in its save field, while a live poiScript has records
 * applied to its objects by list index.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable]
public class save_poi : ICopyable<save_poi>
{
    public Vector3d posID;

    public List<save_usablescript> usables = new List<save_usablescript>();
    public List<save_tankscript> tanks = new List<save_tankscript>();

    public save_poi() {}

    public save_poi(save_poi _from) {
        Copy(_from);
    }

    public save_poi(poiGenScript.poiClass _poi) {
        Save(_poi);
    }

    public save_poi(poiScript _poi) {
        Save(_poi);
    }

    public void Save(poiGenScript.poiClass _poi) {
        // A spawned object takes priority over the stored snapshot, since it reflects the current
        // in-game state.
        if(_poi.pobj!=null) {
            Save(_poi.pobj);
            return;
        }

        Copy(_poi.save);
    }

    public void Save(poiScript _poi) {
        posID = _poi.posID;

        // Records are created in list order, which is the only link Load later uses to pair them
        // with objects.
        if(_poi.usables!=null && _poi.usables.Count>0) {
            for(int i=0; i<_poi.usables.Count; i++) {
                usables.Add(new save_usablescript(_poi.usables[i], 0, i));
            }
        }
        if(_poi.tanks!=null && _poi.tanks.Count>0) {
            for(int i=0; i<_poi.tanks.Count; i++) {
                tanks.Add(new save_tankscript(_poi.tanks[i], 0, i));
            }
        }
    }

    public void Load(poiGenScript.poiClass _poi) {
        // Stores a separate instance with its own lists, so later edits to this snapshot do not
        // change the POI's stored one.
        _poi.save = new save_poi(this);
    }

    public void Load(poiScript _poi) {

        if(_poi.isFixPOI) {
            _poi.fixPoiLoaded = true;
        }

        if(_poi.usables!=null && usables!=null) {
            // Stops at the shorter list, so surplus records or surplus objects are left untouched.
            for(int i=0; i<_poi.usables.Count && i<usables.Count; i++) {
                usables[i].Load(_poi.usables[i]);
            }
        }
        if(_poi.tanks!=null && tanks!=null) {
            for(int i=0; i<_poi.tanks.Count && i<tanks.Count; i++) {
                tanks[i].Load(_poi.tanks[i]);
            }
        }
    }

    public void Copy(save_poi _from) {
        if(_from==null){ return; }

        posID = _from.posID;

        // Adds to whatever the lists already hold and clears them only when the source list is
        // null or empty.
        if(_from.usables!=null && _from.usables.Count>0) {
            for(int i=0; i<_from.usables.Count; i++) {
                usables.Add(new save_usablescript(_from.usables[i]));
            }
        }else{
            usables.Clear();
        }
        if(_from.tanks!=null && _from.tanks.Count>0) {
            for(int i=0; i<_from.tanks.Count; i++) {
                tanks.Add(new save_tankscript(_from.tanks[i]));
            }
        }else{
            tanks.Clear();
        }
    }

    public save_poi Copy() {
        return new save_poi(this);
    }

}
