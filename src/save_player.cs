/*
 * Snapshots the player into plain serializable fields and restores them. Save copies position,
 * look and body angles, crouch, time since sleep, inventory save IDs, the held item, bladder
 * fluids, survival values, hearing state and seat. Restoring is split into Load for body and
 * stats, LoadSit to reseat and LoadInventory to pick items back up by save ID. vector3 and posRotd
 * are small serializable holders, posRotd keeping position in Vector3d and rotation in vector3.
 */
using UnityEngine;

[System.Serializable]
public class save_player
{
    public vector3 pos;
    public float FxRot;
    public float FyRot;
    public float rotY;
    public float duck;
    /// <summary>
    /// Stored as seconds elapsed since sleepEndTime, so Load can rebuild sleepEndTime against a new
    /// clock: saved at time 500 with sleepEndTime 200 gives 300; loaded at time 10, sleepEndTime
    /// becomes -290.
    /// </summary>
    public float sleep;
    public float hearing;
    public float earRinging,earRingingTarget,earRingDir;
    public int selectedInventory;
    /// <summary>
    /// One save ID per slot, in slot order; 0 marks a slot without a saveable item and null means
    /// the player had no slots.
    /// </summary>
    public uint[] inventory;
    public bool heldItem;
    public bool heldItemRightHand;
    public uint heldItemID;
    /// <summary>
    /// Parallel arrays: index i holds one fluid's amount and its fluidenum value as int.
    /// </summary>
    public float[] bladderFluidAmounts;
    public int[] bladderFluidTypes;
    public float hp, food, water, shit, toDrink, toEat, toHp, toShit;
    public bool sit;
    public uint sitMainObj;
    public bool sitPoi;
    public int sitPoiGenID;
    public Vector3d sitPoiID;
    public int sitSeatIndex;
    public save_player()
    {

    }
    public save_player(fpscontroller _player)
    {
        Save(_player);
    }
    public void Save(fpscontroller _player)
    {
        pos = new vector3(_player.transform.position);
        FxRot = _player.FxRot;
        FyRot = _player.FyRot;
        rotY = _player.BodyRot.localEulerAngles.y;
        duck = _player.duckValue;
        sleep = Time.time - mainscript.s.sleepEndTime;

        selectedInventory = _player.selectedInv;

        if (_player.inventory != null && _player.inventory.Count > 0) 
        {
            inventory = new uint[_player.inventory.Count];
            for (int i = 0; i < _player.inventory.Count; i++)
            {
                if (_player.inventory[i] != null && _player.inventory[i].tosave != null) 
                {
                    inventory[i] = _player.inventory[i].tosave.idInSave;
                }
                else 
                {
                    inventory[i] = 0;
                }
            }
        }
        else 
        {
            inventory = null;
        }

        // inHandP is checked first and counts as the right hand; pickedUp is used only when
        // inHandP is null.
        if (_player.inHandP != null)
        {
            if (_player.inHandP.GetComponent<tosaveitemscript>() != null) 
            {
                heldItem = true;
                heldItemID = _player.inHandP.GetComponent<tosaveitemscript>().idInSave;
                heldItemRightHand = true;
            }
        }
        else if (_player.pickedUp != null) 
        {
            if (_player.pickedUp.GetComponent<tosaveitemscript>() != null)
            {
                heldItem = true;
                heldItemID = _player.pickedUp.GetComponent<tosaveitemscript>().idInSave;
                heldItemRightHand = false;
            }
        }
        else 
        {
            heldItem = false;
        }

        // Arrays are sized from the current fluid count and filled after the survival values.
        bladderFluidAmounts = new float[_player.bladder.F.fluids.Count];
        bladderFluidTypes = new int[bladderFluidAmounts.Length];

        hp = _player.survival.hp;
        food = _player.survival.food;
        water = _player.survival.water;
        shit  = _player.survival.shit;

        toDrink = _player.survival.toDrink;
        toEat = _player.survival.toEat;
        toHp = _player.survival.toHp;
        toShit= _player.survival.toShit;

        hearing = _player.hearing;
        earRinging = _player.earRinging;
        earRingingTarget = _player.earRingingTarget;
        earRingDir = _player.earRingDir;

        for (int i = 0; i < bladderFluidAmounts.Length; i++) 
        {
            bladderFluidAmounts[i] = _player.bladder.F.fluids[i].amount;
            bladderFluidTypes[i] = (int)_player.bladder.F.fluids[i].type;
        }

        // Sitting is saved only when the flag is set and a seat object exists; the seat reference
        // is kept only for seats with setid.
        sit = _player.Bsitting && _player.seat != null;

        if (sit && _player.seat.setid) 
        {
            // POI seats are identified by generator index, POI ID and seat index; other seats by
            // the owning object's tosaveid and seat index.
            if (_player.seat.setidpoi)
            {
                sitPoiGenID = _player.seat.poigenid;
                sitPoiID = _player.seat.poiid;
                sitPoi = true;
            }
            else 
            {
                sitMainObj = _player.seat.tosaveid;
                sitPoi = false;
            }

            sitSeatIndex = _player.seat.seatID;
        }
    }

    public void Load(fpscontroller _player) 
    {
        _player.Teleport(pos.Load());
        _player.duckValue = duck;
        mainscript.s.sleepEndTime = Time.time - sleep;

        _player.BodyRot.localRotation = Quaternion.Euler(0, rotY, 0);
        _player.FxRot = FxRot; 
        _player.FyRot = FyRot;

        // Fluids are cleared and re-added in saved order before bladder.Upd runs, so it sees only
        // the loaded contents.
        _player.bladder.F.fluids.Clear();

        for (int i = 0; i < bladderFluidAmounts.Length; i++) 
        {
            _player.bladder.F.fluids.Add(new mainscript.fluid((mainscript.fluidenum)bladderFluidTypes[i], bladderFluidAmounts[i]));
        }

        _player.bladder.Upd(false);

        _player.survival.hp = hp;
        // A saved hp of zero or less, such as -5, is replaced with maxHp.
        if(_player.survival.hp <= 0) 
        {
            _player.survival.hp = _player.survival.maxHp;
        }

        _player.survival.food= food;
        _player.survival.water = water;
        _player.survival.shit = shit;
        _player.survival.UpdBlood();

        _player.survival.toDrink = toDrink;
        _player.survival.toEat = toEat;
        _player.survival.toHp = toHp;
        _player.survival.toShit = toShit;
        _player.survival.started = true;

        _player.hearing = hearing;
        _player.earRinging = earRinging;
        _player.earRingingTarget = earRingingTarget;
        _player.earRingDir = earRingDir;
    }
    public void LoadSit(fpscontroller _player) 
    {
        if (sit)
        {
            if (sitPoi)
            {
                // Each link of the lookup is checked: generator index, the chunk found from the
                // POI ID with that generator's chunkSize, the POI, its spawned object and the seat
                // index; if any fails the player simply stays unseated.
                if (menuhandler.s.currentMainMap != null && menuhandler.s.currentMainMap.poiGens != null && sitPoiGenID >= 0 && sitPoiGenID < menuhandler.s.currentMainMap.poiGens.Count)
                {
                    Vector3d chunkpos = mainscript.GetChunkPos(sitPoiID, menuhandler.s.currentMainMap.poiGens[sitPoiGenID].chunkSize);

                    if (menuhandler.s.currentMainMap.poiGens[sitPoiGenID].chunks.ContainsKey(chunkpos) && menuhandler.s.currentMainMap.poiGens[sitPoiGenID].chunks[chunkpos].pois.ContainsKey(sitPoiID) && menuhandler.s.currentMainMap.poiGens[sitPoiGenID].chunks[chunkpos].pois[sitPoiID].pobj != null && menuhandler.s.currentMainMap.poiGens[sitPoiGenID].chunks[chunkpos].pois[sitPoiID].pobj.seats != null && sitSeatIndex >= 0 && sitSeatIndex < menuhandler.s.currentMainMap.poiGens[sitPoiGenID].chunks[chunkpos].pois[sitPoiID].pobj.seats.Count && menuhandler.s.currentMainMap.poiGens[sitPoiGenID].chunks[chunkpos].pois[sitPoiID].pobj.seats[sitSeatIndex] != null)
                    {
                        _player.GetIn(menuhandler.s.currentMainMap.poiGens[sitPoiGenID].chunks[chunkpos].pois[sitPoiID].pobj.seats[sitSeatIndex]);
                    }
                }
            }
            else 
            {
                // Same checks for a saved object: it must be in savedatascript.s.items and have a
                // non-null seat at sitSeatIndex.
                if (savedatascript.s.items.ContainsKey(sitMainObj) && savedatascript.s.items[sitMainObj].seats != null && sitSeatIndex >= 0 && sitSeatIndex < savedatascript.s.items[sitMainObj].seats.Length && savedatascript.s.items[sitMainObj].seats[sitSeatIndex] != null)
                {
                    _player.GetIn(savedatascript.s.items[sitMainObj].seats[sitSeatIndex]);
                }
            }
        }
    }

    public void LoadInventory(fpscontroller _player)
    {
        if(inventory != null && inventory.Length > 0) 
        {
            for (int i = 0; i < inventory.Length; i++)
            {
                // The selected slot is skipped here and filled by the held item below; every other
                // slot with an ID is looked up through GetOne, switched to and picked up into.
                if (i != selectedInventory && inventory[i] != 0) 
                {
                    if (itemPlaceRemoveScript.s.GetOne(inventory[i], out tosaveitemscript tosave) && tosave.P != null)
                    {
                        Debug.Log("storing: " + tosave.gameObject.name + " in " + i, tosave.gameObject);
                        mainscript.s.player.InvSwitchTo(i, true);
                        mainscript.s.player.Pickup(tosave.P);
                    }
                    else 
                    {
                        Debug.Log("No ID In Save And Can't Spawn: " + inventory[i]);
                    }
                }
            }
        }
        else 
        {
            Debug.Log("No Inventory In Save");
        }
        // Switching back afterwards restores the saved selection even when the held item can't be
        // found.
        _player.InvSwitchTo(selectedInventory, true);

        if(heldItem && itemPlaceRemoveScript.s.GetOne(heldItemID, out tosaveitemscript heldTosave)) 
        {
            if (heldTosave.P != null) 
            {
                Debug.Log("hold: " + heldTosave.gameObject.name + " in " + selectedInventory, heldTosave.gameObject);
                mainscript.s.player.InvSwitchTo(selectedInventory, true);
                mainscript.s.player.Pickup(heldTosave.P);

                // RightHandGrip is applied only when the item came from inHandP at save time.
                if (heldItemRightHand) 
                {
                    Debug.Log("hold righthand");
                    mainscript.s.player.RightHandGrip();
                }
            }
        }
    }
}

/// <summary>
/// Plain float copy of a Vector3 for saving; Save overwrites it in place and Load builds a new
/// Vector3 from it.
/// </summary>
[System.Serializable]
public struct vector3
{
    public float x, y, z;
    public vector3(vector3 _vector) 
    {
        x = _vector.x;
        y = _vector.y;
        z = _vector.z;
    }
    public vector3(Vector3 _vector)
    {
        x = _vector.x;
        y = _vector.y;
        z = _vector.z;
    }

    public void Save(Vector3 _vector)
    {
        x = _vector.x;
        y = _vector.y;
        z = _vector.z;
    }

    public Vector3 Load() 
    {
        return new Vector3(x, y, z);
    }
}
/// <summary>
/// The Vector3 constructor widens each position component into a Vector3d, while rotation always
/// stays float.
/// </summary>
[System.Serializable]
public struct posRotd
{
    public Vector3d pos;
    public vector3 rot;

    public posRotd(posRotd _from) 
    {
        pos = _from.pos;
        rot = _from.rot;
    }

    public posRotd(Vector3d _pos, Vector3 _rot)
    {
        pos = _pos;
        rot = new vector3(_rot);
    }
    public posRotd(Vector3 _pos, Vector3 _rot)
    {
        pos = new Vector3d(_pos.x, _pos.y, _pos.z);
        rot = new vector3(_rot);
    }
    public posRotd(Vector3d _pos, vector3 _rot)
    {
        pos = _pos;
        rot = _rot;
    }
}
