/*
 * Holds an item's ammunition as an int (ammo) or a float (fammo), chosen by floatOrInt, with max
 * as the cap. Reload pulls ammo from another ammoscript of the same tipus, and Decrease removes
 * and returns the amount actually taken. Every change sends both values through syncScript when
 * connected. UpdAmmoFromMulti applies incoming values without sending them back.
 */
using UnityEngine;

public class ammoscript : MonoBehaviour
{
    public weaponscript w;
    public bool hideLookAtCount, hideLookAtCountInInventory, noPerShow, canPour, isMag;
    public float pourTime;
    [SerializeField] private int ammo;
    public bool floatOrInt;
    [SerializeField] private float fammo;
    public float max;
    public float ammoRmax, ammoRmin;

    public mainscript.ammoType tipus;

    public tosaveitemscript tosave;

    public void MakeDefault()
    {
        if (floatOrInt)
            fammo = max;
        else
            ammo = (int)max;
    }



    public void Reload(ammoscript _ammo, float value)
    {
        if (_ammo.tipus == tipus && _ammo.GetAmmo() > 0f)
        {
            if(floatOrInt)
            {
                if(fammo < max)
                {
                    // The transfer is limited by free space and then by the source's stock: with
                    // max 30, fammo 25, a source of 3 and value 10, value becomes 5 and then 3.
                    value = Mathf.Clamp(value, 0f, max - fammo);
                    value = Mathf.Clamp(value, 0f, _ammo.GetAmmo());
                    fammo += value;
                    _ammo.Decrease(value);
                }
            }
            else
            {
                if(ammo < max)
                {
                    value = Mathf.Clamp(value, 0f, max - ammo);
                    value = Mathf.Clamp(value, 0f, _ammo.GetAmmo());
                    ammo += (int)value;
                    _ammo.Decrease(value);
                }
            }

            SendAmmoMulti();
        }
    }

    /// <summary>
    /// Returns the amount that can be taken, clamped between 0 and the current stock. With decrease
    /// false it only reports that amount, but it still sends a sync.
    /// </summary>
    public float Decrease(float value, bool decrease = true)
    {
        if(floatOrInt)
        {
            value = Mathf.Clamp(value, 0f, Mathf.Max(0f, fammo));
            if (decrease)
                fammo -= value;
        }
        else
        {
            value = Mathf.Clamp(value, 0f, Mathf.Max(0f, ammo));
            if (decrease)
                ammo -= (int)value;
        }
        SendAmmoMulti();
        return value;
    }



    public float GetAmmo()
    {
        if(floatOrInt)
            return fammo;
        else
            return ammo;
    }

    public int GetIntAmmo()
    {
        return ammo;
    }

    public float GetFloatAmmo()
    {
        return fammo;
    }

    public void SetIntAmmo(int _ammo)
    {
        ammo = _ammo;
        SendAmmoMulti();
    }

    public void SetFloatAmmo(float _fammo)
    {
        fammo = _fammo;
        SendAmmoMulti();
    }

    public bool CanReload(ammoscript _ammo)
    {
        // The nested ifs form one AND chain. Because && binds tighter than ||, a source with isMag
        // passes the second test even when this is full or the source is empty.
        if(_ammo != null && tipus == _ammo.tipus)
        if(GetAmmo() < max && _ammo.GetAmmo() > 0f || _ammo.isMag)
        if(_ammo != this)
        if(_ammo.w == null || (_ammo.w != null && _ammo.w.HasMag()))
        {
            return true;
        }
        return false;
    }

    public void SendAmmoMulti()
    {
        if (!syncScript.IsConnected())
            return;

        if (tosave != null)
        {
            syncScript.s.SendAmmo(tosave.idInSave, ammo, fammo);
        }
    }

    public void UpdAmmoFromMulti(int _iammo, float _fammo)
    {
        // Received values are clamped to 0..max. No SendAmmoMulti happens here, so incoming
        // updates are not echoed.
        ammo = Mathf.Clamp(_iammo, 0, (int)max);
        fammo = Mathf.Clamp(_fammo, 0, max);
    }
}
