/*
 * Holds the saved state of one part-condition component on an item, keyed by the item's save id
 * and the component's index in the item's partconditions list. Save reads the three state values,
 * slectedRandomTipus and the colour from a partconditionscript. Load writes them back, then resets
 * the script's random settings and marks it loaded. Copy duplicates a record and rebuilds its
 * save_color.
 */
using UnityEngine;

[System.Serializable]
public class save_partcondition : iid2, ICopyable<save_partcondition>
{
    public uint id;
    public int ind;
    public int state;
    public int state2;
    public int state3;
    public save_color color;
    public int slectedRandomTipus;

    uint iid2.id {
        get {
            return id;
        }
        set {
            id = value;
        }
    }


    /// <summary>
    /// iid2 exposes ind with a getter only, so code using that interface can read the index but not
    /// change it.
    /// </summary>
    int iid2.ind {
        get {
            return ind;
        }
    }

    public save_partcondition() { }
    

    public save_partcondition(save_partcondition _from) {
        Copy(_from);
    }

    public save_partcondition(partconditionscript _script, uint _id, int _ind)
    {
        Save(_script, _id, _ind);
    }

    public void Save(tosaveitemscript _tosave, int _ind)
    {
        // _ind both picks the component from _tosave.partconditions and is stored in ind, so Load
        // must get the same index to reach the matching component.
        Save(_tosave.partconditions[_ind], _tosave.idInSave, _ind);
    }

    public void Save(partconditionscript _script, uint _id, int _ind)
    {
        id = _id;
        ind = _ind;
        state = _script.state;
        state2 = _script.state2;
        state3 = _script.state3;
        slectedRandomTipus = _script.slectedRandomTipus;
        color = new save_color(_script.color, _id, _ind);
    }

    public void Load(tosaveitemscript _tosave, int _ind)
    {
        Load(_tosave.partconditions[_ind]);
    }

    public void Load(partconditionscript _script)
    {
        _script.state = state;
        _script.state2 = state2;
        _script.state3 = state3;
        _script.slectedRandomTipus = slectedRandomTipus;
        _script.color = color.Load();
        // These flags are set only after the saved fields are written, and they mark the script as
        // restored from a save.
        _script.randomStart = false;
        _script.isChildnewColor = false;
        _script.chanceToRandom = -1;
        _script.loaded = true;
    }

    public bool NeedsSave(tosaveitemscript _tosave, int _ind)
    {
        return true;
    }

    public void Copy(save_partcondition _from) {
        if (_from == null) return;

        id = _from.id;
        ind = _from.ind;
        state = _from.state;
        state2 = _from.state2;
        state3 = _from.state3;
        color = new save_color(_from.color);
        slectedRandomTipus = _from.slectedRandomTipus;
    }

    public save_partcondition Copy() {
        return new save_partcondition(this);
    }
}
