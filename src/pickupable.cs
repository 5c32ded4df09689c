/*
 * Holds the per-item state that lets the player pick up, carry, store, wear, mount and drop an
 * object, and it switches the item's physics between held and free modes. FStart runs once. It
 * caches the Rigidbody, its constraints and the mass script, starts the collider layer helpers,
 * and then applies the current crafted state. Pickup goes through Pick, which detaches and unlocks
 * the item, and then makes the body light and gravity-free on the picked-up layer with a slide
 * material. Drop undoes each of these steps. RefreshCrafted pushes the crafted or attached state
 * into the optional usable, meter, headlight, wheel and gumi components, and SyncInventory forces
 * inventory moves out to the network.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class pickupable : MonoBehaviour
{

    public setsuspensionOnPickup[] setSuspensionOnPickup;
    /// <summary>
    /// Set by SetDontMountTillPickup and read through CheckDontMountTillPickup, which clears it
    /// once more than 3 seconds have passed since dontMountTime; UnPhysicsLock also clears it.
    /// </summary>
    private bool dontMountTillPickup;
    public float dontMountTime;
    public massScript mass;
    public Transform dontDisableWhenStored;
    /// <summary>
    /// Local pose of dontDisableWhenStored, saved in Stored and written back in UnStored after it
    /// is re-parented to this item.
    /// </summary>
    private Vector3 dontDisableWhenStoredPos;
    private Quaternion dontDisableWhenStoredRot;
    public bool dontMount;
    public bool dontAffectGravity;
    public bool cantPickup;
    public bool cantPickupWhileMount;
    public Transform disableThisWhenStored;
    public bool cantPickupWhileSitting;
    public bool canPickupItself;
    public bool inInterior;
    public Vector3 localPosOnCar;
    public mainscript.RBStore RBs;
    public bool fixedInCar;
    public float lastInteriorSensed;
    public int interiorSensedNum;
    public bool doubleHand;
    public Transform LeftHandPos;
    public bool canInventory;
    public Sprite invImg;
    public bool canHoldRightHand;
    public Transform RightHandPos;
    public bool disableRHFix;
    public Vector3 RHP;
    public Vector3 RHR;
    public bool noRot;
    public bool moveWithRot;
    public Transform ScrollPos;
    public bool useRecenter;
    public Vector3 recenterPos;
    public bool useRecenterRot;
    public Vector3 recenterRot;
    public Rigidbody RB;
    /// <summary>
    /// Main colliders used by the pickup, drop, layer, material and collision-ignore methods.
    /// LayerStart starts each entry with its list index, and GetColliderIndex returns that same
    /// index.
    /// </summary>
    public List<layerScript> cols;
    /// <summary>
    /// Secondary layer objects, used only by ChangeLayer2 and ResetLayer2. When one of them carries
    /// a part slot holding a part, the layer change is passed on to that part's own pickupable.
    /// </summary>
    public List<layerScript> cols2;
    public float collisionSoundM;
    public AudioClip collideSound;
    public Vector3 v1;
    public partconditionscript condition;
    public tavcsoscript tavcso;
    public weaponscript weapon;
    public ammoscript ammo;
    public usablescript usable;
    public headlightscript headlight;
    public meterscript meter;
    public wheelscript wheel;
    public tankscript tank;
    public gumiscript gumi;
    public tubescript tube;
    public radioscript radio;
    public sprayscript spray;
    public drotkefescript drotkefe;
    public spricniscript spricni;
    public computerscript computer;
    public meleeweaponscript melee;
    public wearable wear;
    public ediblescript edible;
    public cigiscript cigi;
    public tapeMeasureScript tapeMeasure;
    public Transform parentBeforeMount;
    public bool disableOnUnCraft;
    public bool DONTdisableUsableOnUnCraft;
    public bool disableOnCraft;
    public float recenterDist;
    public bool pickedUp;
    public bool inRightHand;
    public bool crafted;
    /// <summary>
    /// Rigidbody constraints captured in FStart and put back on Drop.
    /// </summary>
    public RigidbodyConstraints RBC;
    public bool started;
    public tosaveitemscript tosave;
    /// <summary>
    /// Crafted value from the previous RefreshCrafted, used to notice a change from crafted to not
    /// crafted for the headlight.
    /// </summary>
    public bool lastCrafted;
    public mountStuff physlock;
    private setcenterofmass smass;
    /// <summary>
    /// Time of the last Drop. FStart sets it 10 seconds in the past, so a freshly started item
    /// reads as dropped long ago.
    /// </summary>
    public float DroppedTime;

    public void UpdWheels(bool _pickedup)
    {
        if (setSuspensionOnPickup != null)
            foreach (setsuspensionOnPickup s in setSuspensionOnPickup)
            {
                s.Upd(_pickedup);
            }
    }

    public bool CheckDontMountTillPickup()
    {
        // Example: if the flag was set at time 100, a check at 103.5 gives 3.5 > 3, so the flag is
        // cleared and false is returned. A check at 102 still returns true.
        if (dontMountTillPickup && Time.time - dontMountTime > 3f)
        {
            ReSetDontMountTillPickup();
        }
        return dontMountTillPickup;
    }

    public void SetDontMountTillPickup()
    {
        dontMountTillPickup = true;
        dontMountTime = Time.time;
    }

    public void ReSetDontMountTillPickup()
    {
        dontMountTillPickup = false;
    }

    /// <summary>
    /// Suspension settings for a group of wheel colliders, switched between the default and the new
    /// values when the item is picked up or dropped.
    /// </summary>
    [System.Serializable]
    public class setsuspensionOnPickup
    {
        public List<WheelCollider> wheels;
        public float defSuspension;
        public float defDamper;
        public float defTarget;
        public float newSuspension;
        public float newDamper;
        public float newTarget;

        /// <summary>
        /// One JointSpring struct is reused for every write. Because it is a value type, assigning
        /// it to suspensionSpring gives each wheel its own copy.
        /// </summary>
        JointSpring asd;

        /// <summary>
        /// True applies the new spring, damper and target position to every wheel; false restores
        /// the defaults. UpdWheels calls this with false from FStart and with the new state from
        /// Pickup and Drop.
        /// </summary>
        public void Upd(bool _pickedup)
        {
            if (_pickedup)
                foreach (WheelCollider w in wheels)
                {
                    asd.spring = newSuspension;
                    asd.damper = newDamper;
                    asd.targetPosition = newTarget;
                    w.suspensionSpring = asd;
                }
            else
            {
                foreach (WheelCollider w in wheels)
                {
                    asd.spring = defSuspension;
                    asd.damper = defDamper;
                    asd.targetPosition = defTarget;
                    w.suspensionSpring = asd;
                }
            }
        }
    }

    private partslotscript partslot;

    /// <summary>
    /// Fetches the save component lazily. When one exists, a buried item cannot be picked up even
    /// if cantPickup is false.
    /// </summary>
    public bool CanPickup()
    {
        if (tosave == null) {
            tosave = GetComponent<tosaveitemscript>();
        }
        if (tosave != null) {
            return !cantPickup && !tosave.IsBuried();
        }
        return !cantPickup;
    }

    /// <summary>
    /// dontDisableWhenStored is re-parented under the player while the item is stored. Its local
    /// position and rotation are saved first, because changing the parent alters them.
    /// </summary>
    public void Stored(int slot)
    {
        if (tube != null)
            tube.Store(slot);

        if (dontDisableWhenStored != null)
        {
            dontDisableWhenStoredPos = dontDisableWhenStored.localPosition;
            dontDisableWhenStoredRot = dontDisableWhenStored.localRotation;

            dontDisableWhenStored.parent = mainscript.s.player.transform;
        }
        
        // The changed position is then pushed to the network.
        SyncInventory();
    }

    public void UnStored()
    {
        if (tube != null)
            tube.UnStore();

        if (dontDisableWhenStored != null)
        {
            dontDisableWhenStored.parent = transform;

            dontDisableWhenStored.localPosition = dontDisableWhenStoredPos;
            dontDisableWhenStored.localRotation = dontDisableWhenStoredRot;
        }

        SyncInventory();
    }

    public void SyncInventory()
    {
        SyncInventory(false);
    }

    /// <summary>
    /// Does work only when a save component exists and a session is connected. The unusual-send
    /// mode is switched to reliable just for this forced position update and reset right after it.
    /// </summary>
    public void SyncInventory(bool _forceGlobal)
    {
        if (tosave != null && syncScript.IsConnected())
        {
            syncScript.SetSendUnusualToReliable();
            tosave.ForcePosUpd(true, _forceGlobal, true);
            syncScript.ResetSendUnusual();
        }
    }

    /// <summary>
    /// True when the player is holding this item. Unless _noRagdol is set, it is also true when the
    /// item's ragdoll position reports that it is picked up.
    /// </summary>
    public bool PickedUp(bool _noRagdol)
    {
        if (mainscript.s.player != null && mainscript.s.player.pickedUp == this)
            return true;

        return !_noRagdol && tosave != null && tosave.ragdollPos != null && tosave.ragdollPos.PickedUp();
    }

    /// <summary>
    /// Returns the one-based inventory slot, so 0 means the item is not in the inventory or there
    /// is no player. IndexOf gives -1 when the item is absent, and -1 + 1 is 0.
    /// </summary>
    public int inInventory()
    {
        if (mainscript.s.player != null)
            return mainscript.s.player.inventory.IndexOf(this) + 1;

        return 0;
    }

    /// <summary>
    /// All of these must hold: a wearable component exists, its wearing flag is set, and the item
    /// is in the player's worn list.
    /// </summary>
    public bool isweared()
    {
        return mainscript.s.player != null && wear != null && wear.wearing && mainscript.s.player.weared.Contains(this);
    }

    public void Crafted()
    {
        Crafted(true);
    }

    /// <summary>
    /// Releases any physics lock first and reapplies the current crafted value. It then plays the
    /// collide sound at 0.25 volume, parented to this item so the sound follows it.
    /// </summary>
    public void Crafted(bool resetRot)
    {
        JustUnPhysicsLock();

        RefreshCrafted(crafted, resetRot);

        if (collideSound != null)
        {
            mainscript.PlayClipAtPoint(collideSound, transform.position, 0.25f, true, mainscript.AudioPriorities[4]).transform.parent = transform;
        }
    }

    public void RefreshCrafted(bool _crafted, bool resetRot)
    {
        crafted = _crafted;
        // Mass is recomputed before the component updates.
        UpdMass();

        // && binds tighter than ||, so attached items also take the crafted branch even when
        // crafted is false. When _crafted is false, tosave is dereferenced here and must be set.
        if (_crafted || tosave.attachable != null && tosave.attachable.attached)
        {
            if (usable != null && resetRot)
                usable.Crafted();

            // disableOnCraft disables the usable and zeroes the meter when crafted;
            // disableOnUnCraft applies the same pair in the uncrafted branch.
            // DONTdisableUsableOnUnCraft keeps the usable out of the disableOnUnCraft changes.
            if (disableOnCraft)
            {
                if (usable != null)
                    usable.disable = true;
                if (meter != null)
                    meter.nullaz();
            }
            if (disableOnUnCraft && usable != null && !DONTdisableUsableOnUnCraft)
                usable.disable = false;
        }
        else
        {
            if (usable != null && resetRot)
                usable.UnCrafted(transform);

            if (disableOnCraft)
            {
                if (usable != null)
                    usable.disable = false;
            }
            if (disableOnUnCraft)
            {
                if (usable != null && !DONTdisableUsableOnUnCraft)
                    usable.disable = true;
                if (meter != null)
                    meter.nullaz();
            }
        }

        // Headlights on parts sitting in this item's part slots are switched off when the item is
        // not crafted and refreshed when it is.
        if (tosave != null && tosave.partslotscripts != null)
            foreach (partslotscript p in tosave.partslotscripts)
            {
                if (p.hasPart() && p.part().tosave.P.headlight != null)
                {
                    if (!crafted)
                    {
                        p.part().tosave.P.headlight.SwitchState(0, null);
                    }
                    else
                    {
                        p.part().tosave.P.headlight.RefreshLights();
                    }
                }
            }

        if (headlight != null)
        {
            // The item's own headlight is handled only when it has no usableSet, or when the item
            // has just gone from crafted to not crafted. An uncrafted item with an attachable
            // switches it off; every other case refreshes it.
            if (headlight.usableSet == null || lastCrafted && !crafted)
            {
                if (tosave.attachable != null && !crafted)
                {
                    headlight.SwitchState(0, null);
                }
                else
                {
                    headlight.RefreshLights();
                }
            }
        }
        if (wheel != null)
            wheel.Refresh();
        if (gumi != null)
            gumi.Refresh();
        // Stored last so that the next call compares against this one.
        lastCrafted = crafted;
    }

    /// <summary>
    /// Fetches the mass script lazily, then recomputes it.
    /// </summary>
    void UpdMass()
    {
        if (mass == null)
            mass = GetComponent<massScript>();

        mass.Upd();
    }

    /// <summary>
    /// The started flag makes repeated calls return early. The tosave argument is used first,
    /// falling back to this object's component. The crafted refresh runs last, after the Rigidbody,
    /// mass script and layers are ready, and with resetRot false, so the usable's Crafted and
    /// UnCrafted are not called.
    /// </summary>
    public void FStart(tosaveitemscript _tosave)
    {
        if (started)
            return;

        tosave = _tosave;

        UpdWheels(false);

        DroppedTime = Time.time - 10f;
        if (disableThisWhenStored == null)
            disableThisWhenStored = transform;
        RB = GetComponent<Rigidbody>();
        if (RB != null)
        {
            RB.interpolation = mainscript.RBI();
            RBC = RB.constraints;
        }
        // Also searches parent objects, so a mass script on an ancestor can serve this item.
        mass = GetComponentInParent<massScript>();
        if (tosave == null)
            tosave = GetComponent<tosaveitemscript>();

        LayerStart();

        started = true;

        RefreshCrafted(crafted, false);
    }

    public void LayerStart()
    {
        for (int i = 0; i < cols.Count; i++)
        {
            cols[i].FStart(this, i);
        }
    }

    void FixedUpdate()
    {
        // At most once every 10 seconds, and only while the item is not held, a sphere of radius
        // 0.1 is probed on the interior layer to set inInterior. OnCollisionEnter uses this flag
        // to mute items that lie inside.
        if (Time.time - lastInteriorSensed > 10f && !pickedUp)
        {
            lastInteriorSensed = Time.time;

            if (Physics.OverlapSphere(transform.position, 0.1f, mainscript.s.interiorLayer).Length != 0)
            {
                lastInteriorSensed = Time.time;
                inInterior = true;
                return;
            }
            inInterior = false;
        }
    }

    /// <summary>
    /// Moves every main collider to the given layer, and the secondary ones through ChangeLayer2;
    /// resetLayer puts each back on its stored defLayer.
    /// </summary>
    public void changeLayer(int layer)
    {
        foreach (layerScript l in cols)
        {
            l.gameObject.layer = layer;
        }

        ChangeLayer2(layer);
    }

    public void resetLayer()
    {
        foreach (layerScript l in cols)
        {
            l.gameObject.layer = l.defLayer;
        }

        ResetLayer2();
    }

    public void usableLayer()
    {
        if (usable != null)
            usable.gameObject.layer = usable.GetComponent<layerScript>().defLayer;
    }

    /// <summary>
    /// Detaches the item if it is attached, then releases all mounting.
    /// </summary>
    public void Pick()
    {
        if (tosave.attachable != null && tosave.attachable.attached)
        {
            tosave.attachable.Detach();
        }
        UnPhysicsLock();
    }

    public void PhysLock(mountStuff _physlock)
    {
        physlock = _physlock;
    }

    /// <summary>
    /// Only drops the link to the mountStuff and removes this item from its stored list;
    /// UnPhysicsLock adds the rest of the release.
    /// </summary>
    public void JustUnPhysicsLock()
    {
        if (physlock != null)
        {
            if (physlock.stored.Contains(this))
            {
                physlock.stored.Remove(this);
            }
            physlock = null;
        }
    }

    /// <summary>
    /// Also unfreezes the ragdoll and makes sure a Rigidbody exists, adding one with the mass
    /// script's mass when it is missing. It then clears inInterior and re-parents the item to
    /// parentBeforeMount.
    /// </summary>
    public void UnPhysicsLock()
    {
        JustUnPhysicsLock();

        cantPickupWhileMount = false;

        if (dontMountTillPickup)
        {
            ReSetDontMountTillPickup();
        }

        if (tosave.ragdollPos != null)
        {
            tosave.ragdollPos.UnFreeze();
        }

        if (RB == null)
        {
            RB = GetComponent<Rigidbody>();
            if (RB == null)
            {
                RB = mainscript.AddRB(gameObject);
                RB.mass = mass.Mass();
            }
        }
        inInterior = false;
        transform.parent = parentBeforeMount;
    }

    public void Pickup()
    {
        // Pick runs first because UnPhysicsLock makes sure RB exists before its mass is set below.
        Pick();
        pickedUp = true;
        UpdWheels(pickedUp);

        // While held, mass is set to 1 and gravity is turned off (unless dontAffectGravity) so the
        // carried item does not drag the holder's physics.
        RB.mass = 1;

        // With setAllMassOnPickup, each ragdoll body heavier than 1 is also capped at 1, and any
        // missing Rigidbody references are cached along the way. Drop restores each body from its
        // own mass script.
        if (tosave.ragdollPos != null && tosave.ragdollPos.setAllMassOnPickup)
        {
            for (int i = 0; i < tosave.ragdollPos.ps.Length; i++)
            {
                if (tosave.ragdollPos.ps[i].RB == null)
                    tosave.ragdollPos.ps[i].RB = tosave.ragdollPos.ps[i].GetComponent<Rigidbody>();

                if (tosave.ragdollPos.ps[i].RB != null && tosave.ragdollPos.ps[i].RB.mass > 1)
                    tosave.ragdollPos.ps[i].RB.mass = 1;
            }
        }
        RB.isKinematic = false;
        if (!dontAffectGravity) RB.useGravity = false;

        foreach (layerScript l in cols)
        {
            l.gameObject.layer = mainscript.pickedUpLayer;
        }

        ChangeLayer2(mainscript.pickedUpLayer);//overrides men kell mert nekik más layert állítok be
        // The slide material replaces each main collider's material while the item is held;
        // ResetMaterial restores it.
        ChangeMaterial(mainscript.s.slideMaterial);

        if (melee != null)
        {
            melee.handling = mainscript.s.player.meleeWeaponHandle;
        }

        UpdMass();

        // Networking is told about the pickup only after all local state is set.
        syncScript.s.Pickedup(this);
    }

    void OnDestroy()
    {
        // The check runs only while the scene is still loaded, so destroying a held item makes the
        // player drop it, while unloading the scene does not.
        if (gameObject.scene.isLoaded)
        {
            Drop2();
        }
    }

    public void Drop2()
    {
        // Asks the player to drop only when this item is flagged as picked up and the player is
        // holding something.
        if (pickedUp && mainscript.s.player.pickedUp != null)
        {
            mainscript.s.player.Drop(true);
        }
    }

    /// <summary>
    /// Reverses Pickup. Velocity is saved before mass is restored, then gravity and the constraints
    /// from FStart come back, layers and materials are reset, and attachable colliders are turned
    /// on.
    /// </summary>
    public void Drop()
    {
        DroppedTime = Time.time;
        pickedUp = false;
        UpdWheels(pickedUp);
        if (RB == null)
        {
            RB = GetComponent<Rigidbody>();
        }
        if (RB != null)
        {
            v1 = RB.velocity;
            RB.mass = mass.Mass();
            if (!dontAffectGravity) RB.useGravity = true;
            RB.constraints = RBC;
        }

        if (tosave.ragdollPos != null && tosave.ragdollPos.setAllMassOnPickup)
        {
            for (int i = 0; i < tosave.ragdollPos.ps.Length; i++)
            {
                if (tosave.ragdollPos.ps[i].RB != null)
                    tosave.ragdollPos.ps[i].RB.mass = tosave.ragdollPos.ps[i].mass.Mass();
            }
        }

        foreach (layerScript l in cols)
        {
            l.gameObject.layer = l.defLayer;
        }

        ResetLayer2();
        ResetMaterial();

        if (melee != null)
        {
            melee.handling = null;
        }

        if (tosave.attachable != null)
        {
            tosave.attachable.SetCollider(true, true);
        }

        UpdMass();

        if (RB == null)
        {
            RB = GetComponent<Rigidbody>();
        }
        if (RB != null)
        {
            // The throw is applied as an impulse over one fixed step: velocity gains throwForce
            // times fixedDeltaTime divided by mass. Example: throwForce (0,0,100), fixedDeltaTime
            // 0.02 and mass 2 add (0,0,1) to the saved velocity. Zeroing throwForce afterwards
            // makes it apply only once.
            RB.velocity = v1 + throwForce * Time.fixedDeltaTime / RB.mass;
            throwForce = Vector3.zero;
        }
    }

    public void Drop(Vector3 v)
    {
        // Must be set before Drop reads it.
        throwForce = v;
        Drop();
    }

    public Vector3 throwForce;

    public void ChangeLayer2(int layer)
    {
        if (cols2 != null)
            foreach (layerScript l in cols2)
            {
                l.gameObject.layer = layer;

                // partslot is a field reused as scratch space for each entry.
                partslot = l.GetComponent<partslotscript>();
                if (partslot != null && partslot.hasPart())
                {
                    partslot.part().tosave.P.changeLayer(layer);
                }
            }
    }

    public void ResetLayer2()
    {
        if (cols2 != null)
            foreach (layerScript l in cols2)
            {
                l.gameObject.layer = l.defLayer;
                partslot = l.GetComponent<partslotscript>();
                if (partslot != null && partslot.hasPart())
                {
                    partslot.part().tosave.P.resetLayer();
                }
            }
    }

    /// <summary>
    /// Returns the position of the collider in cols, or -1 when it is not found.
    /// </summary>
    public int GetColliderIndex(Collider _collider)
    {
        for (int i = 0; i < cols.Count; i++)
        {
            if (cols[i].col == _collider)
            {
                return i;
            }
        }

        return -1;
    }

    public void SetCollider(bool _enabled)
    {
        foreach (layerScript l in cols)
        {
            l.col.enabled = _enabled;
        }
    }

    public void IgnoreCollision(List<Collider> _colliders, bool _ignore)
    {
        foreach (Collider c in _colliders)
        {
            IgnoreCollision(c, _ignore);
        }
    }

    public void IgnoreCollision(Collider[] _colliders, bool _ignore)
    {
        foreach (Collider c in _colliders)
        {
            IgnoreCollision(c, _ignore);
        }
    }

    public void IgnoreCollision(Collider _collider, bool _ignore)
    {
        // A null collider is skipped; otherwise collisions between it and every main collider are
        // ignored or restored.
        if (_collider == null)
        {
            return;
        }

        foreach (layerScript l in cols)
        {
            Physics.IgnoreCollision(l.col, _collider, _ignore);
        }
    }

    public void ChangeMaterial(PhysicMaterial material)
    {
        if (cols != null)
            foreach (layerScript l in cols)
            {
                l.col.material = material;
            }
    }

    public void ResetMaterial()
    {
        if (cols != null)
            foreach (layerScript l in cols)
            {
                // A null dpm leaves the collider with no material.
                if (l.dpm == null)
                    l.col.material = null;
                else
                    l.col.material = l.dpm;
            }
    }

    public void SendLocalPos(uint _parentId, int _physlockID, Transform _parentTransform)
    {
        if (tosave != null)
        {
            // The tracked position and rotation are converted into the parent's local space and
            // kept on the save component. They are then sent along with the parent id and the
            // physlock id.
            tosave.syncLocalLastPos = _parentTransform.InverseTransformPoint(tosave.useThisForPos.position);
            tosave.syncLocalLastRot = (Quaternion.Inverse(_parentTransform.rotation) * tosave.useThisForPos.rotation).eulerAngles;

            syncScript.s.SendItemPosLocal(tosave.idInSave, _parentId, _physlockID, tosave.syncLocalLastPos, tosave.syncLocalLastRot);
        }
    }

    void OnCollisionEnter(Collision c)
    {
        // No sound plays without a clip, or for an item that is inside an interior and not held.
        // Volume is impact speed times collisionSoundM, times 0.3 when not held, and only the
        // amount above 0.075 is played. Example: speed 2 with multiplier 0.1 gives 0.06 when not
        // held, which is silent; when held it gives 0.2, played at 0.125.
        if (collideSound == null || inInterior && !pickedUp)
            return;

        float volume = c.relativeVelocity.magnitude * collisionSoundM * (pickedUp ? 1 : 0.3f);
        if (volume > 0.075f)
            mainscript.PlayClipAtPoint(collideSound, c.GetContact(0).point, volume - 0.075f, mainscript.AudioPriorities[7]);
    }
}
