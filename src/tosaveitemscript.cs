/*
 * Keeps one saveable world object in step with the save registry and with other players. Start or
 * FStart sets up cached components, registers the object with savedatascript, and hands each
 * sub-component a back-reference and an index through IDForMulti. MultiUpd runs the multiplayer
 * loop: ThisOneInCharge decides whether this client owns the object, and if so ForcePosUpd sends
 * its pose, velocity and hold state. Otherwise GotSync and GotSyncLocal store what arrives, and
 * the client asks for a fresh pose when it drifts. Other parts handle burial by shovel with a
 * downward raycast, the debug outline, and random fill-in of ammo, condition and fluids at spawn.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

public class tosaveitemscript : MonoBehaviour
{
    /// <summary>
    /// How a pickupable item is held, as worked out by GetHoldType. inventory1 to inventory4 map
    /// the slot numbers 1 to 4 that P.inInventory() returns.
    /// </summary>
    public enum holdType { nothing, pickedup, equiped, weared, inventory1, inventory2, inventory3, inventory4 }
    /// <summary>
    /// Ranks how strongly the local player is handling a car. ThisOneInChargeCar compares these
    /// values as integers, so their order decides who wins control.
    /// </summary>
    public enum carWhatDoing { notCar, nothing, justHost, pickedup, shotgun, pushgripping, driving }//0,1,2,3,4,5,6
    /// <summary>
    /// Smallest CarWhatDoing value (justHost) that can win car control. With this at 2, notCar and
    /// nothing never win.
    /// </summary>
    public static int carWhatDoingLowerLimit = 2;
    /// <summary>
    /// Seconds of real time after the last received remote car action before ThisOneInChargeCar
    /// treats that action as nothing.
    /// </summary>
    public static float carWhatDoingTimeLimit = 1f;
    [System.Serializable]
    public struct smoothSyncClass
    {
        public float tim;
        public Vector3 pos;
        public Quaternion rot;
        public Transform parent;
        public smoothSyncClass(float _tim, Vector3 _pos, Quaternion _rot, Transform _parent)
        {
            tim = _tim;
            pos = _pos;
            rot = _rot;
            parent = _parent;
        }
        /// <summary>
        /// Builds an in-between snapshot. With _lerpUnclampedTime 0.5, last.tim 1 and next.tim 2,
        /// tim becomes 1.5. Values outside 0 to 1 extrapolate.
        /// </summary>
        public smoothSyncClass(smoothSyncClass _last, smoothSyncClass _next, float _lerpUnclampedTime, float _lerpUnclampedPos)
        {
            tim = Mathf.LerpUnclamped(_last.tim, _next.tim, _lerpUnclampedTime);
            // Snapshots that have a parent are turned into world space using the parent's current
            // transform, so both ends are blended in the same space.
            if (_last.parent != null)
            {
                _last.pos = _last.parent.TransformPoint(_last.pos);
                _last.rot = _last.parent.rotation * _last.rot;
            }
            if (_next.parent != null)
            {
                _next.pos = _next.parent.TransformPoint(_next.pos);
                _next.rot = _next.parent.rotation * _next.rot;
                // When only the next snapshot has a parent, the last one's local values cannot be
                // placed in world space, so it starts from the target pose and the blend does not
                // jump.
                if (_last.parent == null)
                {
                    _last.pos = _next.pos;
                    _last.rot = _next.rot;
                    _last.parent = _next.parent;
                }
            }
            pos = Vector3.LerpUnclamped(_last.pos, _next.pos, _lerpUnclampedPos);
            rot = Quaternion.LerpUnclamped(_last.rot, _next.rot, _lerpUnclampedPos);
            // The result keeps next's parent, but pos and rot hold the blended world-space values
            // worked out above.
            parent = _next.parent;
        }
    }

    /// <summary>
    /// Tags kept on the object. Nothing in this class reads them.
    /// </summary>
    public List<string> searchtags;

    public bool mapSpawned;
    public bool scaleDestroyOnStartIfReducedGibs;
    public bool scaleDestroyOnStart;

    /// <summary>
    /// While true the rigidbody is kept kinematic, and OutlineOn uses the buried outline style.
    /// </summary>
    public bool buried;
    /// <summary>
    /// Time.time of the last change from buried to unburied. IsRecentlyUnburied reads it.
    /// </summary>
    public float unburiedTime;
    /// <summary>
    /// Throttles UpdBuried to one step per frame's worth of time.
    /// </summary>
    private float buryLastUpdTime;
    private Collider[] buryRayCols;
    private float buryLowestPointOfObj;
    private float buryCurrentPoint;
    private bool buryHitSame;
    private Collider buryLowestCol;
    private RaycastHit[] buryhit;
    private tosaveitemscript hitTosave;

    public void PreLoadStuff()
    {
        mainscript.CallModEvent(this, "preLoadStuff");
    }

    /// <summary>
    /// Freezes physics and marks the object buried. The rigidbody is looked up lazily because Bury
    /// can run before FInit has cached it.
    /// </summary>
    public void Bury()
    {
        if (RB == null)
        {
            RB = GetComponent<Rigidbody>();
        }
        if (RB != null)
        {
            RB.isKinematic = true;
        }
        buried = true;

        UpdOutline();
    }

    public void UnBury()
    {
        // The time is only stamped on a real change, so calling UnBury on an object that is not
        // buried leaves IsRecentlyUnburied unchanged.
        if (buried)
        {
            unburiedTime = Time.time;
        }

        if (RB == null)
        {
            RB = GetComponent<Rigidbody>();
        }
        if (RB != null)
        {
            RB.isKinematic = false;
        }
        buried = false;

        UpdOutline();
    }

    /// <summary>
    /// Maps a collider to an index by asking the car first, then the pickupable. Returns -1 when
    /// the object has neither. GetLocalStuff puts this index into attach-point IDs.
    /// </summary>
    public int GetColliderIndex(Collider _collider)
    {
        if (car != null)
        {
            return car.GetColliderIndex(_collider);
        }
        else
        if (P != null)
        {
            return P.GetColliderIndex(_collider);
        }
        else
        {
            return -1;
        }
    }
    /// <summary>
    /// Reverse of GetColliderIndex. When a car is present, an index out of range returns null
    /// without falling back to the pickupable's colliders.
    /// </summary>
    public Collider GetColliderFromIndex(int _index)
    {
        if (car != null)
        {
            if (_index >= 0 && _index < car.cols.Count)
            {
                return car.cols[_index];
            }
        }
        else
        if (P != null)
        {
            if (_index >= 0 && _index < P.cols.Count)
            {
                return P.cols[_index].col;
            }
        }
        return null;
    }

    /// <summary>
    /// Freezes the rigidbody, for example when the object is far away. DistUnFreezeRB is its
    /// counterpart.
    /// </summary>
    public void DistFreezeRB()
    {
        if (RB != null)
        {
            RB.isKinematic = true;
        }
    }

    /// <summary>
    /// Releases the rigidbody only when the object is not buried and not held in the right hand,
    /// because both of those states need it kinematic.
    /// </summary>
    public void DistUnFreezeRB()
    {
        if (RB != null && !buried)
        {
            if (P == null)
            {
                RB.isKinematic = false;
                return;
            }
            if (!P.inRightHand)
            {
                RB.isKinematic = false;
            }
        }
    }

    public bool IsRecentlyUnburied()
    {
        // True for one second after UnBury stamped unburiedTime.
        return Time.time < unburiedTime + 1f;
    }

    /// <summary>
    /// One shovel step. It raises the object by deltaTime times _shovelSpeed: speed 0.5 at a 0.02 s
    /// frame moves it 0.01 units. Then IsBuriedRay checks whether it has come free, which unburies
    /// it.
    /// </summary>
    public void UpdBuried(float _shovelSpeed)
    {
        // Extra calls within the same frame do nothing, so several shovel hits in one frame cannot
        // stack.
        if (Time.time - buryLastUpdTime < Time.deltaTime)
        {
            return;
        }
        buryLastUpdTime = Time.time;
        transform.position += Vector3.up * Time.deltaTime * _shovelSpeed;
        IsBuriedRay();
    }

    /// <summary>
    /// Returns the real buried state. If something has made the rigidbody non-kinematic since Bury,
    /// the object is unburied here instead of trusted.
    /// </summary>
    public bool IsBuried()
    {
        if (buried)
        {
            if (RB == null)
            {
                RB = GetComponent<Rigidbody>();
            }
            if (RB != null && !RB.isKinematic)
            {
                UnBury();
                return false;
            }
            return IsBuriedRay();
        }
        return false;
    }

    /// <summary>
    /// Casts a ray straight down from the pivot and compares the hits with the lowest point of the
    /// object's own solid colliders. If any qualifying hit lies below that point, the object is
    /// unburied and false is returned.
    /// </summary>
    public bool IsBuriedRay()
    {
        buryhit = Physics.RaycastAll(transform.position, Vector3.down, Mathf.Infinity);
        // Sorts the hits nearest first, so the first qualifying hit triggers the unbury.
        buryhit = buryhit.OrderBy(x => x.distance).ToArray();
        buryRayCols = GetComponentsInChildren<Collider>(false);
        buryLowestPointOfObj = float.MaxValue;
        foreach (Collider col in buryRayCols)
        {
            // Only enabled, non-trigger colliders count. Layer 9 and wheel colliders are skipped,
            // so wheels do not set the lowest point.
            if (col.enabled && !col.isTrigger && col.gameObject.layer != 9 && col.GetComponent<WheelCollider>() == null)
            {
                // The point on the collider closest to a spot 10000 units straight below gives
                // that collider's bottom height.
                buryCurrentPoint = col.ClosestPoint(transform.position + Vector3.down * 10000f).y;
                if (buryCurrentPoint < buryLowestPointOfObj)
                {
                    buryLowestPointOfObj = buryCurrentPoint;
                    buryLowestCol = col;
                }
            }
        }
        // If the object has no counted colliders, the lowest point stays at float.MaxValue and any
        // foreign hit will unbury it.
        foreach (RaycastHit hit in buryhit)
        {
            buryHitSame = false;
            foreach (Collider ownCol in buryRayCols)
            {
                if (hit.collider == ownCol)
                {
                    buryHitSame = true;
                    break;
                }
            }
            // Hits on the object's own colliders and on the player controller are ignored. Another
            // buried saveable item below does not count either, so stacked buried items stay
            // buried.
            if (!buryHitSame && hit.collider.GetComponentInParent<fpscontroller>() == null && hit.point.y < buryLowestPointOfObj)
            {
                hitTosave = hit.transform.GetComponent<tosaveitemscript>();
                if (hitTosave == null || !hitTosave.buried)
                {
                    UnBury();
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// The running smoothing coroutine. It is kept so that a newer snapshot can stop it.
    /// </summary>
    public Coroutine smove;
    /// <summary>
    /// Queues a received local pose. The previous target becomes the start of a new interpolation
    /// run by syncScript, or the pose is applied at once when smoothing is off or the object is
    /// inactive.
    /// </summary>
    public void SmoothMove(Vector3 lpos, Quaternion lrot, Transform _parent)
    {
        if (smove != null)
        {
            // Only one smoothing run may move the object, so the old one is stopped before the
            // next starts.
            StopCoroutine(smove);
        }
        ssLast = ssCurrent;
        ssCurrent = new smoothSyncClass(Time.unscaledTime, lpos, lrot, _parent);

        // When the previous snapshot had no parent there is nothing to blend from, so both ends
        // equal the new target and no interpolation takes place.
        if (ssLast.parent == null)
        {
            ssLast = ssCurrent;
        }

        if (gameObject.activeInHierarchy && syncScript.s.itemSmooth)
        {
            smove = StartCoroutine(syncScript.s.SmoothMove(this, ssLast, ssCurrent));
        }
        else
        {
            syncScript.s.SetPosRotL(this, ssCurrent.pos, ssCurrent.rot, ssCurrent.parent);
        }
    }
    public int lastASD;

    /// <summary>
    /// Previous and newest received smoothing snapshots. SmoothMove shifts them on each call.
    /// </summary>
    public smoothSyncClass ssLast;
    public smoothSyncClass ssCurrent;

    /// <summary>
    /// Keeps StartUnparent from detaching the object from its scene parent.
    /// </summary>
    public bool dontUnparent;
    /// <summary>
    /// When set, Start calls FStart itself instead of waiting for the spawner.
    /// </summary>
    public bool manualStart;
    /// <summary>
    /// Transform used for distance checks. FInit sets it to this transform when it is empty.
    /// </summary>
    public Transform useThisForDistance;
    /// <summary>
    /// Transform whose pose is sent and compared for sync. FInit sets it to this transform when it
    /// is empty.
    /// </summary>
    public Transform useThisForPos;

    private void Awake()
    {
        // Objects under a mainscript hierarchy skip registration with a parent childmoverscript.
        if (GetComponentInParent<mainscript>() != null) { return; }

        if (transform.parent != null && transform.parent.GetComponent<childmoverscript>() != null)
        {
            transform.parent.GetComponent<childmoverscript>().childs.Add(transform);
        }
    }

    void Start()
    {
        // startPos is taken before anything can move or unparent the object.
        startPos = transform.position;
        FInit();
        if (manualStart)
        {
            FStart();
        }

        // Unparenting waits one frame so that other objects' Start methods still see the original
        // hierarchy.
        StartCoroutine(NextFrameUnparent());
    }
    /// <summary>
    /// Key of this object in savedatascript.s.items and its network ID in every sync message.
    /// Sub-components receive it through IDForMulti.
    /// </summary>
    public uint idInSave = 0;
    /// <summary>
    /// Item type index, used with itemdatabase and sent with global position updates.
    /// </summary>
    public int id;
    /// <summary>
    /// Extra tanks that both RandomSpawned overloads refill at random.
    /// </summary>
    public tankscript[] randomizetanks;

    /// <summary>
    /// Caches components and sets defaults. It can run more than once (from Start and again from
    /// FStart). Tank caps have their FStart called on every run.
    /// </summary>
    public void FInit()
    {
        if(RB == null)
        {
            RB = GetComponent<Rigidbody>();
        }
        // An object loaded as buried must not fall, so its rigidbody is frozen here before physics
        // runs.
        if (RB != null && buried)
        {
            RB.isKinematic = true;
        }

        if (P == null)
        {
            P = GetComponent<pickupable>();
        }

        if (tankcapscripts != null)
        {
            foreach (tankcapscript x in tankcapscripts)
            {
                x.FStart();
            }
        }
        if(useThisForDistance == null)
        {
            useThisForDistance = transform;
        }
        if(useThisForPos == null)
        {
            useThisForPos = transform;
        }
    }

    public bool started;
    public bool loaded;
    public bool fixStackoverflow;
    public Vector3 startPos;

    /// <summary>
    /// Starts an object under a given save key, removes it from its chunk, then starts every part
    /// in its slots. started is set before the parts recurse, so a chain of parts pointing back
    /// cannot start the same object twice.
    /// </summary>
    public void FStart(uint _key)
    {
        if (started) { return; }
        if (debugprint)
        {
            Debug.Log(gameObject.name + " tosaveitemscript.FStart()", gameObject);
        }

        FInit();

        savedatascript.s.AddNew(this, _key);
        savedatascript.s.RemoveFromChunk(this);

        started = true;

        foreach (partslotscript x in partslotscripts)
        {
            if (x.hasPart())
            {
                for (int i = 0; i < x.parts.Count; i++)
                {
                    x.parts[i].tosave.FStart();
                }
            }
        }

        IDForMulti();
        DelaySendAll();
    }
    /// <summary>
    /// Starts an object that gets a new key from savedatascript, then starts its mounted parts and
    /// per-object randomizers. IDForMulti must follow AddNew because it hands idInSave to
    /// sub-components.
    /// </summary>
    public void FStart()
    {
        if (started) { return; }
        FInit();
        savedatascript.s.AddNew(this);
        started = true;
        if (partslotscripts != null)
        {
            foreach (partslotscript x in partslotscripts)
            {
                if (x.hasPart())
                {
                    for (int i = 0; i < x.parts.Count; i++)
                    {
                        x.parts[i].tosave.FStart();
                    }
                }
            }
        }

        IDForMulti();
        DelaySendAll();

        if(randomScales != null)
        {
            for (int i = 0; i < randomScales.Count; i++)
            {
                randomScales[i].FStart();
            }
        }
        if(painting != null)
        {
            painting.FStart();
        }
        if(spawnBox != null)
        {
            spawnBox.FStart();
        }
        // Adds a scaleDestroyScript right away when this is always wanted, or when only reduced
        // gibs are wanted and that setting is on.
        if (scaleDestroyOnStart || (scaleDestroyOnStartIfReducedGibs && settingsscript.s.S.BReducedGibs))
        {
            gameObject.AddComponent<scaleDestroyScript>();
        }
    }

    /// <summary>
    /// Sub-component references filled in the inspector or by FInit. IDForMulti gives the
    /// list-based ones their positions in these lists as their IDs, so reordering a list changes
    /// the IDs other clients expect.
    /// </summary>
    public Rigidbody RB;
    public pickupable P;
    public List<partconditionscript> partconditions;
    public ammoscript ammo;
    public weaponscript weapon;
    public List<tankscript> tanks;
    public List<tankcapscript> tankcapscripts;
    public List<partslotscript> partslotscripts;
    public List<usablescript> usables;
    public radioscript radio;
    public meterscript meter;
    public carscript car;
    public enginescript engine;
    public attachablescript attachable;
    public attachgripscript attachgrip;
    public seatscript[] seats;
    public nyulscript nyul;
    public ragdollchildpos ragdollPos;
    public busdoorscripts busdoorscript;
    public List<colorscript> colors;
    public objSlideOnColliderScript slideOnCollider;
    public rendszamscript rendszam;
    public List<randomTypeSelector> randoms;
    public List<door_rot> door_rots;
    public ginlampscript ginlamp;
    public wearable wear;
    public ediblescript food;
    public playermodeloutfitscript outfit;
    public List<randomScaleScript> randomScales;
    public thumbleweedScript thumbleweed;
    public newAiScript npc;
    public paintingScript painting;
    public List<mirrorscript> mirrorsStart;
    public List<mountStuff> physLocks;
    public breakablescript breakable;
    public spawnInBoxScript spawnBox;
    public tapeMeasureScript tapeMeasure;

    public bool debugprint;
    /// <summary>
    /// Skips the initial full-state broadcast that DelaySendAll would otherwise send.
    /// </summary>
    public bool dontSyncOnSpawn;

    /// <summary>
    /// Broadcasts the full state of a newly started object when a session is connected. Coroutines
    /// can only run on an active object, so an inactive one calls SyncAll directly.
    /// </summary>
    private void DelaySendAll()
    {
        if (syncScript.IsConnected() && !dontSyncOnSpawn)
        {
            if (this.gameObject.activeInHierarchy)
            {
                StartCoroutine(DoDelaySendAll());
            }
            else
            {
                SyncAll();
            }
        }
    }

    IEnumerator DoDelaySendAll()
    {
        // Waits a short real-time delay before sending. The connection is checked again after the
        // wait because it may have dropped meanwhile.
        yield return new WaitForSecondsRealtime(0.05f);
        if (syncScript.IsConnected())
        {
            SyncAll();
        }
    }
    IEnumerator NextFrameUnparent()
    {
        yield return null;
        StartUnparent();
    }
    /// <summary>
    /// Moves a loose object to the scene root. Attached, physically locked, stored, held and worn
    /// objects keep their parent.
    /// </summary>
    public void StartUnparent()
    {
        if (dontUnparent) { return; }
        if (this.transform.parent != null)
        {
            if (!(attachable != null && attachable.attached) && !(P != null && (P.physlock != null || P.inInventory() > 0 || P.inRightHand || P.isweared())))
            {
                // The mass owner is found before unparenting, and it is updated afterwards so its
                // total no longer includes this object.
                massScript massOwner = transform.parent.GetComponentInParent<massScript>();
                transform.SetParent(null);
                if (massOwner != null)
                {
                    massOwner.Upd();
                }
            }
        }
    }
    /// <summary>
    /// Links each sub-component to this object and gives it an index (its position in its list)
    /// together with idInSave, so network messages can address the exact sub-part. It also resets
    /// gotSyncTime, so MultiUpd does not ask for a position right after start.
    /// </summary>
    public void IDForMulti()
    {
        if (P == null)
        {
            P = GetComponent<pickupable>();
        }
        if (P != null)
        {
            P.FStart(this);
        }
        if (ragdollPos != null)
        {
            // The ragdoll gets the prefab of this item type, and each of its pickupables is linked
            // like P.
            ragdollPos.prefab = itemdatabase.s.Item(id);
            foreach (pickupable x in ragdollPos.ps)
            {
                x.FStart(this);
            }
        }
        UpdGotSyncTime();
        if(thumbleweed != null)
        {
            if(menuhandler.s.currentMainMap != null)
            {
                if(menuhandler.s.currentMainMap.thumbleweeds != null)
                {
                    // The tumbleweed index is checked against the current map's group list before
                    // the tumbleweed is added.
                    if (thumbleweed.tumbleweedindex >= 0 && thumbleweed.tumbleweedindex < menuhandler.s.currentMainMap.thumbleweeds.Count)
                    {
                        menuhandler.s.currentMainMap.thumbleweeds[thumbleweed.tumbleweedindex].thumbleweeds.Add(thumbleweed);
                    }
                }
            }
        }
        if (radio != null)
        {
            radio.tosave = this;
        }
        if (randoms != null)
        {
            for (int i = 0; i < randoms.Count; i++)
            {
                randoms[i].tosave = this;
                randoms[i].inTosaveId = i;
                randoms[i].FStart();
            }
        }
        if (seats != null)
        {
            for (int i = 0; i < seats.Length; i++)
            {
                seats[i].SetID(idInSave, i, this);
            }
        }
        if (rendszam != null)
        {
            rendszam.tosave = this;
        }
        if (usables != null)
        {
            for (int i = 0; i < usables.Count; i++)
            {
                usables[i].SetID(idInSave, i);
            }
        }
        if (partslotscripts != null)
        {
            for (int i = 0; i < partslotscripts.Count; i++)
            {
                partslotscripts[i].SetID(this, i);
            }
        }
        if (tanks != null)
        {
            for (int i = 0; i < tanks.Count; i++)
            {
                tanks[i].SetID(idInSave, i);
            }
        }
        if(tankcapscripts != null)
        {
            for (int i = 0; i < tankcapscripts.Count; i++)
            {
                tankcapscripts[i].SetTankCapId(idInSave, i);
            }
        }
        if (car != null)
        {
            car.tosave = this;
            car.carid = idInSave;
            // The car also rebuilds its collider list, which GetColliderIndex and
            // GetColliderFromIndex use.
            car.setid = true;
            car.UpdCols();
        }
        if (colors != null)
        {
            for (int i = 0; i < colors.Count; i++)
            {
                colors[i].tosave = this;
                colors[i].idInTosave = i;
            }
        }
        if (ammo != null)
        {
            ammo.tosave = this;
        }
        if (mirrorsStart != null)
        {
            for (int i = 0; i < mirrorsStart.Count; i++)
            {
                mirrorsStart[i].FStart();
            }
        }
        if(attachgrip != null)
        {
            attachgrip.FStart();
        }
        if(attachable != null)
        {
            attachable.FStart();
        }
        if(physLocks != null)
        {
            for (int i = 0; i < physLocks.Count; i++)
            {
                physLocks[i].SetID(idInSave, i);
            }
        }
        UpdOutline();
        // Outline components can initialise after this call, so the outline is checked again after
        // half a second.
        if(enabled && outline != null && outline.enabled && gameObject.activeInHierarchy) { StartCoroutine(UpdOutline2()); }
    }
    /// <summary>
    /// Removes the object from the registry and destroys it, without the far-stuff handling that
    /// PreDestroy does.
    /// </summary>
    public void JustDestroy()
    {
        if (savedatascript.s.items.ContainsKey(idInSave))
        {
            savedatascript.s.items.Remove(idInSave);
        }            
        Destroy(this.gameObject);
    }
    public void Remove()
    {
        PreDestroy();
    }
    public bool preDestroyed;
    /// <summary>
    /// Runs once per object. A tumbleweed whose CheckWalls fails ends here, and because
    /// preDestroyed is already true, later calls do nothing as well.
    /// </summary>
    public void PreDestroy()
    {
        if (preDestroyed) { return; }
        preDestroyed = true;

        if(thumbleweed != null)
        {
            if (!thumbleweed.CheckWalls())
            {
                return;
            }
        }

        // Hands the object to savedatascript's far-stuff handling and releases whatever each
        // physLock holds.
        savedatascript.s.AddToFarStuff(this);
        foreach (mountStuff x in physLocks)
        {
            x.Unstore();
        }
    }

    void OnApplicationQuit()
    {
        // Clearing started makes OnDestroy skip the removal broadcast and registry cleanup while
        // the application quits.
        started = false;
    }

    void OnDestroy()
    {
        // Destruction during a scene unload is not a removal, so the registry and peers are left
        // alone.
        if (!gameObject.scene.isLoaded) { return; }
        if (started)
        {
            // Only the host tells other clients that the item is gone.
            if (syncScript.IsHost())
            {
                syncScript.s.SendRemoveItem(idInSave);
            }
            if (savedatascript.s.items.ContainsKey(idInSave))
            {
                savedatascript.s.items.Remove(idInSave);
            }
        }
    }

    public bool HasNoAttachment()
    {
        return (attachable == null) || !attachable.attached;
    }

    public void Refresh()
    {
    }

    /// <summary>
    /// True when the object is held by the player in any way, or when the position moved more than
    /// syncPosLimit, or when any Euler component changed more than syncRotLimit. Components are
    /// compared directly, so 359 and 1 count as 358 degrees apart.
    /// </summary>
    public bool HasToSync(Vector3 _pos1, Vector3 _pos2, Vector3 _rot1, Vector3 _rot2)
    {
        return WouldSendPlayerItemPos(false) || ((_pos1 - _pos2).magnitude > syncScript.s.syncPosLimit) || (Mathf.Abs(_rot1.x - _rot2.x) > syncScript.s.syncRotLimit) || (Mathf.Abs(_rot1.y - _rot2.y) > syncScript.s.syncRotLimit) || (Mathf.Abs(_rot1.z - _rot2.z) > syncScript.s.syncRotLimit);
    }

    /// <summary>
    /// Checks whether the pose relative to the parent item has changed. As a side effect
    /// GetLocalStuff updates localPosParent. When there is no parent item it returns false.
    /// </summary>
    public bool HasToSendSyncLocal()
    {
        Transform _parent;
        int _index;
        GetLocalStuff(out localPosParent, out _parent, out _index);

        if (localPosParent != null && _parent != null)
        {
            return HasToSync(_parent.InverseTransformPoint(useThisForPos.position), syncLocalLastPos, (Quaternion.Inverse(_parent.rotation) * useThisForPos.rotation).eulerAngles, syncLocalLastRot);
        }
        return false;
    }
    private holdType sendHoldType;
    private Transform sendParent;
    private Vector3 sendVelocity;
    private Vector3 sendAngularVelocity;
    /// <summary>
    /// Parent item the pose is sent relative to. GetLocalStuff updates it.
    /// </summary>
    public tosaveitemscript localPosParent;

    /// <summary>
    /// Finds the item this one is mounted on, the transform its pose is relative to, and an index
    /// for how it is mounted: the physlock id as it is, -100000 minus the slot id for slots, or
    /// -200000 minus the collider index for attach points. Slot 3 gives -100003, collider 2 gives
    /// -200002.
    /// </summary>
    public void GetLocalStuff(out tosaveitemscript _parentTosave, out Transform _parent, out int _index)
    {
        _parentTosave = null;
        _parent = null;
        _index = -1;
        if (P != null)
        {
            if (P.physlock != null)
            {
                _parentTosave = P.physlock.parentTosave;
                _parent = P.physlock.transform;
                _index = P.physlock.id;
            }
            else
            if (P.tosave.attachable != null && P.tosave.attachable.attached)
            {
                _parentTosave = P.tosave.attachable.AttachedToTosave();
                if(_parentTosave != null)
                {
                    if(P.tosave.attachable.slot != null)
                    {
                        _parent = P.tosave.attachable.slot.T;
                        _index = - 100000 - P.tosave.attachable.slot.id;
                    }
                    else
                    if(P.tosave.attachable.point != null)
                    {
                        Collider _col = P.tosave.attachable.point.GetComponentInParent<Collider>();
                        if (_col != null)
                        {
                            _parent = _col.transform;
                            // If the collider is unknown to the parent, GetColliderIndex returns
                            // -1, and the index becomes -199999.
                            _index = - 200000 - _parentTosave.GetColliderIndex(P.tosave.attachable.point.GetComponentInParent<Collider>());
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Returns the absolute value of _id + 100: -105 gives 5, and 5 gives 105.
    /// </summary>
    public int GetSlotID(int _id)
    {
        return Mathf.Abs(_id + 100);
    }

    private int moreCount;
    /// <summary>
    /// Pose this client last sent. ForcePosUpd writes it, and MultiUpd compares against it to
    /// decide whether to send again.
    /// </summary>
    public Vector3 syncLastPos;
    public Vector3 syncLastRot;
    /// <summary>
    /// Pose last received from the network. MultiUpd compares against it to decide whether to ask
    /// for a new one.
    /// </summary>
    public Vector3 gotSyncLastPos;
    public Vector3 gotSyncLastRot;
    /// <summary>
    /// Time.time of the last received sync, or of the last reset by IDForMulti.
    /// </summary>
    public float gotSyncTime;

    /// <summary>
    /// Received pose relative to the item with ID gotSyncLocalParentID. gotSyncLocal says whether
    /// this or the global pose is current.
    /// </summary>
    public uint gotSyncLocalParentID;
    public Vector3 syncLocalLastPos;
    public Vector3 syncLocalLastRot;
    public Vector3 gotSyncLocalLastPos;
    public Vector3 gotSyncLocalLastRot;
    public bool gotSyncLocal;

    public Outline outline;

    /// <summary>
    /// Remote hold flags. OtherInChargeItem and UpdGravity read them, and any one being set gives
    /// another client charge of the item.
    /// </summary>
    public bool mppickedup;
    public bool mpequipped;
    public bool mpstored;
    public bool mpweared;
    /// <summary>
    /// Last result of ThisOneInCharge, kept for inspection.
    /// </summary>
    public bool deguThisInCharge;
    /// <summary>
    /// Last CarWhatDoing value as an integer, also sent with car updates.
    /// </summary>
    public int currentWhatDoing;

    /// <summary>
    /// Per-tick sync. First, a client not in charge asks for the item's position when no sync has
    /// come for syncTimeLimit and the object has drifted from the last received pose. Then, a
    /// client in charge sends its pose when it has changed, with extra sends spread over the
    /// interval while it is driving or carrying.
    /// </summary>
    public void MultiUpd()
    {
        if (!syncScript.IsConnected()) { return; }

        if(tanks != null)
        {
            if(tanks.Count > 0)
            {
                for (int i = 0; i < tanks.Count; i++)
                {
                    tanks[i].CheckSyncTime();
                }
            }
        }

        if (Time.time - gotSyncTime > syncScript.s.syncTimeLimit && !ThisOneInCharge())
        {
            // When the last sync was local, drift is measured relative to that parent item, and
            // only while the parent is still in the registry. Otherwise it is measured in world
            // space.
            if (gotSyncLocal && savedatascript.s.items.ContainsKey(gotSyncLocalParentID) && HasToSync(savedatascript.s.items[gotSyncLocalParentID].transform.InverseTransformPoint(useThisForPos.position), gotSyncLocalLastPos, (Quaternion.Inverse(savedatascript.s.items[gotSyncLocalParentID].transform.rotation) * useThisForPos.rotation).eulerAngles, gotSyncLocalLastRot) || 
                !gotSyncLocal && HasToSync(useThisForPos.position, gotSyncLastPos, useThisForPos.eulerAngles, gotSyncLastRot))
            {
                syncScript.s.SendAskItemPos(idInSave);
            }
        }

        // An inactive object stops here unless it is picked up. Held items can be inactive and
        // still need sending.
        if (!gameObject.activeInHierarchy && P != null && !P.PickedUp(false))
        {
            return;
        }

        if (ThisOneInCharge())
        {
            if (HasToSendSyncLocal() || HasToSync(useThisForPos.position, syncLastPos, useThisForPos.eulerAngles, syncLastRot))
            {
                ForcePosUpd(false, false, false);
                if (MoreUpd() && gameObject.activeInHierarchy)
                {
                    StartCoroutine(MorePosUpd());
                }
            }
        }
    }

    public void StartUpd()
    {

    }

    /// <summary>
    /// Checked in this order: right hand, worn, picked up, inventory slot. A slot number outside 1
    /// to 4 gives nothing. The pickedUp field is used last as a fallback.
    /// </summary>
    public holdType GetHoldType()
    {
        if (P != null)
        {
            if (P.inRightHand)
            {
                return holdType.equiped;
            }
            if (P.isweared())
            {
                return holdType.weared;
            }
            if (P.PickedUp(false))
            {
                return holdType.pickedup;
            }
            if (P.inInventory() > 0)
            {
                switch (P.inInventory())
                {
                    case 1:
                        return holdType.inventory1;
                    case 2:
                        return holdType.inventory2;
                    case 3:
                        return holdType.inventory3;
                    case 4:
                        return holdType.inventory4;
                }
                return holdType.nothing;
            }
            if(P.pickedUp)
            {
                return holdType.pickedup;
            }
        }
        return holdType.nothing;
    }
    /// <summary>
    /// True only for the four inventory hold types.
    /// </summary>
    public bool isStored(holdType _ht)
    {
        switch (_ht)
        {
            case holdType.inventory1:
            case holdType.inventory2:
            case holdType.inventory3:
            case holdType.inventory4:
                {
                    return true;
                }
        }
        return false;
    }

    /// <summary>
    /// True when the pose should be sent relative to the player, because the item is held, worn,
    /// stored, or sendEvenIfNotInteracting is set.
    /// </summary>
    public bool WouldSendPlayerItemPos(bool sendEvenIfNotInteracting)
    {
        return P != null && (P.PickedUp(false) || sendEvenIfNotInteracting || P.inRightHand || P.isweared() || P.inInventory() != 0);
    }

    /// <summary>
    /// Sends the current pose and records it in syncLastPos and syncLastRot. Cars send a global
    /// pose with their CarWhatDoing code. Other items send relative to the player when held,
    /// relative to a parent item when mounted, and in world space otherwise. sendPosIfHasParent and
    /// forceGlobal let SyncAll send a full state.
    /// </summary>
    public void ForcePosUpd(bool sendPosIfHasParent, bool forceGlobal, bool sendEvenIfNotInteracting)
    {
        syncLastPos = useThisForPos.position;
        syncLastRot = useThisForPos.eulerAngles;

        if (car == null)
        {
            // Items with a scene parent are skipped unless forced, mounted on a parent item, or
            // held by the player, because they move with their parent.
            if (transform.parent == null || sendPosIfHasParent || HasToSendSyncLocal() ||
                (P != null && (P.pickedUp || sendEvenIfNotInteracting || P.inRightHand || P.isweared() || P.inInventory() != 0)))
            {
                if (WouldSendPlayerItemPos(sendEvenIfNotInteracting))
                {
                    // For a forced full sync, a world pose and velocity go out first, before the
                    // player-relative pose.
                    if (forceGlobal)
                    {
                        syncScript.s.SendItemPosGlobal(idInSave, id, mainscript.GlobalFromUnityPos(syncLastPos), syncLastRot);
                        if (RB == null)
                        {
                            RB = GetComponent<Rigidbody>();
                        }
                        if (RB != null)
                        {
                            syncScript.s.SendItemVelocity(idInSave, RB.velocity, RB.angularVelocity);
                        }
                    }

                    // The pose is made relative to the player transform that matches how the item
                    // is held, so receivers can place it on their copy of this player.
                    sendHoldType = GetHoldType();
                    if (P.isweared())
                    {
                        sendParent = mainscript.s.player.anim.HHTarget;
                    }
                    else
                    if (P.inRightHand)
                    {
                        sendParent = mainscript.s.player.Th;
                    }
                    else
                    {
                        sendParent = mainscript.s.player.BodyRot;
                    }

                    // Without a rigidbody, zero velocities are sent.
                    if (RB == null)
                    {
                        sendVelocity = Vector3.zero;
                        sendAngularVelocity = Vector3.zero;
                        RB = GetComponent<Rigidbody>();
                    }
                    if (RB != null)
                    {
                        sendVelocity = RB.velocity;
                        sendAngularVelocity = RB.angularVelocity;
                    }

                    syncScript.s.SendItemPosPlayer(idInSave, RB != null, sendParent.InverseTransformPoint(syncLastPos), (Quaternion.Inverse(sendParent.rotation) * Quaternion.Euler(syncLastRot)).eulerAngles, sendHoldType, sendVelocity, sendAngularVelocity);
                }
                else
                {
                    Transform _localPosParent;
                    int _index;
                    GetLocalStuff(out localPosParent, out _localPosParent, out _index);
                    // Mounted items send a pose relative to the item they are mounted on, unless
                    // forceGlobal asks for world space.
                    if (!forceGlobal && localPosParent != null && _localPosParent != null)
                    {
                        P.SendLocalPos(localPosParent.idInSave, _index, _localPosParent);
                    }
                    else
                    {
                        syncScript.s.SendItemPosGlobal(idInSave, id, mainscript.GlobalFromUnityPos(syncLastPos), syncLastRot);
                    }
                    if (RB == null)
                    {
                        RB = GetComponent<Rigidbody>();
                    }
                    if (RB != null)
                    {
                        syncScript.s.SendItemVelocity(idInSave, RB.velocity, RB.angularVelocity);
                    }
                }
            }
        }
        else
        {
            currentWhatDoing = (int)CarWhatDoing();
            syncScript.s.SendCarPosGlobal(idInSave, id, mainscript.GlobalFromUnityPos(syncLastPos), syncLastRot, currentWhatDoing);
            if (RB == null)
            {
                RB = GetComponent<Rigidbody>();
            }
            if (RB != null)
            {
                // A car that the player is carrying sends zero velocity, because its motion comes
                // from being held.
                if(P == null || (P != null && !P.pickedUp))
                {
                    syncScript.s.SendCarVelocity(idInSave, RB.velocity, RB.angularVelocity, currentWhatDoing);
                }
                else
                {
                    syncScript.s.SendCarVelocity(idInSave, Vector3.zero, Vector3.zero, currentWhatDoing);
                }
            }
        }
        SyncRagdoll();
    }
    /// <summary>
    /// Sends moreCount extra poses spread across one sync interval. With an interval of 0.1 and
    /// moreCount 4, it waits 0.02 s between sends. It stops early if charge passes to another
    /// client.
    /// </summary>
    IEnumerator MorePosUpd()
    {
        if (car != null && P != null && P.pickedUp)
        {
            // A car that is also picked up uses the larger of the two extra-send counts.
            moreCount = Mathf.Max(syncScript.s.sendMoreCar, syncScript.s.sendMorePickedup);
        }
        else if (car != null)
        {
            moreCount = syncScript.s.sendMoreCar;
        }
        else
        {
            moreCount = syncScript.s.sendMorePickedup;
        }

        WaitForSeconds wf = new WaitForSeconds(syncScript.s.syncItemInterwall / (moreCount + 1));
        for (int i = 0; i < moreCount; i++)
        {
            yield return wf;
            if (!ThisOneInCharge()) { break; }
            ForcePosUpd(false, false, false);
        }
    }

    /// <summary>
    /// Applies a received world pose right away and records it as the reference for drift checks.
    /// </summary>
    public void GotSync(Vector3 _pos, Vector3 _rot)
    {
        gotSyncLocal = false;
        gotSyncLastPos = _pos;
        gotSyncLastRot = _rot;
        useThisForPos.position = _pos;
        useThisForPos.rotation = Quaternion.Euler(_rot);
        UpdGotSyncTime();
    }
    /// <summary>
    /// Only records a received local pose and its parent ID. The pose itself is applied elsewhere.
    /// </summary>
    public void GotSyncLocal(uint _parentID, Vector3 _lpos, Vector3 _lrot)
    {
        gotSyncLocalParentID = _parentID;
        gotSyncLocalLastPos = _lpos;
        gotSyncLocalLastRot = _lrot;
        gotSyncLocal = true;
        UpdGotSyncTime();
    }
    public void UpdGotSyncTime()
    {
        gotSyncTime = Time.time;
    }

    /// <summary>
    /// Sends the object's whole state: a forced global pose, then each sub-component's state. An
    /// inactive object sends nothing.
    /// </summary>
    public void SyncAll()
    {
        if (!gameObject.activeInHierarchy) { return; }
        ForcePosUpd(true, true, false);
        ForceAttachableUpd();
        ForceUsableUpd();
        ForcePartConditionUpd();
        ForceTanksUpd();
        CarUpdMultiSendAll();
        BusDoorUpd();
        LicensePlateUpd();
        RandomTypesUpd();
        FoodUpd();
        AmmoUpd();
        WeaponUpd();
        ColorUpd();
        BreakableUpd();
        if(npc != null)
        {
            npc.SyncState(true);
        }
        if(physLocks != null)
        {
            for (int i = 0; i < physLocks.Count; i++)
            {
                physLocks[i].SyncStored();
            }
        }
        if(outfit != null)
        {
            syncScript.s.SendOutfit(idInSave, outfit);
        }
    }

    public void ForceUsableUpd()
    {
        if (usables != null)
        {
            for (int i = 0; i < usables.Count; i++)
            {
                usables[i].SyncMulti(true);
            }
        }
    }
    public void ForceAttachableUpd()
    {
        if (attachable != null)
        {
            attachable.SendMulti();
        }
    }

    public void ForcePartConditionUpd()
    {
        // Sends each part condition by list index, which IDForMulti also uses, together with its
        // states, random type and color.
        if (!gameObject.activeInHierarchy) { return; }
        if (partconditions != null)
        {
            for (int i = 0; i < partconditions.Count; i++)
            {
                syncScript.s.SendPartCondition(idInSave, i, partconditions[i].state, partconditions[i].state2, partconditions[i].state3, partconditions[i].slectedRandomTipus, partconditions[i].color);
            }
        }
    }

    public void ForceTanksUpd()
    {
        if (tanks != null)
        {
            for (int i = 0; i < tanks.Count; i++)
            {
                tanks[i].SyncMulti();
            }
        }
    }

    public void CarUpdMultiSendAll()
    {
        if (car != null)
        {
            car.UpdMultiSendAll();
        }
    }

    public void BusDoorUpd()
    {
        if (busdoorscript != null)
        {
            busdoorscript.SendMulti();
        }
    }

    public void LicensePlateUpd()
    {
        if (rendszam != null)
        {
            rendszam.SendMulti();
        }
    }

    public void RandomTypesUpd()
    {
        if (!gameObject.activeInHierarchy) { return; }
        if (randoms != null)
        {
            for (int i = 0; i < randoms.Count; i++)
            {
                randoms[i].SendMulti();
            }
        }
    }

    public void FoodUpd()
    {
        if (food != null)
        {
            food.UpdMulti();
        }
    }

    public void AmmoUpd()
    {
        if (ammo != null)
        {
            ammo.SendAmmoMulti();
        }
    }

    public void WeaponUpd()
    {
        if (weapon != null)
        {
            weapon.SWeapon();
        }
    }

    public void ColorUpd()
    {
        if (colors != null)
        {
            for (int i = 0; i < colors.Count; i++)
            {
                colors[i].SColor();
            }
        }
    }

    public void BreakableUpd()
    {
        if(breakable != null)
        {
            syncScript.s.SendBreakable(idInSave, breakable.health, breakable.shootHealth, breakable.explosionHealth);
        }
    }

    /// <summary>
    /// Randomizes a freshly spawned item within the spawn entry's ranges: ammo amount, condition
    /// range, the first tank's fluid settings, and food state. Values the entry leaves at zero keep
    /// or replace the item's own defaults.
    /// </summary>
    public void RandomSpawned(newRandomStuffSpawnScript.item _item)
    {
        if (ammo != null)
        {
            if (ammo.floatOrInt)
            {
                ammo.SetFloatAmmo(Random.Range(ammo.ammoRmin, ammo.ammoRmax));
            }
            else
            {
                ammo.SetIntAmmo((int)Random.Range(ammo.ammoRmin, ammo.ammoRmax));
            }
        }
        if (partconditions != null)
        {
            if (partconditions.Count > 0)
            {
                if (partconditions[0] != null)
                {
                    partconditions[0].randomStart = true;
                    // The entry gives no condition range when ir1 and ir2 are both 0. Then the
                    // item's own range is kept, and the range 0 to 4 is used only if that is also
                    // 0 to 0.
                    if (_item.ir1 == 0 && _item.ir2 == 0)
                    {
                        if (partconditions[0].randomMin == 0 && partconditions[0].randomMax == 0)
                        {
                            partconditions[0].randomMin = 0;
                            partconditions[0].randomMax = 4;
                        }
                    }
                    else
                    {
                        partconditions[0].randomMin = _item.ir1;
                        partconditions[0].randomMax = _item.ir2;
                    }
                }
            }
        }
        if (tanks != null)
        {
            if (tanks.Count > 0)
            {
                if (tanks[0] != null)
                {
                    // A tank with alwaysDefaultFluid ignores every override from the entry and is
                    // reset to its default before rolling.
                    if (!tanks[0].alwaysDefaultFluid)
                    {
                        if (_item.overrideFluidAmount)
                        {
                            // Asking for a minimum amount of fluid sets emptyChance to -1 before
                            // the fill range is applied.
                            if (_item.minFluid > 0f)
                            {
                                tanks[0].emptyChance = -1f;
                            }
                            tanks[0].minFluid = _item.minFluid;
                            tanks[0].maxFluid = _item.maxFluid;
                        }
                        if (_item.overrideFluidType)
                        {
                            tanks[0].randomFluids = _item.fluids;
                            tanks[0].noMixedFluids = _item.noMixedFluids;
                        }
                        if (_item.overrideMixChance)
                        {
                            tanks[0].mixChance = _item.mixChance;
                        }
                    }
                    else
                    {
                        tanks[0].MakeDefault();
                    }
                    // The first tank and each of its linked otherTanks roll their fluid, whichever
                    // branch ran.
                    tanks[0].RandomFluid();
                    foreach (tankscript x in tanks[0].otherTanks)
                    {
                        x.RandomFluid();
                    }
                }
            }
        }
        if(randomizetanks != null)
        {
            foreach(tankscript x in randomizetanks)
            {
                x.RandomFluid();
            }
        }
        if(food != null)
        {
            // Integer Random.Range leaves out its maximum, so with five parts index is 0, 1 or 2.
            // With fewer than three parts the range is empty or reversed, and the clamp below
            // keeps index at 0.
            food.hp = Random.Range(0f, 1f);
            food.index = Random.Range(0, food.parts.Length - 2);
            if (food.index < 0)
            {
                food.index = 0;
            }
        }
    }

    /// <summary>
    /// Resets ammo and the first tank to their defaults. Other sub-components are left as they are.
    /// </summary>
    public void MakeDefault()
    {
        if (ammo != null)
        {
            ammo.MakeDefault();
        }
        if (tanks != null)
        {
            if (tanks.Count > 0)
            {
                if (tanks[0] != null)
                {
                    tanks[0].MakeDefault();
                }
            }
        }

    }

    /// <summary>
    /// Randomizes an item spawned without an entry: ammo full (except on spray items), condition
    /// range 0 to 1 when none is set, and fluid without mixing.
    /// </summary>
    public void RandomSpawned()
    {
        if (ammo != null && GetComponent<sprayscript>() == null)
        {
            if (ammo.floatOrInt)
            {
                ammo.SetFloatAmmo(ammo.max);
            }
            else
            {
                ammo.SetIntAmmo((int)ammo.max);
            }
        }
        if (partconditions != null)
        {
            if (partconditions.Count > 0)
            {
                if (partconditions[0] != null)
                {
                    partconditions[0].randomStart = true;
                    if (partconditions[0].randomMin == 0 && partconditions[0].randomMax == 0)
                    {
                        partconditions[0].randomMin = 0;
                        partconditions[0].randomMax = 1;
                    }
                }
            }
        }
        if (tanks != null)
        {
            if (tanks.Count > 0)
            {
                if (tanks[0] != null)
                {
                    // Tanks on engines and coolant tanks get emptyChance 1, and all other tanks
                    // get 0.
                    if (engine != null || GetComponent<coolantTankscript>() != null)
                    {
                        tanks[0].emptyChance = 1f;
                    }
                    else
                    {
                        tanks[0].emptyChance = 0f;
                    }
                    tanks[0].mixChance = 0f;
                    tanks[0].RandomFluid();
                    foreach (tankscript x in tanks[0].otherTanks)
                    {
                        x.RandomFluid();
                    }
                }
            }
        }
        if (randomizetanks != null)
        {
            foreach (tankscript x in randomizetanks)
            {
                x.RandomFluid();
            }
        }
    }
    /// <summary>
    /// Second outline pass, started from IDForMulti. It turns the outline off and applies the
    /// setting again.
    /// </summary>
    IEnumerator UpdOutline2()
    {
        yield return new WaitForSeconds(0.5f);
        OutlineOff();
        UpdOutline();
    }
    /// <summary>
    /// Shows or hides the debug outline according to kaposztaleves.s.settings.bacon.
    /// </summary>
    public void UpdOutline()
    {
        if (kaposztaleves.s.settings.bacon)
        {
            OutlineOn();
        }
        else
        {
            OutlineOff();
        }
    }

    void OutlineOff()
    {
        if (outline != null)
        {
            outline.enabled = false;
        }
    }
    void OutlineOn()
    {
        // Only pickupables, NPCs, nyul objects and randomFlyer objects get an outline. The Outline
        // component is added the first time one is needed.
        if (P == null && npc == null && nyul == null && GetComponent<randomFlyer>() == null) { return; }
        if (outline == null)
        {
            outline = gameObject.AddComponent<Outline>();
        }

        // Style is chosen by priority: buried first, then weapons and melee items, then NPC-like
        // objects, then the default style.
        if (buried)
        {
            outline.OutlineColor = mainscript.s.devBuriedOutlineColor;
            outline.OutlineMode = mainscript.s.devBuriedOutlineMode;
            outline.OutlineWidth = mainscript.s.devBuriedOutlineWidth;
        }
        else if (weapon != null || (P != null && P.melee != null))
        {
            outline.OutlineColor = mainscript.s.devWeaponOutlineColor;
            outline.OutlineMode = mainscript.s.devWeaponOutlineMode;
            outline.OutlineWidth = mainscript.s.devWeaponOutlineWidth;
        }
        else if (npc != null || nyul != null || GetComponent<randomFlyer>() != null)
        {
            outline.OutlineColor = mainscript.s.devNpcOutlineColor;
            outline.OutlineMode = mainscript.s.devNpcOutlineMode;
            outline.OutlineWidth = mainscript.s.devNpcOutlineWidth;
        }
        else
        {
            outline.OutlineColor = mainscript.s.devOutlineColor;
            outline.OutlineMode = mainscript.s.devOutlineMode;
            outline.OutlineWidth = mainscript.s.devOutlineWidth;
        }
        outline.enabled = true;
    }

    /// <summary>
    /// Changes physics to match how another client holds the item. Equipped, stored or worn
    /// remotely removes the rigidbody. Picked up remotely keeps a rigidbody with gravity off.
    /// Otherwise an item that is not attached gets its rigidbody back, with gravity on unless this
    /// player is carrying it.
    /// </summary>
    public void UpdGravity()
    {
        if (P != null)
        {
            if (mpequipped || mpstored || mpweared)
            {
                if (P.RB == null)
                {
                    P.RB = P.GetComponent<Rigidbody>();
                }
                if (P.RB != null)
                {
                    mainscript.RemoveRB(P.RB);
                }
            }
            else
            if (mppickedup)
            {
                if (P.RB == null)
                {
                    P.RB = mainscript.AddRB(P.gameObject);
                }
                if (P.RB != null)
                {
                    P.RB.useGravity = false;
                    if (P.tosave.ragdollPos != null)
                    {
                        P.tosave.ragdollPos.SetGravity(false);
                    }
                }
            }
            else
            if (HasNoAttachment())
            {
                if (P.RB == null)
                {
                    P.RB = mainscript.AddRB(P.gameObject);
                }
                if (P.RB != null)
                {
                    if (P.pickedUp || mppickedup)
                    {
                        P.RB.useGravity = false;
                    }
                    else
                    {
                        P.RB.useGravity = true;
                    }
                    if (P.tosave.ragdollPos != null)
                    {
                        P.tosave.ragdollPos.SetGravity(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sends the ragdoll pose for objects that have one. Other objects send nothing.
    /// </summary>
    public void SyncRagdoll()
    {
        if (ragdollPos == null)
        {
            return;
        }
        syncScript.s.SendRagdoll(idInSave, useThisForPos, ragdollPos);
    }

    /// <summary>
    /// True when this item needs extra pose sends: the player's own car, an item being carried, or
    /// a ragdoll being carried.
    /// </summary>
    public bool MoreUpd()
    {
        return (car != null && mainscript.s.player != null && mainscript.s.player.Car == car) || (P != null && P.pickedUp) || (ragdollPos != null && ragdollPos.PickedUp());
    }

    /// <summary>
    /// This client owns the object when no remote hold flag is set and it is the host, holds the
    /// item, or wins car control. Any remote hold flag overrides even the host.
    /// </summary>
    public bool ThisOneInCharge()
    {
        deguThisInCharge = (!OtherInChargeItem() && (syncScript.IsHost() || ThisOneInChargeItem() || ThisOneInChargeCar()));
        return deguThisInCharge;
    }

    /// <summary>
    /// A ragdoll counts as held when any of its pickupables is held. Other objects check P.
    /// </summary>
    public bool ThisOneInChargeItem()
    {
        if (ragdollPos != null)
        {
            foreach (pickupable x in ragdollPos.ps)
            {
                if (ThisOneInChargeItem(x))
                {
                    return true;
                }
            }
            return false;
        }
        else
        {
            return ThisOneInChargeItem(P);
        }
    }
    /// <summary>
    /// Held means picked up, in the local player's inventory, in their hand, or worn.
    /// </summary>
    public bool ThisOneInChargeItem(pickupable _p)
    {
        return _p != null && (_p.pickedUp || (mainscript.s.player != null && (mainscript.s.player.inventory.Contains(_p) || mainscript.s.player.inHandP == _p || _p.isweared())));
    }
    public bool OtherInChargeItem()
    {
        return mppickedup || mpequipped || mpstored || mpweared;
    }

    /// <summary>
    /// Uses the last car action received from the network, but treats it as nothing once it is
    /// older than carWhatDoingTimeLimit.
    /// </summary>
    public bool ThisOneInChargeCar()
    {
        if (car == null) { return false; }

        if(Time.realtimeSinceStartup - car.lastMultiWhatDoingTime > carWhatDoingTimeLimit)
        {
            car.lastMultiWhatDoing = carWhatDoing.nothing;
        }
        return ThisOneInChargeCar(car.lastMultiWhatDoing);
    }
    /// <summary>
    /// The local action wins when it is at least justHost and strictly outranks the remote one.
    /// Driving (6) beats shotgun (4), equal actions give false, and host-only (2) beats a remote
    /// nothing (1).
    /// </summary>
    public bool ThisOneInChargeCar(carWhatDoing _whatdoing)
    {
        if (car == null) { return false; }
        currentWhatDoing = (int)CarWhatDoing();
        if (currentWhatDoing >= carWhatDoingLowerLimit && currentWhatDoing > (int)_whatdoing)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Rates the local player's link to this car in priority order: driver seat, shotgun seat,
    /// push-gripping, carrying it, then host or single player. Any other case gives nothing.
    /// </summary>
    public carWhatDoing CarWhatDoing()
    {
        if (car == null)
        {
            return carWhatDoing.notCar;
        }
        if (mainscript.s.player != null)
        {
            if (mainscript.s.player.seat != null && car == mainscript.s.player.seat.Car)
            {
                if (mainscript.s.player.seat.driverSeat0)
                {
                    return carWhatDoing.driving;
                }
                else
                if (mainscript.s.player.seat.driverSeat1)
                {
                    return carWhatDoing.shotgun;
                }
            }
            if (mainscript.s.player.pushgripping && mainscript.s.player.pushgrip != null && mainscript.s.player.pushgrip.car == car)
            {
                return carWhatDoing.pushgripping;
            }
            if (P != null && (mainscript.s.player.pickedUp == P))
            {
                return carWhatDoing.pickedup;
            }

        }
        if (syncScript.IsHostOrSingle())
        {
            return carWhatDoing.justHost;
        }
        return carWhatDoing.nothing;
    }
}
