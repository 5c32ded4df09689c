/*
 * Simulates a retractable tape measure. Held input extends or reels in the tape, and raycasts
 * along its motion stick the tip to whatever it hits. The tape then acts as a length-limited
 * tether between the holder's rigidbody and the hit object. Update runs input, length, sticking,
 * visuals, labels and sound through Upd; FixedUpdate applies reeling forces through FUpd;
 * LateUpdate keeps the length limit through CheckLimit. The lmb and reload flags are set from
 * outside and cleared at the end of each Upd, so a caller must set them on every frame they are
 * held.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System.Linq;
using UnityEngine.EventSystems;
using System;



public class tapeMeasureScript : MonoBehaviour
{
    #region variables
    public Transform objTransform;
    /// <summary>
    /// Each sound list plays one random entry per event: close when the tape rolls up without harm,
    /// hurt when it rolls up fast enough to damage, grab when the tip sticks, release when it lets
    /// go.
    /// </summary>
    public List<soundMainScript.audioClipClass> close;
    public List<soundMainScript.audioClipClass> hurt;
    public List<soundMainScript.audioClipClass> grab;
    public List<soundMainScript.audioClipClass> release;
    public pickupable pickupScript;
    /// <summary>
    /// Handed to pickupScript.dontDisableWhenStored while the tip is stuck, and replaced by null
    /// otherwise.
    /// </summary>
    public Transform keepActice;

    public List<AudioClip> tapeMoveClips;
    public AudioSource tapeMoveSource;
    public float tapeMoveMinPitch;
    public float tapeMoveMaxPitch;
    public float tapeMoveMinVolume;
    public float tapeMoveMaxVolume;

    /// <summary>
    /// Speed ranges, measured as length change per frame, that are mapped onto the volume and pitch
    /// ranges above; below tapeMoveMinSpeedVolume the sound is muted.
    /// </summary>
    public float tapeMoveMinSpeedVolume;
    public float tapeMoveMaxSpeedVolume;
    public float tapeMoveMinSpeedPitch;
    public float tapeMoveMaxSpeedPitch;


    /// <summary>
    /// Values actually written to tapeMoveSource; they chase the target values, rising quickly and
    /// falling slowly.
    /// </summary>
    public float currentVolume;
    public float currentPicth;

    public float targetVolume;
    public float targetPicth;

    public List<TextMeshPro> textMaxLength;
    public randomTypeSelector randomStripe;
    public randomTypeSelector randomLength;
    public randomTypeSelector randomUnit;
    public randomTypeSelector randomSound;


    /// <summary>
    /// Maximum tape length in world units; it comes from randomLengths[selectedLength] when a
    /// length selector exists, and is shown as metres or feet on textMaxLength.
    /// </summary>
    public float length;
    /// <summary>
    /// Set to -1 by FStart so that the first Upd always sees a change and builds the unit labels.
    /// </summary>
    public int selectedLength;
    public List<float> randomLengths;

    public int selectedSound;

    public float startSpeed;
    public float acceleration;
    public float reelInAcceleration;
    public float deceleration;

    /// <summary>
    /// Blocks shooting the tape out again until currentLength drops below lekokadResetDist.
    /// </summary>
    public bool lekokadva;

    /// <summary>
    /// Number of segment clones InitSegments makes when the list starts empty.
    /// </summary>
    public int segmentCount;

    /// <summary>
    /// Cleared when the tip sticks and set again on any Upd where lmb is not held.
    /// </summary>
    public bool canscrub;

    public objSlideOnColliderScript slideOnCollider;

    public List<Transform> segments;
    public List<TextMeshPro> units;

    public List<GameObject> segmentPrefab;
    public GameObject unitTextPrefab;

    /// <summary>
    /// Anchor of the tape tip. While the tape is free it is moved each frame to a point far along
    /// start.forward; while stuck it is parented to the hit collider and can be destroyed along
    /// with it.
    /// </summary>
    public Transform Target;
    public Transform move;
    public Transform start;
    public Transform back;
    public Transform end;

    public float currentSpeed;
    public float currentLength;
    public float currentLerp;
    public bool lmb;
    public bool reload;
    public bool stick;

    /// <summary>
    /// Global-space copy of the tip position, converted through mainscript so Target can be
    /// restored from it; while the tape is free it holds a point 10000 units ahead of start.
    /// </summary>
    public Vector3d target;
    RaycastHit[] hits;

    public LayerMask lm;

    /// <summary>
    /// Target mass range mapped to 0..1 in Reel; each force pair is blended by that value, one way
    /// for the target and reversed for the holder.
    /// </summary>
    public float maxMass;
    public float maxForce;
    public float minMass;
    public float minForce;
    public float upForceModifier;

    /// <summary>
    /// Reeling in a stuck body releases it once the length is under releaseDist and the body moves
    /// faster than releaseSpeed.
    /// </summary>
    public float releaseDist;

    public float lekokadspeed;
    public float lekokadResetDist;

    public float releaseSpeed;
    /// <summary>
    /// Seconds after a release during which no Scan is attempted.
    /// </summary>
    public float stickCoolDown;


    /// <summary>
    /// Retraction speed above which closing fully hurts the holder; the damage is the speed times
    /// damageModifier.
    /// </summary>
    public float damageSpeed;
    public float damageModifier;



    public bool started;

    public int selectedSegment;
    int unitCount;

    /// <summary>
    /// Drained by one per second in Upd and raised by 0.8 in TapR, always kept within 0..1.
    /// </summary>
    public float rvalue;
    /// <summary>
    /// rb is the body holding the tape and trb the body the tip is stuck to; both are looked up
    /// each physics step while stuck, and trb is null on static geometry.
    /// </summary>
    public Rigidbody rb;
    public Rigidbody trb;

    public float massLerp;

    /// <summary>
    /// Compared with lastTargetPickedup so that only the frame on which the target becomes held
    /// triggers a release.
    /// </summary>
    public bool targetPickedup;

    public bool lastTargetPickedup;
    #endregion

    // Start is called before the first frame update
    void Start()
    {
        FStart();
    }

    /// <summary>
    /// True while stuck to static geometry (no target body) or to a body heavier than the holder;
    /// false if a target body exists but the holder body is missing.
    /// </summary>
    public bool StuckToHeavier()
    {
        return stick && (trb == null || rb != null && trb.mass > rb.mass);
    }

    /// <summary>
    /// The started flag makes repeated calls do nothing; the -1 selections force Upd to apply every
    /// selector on its first run.
    /// </summary>
    public void FStart()
    {
        if(started)
        {
            return;
        }
        started = true;
        selectedLength = -1;
        selectedSegment = -1;
        selectedSound = -1;
        selectedRandomUnit = 0;
        InitSegments();
        UpdMaxLengthText();
    }

    /// <summary>
    /// Builds the visible tape from the stripe prefab that randomStripe picks, or index 0 without
    /// it. All prefabs are switched on while cloning because clones copy the source's active state,
    /// then switched off so only the clones show. Clones share the prefab's parent and pose, and
    /// Upd places them. A list that is not empty is kept and only segmentCount is synced to it, so
    /// DeleteSegments must run first for a rebuild.
    /// </summary>
    public void InitSegments()
    {
        if(randomStripe != null)
        {
            selectedSegment = randomStripe.rtipus;
        }
        else
        {
            selectedSegment = 0;
        }
        if(segments == null)
        {
            segments = new List<Transform>();
        }
        if(segments.Count == 0)
        {
            for (int i = 0; i < segmentPrefab.Count; i++)
            {
                segmentPrefab[i].SetActive(true);
            }
            for (int i = 0; i < segmentCount; i++)
            {
                segments.Add(Instantiate(segmentPrefab[selectedSegment], segmentPrefab[selectedSegment].transform.position, segmentPrefab[selectedSegment].transform.rotation, segmentPrefab[selectedSegment].transform.parent).transform);
            }
            for (int i = 0; i < segmentPrefab.Count; i++)
            {
                segmentPrefab[i].SetActive(false);
            }
        }
        else
        {
            segmentCount = segments.Count;
        }
    }

    /// <summary>
    /// Destroys every segment object and empties the list, so the next InitSegments clones a fresh
    /// set.
    /// </summary>
    public void DeleteSegments()
    {
        if(segments != null)
        {
            for (int i = 0; i < segments.Count; i++)
            {
                if(segments[i] != null)
                {
                    Destroy(segments[i].gameObject);
                }
            }
            segments.Clear();
        }
    }

    /// <summary>
    /// Each tap adds 0.8 up to a cap of 1; Upd drains one per second, so a single tap fades out in
    /// 0.8 s.
    /// </summary>
    public void TapR()
    {
    rvalue = Mathf.Clamp(rvalue + 0.8f, 0.0f, 1.0f);
    }

    private void FixedUpdate()
    {
        FUpd();
    }
    private void Update()
    {
        Upd();
    }

    private void LateUpdate()
    {
        CheckLimit();
    }

    public static float rayDistMultiplier = 1.5f;

    fpscontroller player;

    /// <summary>
    /// Turns _dir toward move.up by the fraction _upModifier: 0 keeps the direction and 1 points
    /// straight up. The call also refreshes the cached player.
    /// </summary>
    public Vector3 AddUpModifier(Vector3 _dir, float _upModifier, bool _player)
    {
        player = GetComponentInParent<fpscontroller>();
        return Vector3.Slerp(_dir, move.up, _upModifier);
    }

    /// <summary>
    /// Pulls the two ends together with acceleration-mode forces, so body mass does not scale the
    /// effect. The target receives Lerp(minForce, maxForce, massLerp) and the holder the reverse
    /// blend. For example, minMass 10, maxMass 110 and a mass of 35 give 0.25, so the target gets a
    /// quarter of the way to maxForce and the holder three quarters. With no target body massLerp
    /// is 1 and the holder gets minForce. While scrubbing it releases without the lekokad state
    /// instead.
    /// </summary>
    public void Reel(float _upModifier)
    {
        if(slideOnCollider.scrubbing2)
        {
            Release(false);
            return;
        }
        if (trb != null)
        {
            massLerp = Mathf.InverseLerp(minMass, maxMass, trb.mass);
            trb.AddForceAtPosition(AddUpModifier((start.position - Target.position).normalized, _upModifier, false) * Mathf.Lerp(minForce, maxForce, massLerp), Target.position, ForceMode.Acceleration);
        }
        else
        {
            massLerp = 1.0f;
        }
        player = GetComponentInParent<fpscontroller>();
        if (rb != null && !slideOnCollider.scrubbing2)
        {
            // The holder is pulled only when there is no target body, no player is found, or the
            // player is not grounded, so a grounded player reeling in a body stays in place.
            if (trb == null || player == null || !player.grounded.sensed)
            {
                rb.AddForceAtPosition(AddUpModifier((Target.position - start.position).normalized, _upModifier, true) * Mathf.Lerp(maxForce, minForce, massLerp), objTransform.position, ForceMode.Acceleration);
            }
        }
    }

    public static float limitSmoothing = 0.5f;

    /// <summary>
    /// Moves _rb so that objTransform heads for _pos, scaled by the gap over limitSmoothing. With
    /// the default of 0.5, a 0.25 gap closes by half this step and any gap of 0.5 or more closes
    /// fully. If the velocity points against _dir, which callers pass as the start-to-tip
    /// direction, its whole component along _dir is removed.
    /// </summary>
    public void LimitRB2(Rigidbody _rb, Vector3 _pos, Vector3 _dir)
    {
        _rb.MovePosition(_rb.position + (_pos - objTransform.position) * Mathf.InverseLerp(0.0f, limitSmoothing, (_pos - objTransform.position).magnitude));
        if (Vector3.Dot(_rb.velocity.normalized, _dir) < 0.0f)
        {
            _rb.velocity = Vector3.ProjectOnPlane(_rb.velocity, _dir);
        }
    }

    bool flmb;
    bool freload;

    /// <summary>
    /// Physics-step part of sticking. CheckTarget first restores a missing Target, then the bodies
    /// at both ends are looked up; the holder search starts from objTransform's parent when it has
    /// one. Both input copies are cleared afterwards, so each Update's input reaches at most one
    /// physics step.
    /// </summary>
    public void FUpd()
    {
        CheckTarget();
        if (stick)
        {
            trb = Target.GetComponentInParent<Rigidbody>();
            if(objTransform.parent != null)
            {
                rb = objTransform.parent.GetComponentInParent<Rigidbody>();
            }
            else
            {
                rb = GetComponentInParent<Rigidbody>();
            }
            if(freload)
            {
                Reel(upForceModifier);
            }
            // Lets go, snapped, when both ends resolve to the same Rigidbody, which includes both
            // being missing.
            if(rb == trb)
            {
                Release(true);
            }
        }
        freload = false;
        flmb = false;
    }
    /// <summary>
    /// Runs after all Updates and keeps a stuck tape from stretching past length. Beyond three
    /// times length it snaps. With only a holder body, the holder is pulled back. With both bodies,
    /// a heavier holder drags the target, otherwise the holder is dragged, and Reel(0) then adds
    /// tension along the tape without lift. In each case that would move a body, scrubbing2 causes
    /// a release instead.
    /// </summary>
    public void CheckLimit()
    {
        if(!stick)
        {
            return;
        }
        CheckTarget();
        if ((Target.position - start.position).magnitude > length)
        {
            if ((Target.position - start.position).magnitude > length * 3.0f)
            {
                Release(true);
                return;
            }
            if (trb == null && rb != null)
            {
                if (!slideOnCollider.scrubbing2)
                {
                    // The goal point lies exactly length from the tip on the line toward start;
                    // with length 2 and a 2.5 gap, the holder is asked to move 0.5 toward the tip.
                    LimitRB2(rb, Target.position + Vector3.ClampMagnitude(start.position - Target.position, length), (Target.position - start.position).normalized);
                }
                else
                {
                    Release(true);
                }
            }
            if (trb != null && rb != null)
            {
                if (slideOnCollider.scrubbing2)
                {
                    Release(true);
                    return;
                }
                else
                {
                    if (rb.mass > trb.mass)
                    {
                        // Shifts the target body so the tip sits length away from start, then
                        // removes its velocity along the tape if it is moving away from start.
                        trb.MovePosition(trb.position + (start.position + Vector3.ClampMagnitude(Target.position - start.position, length)) - Target.position);
                        if (Vector3.Dot(trb.velocity.normalized, (start.position - Target.position).normalized) < 0.0f)
                        {
                            trb.velocity = Vector3.ProjectOnPlane(trb.velocity, (start.position - Target.position));
                        }
                    }
                    else
                    {
                        LimitRB2(rb, Target.position + Vector3.ClampMagnitude(start.position - Target.position, length), (Target.position - start.position).normalized);
                    }
                }
                Reel(0.0f);
            }

        }
    }
    public float lastLength;


    public float currentCalculatedSpeed;
    public float lastReleaseTime;
    /// <summary>
    /// Acts only while stuck. The free tape keeps its current stretched length minus 0.1 (not below
    /// zero), and starts with the per-frame length change as its speed. canshoot is cleared so a
    /// held button does not shoot again at once; it returns only once lmb is seen unset. The sound
    /// plays halfway between the holder and the tip.
    /// </summary>
    public void Release(bool lekokad)
    {
        if (stick)
        {
            lastReleaseTime = Time.time;
            stick = false;
            canshoot = false;
            Target.SetParent(null);
            UpdCurrentLength();
            UpdCalculatedSpeed();
            currentSpeed = currentCalculatedSpeed;
            // A snapped tape springs back at lekokadspeed and cannot be shot out again until it is
            // nearly rolled up.
            if (lekokad)
            {
                lekokadva = true;
                currentSpeed = -lekokadspeed;
            }
            currentLength -= 0.1f;
            if (currentLength < 0.0f)
            {
                currentLength = 0.0f;
            }
            if(release != null && release.Count > 0)
            {
                release[UnityEngine.Random.Range(0, release.Count)].Play((objTransform.position + end.position) * 0.5f);
            }
        }
    }
    public float rbspeed;
    /// <summary>
    /// Because Target is parented to whatever it stuck to, it can be destroyed with that object. A
    /// replacement is then made at the last saved global position and the tape is released snapped;
    /// Release does nothing if the tape was not stuck.
    /// </summary>
    public void CheckTarget()
    {
        if(Target == null)
        {
            Target = new GameObject().transform;
            Target.name = "TapeTarget";
            Target.position = mainscript.UnityPosFromGlobal(target);
            Release(true);
        }
    }

    /// <summary>
    /// Change in length since the end of the last Upd, per frame rather than per second; negative
    /// while the tape shortens.
    /// </summary>
    public void UpdCalculatedSpeed()
    {
        currentCalculatedSpeed = currentLength - lastLength;
    }

    public void UpdCurrentLength()
    {
        currentLength = (Target.position - start.position).magnitude;
    }

    /// <summary>
    /// Casts along _vector for its own length against lm, ignoring triggers, and sticks to the
    /// nearest hit that is not under the tape's own root. The tip is placed 0.0025 off the surface
    /// along its normal and parented to the collider so it moves with it. Calls made while already
    /// stuck return at once, so of the several Scan calls in one Upd only the first hit sticks.
    /// </summary>
    public void Scan(Vector3 _start, Vector3 _vector)
    {
        if (stick)
        {
            return;
        }
        Debug.DrawRay(_start, _vector);
        hits = Physics.RaycastAll(_start, _vector, _vector.magnitude, lm.value, QueryTriggerInteraction.Ignore);
        hits = hits.OrderBy(x => x.distance).ToArray();
        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i].collider.transform.root != objTransform.root)
            {
                canscrub = false;
                stick = true;
                if(grab != null && grab.Count > 0)
                {
                    grab[UnityEngine.Random.Range(0, grab.Count)].Play((objTransform.position + end.position) * 0.5f);
                }
                Target.SetParent(hits[i].collider.transform);
                Target.position = hits[i].point + hits[i].normal * 0.0025f;
                UpdCurrentLength();
                return;
            }
        }
    }
    /// <summary>
    /// Casts from the current tip position.
    /// </summary>
    public void Scan(Vector3 _vector)
    {
        if (stick)
        {
            return;
        }
        Scan(end.position, _vector);
    }
    /// <summary>
    /// For example, length 5 shows 5 in metric, or 5 × 3.28084 = 16.4 rounded to 16 in feet.
    /// </summary>
    public void UpdMaxLengthText()
    {
        if (textMaxLength != null)
        {
            for (int i = 0; i < textMaxLength.Count; i++)
            {
                if (selectedRandomUnit == 0)
                {
                    textMaxLength[i].text = Mathf.Round(length).ToString() + " " + ls.l.g(ls.w.mmeter);
                }
                else
                {
                    textMaxLength[i].text = Mathf.Round(length * 3.28084f).ToString() + " " + ls.l.g(ls.w.unitfeet);
                }
            }
        }
    }
    /// <summary>
    /// Each label sits under a cloned parent object, so the parent is destroyed.
    /// </summary>
    public void DeleteUnits()
    {
        if(units != null)
        {
            for (int i = 0; i < units.Count; i++)
            {
                if(units[i] != null)
                {
                    Destroy(units[i].transform.parent.gameObject);
                }
            }
            units.Clear();
        }
    }
    int selectedRandomUnit;
    float unitLength;
    /// <summary>
    /// Places a mark every 0.05 m in metric mode, or every 0.0635 m (2.5 inches) otherwise, up to
    /// the full length. Length 3 gives floor(3/0.05) = 60 metric labels or floor(47.2) = 47
    /// imperial ones. The label list is indexed by i as labels are added, so it must start empty,
    /// as DeleteUnits leaves it. The prefab is enabled only while cloning so that the clones start
    /// active.
    /// </summary>
    public void InitUnits()
    {
        unitTextPrefab.SetActive(true);
        if(selectedRandomUnit == 0)
        {
            unitLength = 0.05f;
        }
        else
        {
            unitLength = 0.0635f;
        }
        unitCount = Mathf.FloorToInt(length / unitLength);
        for (int i = 0; i < unitCount; i++)
        {
            units.Add(Instantiate(unitTextPrefab, unitTextPrefab.transform.position, unitTextPrefab.transform.rotation, unitTextPrefab.transform.parent).GetComponentInChildren<TextMeshPro>());
            units[i].text = GetDistString((i + 1) * unitLength, true);
        }
        unitTextPrefab.SetActive(false);
    }
    float cdist;
    float cdistLerp;
    /// <summary>
    /// Places label i at distance (i+1)*unitLength from the tip toward the housing, as a fraction
    /// of currentLength. With currentLength 0.2, the 0.05 mark sits a quarter of the way from end
    /// to start. The lerp is unclamped, so marks past the housing continue beyond it. A label is
    /// hidden once its mark lies more than its fontSize beyond currentLength. At zero length every
    /// label is hidden, which also avoids dividing by zero.
    /// </summary>
    public void UpdUnits()
    {
        if(units != null)
        {
            if(currentLength > 0)
            {
                if (segments != null && segments.Count > 0)
                {
                    for (int i = 0; i < units.Count; i++)
                    {
                        cdist = (i + 1) * unitLength;
                        cdistLerp = cdist / currentLength;
                        if (cdist > currentLength + units[i].fontSize)
                        {
                            units[i].transform.parent.gameObject.SetActive(false);
                        }
                        else
                        {
                            units[i].transform.parent.gameObject.SetActive(true);
                            units[i].transform.parent.position = Vector3.LerpUnclamped(end.position, start.position, cdistLerp);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < units.Count; i++)
                    {
                        cdist = (i + 1) * unitLength;
                        cdistLerp = cdist / currentLength;
                        if (cdist > currentLength + units[i].fontSize)
                        {
                            units[i].transform.parent.gameObject.SetActive(false);
                        }
                        else
                        {
                            units[i].transform.parent.gameObject.SetActive(true);
                            units[i].transform.parent.position = Vector3.LerpUnclamped(end.position, start.position, cdistLerp);
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < units.Count; i++)
                {
                    units[i].transform.parent.gameObject.SetActive(false);
                }
            }
        }
    }

    tosaveitemscript targetTosave;
    pickupable targetPick;
    public Vector3 endScandir;
    public Vector3 endLastPos;

    public float smoothedCalculatedSpeed;
    public bool canshoot;
    public survivalscript surv;
    public pickupable tpickupable;
    /// <summary>
    /// Per-frame driver. The order matters: variant changes are applied first, input is copied for
    /// FUpd, and the stuck or free state is updated. The end point and segments are then placed
    /// from the final length, input is cleared and the aim is reset, and sound and labels follow.
    /// Last-frame values are stored at the end for the next frame's comparisons.
    /// </summary>
    public void Upd()
    {
        pickupScript.dontDisableWhenStored = stick ? keepActice : null;
        if (randomStripe != null && selectedSegment != randomStripe.rtipus)
        {
            DeleteSegments();
            InitSegments();
        }
        if(randomLength != null)
        {
            if(selectedLength != randomLength.rtipus)
            {
                selectedLength = randomLength.rtipus;
                length = randomLengths[selectedLength];
                DeleteUnits();
                InitUnits();
                UpdMaxLengthText();
            }
        }
        else
        {
            // Without a length selector, length keeps its serialized value.
            selectedLength = 0;
        }
        if (randomSound != null)
        {
            if (selectedSound != randomSound.rtipus)
            {
                selectedSound = randomSound.rtipus;
                if (tapeMoveSource != null)
                {
                    tapeMoveSource.clip = tapeMoveClips[selectedSound];
                }
            }
        }
        else
        {
            if(selectedSound != 0)
            {
                selectedSound = 0;
                if (tapeMoveSource != null)
                {
                    tapeMoveSource.clip = tapeMoveClips[selectedSound];
                }
            }
        }
        if(randomUnit != null)
        {
            if(selectedRandomUnit != randomUnit.rtipus)
            {
                selectedRandomUnit = randomUnit.rtipus;
                DeleteUnits();
                InitUnits();
                UpdMaxLengthText();
            }
        }
        UpdCalculatedSpeed();

        // Copied for FUpd because lmb and reload are cleared before the next physics step.
        flmb = lmb;
        freload = reload;
        if (!lmb)
        {
            canscrub = true;
            canshoot = true;
        }
        CheckTarget();
        if (stick)
        {
            // Keeps the saved global position on the stuck tip so that CheckTarget can recreate
            // the anchor there.
            target = mainscript.GlobalFromUnityPos(Target.position);

            if (!lmb && !reload)
            {
                // With no input while stuck, the stored speed decays toward zero at deceleration
                // per second.
                currentSpeed = Mathf.MoveTowards(currentSpeed, 0.0f, deceleration * Time.deltaTime);
            }

            if (rb != null)
            {
                if (slideOnCollider.scrubbing2 && slideOnCollider.lastHead != null)
                {
                    move.LookAt(Target, slideOnCollider.lastHead.position - move.position);
                }
                else
                {
                    move.LookAt(Target);
                }

            }
            if (reload)
            {
                targetPick = Target.GetComponentInParent<pickupable>();
                if(targetPick != null && targetPick.tosave != null && targetPick.tosave.HasNoAttachment())
                {
                    targetPick.UnPhysicsLock();
                }
            }
            UpdCurrentLength();

            UpdCalculatedSpeed();
            targetTosave = Target.GetComponentInParent<tosaveitemscript>();
            // The target counts as held when its pickup is in a hand, in the inventory or worn, or
            // when any of the four flags on targetTosave is set.
            targetPickedup = targetTosave != null ? (targetTosave.P != null && (targetTosave.P.pickedUp || targetTosave.P.inRightHand || targetTosave.P.inInventory() > 0 || targetTosave.P.isweared()) || targetTosave.mppickedup || targetTosave.mpstored || targetTosave.mpweared || targetTosave.mpequipped) : false;
            // Releases without snapping on the frame the target becomes held. It also releases
            // while reeling in a body that is shortening, within releaseDist and faster than
            // releaseSpeed. The body is then handed to the player if their hands are empty and it
            // has a pickupable.
            if(targetPickedup && !lastTargetPickedup || trb != null && currentCalculatedSpeed < 0.0f && currentLength < releaseDist && trb.velocity.magnitude > releaseSpeed && reload)
            {
                player = GetComponentInParent<fpscontroller>();
                tpickupable = trb.GetComponent<pickupable>();
                Release(false);
                if(player != null && player.pickedUp == null && tpickupable != null)
                {
                    player.Pickup(tpickupable);
                    player.PickedupRecenter();
                }
            }
        }
        if (!stick)
        {
            if(reload)
            {
                // From rest, the first reel frame jumps straight to -startSpeed; after that it
                // speeds up by reelInAcceleration per second.
                if(currentSpeed == 0.0f)
                {
                    currentSpeed -= startSpeed;
                }
                else
                {
                    currentSpeed -= reelInAcceleration * Time.deltaTime;
                }
            }
            else if(canshoot && lmb && !lekokadva)
            {
                // Shooting likewise jumps to startSpeed from rest and then gains acceleration per
                // second.
                if(currentSpeed == 0.0f)
                {
                    currentSpeed = startSpeed;
                }
                else
                {
                    currentSpeed += acceleration * Time.deltaTime;
                }
            }
            else
            {
                currentSpeed = Mathf.MoveTowards(currentSpeed, 0.0f, deceleration * Time.deltaTime);
            }
            // A speed of 2 at 60 fps adds about 0.033 per frame, clamped to 0..length.
            currentLength = Mathf.Clamp(currentLength + currentSpeed * Time.deltaTime, 0.0f, length);
            if (currentLength < lekokadResetDist)
            {
                lekokadva = false;
            }
            UpdCalculatedSpeed();
            move.localRotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
            // Restores the tip anchor to the far point saved at the end of the previous Upd, so
            // the free tape points along start.forward.
            Target.position = mainscript.UnityPosFromGlobal(target);
            if (rb != null)
            {
                // Holder speed along the tape direction, positive when the holder moves toward the
                // tip side.
                rbspeed = Vector3.Dot(rb.velocity.normalized, (end.position - start.position).normalized) * rb.velocity.magnitude;
            }
            else
            {
                rbspeed = 0.0f;
            }
            // Sticking checks wait out stickCoolDown after a release and need some tape out. Rays
            // are stretched by rayDistMultiplier, for example 1.5, so a hit slightly beyond this
            // frame's motion is caught. They cover the tip's own travel, the holder's motion, both
            // combined, the tip's actual movement since last frame from its new and old positions,
            // and the whole tape while a button is held.
            if (currentLength > 0.0f && Time.time - lastReleaseTime >= stickCoolDown)
            {
                if(currentSpeed != 0)
                {
                    Scan((end.position - start.position).normalized * currentSpeed * Time.deltaTime * rayDistMultiplier);
                }
                if(rbspeed != 0)
                {
                    Scan(rb.velocity * Time.deltaTime * rayDistMultiplier);
                }
                if(rbspeed != 0 && currentSpeed != 0)
                {
                    Scan(((end.position - start.position).normalized * currentSpeed + rb.velocity) * Time.deltaTime * rayDistMultiplier);
                }
                endScandir = end.position - endLastPos;
                if(endScandir != Vector3.zero)
                {
                    Scan(endScandir * rayDistMultiplier);
                    Scan(endLastPos, endScandir * rayDistMultiplier);
                }
                if(lmb || reload)
                {
                    Scan(start.position, end.position - start.position);
                }
            }
        }

        rvalue = Mathf.Clamp(rvalue - Time.deltaTime, 0.0f, 1.0f);

        // Fires on the frame the tape closes. Closing at speed -5 with damageSpeed 3 and
        // damageModifier 2 deals 10 damage along -transform.forward and plays hurt; slower closes
        // play close.
        if(currentLength == 0 && lastLength != 0)
        {
            surv = GetComponentInParent<survivalscript>();
            if (surv != null && Mathf.Abs(currentSpeed) > damageSpeed)
            {
                surv.Damage(Mathf.Abs(currentSpeed) * damageModifier, -transform.forward, true);
                if(hurt != null && hurt.Count > 0)
                {
                    hurt[UnityEngine.Random.Range(0, hurt.Count)].Play(objTransform.position);
                }
            }
            else
            {
                if(close != null && close.Count > 0)
                {
                    close[UnityEngine.Random.Range(0, close.Count)].Play(objTransform.position);
                }
            }
        }
        // Zeroes the speed at either end so it does not keep building while the length is clamped.
        if(currentLength >= length && currentSpeed > 0)
        {
            currentSpeed = 0;
        }
        else if (currentLength <= 0.0f && currentSpeed < 0)
        {
            currentSpeed = 0;
        }
        // The tip is drawn at currentLength along the start-to-Target line: on the anchor while
        // stuck, along start.forward while free.
        end.position = start.position + (Target.position - start.position).normalized * currentLength;
        // Segments are spread from back to end at i/Count. With 10 segments over 2 units they sit
        // at 0, 0.2, … 1.8, each faces the next, the last faces end, and each is scaled to 0.2
        // along z.
        for (int i = 0; i < segments.Count; i++)
        {
            segments[i].position = Vector3.Lerp(back.position, end.position, Mathf.InverseLerp(0.0f, segments.Count, i));
        }
        for (int i = 0; i < segments.Count - 1; i++)
        {
            segments[i].LookAt(segments[i + 1], move.up);
        }
        segments[segments.Count - 1].LookAt(end.position, move.up);
        for (int i = 0; i < segments.Count; i++)
        {
            segments[i].localScale = new Vector3(1.0f, 1.0f, (end.position - back.position).magnitude / segments.Count);
        }
        // Input is consumed here, and the far point becomes the aim for the next frame while free.
        lmb = false;
        reload = false;
        target = mainscript.GlobalFromUnityPos(start.position + start.forward * 10000.0f);

        if (tapeMoveSource != null)
        {
            // Smoothing halves the gap to the measured speed each frame. Rises then use rate 15
            // per second and falls rate 1, so the sound comes in fast and fades slowly; below the
            // minimum speed it is muted at once.
            smoothedCalculatedSpeed = Mathf.Lerp(smoothedCalculatedSpeed, currentCalculatedSpeed, 0.5f);
            targetVolume = Mathf.Lerp(tapeMoveMinVolume, tapeMoveMaxVolume, Mathf.InverseLerp(tapeMoveMinSpeedVolume, tapeMoveMaxSpeedVolume, Mathf.Abs(smoothedCalculatedSpeed)));
            targetPicth = Mathf.Lerp(tapeMoveMinPitch, tapeMoveMaxPitch, Mathf.InverseLerp(tapeMoveMinSpeedPitch, tapeMoveMaxSpeedPitch, Mathf.Abs(smoothedCalculatedSpeed)));

            if (targetPicth > currentPicth)
            {
                currentPicth = Mathf.Lerp(currentPicth, targetPicth, 15.0f * Time.deltaTime);
            }
            else
            {
                currentPicth = Mathf.Lerp(currentPicth, targetPicth, 1.0f * Time.deltaTime);
            }

            if (targetVolume > currentVolume)
            {
                currentVolume = Mathf.Lerp(currentVolume, targetVolume, 15.0f * Time.deltaTime);
            }
            else
            {
                currentVolume = Mathf.Lerp(currentVolume, targetVolume, 1.0f * Time.deltaTime);
            }

            if (Mathf.Abs(currentCalculatedSpeed) < tapeMoveMinSpeedVolume)
            {
                currentVolume = 0.0f;
            }
            tapeMoveSource.volume = currentVolume;
            tapeMoveSource.pitch = currentPicth;
            if (currentVolume > 0)
            {
                if (!tapeMoveSource.isPlaying)
                {
                    tapeMoveSource.Play();
                    // Each restart begins at a random point in the clip.
                    tapeMoveSource.time = UnityEngine.Random.Range(0.0f, tapeMoveSource.clip.length);
                }
            }
            else
            {
                if (tapeMoveSource.isPlaying)
                {
                    tapeMoveSource.Stop();
                }
            }
        }
        UpdUnits();

        // Stored last so that the next frame's speed, closing and pickup-edge checks compare
        // against this frame.
        lastLength = currentLength;
        lastTargetPickedup = targetPickedup;
        endLastPos = end.position;
    }

    public string GetDistString()
    {
        return GetDistString(currentLength, false);
    }
    /// <summary>
    /// Metric gives three-digit centimetres, so 0.05 becomes "- 005 -" on the tape. Imperial splits
    /// inches into feet and a remainder, so 0.5 m becomes 19.69 in, shown as 1'7.7".
    /// </summary>
    public string GetDistString(float _length, bool _toTape)
    {
        if (selectedRandomUnit == 0)
        {
            if (_toTape)
            {
                return string.Format("- {0:000} -", _length * 100.0f);
            }
            else
            {
                return string.Format("{0:000} " + ls.l.g(ls.w.unitcmcentimeter), _length * 100.0f);
            }
        }
        else
        {
            double inches = _length * 39.3701;
            int feet = (int)(inches / 12.0);
            double remainingInches = inches % 12.0;
            if (_toTape)
            {
                return string.Format("- {0}'{1:0.#}\" -", feet, remainingInches);
            }
            else
            {
                return string.Format("{0}'{1:0.#}\"", feet, remainingInches);
            }
        }
    }
}
