/*
 * Runs the player's actions for a physics-driven first-person body: jumps and wall grips,
 * carrying, right-hand holding and dropping or throwing of items, walking forces with speed caps,
 * looking, duck and stand checks, pouring or drinking between tanks, camera view and field-of-view
 * changes, and sitting down in a seat. GetDir turns input into the clamped direction dir, GetM
 * turns duck input into duck flags, and Move reads both to push RB, pick a jump kind and cap the
 * horizontal speed. A carried item sits either in pickedUp or in inHandP: Pickup and
 * RightHandRelease fill pickedUp, RightHandGrip moves it to inHandP, and Drop clears it. GetIn
 * destroys RB and sets it to null, and DrawRays checks for that.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class fpscontroller : MonoBehaviour
{
    /// <summary>
    /// Reload and Unload both pass through to the weapon's Reload; the only difference is the
    /// second argument, false here and true in Unload.
    /// </summary>
    public void Reload(ammoscript pA, weaponscript pW)
    {
        pW.Reload(pA, false);
    }

    public void Unload(ammoscript pA, weaponscript pW)
    {
        pW.Reload(pA, true);
    }

    public void ADuckJump()
    {
        // Works only when duckValue is at least 0.5; at 0.49 it returns with no flags changed and
        // no force added.
        if (this.duckValue < 0.5f)
        {
            return;
        }
        this.lastDucked = true;
        this.Bduck = true;
        this.BduckJumped = true;
        // Clearing BcanDuckJump allows one duck jump; AJump and Grip set it back to true.
        this.BcanDuckJump = false;
        this.RB.AddForce(this.BodyRot.up * this.FjumpForce * this.FduckJumpM);
    }

    public void AJump()
    {
        // A ground jump gives one duck jump and one wall jump for the air, and clears BduckJumped
        // so that releasing duck in the air does not add the downward push in Move.
        this.BcanDuckJump = true;
        this.BcanWallJump = true;
        this.BduckJumped = false;
        this.RB.AddForce(this.BodyRot.up * this.FjumpForce);
    }

    public void AWallJump()
    {
        // Grip runs first so a slow fall is clamped before the upward force is added; BcanWallJump
        // is then used up until the next AJump.
        this.Grip();
        this.BcanWallJump = false;
        this.RB.AddForce(this.BodyRot.up * this.FjumpForce * this.FwallJumpM);
    }

    public void AWallJump2()
    {
        // Bwalljump2ed lets Move keep gripping while jump is held, and Move resets it when
        // grounded or gripping; this method checks no permission itself, since Move decides when
        // to call it.
        this.Bwalljump2ed = true;
        this.Grip();
        this.RB.AddForce(this.BodyRot.up * this.FjumpForce * this.FwallJumpM2);
    }

    public void Grip()
    {
        // Rising or level movement (y >= 0) never grips.
        if (this.RB.velocity.y >= 0f)
        {
            return;
        }
        // Checks total speed, not only vertical speed, so a fast sideways slide also prevents a
        // grip.
        if (this.RB.velocity.magnitude > this.FmaxGripFallSpeed)
        {
            return;
        }
        // Only the vertical part is clamped into [FGripLoose, FmaxFall]; for example, if
        // FGripLoose were -1, a y of -3 becomes -1 and x and z are kept.
        this.RB.velocity = new Vector3(this.RB.velocity.x, Mathf.Clamp(this.RB.velocity.y, this.FGripLoose, this.FmaxFall), this.RB.velocity.z);
        this.BduckJumped = false;
        this.BcanDuckJump = true;
        // Move treats griping like being grounded, so walking force and speed caps apply while it
        // is set.
        this.griping = true;
    }

    public void RightHandGrip()
    {
        // Needs a carried item that allows right-hand holding and an empty hand; any failed check
        // returns with nothing changed.
        if (this.pickedUp == null)
        {
            return;
        }
        if (!this.pickedUp.canHoldRightHand)
        {
            return;
        }
        if (this.inHandP != null)
        {
            return;
        }
        // Moves ownership from pickedUp to inHandP and clears the carry fields, so the item is
        // never in both at once.
        this.inHandP = this.pickedUp;
        this.pickedUp.inRightHand = true;
        this.inHandP.changeLayer(mainscript.s.RHLayer);
        // Kinematic with no interpolation, so the item follows the RH transform it is parented to
        // below instead of the physics step.
        this.inHandP.RB.isKinematic = true;
        this.inHandP.RB.interpolation = RigidbodyInterpolation.None;
        this.pickedUp = null;
        this.Bpickedup = false;
        this.TpickedUp = null;
        this.inHandP.transform.parent = this.RH;
        // The coroutine eases the item into its hand offset over rightHandTime; SyncInventory then
        // runs after the new state is fully set.
        base.StartCoroutine(this.RightHandGripAnimation());
        this.EquippedNow = true;
        this.inHandP.SyncInventory();
    }

    public IEnumerator RightHandGripAnimation()
    {
        this.rightHandStartTime = Time.time;
        // Stops early if inHandP becomes null, for example after RightHandRelease.
        // rightHandStartTime is a shared field, so a new grip restarts the timer for any loop
        // still running.
        while (this.inHandP != null && Time.time - this.rightHandStartTime < this.rightHandTime)
        {
            // Each frame covers a fraction dt*rightHandLerp of the remaining gap; at 0.2 it closes
            // 20% of the gap per frame, so it approaches the target and never reaches it, which is
            // why the pose is set exactly afterwards.
            this.inHandP.transform.position = Vector3.Lerp(this.inHandP.transform.position, this.RH.TransformPoint(this.inHandP.disableRHFix ? Vector3.zero : this.inHandP.RHP), this.dt * this.rightHandLerp);
            this.inHandP.transform.localRotation = Quaternion.Lerp(this.inHandP.transform.localRotation, Quaternion.Euler(this.inHandP.disableRHFix ? Vector3.zero : this.inHandP.RHR), this.dt * this.rightHandLerp);
            yield return null;
        }
        if (this.inHandP != null)
        {
            // With disableRHFix the item sits at the RH origin with zero local rotation; otherwise
            // it uses its own RHP and RHR offsets.
            this.inHandP.transform.position = this.RH.TransformPoint(this.inHandP.disableRHFix ? Vector3.zero : this.inHandP.RHP);
            this.inHandP.transform.localRotation = Quaternion.Euler(this.inHandP.disableRHFix ? Vector3.zero : this.inHandP.RHR);
        }
        yield break;
    }

    public void RightHandRelease(bool _sync)
    {
        // Anything already carried is dropped first, because the hand item is about to take the
        // pickedUp slot.
        if (this.pickedUp != null)
        {
            this.Drop();
        }
        if (this.inHandP == null)
        {
            return;
        }
        // The item is unparented and physics is turned back on, then both carry parents are moved
        // to its current pose so the carry starts where the item already is.
        this.inHandP.transform.parent = null;
        this.inHandP.RB.isKinematic = false;
        this.inHandP.RB.interpolation = mainscript.RBI();
        this.pickedUp = this.inHandP;
        this.pickedUp.changeLayer(mainscript.pickedUpLayer);
        this.TpickedUp = this.pickedUp.transform;
        this.TpickedUpParent.position = this.TpickedUp.position;
        this.TpickedUpParent2.position = this.TpickedUp.position;
        this.TpickedUpParent2.rotation = this.TpickedUp.rotation;
        this.TpickedUpParent.rotation = this.TpickedUp.rotation;
        this.Bpickedup = true;
        this.pickedUp.inRightHand = false;
        // The item is kept in lastinHandP so it can still be synced after inHandP is cleared.
        this.lastinHandP = this.inHandP;
        this.inHandP = null;
        this.BcanRightHandGrip = false;
        this.BcanRecenter = false;
        // With _sync false the state changes but SyncInventory is not called.
        if (!_sync)
        {
            return;
        }
        this.lastinHandP.SyncInventory();
    }

    public void Pickup(pickupable p, Vector3 point)
    {
        this.Pickup(p);
        // Marks the contact point with the camera's rotation, then parents it to the item so it
        // moves with it; Drop puts it back under TpickedUpParent.
        this.pickedUpPoint.position = point;
        this.pickedUpPoint.rotation = this.Cam.transform.rotation;
        this.pickedUpPoint.parent = p.transform;
    }

    public void Pickup(pickupable p)
    {
        this.BnowPickedUp = true;
        // Movement lock timers are reset to VMoveLockTime, as Drop also does.
        this.VMoveLHValue = this.VMoveLockTime;
        this.VMoveRHValue = this.VMoveLockTime;
        // The item goes into the selected slot only if that slot is empty and the item allows
        // inventory; otherwise it is carried without being stored.
        if (this.inventory[this.selectedInv] == null && p.canInventory)
        {
            this.inventory[this.selectedInv] = p;
            mainscript.s.RefreshInventory();
        }
        this.releasedF = false;
        this.Bpickedup = true;
        p.Pickup();
        this.pickedUp = p;
        this.TpickedUp = p.transform;
        // Both carry parents are moved to the item's pose so the hold begins without a jump.
        this.TpickedUpParent.position = this.TpickedUp.position;
        this.TpickedUpParent2.position = this.TpickedUp.position;
        this.TpickedUpParent2.rotation = this.TpickedUp.rotation;
        this.TpickedUpParent.rotation = this.TpickedUp.rotation;
        this.pickedUp.SyncInventory();
    }

    public void UpdPPos(Vector3 _pos, Quaternion _rot)
    {
        // Does nothing when nothing is carried.
        if (this.pickedUp != null)
        {
            this.TpickedUpParent.position = _pos;
            this.TpickedUpParent2.position = _pos;
            this.TpickedUpParent.rotation = _rot;
            this.TpickedUpParent2.rotation = _rot;
        }
    }

    public void Drop()
    {
        // Drops as a normal, not destroyed, item.
        this.Drop(false);
    }

    public void Drop(bool isDestroyed)
    {
        // Does nothing when nothing is carried.
        if (this.pickedUp == null)
        {
            return;
        }
        this.VMoveLHValue = this.VMoveLockTime;
        this.VMoveRHValue = this.VMoveLockTime;
        // Puts pickedUpPoint back under TpickedUpParent at that parent's pose, undoing the
        // parenting to the item done by Pickup(p, point).
        this.pickedUpPoint.position = this.TpickedUpParent.position;
        this.pickedUpPoint.rotation = this.TpickedUpParent.rotation;
        this.pickedUpPoint.parent = this.TpickedUpParent;
        // When isDestroyed is true the item's parent is left as it is.
        if (!isDestroyed)
        {
            this.pickedUp.transform.parent = base.transform;
            this.pickedUp.transform.parent = null;
        }
        // Clears every inventory slot that refers to the item, so duplicate entries are removed as
        // well.
        for (int i = 0; i < this.inventory.Count; i++)
        {
            if (this.inventory[i] == this.pickedUp)
            {
                this.inventory[i] = null;
            }
        }
        this.weightM = 1f;
        this.weightM2 = 1f;
        this.releasedF = false;
        this.TpickedUp = null;
        // Throws only when throwForce is strictly above minThrowForce, with force along Th.forward
        // times throwForceM; a value equal to the minimum gives a plain drop.
        if (this.throwForce > this.minThrowForce)
        {
            this.pickedUp.Drop(this.Th.forward * this.throwForce * this.throwForceM);
        }
        else
        {
            this.pickedUp.Drop();
        }
        this.throwForce = 0f;
        // Kept in lastPickedup so it can be synced after pickedUp is cleared; the sync happens
        // only while syncScript reports a connection.
        this.lastPickedup = this.pickedUp;
        this.pickedUp = null;
        this.Bpickedup = false;
        if (syncScript.IsConnected())
        {
            this.lastPickedup.SyncInventory(true);
        }
    }

    public void Move()
    {
        if (this.input.jump)
        {
            // Holding jump keeps a grip only when canwalljump senses, canwalljump2 does not, and a
            // second wall jump has been made; in every other case griping is cleared on each call.
            if (!this.canwalljump2.sensed && this.canwalljump.sensed && this.Bwalljump2ed)
            {
                this.Grip();
            }
            else
            {
                this.griping = false;
            }
        }
        else
        {
            this.griping = false;
        }
        // Duck pressed this frame triggers a duck jump when airborne with one left, or when jump
        // is held with one left; ADuckJump still needs duckValue of at least 0.5.
        if (this.input.duckDown && ((!this.BcanJump && this.BcanDuckJump) || (this.BcanDuckJump && this.input.jump)))
        {
            this.ADuckJump();
        }
        // The grounded branch; gripping uses it too, but skips head bob and step sounds.
        if (this.BcanJump || this.griping)
        {
            if (!this.griping)
            {
                if (this.dir != Vector3.zero)
                {
                    // Speed is taken relative to the interior body by subtracting magnitudes, so
                    // riding at 10 while moving at 12 bobs as if moving at 2.
                    this.tempRBfloat = this.RB.velocity.magnitude;
                    if (this.interiorRB != null)
                    {
                        this.tempRBfloat -= this.interiorRB.velocity.magnitude;
                    }
                    // The bob phase grows by a fixed rate per second plus a part that grows with
                    // speed, so faster movement gives faster steps.
                    this.currentAdd = this.dt * this.walkBobSpeed + this.tempRBfloat * this.walkBobSpeedRB * this.dt;
                    this.walkBobState += this.currentAdd;
                    // GetDir also sets forward for strafing, so sideways movement advances
                    // walkAnimationState too.
                    if (this.forward)
                    {
                        this.walkAnimationState += this.currentAdd * this.walkSpeedModifier;
                    }
                    else if (this.backward)
                    {
                        this.walkAnimationState -= this.currentAdd * this.walkSpeedModifier;
                    }
                    this.ws = Mathf.Sin(this.walkBobState) * this.maxWalkBob;
                    // ws is always computed and used for step sounds; the head offset only uses it
                    // when head bob is turned on in settings.
                    this.TStandHeadPos.localPosition = new Vector3(0f, this.TdefStandPos.localPosition.y + ((!settingsscript.s.S.BWalkHeadBob) ? 0f : this.ws), 0f);
                }
                // Plays one step each time the bob wave falls to -walkbobSoundF; wdown resets when
                // it rises again. Running adds 0.15 to the step value.
                if (this.ws <= -this.walkbobSoundF)
                {
                    if (!this.wdown)
                    {
                        this.wdown = true;
                        this.stepScript.Step(this.duckValue + (this.Brun ? 0.15f : 0f));
                    }
                }
                else
                {
                    this.wdown = false;
                }
                this.Bwalljump2ed = false;
            }
            if (this.input.jumpDown)
            {
                this.releasedJump = false;
                this.AJump();
            }
            // With auto-run on, the run key works in reverse: moving without holding it runs, and
            // holding it walks.
            if (settingsscript.s.S.BAutoRun)
            {
                this.Brun = (!this.input.run && this.input.moving);
            }
            else
            {
                this.Brun = this.input.run;
            }
            // Duck blend: between ctrlDuckValue and 1 the factor goes from FduckM to 1, and below
            // that from FProneM to FduckM. For example, ctrlDuckValue 0.5 and duckValue 0.75 give
            // halfway between FduckM and 1, which is then multiplied by weightM, FrunM when
            // running and FGripM when gripping.
            this.FmaxSpeed = this.FdefMaxSpeed * this.weightM * (this.Brun ? this.FrunM : 1f) * ((this.duckValue >= this.ctrlDuckValue) ? Mathf.Lerp(this.FduckM, 1f, Mathf.InverseLerp(this.ctrlDuckValue, 1f, this.duckValue)) : Mathf.Lerp(this.FProneM, this.FduckM, Mathf.InverseLerp(0f, this.ctrlDuckValue, this.duckValue))) * (this.griping ? this.FGripM : 1f);
            if (this.griping)
            {
                // While gripping, the force is the gap between wanted and current velocity,
                // flattened to the world horizontal, so it steers toward the target instead of
                // adding to it.
                this.forcedir = Vector3.ProjectOnPlane(this.dir * this.FspeedM - this.RB.velocity, Vector3.up);
            }
            else
            {
                this.forcedir = this.dir * this.FspeedM;
            }
            if (this.pushgripping)
            {
                // While push-gripping, the force goes to the car at the player's position, along
                // dir flattened to the car's plane, and the player's own velocity is not changed.
                this.pushgrip.car.RB.AddForceAtPosition(Vector3.ProjectOnPlane(this.dir, this.pushgrip.car.transform.up).normalized * this.FspeedM * this.pushgripForce, base.transform.position);
            }
            else if (this.interiorRB == null)
            {
                this.RB.velocity += this.forcedir;
            }
            else
            {
                // The divisor is interior speed times the angle share (0 at 0°, 1 at 180°).
                // Pushing straight against an interior moving at 10 divides the force by 10;
                // pushing the same way gives 0, and the full force is added.
                float pushDivisor = this.interiorRB.velocity.magnitude * Mathf.InverseLerp(0f, 180f, Vector3.Angle(this.forcedir, this.interiorRB.velocity));
                if (pushDivisor > 0f)
                {
                    this.RB.velocity += this.forcedir / pushDivisor;
                }
                else
                {
                    this.RB.velocity += this.forcedir;
                }
            }
        }
        else
        {
            if (this.input.duckUp || this.spaceducked)
            {
                // Releasing duck, or spaceducked set by GetM, adds the downward push once after a
                // duck jump, because BduckJumped is cleared.
                this.spaceducked = false;
                if (this.BduckJumped)
                {
                    this.BduckJumped = false;
                    this.RB.AddForce(-this.BodyRot.up * this.FjumpForce * this.FinverseDuck);
                }
            }
            if (this.input.jumpDown)
            {
                // Air jump order: with no wall sensed, a duck jump if one is left; with a wall and
                // a wall jump left, a wall jump; with the wall jump used, the second wall jump
                // when canwalljump2 does not sense, and otherwise a duck jump.
                if (!this.canwalljump.sensed)
                {
                    if (this.BcanDuckJump)
                    {
                        this.spaceDuck = true;
                        this.ADuckJump();
                    }
                }
                else if (this.BcanWallJump)
                {
                    if (this.canwalljump.sensed)
                    {
                        this.AWallJump();
                    }
                    else
                    {
                        this.spaceDuck = true;
                        this.ADuckJump();
                    }
                }
                else if (!this.canwalljump2.sensed)
                {
                    this.AWallJump2();
                }
                else if (this.BcanDuckJump)
                {
                    this.spaceDuck = true;
                    this.ADuckJump();
                }
            }
            this.RB.AddForce(this.dir * this.FairM * this.dt);
            if (this.HasTapeStuckToHeavier())
            {
                // With HasTapeStuckToHeavier true, both the cap and the takeoff speed are raised
                // to full run speed.
                this.FmaxSpeed = (this.speedWhenJumped = this.FdefMaxSpeed * this.FrunM);
            }
            else
            {
                // Otherwise the air cap cannot go above the speed recorded on the ground; for
                // example, leaving the ground at 4 with FmaxSpeed 6 caps it at 4.
                this.FmaxSpeed = Mathf.Clamp(this.FmaxSpeed, -this.speedWhenJumped, this.speedWhenJumped);
            }
        }
        this.vxy = Vector3.ProjectOnPlane(this.RB.velocity, this.BodyRot.up);
        // The vertical part along BodyRot.up is taken from velocity limited to FmaxFall, which
        // caps the fall speed; it is added back after the horizontal clamp.
        this.vz = Vector3.Project(Vector3.ClampMagnitude(this.RB.velocity, this.FmaxFall), this.BodyRot.up);
        if (this.interior && this.interiorsens.T.transform.root.GetComponent<Rigidbody>() != null)
        {
            Vector3 velocity = this.interiorsens.T.transform.root.GetComponent<Rigidbody>().velocity;
            // Inside a moving body the horizontal cap is raised by that body's speed times how
            // well the directions line up: with a vehicle at 20, moving its way (0°) allows 20
            // plus FmaxSpeed, and at 90° or more only FmaxSpeed.
            this.RB.velocity = Vector3.ClampMagnitude(new Vector3(this.RB.velocity.x, 0f, this.RB.velocity.z), velocity.magnitude * Mathf.InverseLerp(90f, 0f, Vector3.Angle(this.RB.velocity, velocity)) + this.FmaxSpeed);
        }
        else
        {
            this.RB.velocity = Vector3.ClampMagnitude(new Vector3(this.RB.velocity.x, 0f, this.RB.velocity.z), this.FmaxSpeed);
        }
        this.RB.velocity += this.vz;
        if (this.BcanJump)
        {
            this.speedWhenJumped = this.RB.velocity.magnitude;
        }
    }

    public float Sight()
    {
        // Returns 0.1 with binoculars, 0.4 while zoom is held or while rmb is held with nothing
        // carried, and 1 otherwise.
        return (!this.Bbinoculars) ? ((!this.input.zoom && (!(this.pickedUp == null) || !this.input.rmb)) ? 1f : 0.4f) : 0.1f;
    }

    public void Look(bool xlook, bool ylook)
    {
        float sight = this.Sight();
        if (ylook)
        {
            // Subtracting turns a positive LOOKY into a negative x-euler, which tilts the view
            // upward; pitch is clamped to ±89 below so it never reaches straight up or down.
            this.FyRot -= this.LOOKY * sight;
        }
        if (this.Bsitting)
        {
            if (xlook)
            {
                this.FxRot += this.LOOKX * sight;
            }
            // Seated yaw is kept in FxRot and limited to ±rotLimit unless the seat allows turning
            // without limits.
            if (!this.seat.limitLessRot)
            {
                this.FxRot = Mathf.Clamp(this.FxRot, -this.seat.rotLimit, this.seat.rotLimit);
            }
            this.FyRot = Mathf.Clamp(this.FyRot, -89f, 89f);
            if (mainscript.IsVR())
            {
                // In VR only the change in FxRot since the last call is applied, turning THeadLean
                // around the body's up axis.
                this.THeadLean.Rotate(this.BodyRot.up, this.FxRot - this.lastFxRot, Space.World);
                this.lastFxRot = this.FxRot;
            }
            else
            {
                this.Th.localEulerAngles = new Vector3(this.FyRot, this.FxRot, 0f);
            }
        }
        else
        {
            if (xlook)
            {
                // Standing yaw turns the whole body, and the head only pitches.
                this.BodyRot.Rotate(0f, this.LOOKX * sight, 0f);
            }
            this.FyRot = Mathf.Clamp(this.FyRot, -89f, 89f);
            if (!mainscript.IsVR())
            {
                this.Th.localEulerAngles = new Vector3(this.FyRot, 0f, 0f);
            }
        }
    }

    public void GetDir()
    {
        this.forward = false;
        this.backward = false;
        this.dir = Vector3.zero;
        if (this.pushgripping)
        {
            // While push-gripping, only forward and back input count, along the pushed object's
            // root forward, then the result is turned by steerValue times the car's steerAngle
            // around world Y.
            this.moveFBAxis = this.pushgrip.transform.root.forward;
            if (this.input.forward > 0f)
            {
                this.forward = true;
                this.dir += this.moveFBAxis * this.input.forward;
            }
            if (this.input.backward > 0f)
            {
                this.backward = true;
                this.dir += -this.moveFBAxis * this.input.backward;
            }
            this.dir = Quaternion.Euler(0f, this.pushgrip.steerValue * this.pushgrip.car.steerAngle, 0f) * this.dir;
        }
        else
        {
            if (mainscript.IsVR())
            {
                // Flattening the camera forward would give a zero vector when it lines up exactly
                // with the body's up, so camera up is used instead, with its sign flipped to
                // match; camera right is handled the same way. Only exact equality is checked.
                if (this.mainCam.transform.forward == this.BodyRot.up)
                {
                    this.moveFBAxis = Vector3.ProjectOnPlane(-this.mainCam.transform.up, this.BodyRot.up).normalized;
                }
                else if (this.mainCam.transform.forward == -this.BodyRot.up)
                {
                    this.moveFBAxis = Vector3.ProjectOnPlane(this.mainCam.transform.up, this.BodyRot.up).normalized;
                }
                else
                {
                    this.moveFBAxis = Vector3.ProjectOnPlane(this.mainCam.transform.forward, this.BodyRot.up).normalized;
                }
                if (this.mainCam.transform.right == this.BodyRot.up)
                {
                    this.moveRLAxis = Vector3.ProjectOnPlane(-this.mainCam.transform.up, this.BodyRot.up).normalized;
                }
                else if (this.mainCam.transform.right == -this.BodyRot.up)
                {
                    this.moveRLAxis = Vector3.ProjectOnPlane(this.mainCam.transform.up, this.BodyRot.up).normalized;
                }
                else
                {
                    this.moveRLAxis = Vector3.ProjectOnPlane(this.mainCam.transform.right, this.BodyRot.up).normalized;
                }
            }
            else
            {
                this.moveFBAxis = this.BodyRot.forward;
                this.moveRLAxis = this.BodyRot.right;
            }
            if (this.input.left > 0f)
            {
                // Strafing also sets forward, which drives the forward walk animation.
                this.forward = true;
                this.dir += -this.moveRLAxis * this.input.left;
            }
            if (this.input.right > 0f)
            {
                this.forward = true;
                this.dir += this.moveRLAxis * this.input.right;
            }
            if (this.input.forward > 0f)
            {
                this.forward = true;
                this.dir += this.moveFBAxis * this.input.forward;
            }
            if (this.input.backward > 0f)
            {
                this.backward = true;
                this.dir += -this.moveFBAxis * this.input.backward;
            }
        }
        // Limits length to 1 so diagonals are not faster: forward 1 plus right 1 gives length √2,
        // which is scaled to 1.
        this.dir = Vector3.ClampMagnitude(this.dir, 1f);
    }

    public void GetM()
    {
        // getup is set when duck is released after a duck; lastDucked is not cleared here.
        if (this.input.duckUp && this.lastDucked)
        {
            this.getup = true;
        }
        if (this.input.duckDown)
        {
            this.lastDucked = true;
        }
        // Holding duck keeps Bduck on and cancels getup; after release Bduck stays only while
        // spaceDuck is active.
        if (this.input.duck)
        {
            this.getup = false;
            this.Bduck = true;
        }
        else if (!this.spaceDuck)
        {
            this.Bduck = false;
        }
        // Releasing jump ends spaceDuck and sets spaceducked, which Move uses once for the
        // downward push.
        if (!this.input.jump && this.spaceDuck)
        {
            if (this.lastDucked)
            {
                this.getup = true;
            }
            this.spaceDuck = false;
            this.spaceducked = true;
        }
    }

    public void DrawRays()
    {
        Debug.DrawRay(this.BodyRot.position, this.forcedir * this.FrayMf, Color.blue);
        Debug.DrawRay(this.BodyRot.position, this.dir * this.FrayMd, Color.yellow);
        // RB is null after GetIn, so the velocity ray is skipped while seated.
        if (this.RB != null)
        {
            Debug.DrawRay(this.BodyRot.position, this.RB.velocity * this.FrayMr, Color.red);
        }
    }

    public bool CanDuck()
    {
        // Never while tuning, paused, reloading or humming; with an item carried, only while lean
        // is held and rmb is not.
        return !this.BcanTune && !mainscript.s.pauseMenuOpen && !this.reloading && !this.humming && ((this.input.lean && this.Bpickedup && !this.input.rmb) || !this.Bpickedup);
    }

    public float CanStandUp(float pF)
    {
        if (mainscript.s.pauseMenuOpen)
        {
            return 0f;
        }
        float standHeight = 0f;
        // Sensors are checked in list order, and the first one that senses stops the loop; each
        // clear sensor allows up to its F minus duckValue, so the last clear one before a block
        // decides. For example, with sensors at F 0.5 and 1.0, none sensed, duckValue 0.3 and pF
        // 1, the result is 0.7; if the first one senses, the result is 0.
        for (int i = 0; i < this.sensList.Count; i++)
        {
            if (this.sensList[i].S.sensed)
            {
                break;
            }
            standHeight = Mathf.Clamp(pF, 0f, this.sensList[i].F - this.duckValue);
        }
        return Mathf.Clamp(standHeight, 0f, 1f);
    }

    public bool CanPickupSit(pickupable p)
    {
        // Standing never limits pickup.
        if (!this.Bsitting)
        {
            return true;
        }
        if (this.Bsitting)
        {
            if (p != null)
            {
                if (!p.cantPickupWhileSitting)
                {
                    if (!(this.seat.tosave == null))
                    {
                        // When tosave is set, this comes down to: return canPickupItself only when
                        // the seat's tosave.P is p itself; any other item may be picked up.
                        if (!(this.seat.tosave != null) || (!(this.seat.tosave.P == null) && (!(this.seat.tosave.P != null) || !(this.seat.tosave.P != p))))
                        {
                            return p.canPickupItself;
                        }
                    }
                    return true;
                }
                return false;
            }
            return false;
        }
        return false;
    }

    public bool MountFunc(partslotscript p)
    {
        // Sets the prompt text and BcanMount on every call, even when no mount happens.
        this.StringMountDismount = ls.l.g(ls.w.mount);
        this.BcanMount = true;
        if (this.input.mountUp)
        {
            this.nowMounted = true;
            // The held item is saved before Drop, which clears pickedUp, and its attachable is
            // then passed to Craft.
            pickupable heldItem = this.pickedUp;
            this.Drop();
            p.Craft(heldItem.tosave.attachable);
            return true;
        }
        return false;
    }

    public void DrinkFill(tankscript fromTank, tankcapscript toCap, bool _drink)
    {
        // The amount is pourSpeed × valve × deltaTime × flowA and flows only while lmb is held
        // with the cursor locked, the target is not full and the source is not empty.
        this.canFill2 = (this.selectedCap != this.drink);
        if (this.input.lmb && mainscript.s.crsrLocked && toCap.Tank.F.GetAmount() < toCap.Tank.F.maxC && fromTank.F.GetAmount() > 0f)
        {
            float amount = mainscript.s.pourSpeed * toCap.valve * Time.deltaTime * toCap.flowA;
            if (_drink)
            {
                amount *= this.drinkModifier;
                // The filter is rebuilt on every drink: water only when thirsty, blood only when
                // hurt, milk when water, hp or food is below its maximum.
                this.drinkFilter.Clear();
                if (this.survival.water < this.survival.maxWater)
                {
                    this.drinkFilter.Add(mainscript.fluidenum.water);
                }
                if (this.survival.hp < this.survival.maxHp)
                {
                    this.drinkFilter.Add(mainscript.fluidenum.blood);
                }
                if (this.survival.water < this.survival.maxWater || this.survival.hp < this.survival.maxHp || this.survival.food < this.survival.maxFood)
                {
                    this.drinkFilter.Add(mainscript.fluidenum.milk);
                }
                // Effects use the source's fluid shares times amount, worked out before pouring
                // and separate from the filter. For example, amount 1 from a tank half water and
                // half oil gives Drink(0.5) and Damage(0.5 × carFluidsDamage).
                this.survival.Eat(amount * fromTank.F.GetPercent(mainscript.fluidenum.milk) * this.survival.milkToFoodRatio, 0f, amount * fromTank.F.GetPercent(mainscript.fluidenum.milk) * this.survival.milkToHpRatio, amount * fromTank.F.GetPercent(mainscript.fluidenum.milk) * this.survival.milkToWaterRatio);
                this.survival.Drink(amount * fromTank.F.GetPercent(mainscript.fluidenum.water));
                this.survival.Heal(amount * fromTank.F.GetPercent(mainscript.fluidenum.blood) * this.survival.bloodToHpRatio, false);
                this.survival.Heal(amount * fromTank.F.GetPercent(mainscript.fluidenum.alcohol) * this.survival.alcoholHeal, false);
                this.survival.ConvWaterToPiss(amount * fromTank.F.GetPercent(mainscript.fluidenum.alcohol) * this.survival.alcoholConvertToPiss);
                this.survival.Damage(amount * fromTank.F.GetPercent(mainscript.fluidenum.oil) * this.survival.carFluidsDamage, Vector3.zero, false);
                this.survival.Damage(amount * fromTank.F.GetPercent(mainscript.fluidenum.gas) * this.survival.carFluidsDamage, Vector3.zero, false);
                this.survival.Damage(amount * fromTank.F.GetPercent(mainscript.fluidenum.diesel) * this.survival.carFluidsDamage, Vector3.zero, false);
            }
            // When a source is over 25% oil and the target is slowOil, the flow is scaled by the
            // target's current amount once that is above 0.05 and not pure oil; amount 0.2, target
            // 2 and modifier 0.05 give 0.02, never below 0.0001 or above the original.
            if (fromTank.F.GetPercent(mainscript.fluidenum.oil) > 0.25f && toCap.Tank.slowOil)
            {
                this.speedAmount = toCap.Tank.F.GetAmount();
                if (this.speedAmount > 0.05f && toCap.Tank.F.GetPercent(mainscript.fluidenum.oil) < 1f)
                {
                    amount = Mathf.Clamp(amount * this.speedAmount * mainscript.s.slowOilModifier, 0.0001f, amount);
                }
            }
            // The fourth argument is true only for drinking while water or hp is below its
            // maximum; both tanks are then updated.
            toCap.Tank.F.pour(fromTank.F, amount, true, _drink && (this.survival.water < this.survival.maxWater || this.survival.hp < this.survival.maxHp), this.drinkFilter);
            toCap.Filling();
            toCap.PlayFillSound();
            toCap.Tank.Upd(false);
            fromTank.Upd(false);
        }
    }

    public void CalcUsableAxis(usablescript u, float X, float Y, out float x, out float y)
    {
        if (u.relativeRot)
        {
            // MouseAxis is turned into a world direction on MouseT's axes, and the look input is
            // mapped through the head's forward and right; both outputs are the single projection,
            // so axis (0,0,1) on a MouseT facing the head's forward gives x = y = Y.
            Vector3 mouseAxis = u.MouseT.right * u.MouseAxis.x + u.MouseT.up * u.MouseAxis.y + u.MouseT.forward * u.MouseAxis.z;
            Vector3 lookInput = this.Th.forward * Y + this.Th.right * X;
            x = (y = Vector3.Dot(lookInput, mouseAxis));
            return;
        }
        if (u.relativeRot2)
        {
            Vector3 mouseAxisX = u.MouseT2.right * u.MouseAxis2X.x + u.MouseT2.up * u.MouseAxis2X.y + u.MouseT2.forward * u.MouseAxis2X.z;
            float alignX = Vector3.Dot(this.Th.right, mouseAxisX);
            // If the head's right is almost perpendicular to the axis (|dot| ≤ 0.2), raw X is used
            // instead of a scale near zero.
            if (Mathf.Abs(alignX) > 0.2f)
            {
                x = alignX * X;
            }
            else
            {
                x = X;
            }
            Vector3 mouseAxisY = u.MouseT2.right * u.MouseAxis2Y.x + u.MouseT2.up * u.MouseAxis2Y.y + u.MouseT2.forward * u.MouseAxis2Y.z;
            float alignUp = Vector3.Dot(this.Th.up, mouseAxisY);
            float alignForward = Vector3.Dot(this.Th.forward, mouseAxisY);
            // For y, whichever of the head's up or forward lines up better with the axis is used,
            // and a negative dot flips the input.
            if (Mathf.Abs(alignUp) > Mathf.Abs(alignForward))
            {
                y = alignUp * Y;
                return;
            }
            y = alignForward * Y;
            return;
        }
        else
        {
            // Without relative rotation the input passes through unchanged.
            x = X;
            y = Y;
            return;
        }
    }

    public void SwitchToCockpitView(bool _VRCamoffset)
    {
        mainscript.s.PPVSunGlasses.enabled = settingsscript.s.S.BEnableSunGlassesEffects;
        this.wearedRenderer.make = true;
        this.switchedCam = true;
        this.camView = false;
        this.drinkCol.enabled = true;
        // Sets pumpkinhead objects back to layer 12, the value SwitchToOutsideView changes to 17.
        for (int i = 0; i < this.pumpkinhead.Length; i++)
        {
            this.pumpkinhead[i].layer = 12;
        }
        if (_VRCamoffset && mainscript.IsVR())
        {
            // In VR this restores the camera offset that SwitchToOutsideView saved when entering
            // the outside view.
            this.SetCamParent(this.THeadLean);
            this.CamParent.localPosition = this.vrCamOffsetBeforeOutside;
            this.CamParent.localRotation = this.vrCamRotOffsetBeforeOutside;
        }
    }

    public void SwitchToOutsideView()
    {
        // The VR camera offset is saved only when not coming from the drop cam, so the offset
        // saved before the drop cam is kept.
        if (mainscript.IsVR() && !this.camViewBeforeDropCam)
        {
            this.vrCamOffsetBeforeOutside = this.CamParent.localPosition;
            this.vrCamRotOffsetBeforeOutside = this.CamParent.localRotation;
        }
        for (int i = 0; i < this.pumpkinhead.Length; i++)
        {
            this.pumpkinhead[i].layer = 17;
        }
        this.switchedCam = true;
        if (this.Bsitting)
        {
            this.camView = true;
            this.drinkCol.enabled = false;
        }
        if (this.seat != null)
        {
            if (this.seat.rootOrigin)
            {
                // FromToRotation is applied on top of the current rotation, lining up the up axis
                // with the seat or its root while keeping heading as far as possible.
                this.CarCamParent.rotation = Quaternion.FromToRotation(this.CarCamParent.up, this.seat.transform.root.up) * this.CarCamParent.rotation;
            }
            else
            {
                this.CarCamParent.rotation = Quaternion.FromToRotation(this.CarCamParent.up, this.seat.transform.up) * this.CarCamParent.rotation;
            }
        }
        else
        {
            // With no seat the layers go back to 12, so layer 17 only stays while seated.
            for (int j = 0; j < this.pumpkinhead.Length; j++)
            {
                this.pumpkinhead[j].layer = 12;
            }
        }
        // Worn items and the sunglasses effect are shown only when otherView() is false.
        this.wearedRenderer.make = !this.otherView();
        mainscript.s.PPVSunGlasses.enabled = (!this.otherView() && settingsscript.s.S.BEnableSunGlassesEffects);
    }

    public void SwitchBackFromDropCam()
    {
        this.dropCamFollow = false;
        this.dropCam = false;
        // Goes back to whichever view camViewBeforeDropCam records, and the cockpit path restores
        // the saved VR offset.
        if (this.camViewBeforeDropCam)
        {
            this.SwitchToOutsideView();
            return;
        }
        this.SwitchToCockpitView(true);
    }

    private void LateUpdate()
    {
        // Unity runs LateUpdate after every Update, so with binoculars the camera parent follows
        // CamR's final pose, and mirrors are updated from the final camera position each frame.
        if (this.Bbinoculars)
        {
            this.MoveCamParent(this.currentTavcso.CamR.transform.position);
            this.RotateCamParent(this.currentTavcso.CamR.transform.rotation);
        }
        mainscript.s.MirrorsUpdate(this.Cam.transform.position, this.Cam);
    }

    public void SetAllCamFov()
    {
        // With binoculars their currentFov replaces the stored value, and every camera gets one
        // FOV so their images line up.
        if (this.Bbinoculars)
        {
            this.currentFieldOfView = this.currentTavcso.currentFov;
        }
        this.Cam.fieldOfView = this.currentFieldOfView;
        this.farCamera.fieldOfView = this.currentFieldOfView;
        // The far and sky cameras run only while Cam is enabled and their own setting is on.
        this.farCamera.enabled = (this.Cam.enabled && settingsscript.s.S.GetDistantTerrain());
        this.skyCamera.fieldOfView = this.currentFieldOfView;
        this.skyCamera.enabled = (this.Cam.enabled && settingsscript.s.S.BSkyObjs);
        this.mainCam.fieldOfView = this.currentFieldOfView;
        this.saveScreenshotCam.fieldOfView = this.currentFieldOfView;
        this.mainCam.enabled = this.Cam.enabled;
        // s3d is updated only when IStereo3D is above 0.
        if (settingsscript.s.S.IStereo3D > 0)
        {
            this.s3d.UpdFov(this.currentFieldOfView);
        }
    }

    public void SetAllCamFov(float fov)
    {
        // Stores the value first so later calls to SetAllCamFov() keep it.
        this.currentFieldOfView = fov;
        this.SetAllCamFov();
    }

    public void SetSkyColor(Color _color)
    {
        // Stores the color, so SetSkyColor() can apply it again later to all four cameras.
        this.camBGColor = _color;
        this.SetSkyColor();
    }

    public void SetSkyColor()
    {
        this.mainCam.backgroundColor = this.camBGColor;
        this.Cam.backgroundColor = this.camBGColor;
        this.farCamera.backgroundColor = this.camBGColor;
        this.skyCamera.backgroundColor = this.camBGColor;
    }

    public void GetIn(seatscript _u)
    {
        this.standLean = false;
        this.StopPushGripping();
        this.sat = true;
        // Leaves any current seat first and records it in lastSeat and currentlastSeat.
        if (this.seat != null)
        {
            this.seat.GetOut();
            this.lastSeat = this.seat;
            this.currentlastSeat = this.seat;
        }
        this.seat = _u;
        if (this.seat.transform.root.GetComponent<Rigidbody>() != null)
        {
            // The seat's root body is pushed down at the player's position by mass ×
            // FCarSitWeightM, scaled by root mass from 0 to 1000; a 500 mass body gets half, and
            // 1000 or more gets all of it.
            this.seat.transform.root.GetComponent<Rigidbody>().AddForceAtPosition(Vector3.down * this.mass.Mass() * this.FCarSitWeightM * Mathf.InverseLerp(0f, 1000f, this.seat.transform.root.GetComponent<Rigidbody>().mass), this.BodyRot.position);
        }
        this.Bsitting = true;
        this.Bduck = false;
        _u.GetIn();
        if (this.seat.Car != null)
        {
            this.Car = (this.lastCar = this.seat.Car);
            this.currentCar = (mainscript.s.currentCar = this.Car.carType);
        }
        else
        {
            this.lastCar = null;
        }
        this.THeadLean.position = this.TStandHeadPos.position;
        foreach (Collider collider in this.C)
        {
            collider.gameObject.layer = 10;
        }
        // Head world position and angles are saved before the body moves to sitPos and then put
        // back, so the view does not jump.
        Vector3 headPos = this.Th.position;
        base.transform.position = _u.sitPos.position;
        Vector3 headEuler = this.Th.eulerAngles;
        this.BodyRot.rotation = _u.sitPos.rotation;
        this.Th.eulerAngles = headEuler;
        if (!mainscript.IsVR())
        {
            // Outside VR, FxRot becomes the head's signed yaw from the seat's forward, so Look's
            // seated clamp starts from the current view.
            this.FxRot = Vector3.SignedAngle(this.seat.transform.forward, Vector3.ProjectOnPlane(this.Th.forward, this.seat.transform.up), this.seat.transform.up);
        }
        this.Th.position = headPos;
        base.transform.parent = _u.sitPos.transform;
        if (!mainscript.IsVR())
        {
            this.MoveCamParent(headPos);
        }
        else
        {
            // In VR, yaw is zeroed only when no seat was left just before, and pitch is set to the
            // seat's default.
            if (this.currentlastSeat == null)
            {
                this.FxRot = 0f;
            }
            this.FyRot = this.seat.defYrot;
        }
        this.seat.UpdMass();
        if (this.lastSeat != null && this.seat != this.lastSeat)
        {
            this.lastSeat.UpdMass();
        }
        this.currentlastSeat = null;
        // Object.Destroy takes effect at the end of the frame; RB is set to null right away so
        // this code sees no body while seated.
        UnityEngine.Object.Destroy(this.RB);
        this.RB = null;
    }

    public void StopPushGripping()
    {
        this.pushgripping = false;
        // Releases the push target by marking it not in use, and destroys the joint if there is
        // one.
        if (this.pushgrip != null)
        {
            this.pushgrip.inuse = false;
            this.pushgrip = null;
        }
        if (this.pushGripJoint != null)
        {
            UnityEngine.Object.Destroy(this.pushGripJoint);
        }
    }
}
