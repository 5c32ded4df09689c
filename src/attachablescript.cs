/*
 * Attaches a physics item to a point, a slot, a raycast hit or a collider, and detaches it again.
 * The item is held either by parenting or by a ConfigurableJoint. FStart must run first to fill T,
 * RB and tosave and to perform any attach at start; every Attach overload builds or takes a point
 * transform and ends in Attach(Transform). While attached and not parented, Update keeps the item
 * on the point, refreshes the joint anchor and reattaches when the point's root changes. Detach
 * undoes the joint, parenting, slot membership and collision ignores.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;


public class attachablescript : MonoBehaviour
{
    public bool attachAtStartInPlace;
    public partslotscript attachAtStartTarget;
    public Transform attachAtStartParent;

    public utanfutoscript utanfuto;
    public bool useColliderAttachPoint, ignoreSlots, onlyToSlot, targetPosRot, parentAtAttach, isPart;

    public Vector3 removeTargetPos;
    public float offsetback;

    public string[] tipus;


    [Header("---------------------------")]
    public string[] maintipus;

    public partslotscript cover_CantCraftIfCovered;
    public partconditionscript condition;
    public mainscript.defFallOffChance fallOffCategory;
    public Vector3 localRotationAfterMount;
    public GameObject[] enableIfMounted, enableIfDismounted,
                        disableIfMounted, disableIfDismounted;

    /// <summary>
    /// Toggles object lists for the mounted or dismounted state. Each array may be null, but the
    /// entries inside an array must be set.
    /// </summary>
    public void Crafted(bool mounted)
    {
        if (mounted)
        {
            if(enableIfMounted != null)
                for (int i = 0; i < enableIfMounted.Length; i++)
                {
                    enableIfMounted[i].SetActive(true);
                }
            if(disableIfMounted != null)
                for (int i = 0; i < disableIfMounted.Length; i++)
                {
                    disableIfMounted[i].SetActive(false);
                }
        }
        else
        {
            if (enableIfDismounted != null)
                for (int i = 0; i < enableIfDismounted.Length; i++)
                {
                    enableIfDismounted[i].SetActive(true);
                }
            if (disableIfDismounted != null)
                for (int i = 0; i < disableIfDismounted.Length; i++)
                {
                    disableIfDismounted[i].SetActive(false);
                }
        }
    }

 

    /// <summary>
    /// Tells whether the force measure lerp exceeds this part's fall-off threshold. A threshold of
    /// -1 in fallOffPowerNeeded disables falling off, and so does having no slot.
    /// </summary>
    public bool WouldFallOff(float lerp)
    {
        if (mainscript.fallOffPowerNeeded[(int)fallOffCategory] == -1f || slot == null)
            return false;

        if (condition == null)
        {
            return lerp > mainscript.fallOffPowerNeeded[(int)fallOffCategory];
        }
        else
        {
            // Each higher condition state lowers the threshold by another 20%. With a threshold of
            // 10, state 2 falls off above 6 and state 4 above 2; states outside 0 to 4 use the
            // full threshold.
            switch(condition.state)
            {
                case (0):
                    return lerp > mainscript.fallOffPowerNeeded[(int)fallOffCategory];
                case (1):
                    return lerp > mainscript.fallOffPowerNeeded[(int)fallOffCategory] * 0.8f;
                case (2):
                    return lerp > mainscript.fallOffPowerNeeded[(int)fallOffCategory] * 0.6f;
                case (3):
                    return lerp > mainscript.fallOffPowerNeeded[(int)fallOffCategory] * 0.4f;
                case (4):
                    return lerp > mainscript.fallOffPowerNeeded[(int)fallOffCategory] * 0.2f;
                default:
                    return lerp > mainscript.fallOffPowerNeeded[(int)fallOffCategory];
            }
        }
    }

    public void FallOFf()
    {
        // Expects slot to be set; WouldFallOff only returns true when it is.
        slot.UnCraft();
        tosave.P.SetDontMountTillPickup();
    }

    public partslotscript Scan()
    {
        if (!isPart)
            return null;

        // Collects scan-layer colliders within defScanRadius, multiplied by scanRadius when that
        // is non-zero (2 × 1.5 = 3), sorted nearest first so the closest slot that accepts this
        // part wins.
        scanned = Physics.OverlapSphere(transform.position, scanRadius == 0f ? mainscript.s.defScanRadius : mainscript.s.defScanRadius * scanRadius, mainscript.s.scanLayer).OrderBy(x => (x.transform.position - transform.position).sqrMagnitude).ToArray();

        partslotscript candidate;
        foreach (Collider col in scanned)
        {
            candidate = col.GetComponent<partslotscript>();
            if (candidate != null && candidate.CanCraft(this))
            {
                return candidate;
            }
        }
        return null;
    }



    /// <summary>
    /// The slot this part is mounted in; Attach(partslotscript) sets it and Detach clears it.
    /// </summary>
    public partslotscript slot;

    public Transform T;

    public float scanRadius;

    Collider[] scanned;


    [Header("---------------------------")]
    public Rigidbody RB;
    public ConfigurableJoint J;
    public bool attached;
    public Transform point;
    public tosaveitemscript tosave;

    /// <summary>
    /// Colliders that CollisionUpd set to be ignored while attached; Detach restores collisions
    /// with them and clears the list.
    /// </summary>
    public List<Collider> ignoringCollision = new List<Collider>();

    /// <summary>
    /// Rigidbody settings saved when parentAtAttach removes the body; Detach rebuilds the body from
    /// them.
    /// </summary>
    public mainscript.RBStore rbStore;
    /// <summary>
    /// The point's root as of the last Update, compared each frame to notice when the point moves
    /// under another hierarchy.
    /// </summary>
    public Transform lastRoot;
    public Collider attachedC;
    /// <summary>
    /// The body the joint connects to; it may be one that Attach added to the point.
    /// </summary>
    public Rigidbody PR;

    public bool tempDontMoveAtAttach, tempDisableColliderAttachPoint;

    public bool wasAttachedInSave;
    /// <summary>
    /// dontSendMulti suppresses the sync for the next Attach or Detach only and is reset there;
    /// started makes FStart run once.
    /// </summary>
    public bool dontSendMulti, started;

    Vector3 closestPointOnCollider, closestPointOnCollider2;
    float closestDist, closestDist2;

    public void FStart()
    {
        if (started)
            return;
        started = true;

        if (T == null)
            T = transform;
        if (RB == null)
            RB = GetComponent<Rigidbody>();

        if (tosave == null)
            tosave = GetComponent<tosaveitemscript>();


        if(attachAtStartInPlace)
        {
            // Creates a standalone anchor at the current pose so the item stays where it was
            // placed.
            attachAtStartParent = new GameObject().transform;
            attachAtStartParent.gameObject.name = gameObject.name + "_AttachAtStartInPlace";
            attachAtStartParent.SetPositionAndRotation(transform.position, transform.rotation);
        }
        if (attachAtStartTarget != null)
        {
            attachAtStartTarget.Craft(this);
        }
        if(attachAtStartParent != null)
        {
            // Wraps the anchor in a fresh child point, so Detach destroys that point and leaves
            // attachAtStartParent intact.
            Attach(NewPoint(attachAtStartParent, transform.position, transform.rotation));
        }
    }


    void Update()
    {
        // Parented items move with their parent, so none of the joint upkeep below applies to
        // them.
        if (parentAtAttach)
            return;

        if (attached)
        {
            if (point == null)
                Detach();
            else
                SetOwnPosition(point.position);

            // Re-anchors the joint on the point every frame, since the point can move relative to
            // the connected body.
            if (point != null && J != null && J.connectedBody != null)
                J.connectedAnchor = J.connectedBody.transform.InverseTransformPoint(point.position);

            // A lost joint or connected body means detach. A changed root means the point was
            // reparented, so Attach rebuilds the joint against the new root's body.
            if (J == null || (J != null && J.connectedBody == null))
                Detach();
            else
            if (point != null && point.root != lastRoot)
            {
                Attach(point);
            }

            if (point != null)
                lastRoot = point.root;
        }
    }


    public Transform NewPoint(Vector3 _pos, Quaternion _rot)
    {
        return NewPoint(null, _pos, _rot);
    }

    public Transform NewPoint(Transform _parent, Vector3 _pos, Quaternion _rot)
    {
        // Creates a point GameObject; with a null parent it sits at the scene root.
        Transform newPoint = new GameObject().transform;
        newPoint.gameObject.name = "attachPoint";

        newPoint.SetPositionAndRotation(_pos, _rot);
        newPoint.SetParent(_parent);

        return newPoint;
    }

    public void Attach(Transform _point, Collider _collider)
    {
        // Parents the point to the collider and turns off collisions with it before the common
        // Attach; the point must already be positioned.
        _point.SetParent(_collider.transform);
        attachedC = _collider;
        if (attachedC != null)
        {
            tosave.P.IgnoreCollision(attachedC, true);
        }

        Attach(_point);
    }



    public void Attach(RaycastHit _hit)
    {
        // The point sits on the hit surface, pushed out along the normal by offsetback (a hit at y
        // 1, normal up, offsetback 0.1 gives y 1.1). It is parented to the hit collider, so it
        // follows that object.
        Transform newPoint = NewPoint(_hit.collider.transform, _hit.point + _hit.normal * offsetback, Quaternion.identity);

        attachedC = _hit.collider;

        Attach(newPoint);
    }

    public void Attach(partslotscript _slot)
    {
        // The point copies the slot transform's pose and is its child.
        Transform newPoint = NewPoint(_slot.T, _slot.T.position, _slot.T.rotation);

        slot = _slot;

        Attach(newPoint);
    }

    public void Attach(Transform _point)
    {
        if (tosave.P != null)
        {
            tosave.P.UnPhysicsLock();
            tosave.P.RefreshCrafted(tosave.P.crafted, false);
        }

        if (slot != null)
        {
            // Adds this part to the slot once; Detach removes every occurrence.
            if (!slot.parts.Contains(this))
                slot.parts.Add(this);

            if (targetPosRot)
            {
                SetOwnPosition(slot.T.position);
                transform.rotation = slot.T.rotation;
            }
        }

        if(utanfuto != null)
        {
            utanfuto.RefreshCenterOffMass(true, _point.GetComponentInParent<rearlights>());
        }

        // point and lastRoot are set before SetOwnPosition and the joint setup, so both use the
        // new point.
        attached = true;
        point = _point;
        lastRoot = point.root;


        SetOwnPosition(point.position);

        if (slot != null && targetPosRot)
        {
            tempDisableColliderAttachPoint = false;
        }

        // Any joint from an earlier attach is replaced, which lets Attach be called again to
        // rebind.
        if (J != null)
            Destroy(J);

        if (parentAtAttach)
        {
            // In parent mode the item becomes a child of the point, and its Rigidbody is stored
            // and removed so physics does not fight the parenting.
            transform.parent = _point;

            if (RB == null)
                RB = GetComponent<Rigidbody>();

            if (RB != null)
            {
                rbStore = new mainscript.RBStore(RB);
                mainscript.RemoveRB(RB);
            }
        }
        else
        {
            if (RB == null)
                RB = GetComponent<Rigidbody>();
            // Without its own Rigidbody, the item gets its joint on the point's root instead.
            if (RB == null)
                J = point.root.gameObject.AddComponent<ConfigurableJoint>();
            else
                J = gameObject.AddComponent<ConfigurableJoint>();

            // The anchor is at this object's origin and the connected anchor is at the point in
            // the body's space; with linear axes locked and angular axes free, this acts as a ball
            // joint at the point.
            J.autoConfigureConnectedAnchor = false;
            J.anchor = Vector3.zero;
            PR = point.root.GetComponent<Rigidbody>();
            // When the root has no Rigidbody, a kinematic, gravity-free body is added to the point
            // object itself to serve as the connected body.
            if (PR == null)
            {
                PR = mainscript.AddRB(point.gameObject);
                PR.useGravity = false;
                PR.isKinematic = true;
                PR.mass = 2f;
            }

            J.connectedBody = PR;
            J.connectedAnchor = J.connectedBody.transform.InverseTransformPoint(point.position);
            J.angularXMotion = ConfigurableJointMotion.Free;
            J.angularYMotion = ConfigurableJointMotion.Free;
            J.angularZMotion = ConfigurableJointMotion.Free;
            J.xMotion = ConfigurableJointMotion.Locked;
            J.yMotion = ConfigurableJointMotion.Locked;
            J.zMotion = ConfigurableJointMotion.Locked;
            J.projectionMode = JointProjectionMode.PositionAndRotation;
            J.enablePreprocessing = false;
            J.enableCollision = false;
        }
        tosave.P.SetCollider(true);

        if(syncScript.IsConnected() && !dontSendMulti)
        {
            SendMulti();
        }
        // The suppress flag covers only this one call.
        dontSendMulti = false;
    }

    public void Detach()
    {
        attached = false;
        if (slot != null)
        {
            // Nudges the item off the slot by removeTargetPos, measured in its own local axes.
            transform.position += transform.TransformDirection(removeTargetPos);

            while (slot.parts.Contains(this))
                slot.parts.Remove(this);
        }

        if (parentAtAttach)
        {
            // Rebuilds the Rigidbody removed at attach from rbStore before unparenting.
            RB = rbStore.AddRB(gameObject);

            transform.SetParent(null);
        }

        if (utanfuto != null)
        {
            utanfuto.RefreshCenterOffMass(false);
        }

        slot = null;

        if (J != null)
            Destroy(J);

        // The point transform belongs to this attachment and is destroyed with it.
        if (point != null)
            Destroy(point.gameObject);

        if (attachedC != null)
        {
            tosave.P.IgnoreCollision(attachedC, false);
            attachedC = null;
        }
        if (ignoringCollision != null && ignoringCollision.Count > 0)
        {
            tosave.P.IgnoreCollision(ignoringCollision, false);
            ignoringCollision.Clear();
        }

        if (syncScript.IsConnected() && !dontSendMulti)
        {
            SendMulti();
        }
        dontSendMulti = false;
    }

    public void SendMulti()
    {
        if(tosave != null)
        {
            syncScript.s.SendAttachable(this);
        }
    }

    public void SetOwnPosition(Vector3 _pos)
    {
        SetOwnPosition(_pos, attachedC);
    }

    public void SetOwnPosition(Vector3 _pos, Collider _col)
    {
        if (tempDontMoveAtAttach)
            return;

        // Collider-based placement applies to parented or useColliderAttachPoint items, unless the
        // player's origin toggle or tempDisableColliderAttachPoint is set.
        if (mainscript.s.player != null &&
            (parentAtAttach || useColliderAttachPoint) &&
            !mainscript.s.player.attachableOriginToggle &&
            !tempDisableColliderAttachPoint)
        {
            SetCollider(true, true);


            if(tosave.P != null)
            {
                // Finds the point on the item's own colliders that is nearest the target position.
                closestDist = float.MaxValue;
                closestPointOnCollider = transform.position;

                for (int i = 0; i < tosave.P.cols.Count; i++)
                {
                    tosave.P.cols[i].FStart(tosave.P, i);

                    closestPointOnCollider2 = tosave.P.cols[i].col.ClosestPoint(_pos);
                    closestDist2 = (closestPointOnCollider2 - _pos).magnitude;
                    if (closestDist2 < closestDist)
                    {
                        closestDist = closestDist2;
                        closestPointOnCollider = closestPointOnCollider2;
                    }
                }

                // For a non-mesh collider, the target is pulled to that collider's surface point
                // nearest the item's closest point, so the two surfaces meet.
                if (_col != null && _col.GetComponent<MeshCollider>() == null)
                {
                    _pos = _col.ClosestPoint(closestPointOnCollider);
                }

                // Shifts the item so its closest collider point lands on the target: with the item
                // at (0,0,0), closest point (0,0,0.5) and target (2,0,0), it ends at (2,0,-0.5).
                transform.position = _pos + (transform.position - closestPointOnCollider);
            }
            else
                transform.position = _pos;
        }
        else
            transform.position = _pos;
    }

    public void SetCollider(bool _enable, bool _childrenToo)
    {
        if (_childrenToo)
        {
            // GetComponentsInChildren already includes every descendant, so each child is handled
            // without recursing further.
            foreach (attachablescript a in GetComponentsInChildren<attachablescript>())
            {
                if (a != this)
                    a.SetCollider(_enable, false);
            }
        }
        tosave.P.SetCollider(_enable);
    }

    public tosaveitemscript AttachedToTosave()
    {
        // Returns the item that owns the attach point, if any.
        if(attached && point != null)
        {
            return point.GetComponentInParent<tosaveitemscript>();
        }
        return null;
    }

    public poiScript AttachedToPOI()
    {
        if(attached && point != null)
        {
            return point.GetComponentInParent<poiScript>();
        }
        return null;
    }

    private void OnCollisionEnter(Collision collision)
    {
        CollisionUpd(collision);
    }

    private void OnCollisionStay(Collision collision)
    {
        CollisionUpd(collision);
    }

    public void CollisionUpd(Collision collision)
    {
        // While attached, contacts with static or kinematic bodies are ignored only when the point
        // belongs to neither an item nor a POI.
        if (attached)
            if (collision.rigidbody == null || collision.rigidbody.isKinematic)
            {
                if (AttachedToTosave() == null && AttachedToPOI() == null)
                {
                    ignoringCollision.Add(collision.collider);
                    tosave.P.IgnoreCollision(collision.collider, true);
                }
            }
    }
}
