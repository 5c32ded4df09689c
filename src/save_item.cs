/*
 * Records one placed object for saving: its id in the save, its prefab index, a double-precision
 * position with rotation, and a buried flag. A record is built from raw values or from another
 * record, and Copy rebuilds the transform through the posRotd copy constructor.
 */
using UnityEngine;

[System.Serializable]
public class save_item : iid, ICopyable<save_item>
{
    public uint id;
    public int prefabID;
    public posRotd transform;
    public bool buried;

    /// <summary>
    /// Explicit iid.id maps straight onto the public id field, so both names read and write one
    /// value.
    /// </summary>
    uint iid.id {
        get {
            return id;
        }
        set {
            id = value;
        }
    }

    public save_item() { }
    public save_item(uint _idInSave, int _prefabID, Vector3d _pos, Vector3 _rot)
    {
        id = _idInSave;
        prefabID = _prefabID;
        transform = new posRotd(_pos, _rot);
    }

    public save_item(save_item _from) {
        Copy(_from);
    }

    public void Save(tosaveitemscript _tosave) { }
    public void Load(tosaveitemscript _tosave) { }

    public bool NeedsSave(tosaveitemscript _tosave)
    {
        return true;
    }

    public void Copy(save_item _from) {
        if (_from == null) return;

        id = _from.id;
        prefabID = _from.prefabID;
        transform = new posRotd(_from.transform);
        buried = _from.buried;
    }

    public save_item Copy() {
        return new save_item(this);
    }
}
