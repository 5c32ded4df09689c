/*
 * Save records for weapons and their ammunition, each tied to an item by that item's save id.
 * save_weapon stores FRValue and hasMag. When the weaponscript has them, it also nests a
 * save_bbgun holding power or a save_revolver holding the bullets array and the cylinder rotation.
 * Its Load passes each nested record to the matching part and then refreshes the weapon. save_ammo
 * keeps an integer and a float ammo amount side by side.
 */
using UnityEngine;

[System.Serializable]
public class save_ammo : iid, ICopyable<save_ammo>
{
    public uint id;
    public int count;
    public float fammo;

    uint iid.id {
        get {
            return id;
        }
        set {
            id = value;
        }
    }

    public save_ammo() { }

    public save_ammo(save_ammo _from) {
        Copy(_from);
    }

    public save_ammo(ammoscript _ammo, uint _id) {
        Save(_ammo, _id);
    }

    public void Save(tosaveitemscript _tosave) {
        Save(_tosave.ammo, _tosave.idInSave);
    }

    public void Save(ammoscript _ammo, uint _id) {
        id = _id;
        count = _ammo.GetIntAmmo();
        fammo = _ammo.GetFloatAmmo();
    }

    public void Load(tosaveitemscript _tosave)
    {
        Load(_tosave.ammo);
    }

    public void Load(ammoscript _script)
    {
        _script.SetIntAmmo(count);
        _script.SetFloatAmmo(fammo);
    }

    /// <summary>
    /// A record is needed only when the integer or the float amount is non-zero. When both read
    /// zero, nothing is saved.
    /// </summary>
    public bool NeedsSave(tosaveitemscript _tosave) {
        return (_tosave.ammo.GetIntAmmo() != 0 || _tosave.ammo.GetFloatAmmo() != 0);
    }

    public void Copy(save_ammo _from) {
        if (_from == null) return;

        id = _from.id;
        count = _from.count;
        fammo = _from.fammo;
    }

    public save_ammo Copy() {
        return new save_ammo(this);
    }
}


[System.Serializable]
public class save_weapon : iid, ICopyable<save_weapon>
{

    public uint id;

    public save_bbgun bbgun;
    public save_revolver revolver;

    public float FRValue;
    public bool hasMag;

    uint iid.id {
        get {
            return id;
        }
        set {
            id = value;
        }
    }
    public save_weapon() { }

    public save_weapon(save_weapon _from) {
        Copy(_from);
    }

    public save_weapon(weaponscript _script, uint _id) {
        Save(_script, _id);
    }

    public void Save(tosaveitemscript _tosave) {
        Save(_tosave.weapon, _tosave.idInSave);
    }

    public void Save(weaponscript _script, uint _id)
    {
        id = _id;
        // A nested record is created only when the script has that part. Otherwise bbgun or
        // revolver stays null, or keeps whatever this record already held.
        if (_script.bbgun != null)
        {
            bbgun = new save_bbgun(_script.bbgun, _id);
        }
        if (_script.revolver != null)
        {
            revolver = new save_revolver(_script.revolver, _id);
        }
        FRValue = _script.FRValue;
        hasMag = _script.hasMag;

    }

    public void Load(tosaveitemscript _tosave)
    {
        Load(_tosave.weapon);
    }
    public void Load(weaponscript _script)
    {
        // Both sides must have the part. A saved bbgun without a bbgunscript on the weapon, or the
        // reverse, is skipped without error.
        if (bbgun != null && _script.bbgun != null)
        {
            bbgun.Load(_script.bbgun);
        }
        if (revolver != null && _script.revolver != null)
        {
            revolver.Load(_script.revolver);
        }
        _script.FRValue = FRValue;
        _script.hasMag = hasMag;
        // Csoletores gets FRValue for both arguments, and Refresh(false) runs last, once every
        // restored value is in place.
        _script.Csoletores(_script.FRValue, _script.FRValue);
        _script.Refresh(false);
    }

    public bool NeedsSave(tosaveitemscript _tosave) {
        return true;
    }

    public void Copy(save_weapon _from) {
        if (_from == null) return;

        id = _from.id;
        // Nested records are always rebuilt through their copy constructors. A null source field
        // therefore yields an empty record with default values rather than null.
        bbgun = new save_bbgun(_from.bbgun);
        revolver = new save_revolver(_from.revolver);
        FRValue = _from.FRValue;
        hasMag = _from.hasMag;
    }

    public save_weapon Copy() {
        return new save_weapon(this);
    }
}

[System.Serializable]
public class save_bbgun : iid, ICopyable<save_bbgun>
{
    public uint id;
    public int power;

    uint iid.id {
        get {
            return id;
        }
        set {
            id = value;
        }
    }

    public save_bbgun() { }

    public save_bbgun(save_bbgun _from) {
        Copy(_from);
    }

    public save_bbgun(bbgunscript _script, uint _id) {
        Save(_script, _id);
    }

    public void Save(tosaveitemscript _tosave)
    {
        // The bbgun is reached through _tosave.weapon, so the item must carry a weaponscript that
        // has a bbgun part.
        Save(_tosave.weapon.bbgun, _tosave.idInSave);
    }

    public void Save(bbgunscript _script, uint _id)
    {
        id = _id;
        power = _script.power;
    }

    public void Load(tosaveitemscript _tosave)
    {
        Load(_tosave.weapon.bbgun);
    }
    public void Load(bbgunscript _script)
    {
        _script.power = power;
    }

    public bool NeedsSave(tosaveitemscript _tosave) {
        return true;
    }

    public void Copy(save_bbgun _from) {
        if (_from == null) return;

        id = _from.id;
        power = _from.power;
    }

    public save_bbgun Copy() {
        return new save_bbgun(this);
    }
}

[System.Serializable]
public class save_revolver : iid, ICopyable<save_revolver>
{
    public uint id;

    public bool[] bullets;
    public int CylinderRotation;

    uint iid.id {
        get {
            return id;
        }
        set {
            id = value;
        }
    }

    public save_revolver() { }

    public save_revolver(save_revolver _from) {
        Copy(_from);
    }

    public save_revolver(revolverScript _script, uint _id) {
        Save(_script, _id);
    }

    public void Save(tosaveitemscript _tosave)
    {
        Save(_tosave.weapon.revolver, _tosave.idInSave);
    }

    public void Save(revolverScript _script, uint _id)
    {
        id = _id;

        // The array is sized from the script's bullets and copied element by element, so the
        // record owns its own array.
        bullets = new bool[_script.bullets.Length];
        for (int i = 0; i < _script.bullets.Length; i++)
        {
            bullets[i] = _script.bullets[i];
        }
        CylinderRotation = _script.CylinderRotated;
    }

    public void Load(tosaveitemscript _tosave)
    {
        Load(_tosave.weapon.revolver);
    }
    public void Load(revolverScript _script)
    {
        // The script gets a fresh array sized from the save. The cylinder is then turned to the
        // saved rotation, and LoadedFromSave runs only after both the bullets and the rotation are
        // restored.
        _script.bullets = new bool[bullets.Length];
        for (int i = 0; i < bullets.Length; i++)
        {
            _script.bullets[i] = bullets[i];
        }
        _script.RotateTo(CylinderRotation);
        _script.LoadedFromSave();
    }

    public bool NeedsSave(tosaveitemscript _tosave) {
        return true;
    }

    public void Copy(save_revolver _from) {
        if (_from == null) return;

        id = _from.id;
        // A null source array and a zero-length one both become null in the copy, so an empty
        // array is never kept.
        if (_from.bullets != null && _from.bullets.Length != 0)
        {
            bullets = new bool[_from.bullets.Length];
            for (int i = 0; i < bullets.Length; i++)
            {
                bullets[i] = _from.bullets[i];
            }
        }
        else bullets = null;
        CylinderRotation = _from.CylinderRotation;
    }

    public save_revolver Copy() {
        return new save_revolver(this);
    }
}
