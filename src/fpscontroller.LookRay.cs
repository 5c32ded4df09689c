/*
 * Casts rays from the camera along its forward axis, shows the interaction prompt that fits what
 * is looked at, and carries out that interaction when its input fires. RayStuff runs the stages in
 * a fixed order: continue a usable grabbed on an earlier call, scan the attach layer for mount and
 * detach, read the use layer for slots, seats, controls, caps, computers and dev keys, read the
 * pickup layer for items and ammo, then try pushing if nothing else was offered, and finally
 * update the pointing marker. Later stages read flags and fields set by earlier ones, such as
 * BcanDetach, BcanMount, BAttach, canusetube and mountedThisFrame. Reordering the stages therefore
 * changes which prompt wins.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.IO.Compression;
using UnityEngine.Events;

public partial class fpscontroller : MonoBehaviour
{
    /// <summary>
    /// In this method the prompt flags are only ever set to true, never false, so each flag records
    /// whether any stage offered that action. The actions fire on the input edge the stage checks:
    /// Down, Up, or held.
    /// </summary>
    public void RayStuff()
    {
        // Returns before any ray or prompt work while leaning, in otherView(), with the cursor
        // unlocked, before loadedmove, or while input.usingComputer is set. The computer branch
        // further down sets that last flag itself.
        if (Bleaning || otherView() || !mainscript.s.crsrLocked || !loadedmove || input.usingComputer)
            return;
        // A usable stored in rotatings by an earlier call keeps being driven here, so looking away
        // from it does not let it go.
        if (rotatings != null)
        {
            // The hold continues only while the using hand is close enough and not seated. The
            // input must still be held as use, as LMB unless noLMBUse, or as any scroll on a
            // usable with slideWithScrollWithoutUse. sqrMagnitude is compared straight to
            // doorRelaseDist, so that value acts as a squared distance: 4 allows 2 units.
            if ((usingHand.position - transform.position).sqrMagnitude < doorRelaseDist && (input.use || input.lmb && !noLMBUse || scroll != 0 && rotatings.slideWithScrollWithoutUse) && !sat)
            {
                canRotate = true;
                UseUsable();
                rotating = true;
                // Returning here keeps every ray below from changing the prompts or starting
                // another interaction while a usable is held.
                return;
            }
        }
        // Once the hold ends, the grab is dropped. Only a usable selected again further down in
        // this call is held on the next call.
        rotatings = null;
        // Cleared before the rays because the pickup stage reads it to hide the pickup prompt when
        // a tube could be attached.
        canusetube = false;
        RaycastHit lookHit;
        RaycastHit pickupHit;
        // Set once a slot is mounted or dismounted, so the second dismount path on the use layer
        // does not run on the same call.
        bool mountedThisFrame = false;
        // RaycastAll returns hits in no set order. Sorting by distance makes the loop visit the
        // nearest first, and the break at the first solid collider lets the scan pass through
        // triggers only. Example: a trigger at 0.5, a solid at 1.2 and another at 2.0 are visited
        // in the order 0.5 then 1.2, and the loop stops there.
        attachHits = Physics.RaycastAll(Cam.transform.position, Cam.transform.forward, FrayRange, (int)attachLayer);
        attachHits = attachHits.OrderBy(x => x.distance).ToArray();
        foreach (RaycastHit hit in attachHits)
        {
            partslotscript attachPoint = hit.collider.GetComponent<partslotscript>();

            // hitslot is left holding the slot of the last hit the loop visited, or null when that
            // collider has none.
            hitslot = hit.collider.GetComponent<partslotscript>();

            // Detach is offered only with empty hands and nothing attached this call. The slot
            // must hold a part whose isPart is false and must not be marked
            // dontRemoveAttachedWhenLookingAtThis. The part must also have a pickupable among its
            // children.
            if (pickedUp == null && !BAttach && attachPoint != null && !attachPoint.dontRemoveAttachedWhenLookingAtThis && attachPoint.hasPart() && !attachPoint.part().isPart)
            {
                pickupable p = attachPoint.part().GetComponentInChildren<pickupable>();
                if (p != null)
                {
                    BcanDetach = true;
                    StringMountDismount = ls.l.g(ls.w.detach);
                    if (input.mountDown)
                    {
                        // Picking up at the hit point ends the scan, so no farther hit can attach
                        // or detach on the same call.
                        Pickup(p, hit.point);
                        break;
                    }
                }
            }
            // The held item's own colliders are skipped so the ray can see past it to the surface
            // it would attach to.
            if (pickedUp != null && hit.collider.transform.IsChildOf(pickedUp.transform))
            {
                continue;
            }
            // Attaching needs an item that has an attachable and was not just picked up on this
            // call, and no push grip may be active.
            if (!BnowPickedUp && !pushgripping && pickedUp != null && pickedUp.tosave.attachable != null)
            {

                attachPoint = hit.collider.GetComponent<partslotscript>();
                // An onlyToSlot attachable can only go into a slot whose CanCraft accepts it. It
                // cannot be glued to a surface.
                if (pickedUp.tosave.attachable.onlyToSlot)
                {
                    if (attachPoint != null && attachPoint.CanCraft(pickedUp.tosave.attachable))
                    {
                        StringMountDismount = ls.l.g(ls.w.attach);
                        BCanAttach = true;
                        if (input.mountUp)
                        {
                            BAttach = true;
                            // The held item is kept in prev before Drop(), so the craft still gets
                            // the attachable that was in hand.
                            pickupable prev = pickedUp;
                            Drop();
                            attachPoint.Craft(prev.tosave.attachable);
                            break;
                        }
                    }
                }
                else
                {
                    // An item that does not ignore slots offers both mount and glue on a slot.
                    // mountUp and glueUp both attach it to that slot.
                    partslotscript attachPoint2 = hit.collider.GetComponent<partslotscript>();
                    if (!pickedUp.tosave.attachable.ignoreSlots && attachPoint2 != null)
                    {
                        StringMountDismount = ls.l.g(ls.w.attach);
                        BCanAttach = true;
                        G = ls.l.g(ls.w.attach);
                        BCanAttachGlue = true;
                        if (input.mountUp || input.glueUp)
                        {
                            pickupable prev = pickedUp;
                            // Only a mount sets tempDisableColliderAttachPoint, and only for the
                            // Attach call. It is reset right after, so the flag never outlasts
                            // this attach.
                            if (input.mountUp)
                                prev.tosave.attachable.tempDisableColliderAttachPoint = true;
                            Drop();
                            BAttach = true;
                            prev.tosave.attachable.Attach(attachPoint2);
                            prev.tosave.attachable.tempDisableColliderAttachPoint = false;
                            break;
                        }
                    }
                    else if (!pickedUp.tosave.attachable.onlyToSlot)
                    {
                        // With no slot hit, or with ignoreSlots set, only glue is offered.
                        // glueDown attaches the item at the raw hit point and normal.
                        G = ls.l.g(ls.w.attach);
                        BCanAttachGlue = true;
                        if (input.glueDown)
                        {
                            pickupable prev = pickedUp;
                            Drop();
                            BAttach = true;
                            prev.tosave.attachable.Attach(hit);
                            break;
                        }
                    }
                }
            }
            // A trigger lets the scan go on to the next hit. The first solid hit ends it, so
            // nothing behind a wall is offered.
            if (hit.collider.isTrigger)
                continue;
            else
                break;
        }

        // One nearest hit on the use layer drives slots, seats, controls, caps, computers and dev
        // actions. The pickup and push rays further down also read lookHit.
        if (Physics.Raycast(Cam.transform.position, Cam.transform.forward, out lookHit, FrayRange, (int)useLayer))
        {
            // A slot on the use layer either takes the held attachable or gives up its part,
            // unless a push grip is active or an attach already happened this call.
            if (!pushgripping && lookHit.collider.GetComponent<partslotscript>() != null && !BAttach)
            {
                partslotscript sl = lookHit.collider.GetComponent<partslotscript>();
                // A slot counts as empty for mounting when it has no part and is not cantCraft. If
                // it has a pick, that pick must not be picked up.
                if (!sl.hasPart() && !sl.cantCraft && (sl.pick == null || (sl.pick != null && !sl.pick.pickedUp)))
                {
                    // Mounting needs the held attachable to pass CanCraft, and throwForce must be
                    // under minThrowForce, so charging a throw does not mount. MountFunc's result
                    // decides whether the layer path below is skipped.
                    if (pickedUp != null && pickedUp.tosave.attachable != null && throwForce < minThrowForce && !BnowPickedUp && sl.CanCraft(pickedUp.tosave.attachable))
                    {
                        mountedThisFrame = MountFunc(sl);
                    }
                }
                else if (sl.hasPart() && !BcanDetach && pickedUp == null && !sl.attachTarget && !sl.cantUnCraft && CanPickupSit(sl.part().tosave.P) && sl.part().tosave.P.CanPickup() && !sl.part().tosave.P.cantPickupWhileMount && (sl.part().cover_CantCraftIfCovered == null || (sl.part().cover_CantCraftIfCovered != null && !sl.part().cover_CantCraftIfCovered.hasPart())))
                {
                    // Dismount is offered only when the attach scan gave no detach, hands are
                    // empty and the slot is neither attachTarget nor cantUnCraft. The part must
                    // pass both pickup checks and not be cantPickupWhileMount. Any
                    // cover_CantCraftIfCovered slot on it must be empty.
                    StringMountDismount = ls.l.g(ls.w.dismount);
                    BcanMount = true;
                    if (input.mountDown)
                    {
                        attachablescript ac = sl.part();
                        // The part is read into ac before UnCraft, and it is picked up only when
                        // UnCraft reports success. A failed uncraft leaves the hands empty.
                        if (sl.UnCraft())
                        {
                            Pickup(ac.tosave.P, lookHit.point);
                            mountedThisFrame = true;
                        }
                    }
                }
            }


            // The same dismount check, reached through a layer collider on the part itself instead
            // of its slot. mountedThisFrame stops it from running again when the slot path above
            // already mounted or dismounted on this frame.
            layerScript lookedLayer = lookHit.collider.GetComponent<layerScript>();
            if (!BcanDetach && !pushgripping && lookedLayer != null && pickedUp == null && mountedThisFrame == false && !BAttach && lookedLayer.p != null && lookedLayer.p.tosave != null)
            {
                // The attachable comes from the pickupable the layer collider points to, so
                // ac.slot is the slot that attachable is mounted in.
                attachablescript ac = lookedLayer.p.tosave.attachable;
                if (ac != null && ac.slot != null && !ac.slot.cantCraft && CanPickupSit(ac.tosave.P) && ac.slot.part().tosave.P.CanPickup() && !ac.slot.part().tosave.P.cantPickupWhileMount && (ac.slot.part().cover_CantCraftIfCovered == null || (ac.slot.part().cover_CantCraftIfCovered != null && !ac.slot.part().cover_CantCraftIfCovered.hasPart())))
                {
                    StringMountDismount = ls.l.g(ls.w.dismount);
                    BcanMount = true;
                    if (input.mountDown)
                    {
                        if (ac.slot.UnCraft())
                        {
                            Pickup(ac.tosave.P, lookHit.point);
                            mountedThisFrame = true;
                        }
                    }
                }
            }

            // This runs when GetCurrentBiome() returns 1 and the hit object is on layer 17, with
            // nothing picked up and no detach or mount offered. The pickup key makes a snowball
            // and the use key makes a snow wall.
            if (mainscript.s.GetCurrentBiome() == 1 && lookHit.transform.gameObject.layer == 17 && !Bpickedup && !BcanDetach && !BcanMount)
            {
                BcanE = true;
                BcanPickup = true;
                StringPickup = ls.l.g(ls.w.makeSnowBall);
                E = ls.l.g(ls.w.makeSnowWall);
                if (input.pickupDown)
                {
                    // The new item spawns halfway between the camera and the hit point, gets a
                    // fresh save key and is picked up at once. Example: camera at (0,1.6,0) and
                    // hit at (0,0,2) spawn it at (0,0.8,1).
                    pickupable p = savedatascript.s.InitAfterSpawn(Instantiate(itemdatabase.s.Item(itemdatabase.i.snowball), (Cam.transform.position + lookHit.point) * 0.5f, BodyRot.rotation), savedatascript.s.GetNewKey()).P;
                    Pickup(p);
                }
                if (input.useDown)
                {
                    pickupable p = savedatascript.s.InitAfterSpawn(Instantiate(itemdatabase.s.Item(itemdatabase.i.snowwall), (Cam.transform.position + lookHit.point) * 0.5f, BodyRot.rotation), savedatascript.s.GetNewKey()).P;
                    Pickup(p);
                }
            }


            // Help text is found on the hit object or any parent, and is shown only while that
            // component is enabled.
            chelptext = lookHit.collider.GetComponentInParent<helptextscript>();
            if (chelptext != null && chelptext.enabled)
            {
                // RefreshHelpTexts runs only when BhelpText turns from false to true, not on every
                // call that keeps looking at the same text.
                if (!BhelpText)
                    mainscript.s.RefreshHelpTexts();
                BhelpText = true;
                ShelpText = chelptext.Text;

                showhelpTextdisabled = chelptext.showifmenudisabledtoo;
            }


            lookedSeat = lookHit.collider.GetComponent<seatscript>();
            if (lookedSeat != null)
            {
                // A sub-seat forwards to its mainseat, so every later check and GetIn use the main
                // seat.
                if (lookedSeat.mainseat != null)
                    lookedSeat = lookedSeat.mainseat;
                // Holding the item the seat belongs to blocks sitting on it, unless that item has
                // canPickupItself.
                if (pickedUp == null || (pickedUp != null && (pickedUp.canPickupItself || pickedUp != lookedSeat.GetComponentInParent<pickupable>())))
                {
                    // With BcantSitAngle set, the seat's up axis must be within FcantSitAngle
                    // degrees of world up. Example: a limit of 45 hides the prompt on a seat
                    // tilted 60 degrees.
                    if (lookedSeat.FreeCanSit() && !sat && (!lookedSeat.BcantSitAngle || lookedSeat.BcantSitAngle && Vector3.Angle(lookedSeat.transform.up, Vector3.up) < lookedSeat.FcantSitAngle))
                    {
                        BCanSit = true;
                        BcanUse = true;
                        E = ls.l.g(ls.w.sit);

                        seatUse = lookHit.collider.GetComponentInParent<usablescript>();

                        // Sitting fires when use is released, and only as a short tap that was
                        // pressed on this same usable within holdButtonTime. It also fires when no
                        // usable is involved and lastUse is still null, so a long hold meant for a
                        // control does not seat the player.
                        if (canSit && input.useUp && ((Time.time - usePressedTime < mainscript.holdButtonTime && seatUse == pressedUseuse) || (seatUse == null && lastUse == null)))
                            GetIn(lookedSeat);
                    }
                }
            }
            // The usable on the hit collider itself is checked first. A parent's usable is
            // searched only when not seated.
            usablescript usable = lookHit.collider.GetComponent<usablescript>();
            if (usable == null && !sat)
                usable = lookHit.collider.GetComponentInParent<usablescript>();

            // lastUse keeps the most recent usable that was found. This method never sets it back
            // to null, and the seat check above reads it.
            if (usable != null)
                lastUse = usable;

            if (usable != null && !sat && usable.Interactable())
            {
                // A rotatable usable is stored in rotatings on use or LMB. The next call's early
                // block then keeps driving it, even if the view drifts off.
                if (usable.rotateAble)
                {
                    lookedUsable = usable;
                    canRotate = true;
                    E = usable.GetRotateText();
                    Mouse = true;

                    if (!noLMBUse)
                    {

                        BLMB = true;
                        LMB = usable.GetRotateText();
                    }

                    if (input.use || (input.lmb && !noLMBUse))
                    {
                        used = true;
                        rotatings = usable;
                        pressedUseuse = usable;
                        // The hand is moved to the hit point, facing into the surface (the negated
                        // normal), on the collider being used.
                        MovedUsingHandObj(lookHit.point, -lookHit.normal, lookHit.collider.transform, usable);
                    }
                }
                else if (usable.slideAble)
                {
                    // A slideAble usable is offered only when at least one of its four slide axes
                    // is enabled.
                    if (usable.slideX || usable.slideY || usable.slideXi || usable.slideYi)
                    {
                        lookedUsable = usable;
                        canRotate = true;
                        E = usable.GetSlideText();
                        Mouse = true;
                        if (!noLMBUse)
                        {
                            LMB = usable.GetSlideText();
                            BLMB = true;
                        }

                        // Unlike a rotatable, a slider also takes scroll input and calls UseUsable
                        // on the same call it is grabbed, so the first frame already moves it.
                        if (input.use || ((input.lmb && !noLMBUse || scroll != 0 && usable.slideWithScrollWithoutUse)))
                        {
                            used = true;
                            rotatings = usable;
                            UseUsable();
                            pressedUseuse = usable;
                            MovedUsingHandObj(lookHit.point, -lookHit.normal, lookHit.collider.transform, usable);
                        }
                    }
                }

                // Turning is checked with its own if, so a usable that also rotates or slides can
                // be turned as well.
                if (usable.turnable)
                {
                    lookedUsable = usable;
                    BcanTurn = true;
                    E = usable.GetTurnText();
                    if (!noLMBUse)
                    {
                        BLMB = true;
                        LMB = usable.GetTurnText();
                    }

                    // A holdable one stamps lastHoldTime on every call the input stays held.
                    if (usable.holdable)
                    {
                        if (input.use || (input.lmb && !noLMBUse))
                            usable.lastHoldTime = Time.time;
                    }

                    // A slideTurnable turns once while the input is held, and is then recorded in
                    // alreadySlideTurnedUsables. It is not turned again while it stays in that
                    // set.
                    if (usable.slideTurnable)
                    {
                        if ((input.use || input.lmb && !noLMBUse) && !alreadySlideTurnedUsables.Contains(usable))
                        {
                            used = true;
                            usable.Turn();
                            alreadySlideTurnedUsables.Add(usable);
                            MovedUsingHandObj(lookHit.point, -lookHit.normal, lookHit.collider.transform, usable);
                        }
                    }
                    else
                    {
                        // Any other turnable turns once per press edge of use or LMB.
                        if (input.useDown || input.lmbDown && !noLMBUse)
                        {
                            used = true;
                            usable.Turn();
                            MovedUsingHandObj(lookHit.point, -lookHit.normal, lookHit.collider.transform, usable);
                        }
                    }
                }

                // A tuneAble usable shows its tuneValue in capString. Scroll applies UseUsable at
                // once, while a held use or LMB only applies it on calls where LOOKY is nonzero.
                if (usable.tuneAble)
                {
                    lookedUsable = usable;
                    MMB = usable.GetTuneText();
                    E = usable.GetTuneText();
                    BcanTune = true;
                    BcanUse = true;
                    Mouse = true;
                    capString = usable.tuneValue;
                    if (scroll != 0)
                    {
                        rotatings = usable;
                        UseUsable();
                        MovedUsingHandObj(lookHit.point, -lookHit.normal, lookHit.collider.transform, usable);
                    }
                    else if (input.use || (!noLMBUse && input.lmb))
                    {
                        used = true;
                        Etuning = true;
                        rotatings = usable;
                        MovedUsingHandObj(lookHit.point, -lookHit.normal, lookHit.collider.transform, usable);

                        if (LOOKY != 0)
                        {
                            // lastETuned records the time of the last tune that came from holding
                            // use, not from scroll.
                            lastETuned = Time.time;
                            UseUsable();
                        }
                    }
                }
            }

            if (lookHit.collider.GetComponent<drivetriggerscript>() != null)
            {
                drivetriggerscript driveTrigger = lookHit.collider.GetComponent<drivetriggerscript>();
                // Entering a car needs not driving already. useDown stores the trigger's car in
                // both Car and lastCar.
                if (!Bdriving)
                {
                    canDrive = true;
                    if (input.useDown)
                    {
                        Car = driveTrigger.Car;
                        lastCar = Car;
                    }
                }
            }

            // capString is overwritten here with the cap's text, after any tune text set above for
            // the same hit.
            lookedCap = lookHit.collider.GetComponent<tankcapscript>();
            if (lookedCap != null)
            {
                capString = lookedCap.GetCapString();

                // Filling is offered when no cap is selected and either the hands are empty or
                // they hold a tank that allows filling from it.
                if (selectedCap == null)
                {
                    if (pickedUp == null || (pickedUp != null && (pickedUp.tank != null) && !pickedUp.tank.noFillFrom))
                    {
                        canFill = true;
                        pointedCap = lookedCap;
                    }
                }

                // Attaching a held tube needs a cap that is not canttube, has no tube yet and has
                // valve above 0. canusetube then hides the pickup prompt in the next stage.
                if (!BnowPickedUp && pickedUp != null && (pickedUp.tube != null) && !lookedCap.canttube && !lookedCap.tube && lookedCap.valve > 0)
                {
                    canusetube = true;
                    if (input.mountUp)
                    {
                        // The tube's pickupable is kept before Drop() so TryAttach still reaches
                        // the tube that was in hand.
                        pickupable p = pickedUp;
                        Drop();
                        p.tube.TryAttach(lookedCap);
                    }
                }
            }

            lookedAtDisplay = lookHit.transform.GetComponentInParent<displayscript>();

            lookedAtComputer = lookHit.transform.GetComponentInParent<computerscript>();

            // A computer is found on the hit object or any parent. Turning it on or off with
            // reloadDown works in both states.
            if (lookedAtComputer != null)
            {
                if (lookedAtComputer.ON)
                {
                    R = ls.l.g(ls.w.turnoff);
                    LMB = ls.l.g(ls.w.use);
                    BLMB = true;

                    // Using a running computer sets input.usingComputer, which makes the guard at
                    // the top of this method return on later calls.
                    if (input.lmbDown)
                    {
                        lookedAtComputer.Use(input);
                        input.usingComputer = true;
                    }
                }
                else
                {
                    R = ls.l.g(ls.w.turnon);
                }
                canR = true;

                if (input.reloadDown)
                    lookedAtComputer.Turn();
            }

            // The dev keys work only in dev mode and only when no input field has focus. That
            // keeps typing X or U into a field from acting on the world.
            if (settingsscript.s.S.BDevMode && !mainscript.s.SomeInputSelected())
            {
                chted = lookHit.transform.GetComponentInParent<cheatedStuff>();
                // Anything under the player's own root is excluded, so the player cannot delete or
                // bury themselves.
                if (chted != null && transform.root != lookHit.transform.root)
                {
                    // X deletes on its press, or repeatedly while held, once the time since
                    // deleteKeyPressedTime passes holdButtonTime.
                    if (Input.GetKeyDown(KeyCode.X) || (Input.GetKey(KeyCode.X) && Time.time - deleteKeyPressedTime > mainscript.holdButtonTime))
                    {
                        chted.Delete();
                    }
                    if (Input.GetKeyDown(KeyCode.U))
                    {
                        tosaveitemscript ts = chted.GetComponent<tosaveitemscript>();
                        if (ts != null)
                        {
                            // U first lowers the object by 0.25 units and then calls Bury on its
                            // tosaveitemscript. Objects without one are left untouched.
                            ts.transform.position += Vector3.down * 0.25f;
                            ts.Bury();
                        }
                    }
                }
            }
        }

        // lookHit comes from the use-layer ray above and is only filled if that ray hit. A pushgripable
        // there hides the pickup prompt, so the push grip takes priority.
        if (!pushgripping && Physics.Raycast(Cam.transform.position, Cam.transform.forward, out pickupHit, FrayRange, (int)pickupLayer) && lookHit.collider.GetComponent<pushgripable>() == null)
        {

            // The pickupable is found on the hit collider or any parent, so a child collider still
            // selects its whole item.
            pickupable pickupable = pickupHit.collider.GetComponentInParent<pickupable>();

            // A possible tube attachment or an active mount blocks this whole stage, ammo handling
            // included.
            if (pickupable != null && !canusetube && !nowMounted)
            {

                // A pickup needs free hands and no mount or attach offered this call. The item
                // needs save data, must not sit in a slot, must pass CanPickup and must not be
                // cantPickupWhileMount.
                if (!Bpickedup && !BcanMount && !BAttach && CanPickupSit(pickupable) && pickupable.tosave != null && (pickupable.tosave.attachable == null || (pickupable.tosave.attachable != null && pickupable.tosave.attachable.slot == null)) && pickupable.CanPickup() && !pickupable.cantPickupWhileMount)
                {
                    // A loose plain item, or an attachable that is not attached, gives the pickup
                    // prompt on the held pickup input. An attached attachable gives the detach
                    // prompt instead, on mountDown. So does a plain item when detach was already
                    // offered.
                    if ((!BcanDetach && pickupable.tosave.attachable == null) || (pickupable.tosave.attachable != null && !pickupable.tosave.attachable.attached))
                    {
                        BcanPickup = true;
                        StringPickup = ls.l.g(ls.w.pickup);

                        if (input.pickup)
                            Pickup(pickupable, pickupHit.point);
                    }
                    else
                    {
                        StringMountDismount = ls.l.g(ls.w.detach);
                        BcanDetach = true;
                        if (input.mountDown)
                        {
                            Pickup(pickupable, pickupHit.point);
                        }
                    }
                }

                // A container with cigi and ammo above 0 hands out one item per useDown. The count
                // drops by one as an integer, so 5 becomes 4.
                ammoscript ammo = pickupable.ammo;
                if (pickupable.cigi != null && ammo != null && ammo.GetAmmo() > 0)
                {
                    BcanUse = true;
                    E = ls.l.g(ls.w.takeone);

                    if (input.useDown)
                    {
                        ammo.SetIntAmmo((int)ammo.GetAmmo() - 1);
                        tosaveitemscript newCigi = Instantiate(pickupable.cigi.prefab, pickupable.transform.position, pickupable.transform.rotation).GetComponent<tosaveitemscript>();
                        newCigi.FStart();
                        // The new item is picked up only when it has wear and the hands are empty.
                        // Otherwise it stays where it spawned, at the container's position and
                        // rotation.
                        if (newCigi.wear != null && pickedUp == null)
                            Pickup(newCigi.P);
                    }
                }





                if (ammo != null && !ammo.hideLookAtCount)
                {
                    // The format "{0:0}" rounds to a whole number, so 2.6 shows as "3".
                    capString = string.Format("{0:0}", ammo.GetAmmo());
                }

                // This block handles the looked-at ammo while an item is held in pickedUp and
                // inHandP is empty.
                if (pickedUp != null && inHandP == null && ammo != null)
                {
                    if (pickedUp.weapon != null)
                    {
                        // When ammo.w is null, the looked-at ammo is not inside a weapon.
                        if (ammo.w == null)
                        {
                            if (pickedUp.weapon.CanReload(ammo))
                            {
                                canReload = true;
                                // Reload fires on releasing the reload key, and only if it was
                                // pressed less than holdButtonTime before (pressedReload). A long
                                // hold does nothing here.
                                if (input.reloadUp && Time.time - pressedReload < mainscript.holdButtonTime)
                                    Reload(ammo, pickedUp.weapon);
                            }

                            if (ammo.CanReload(pickedUp.weapon.ammo) && pickedUp.weapon.CanUnload(ammo))
                            {
                                BcanUse = true;
                                E = ls.l.g(ls.w.unload);
                                if (input.useUp)
                                    Unload(ammo, pickedUp.weapon);
                            }
                        }
                        else
                        {
                            // Here the looked-at ammo sits in another weapon. After reloading the
                            // held weapon from it, Unload with a null target is called on that
                            // other weapon.
                            if (pickedUp.weapon.CanReload(ammo))
                            {
                                canReload = true;
                                if (input.reloadUp && Time.time - pressedReload < mainscript.holdButtonTime)
                                {
                                    Reload(ammo, pickedUp.weapon);
                                    Unload(null, ammo.w);
                                }
                            }

                            if (ammo.w.CanReload(pickedUp.weapon.ammo) && pickedUp.weapon.CanUnload(ammo))
                            {
                                BcanUse = true;
                                E = ls.l.g(ls.w.unload);
                                if (input.useUp)
                                    Unload(ammo, pickedUp.weapon);
                            }
                        }
                    }
                    else if (pickedUp.ammo != null)
                    {
                        // With ammo held, the looked-at ammo reloads from it. A pouring container
                        // repeats while use is held, once per pourTime: a pourTime of 0.2 gives
                        // about five transfers a second. Others move one unit per useUp.
                        if (ammo.w == null)
                        {
                            if (ammo.CanReload(pickedUp.ammo))
                            {
                                BcanUse = true;
                                E = ls.l.g(ls.w.unload);
                                if (ammo.canPour)
                                {
                                    if (input.use && Time.time - lastReloadTime >= ammo.pourTime)
                                    {
                                        lastReloadTime = Time.time;
                                        ammo.Reload(pickedUp.ammo, 1);
                                    }
                                }
                                else if (input.useUp)
                                    ammo.Reload(pickedUp.ammo, 1);
                            }
                        }
                        else
                        {
                            // When the looked-at ammo sits in a weapon, that weapon reloads from
                            // the held ammo with false, on useUp.
                            if (ammo.w.CanReload(pickedUp.ammo))
                            {
                                BcanUse = true;
                                E = ls.l.g(ls.w.unload);
                                if (input.useUp)
                                    ammo.w.Reload(pickedUp.ammo, false);
                            }
                        }
                    }
                }
                // The same reload and unload rules apply to a weapon in inHandP when nothing is
                // picked up.
                if (inHandP != null && inHandP.weapon != null && pickedUp == null && ammo != null)
                {
                    if (ammo.w != null)
                    {
                        if (inHandP.weapon.CanReload(ammo))
                        {
                            canReload = true;
                            if (input.reloadUp && Time.time - pressedReload < mainscript.holdButtonTime)
                            {
                                Reload(ammo, inHandP.weapon);
                                Unload(null, ammo.w);
                            }
                        }

                        if (ammo.w.CanReload(inHandP.weapon.ammo) && inHandP.weapon.CanUnload(ammo))
                        {
                            BcanUse = true;
                            E = ls.l.g(ls.w.unload);
                            if (input.useUp)
                                Unload(ammo, inHandP.weapon);
                        }
                    }
                    else
                    {
                        if (inHandP.weapon.CanReload(ammo))
                        {
                            canReload = true;
                            if (input.reloadUp && Time.time - pressedReload < mainscript.holdButtonTime)
                            {
                                Reload(ammo, inHandP.weapon);

                            }
                        }

                        if (ammo.CanReload(inHandP.weapon.ammo) && inHandP.weapon.CanUnload(ammo))
                        {
                            BcanUse = true;
                            E = ls.l.g(ls.w.unload);
                            if (input.useUp)
                                Unload(ammo, inHandP.weapon);
                        }
                    }
                }
                // Ammo in inHandP takes priority over ammo in pickedUp. Neither counts if that
                // item is a weapon.
                ammoscript handAmmo = null;
                if (inHandP != null && inHandP.weapon == null && inHandP.ammo != null)
                {
                    handAmmo = inHandP.ammo;
                }
                if (handAmmo == null && pickedUp != null && pickedUp.weapon == null && pickedUp.ammo != null)
                {
                    handAmmo = pickedUp.ammo;
                }
                // Runs only when no reload was offered above, so a held weapon's reload wins over
                // moving loose ammo.
                if (ammo != null && !canReload)
                {
                    if (ammo.w == null)
                    {
                        if (handAmmo != null && handAmmo.CanReload(ammo))
                        {
                            canReload = true;
                            if (handAmmo.canPour)
                            {
                                // Pouring repeats every pourTime while reload is held, sharing
                                // lastReloadTime with the use-key pouring above. A non-pouring
                                // container moves one unit on release.
                                if (input.reload && Time.time - lastReloadTime >= handAmmo.pourTime)
                                {
                                    lastReloadTime = Time.time;
                                    handAmmo.Reload(ammo, 1);
                                }
                            }
                            else
                            {
                                if (input.reloadUp)
                                    handAmmo.Reload(ammo, 1);
                            }
                        }
                    }
                    else
                    {
                        if (handAmmo != null && handAmmo.CanReload(ammo.w.ammo))
                        {
                            canReload = true;
                            if (handAmmo.canPour)
                            {
                                if (input.reload && Time.time - lastReloadTime >= handAmmo.pourTime)
                                {
                                    lastReloadTime = Time.time;
                                    // When the looked-at ammo is inside a weapon, that weapon
                                    // reloads from the held ammo with true, instead of the held
                                    // ammo reloading from it.
                                    ammo.w.Reload(handAmmo, true);
                                }
                            }
                            else
                            {
                                if (input.reloadUp)
                                    ammo.w.Reload(handAmmo, true);
                            }
                        }
                    }
                }

            }
        }

        // Pushing is considered only when no use, turn, fill, sit or pickup was offered, nothing
        // is held and nothing is mounted.
        if (!BcanUse && !BcanTurn && pickedUp == null && !canFill && !BCanSit && !Bpickedup && !BcanPickup && !nowMounted)
        {

            if (Bsitting)
            {
                // While seated, the push ray ignores the player's own root, and a seat with
                // cantPushFromSeat allows no push at all.
                if (!seat.cantPushFromSeat && Physics.Raycast(Cam.transform.position, Cam.transform.forward, out lookHit, FrayRange, (int)pushLayer) && lookHit.transform.root != transform.root)
                {
                    canPush = true;
                    StringPush = ls.l.g(ls.w.push);
                    if (input.push)
                    {
                        MoveNearestLegHand(lookHit.point);
                        seatPushedRB = lookHit.transform.root.GetComponent<Rigidbody>();
                        // The seat's Rigidbody is looked up in its parents once and kept in
                        // seat.RB for later pushes.
                        if (seat.RB == null)
                            seat.RB = seat.GetComponentInParent<Rigidbody>();
                        if (seatPushedRB != null)
                        {
                            // The force is split: half pushes the hit body at the hit point, and
                            // half pushes the seat's body backwards at the camera. Example:
                            // seatPushForce 100, deltaTime 0.02 and no modifier give 1 on each.
                            seatPushedRB.AddForceAtPosition(Cam.transform.forward * Time.deltaTime * seatPushForce * 0.5f * (seat.usePushForceModifier ? seat.pushForce : 1), lookHit.point);
                            if (seat.RB != null)
                                seat.RB.AddForceAtPosition(-Cam.transform.forward * Time.deltaTime * seatPushForce * 0.5f * (seat.usePushForceModifier ? seat.pushForce : 1), Cam.transform.position);
                        }
                        else
                        {
                            // With no Rigidbody on the hit root, the full force goes back onto the
                            // seat's body instead, pushing the player away from the surface.
                            if (seat.RB != null)
                                seat.RB.AddForceAtPosition(-Cam.transform.forward * Time.deltaTime * seatPushForce * (seat.usePushForceModifier ? seat.pushForce : 1), Cam.transform.position);
                        }
                    }
                }
            }
            // Standing pushes need no car and no mount. A new ray on the push layer replaces
            // lookHit for the rest of this block.
            if (Car == null && !nowMounted)
            {
                if (Physics.Raycast(Cam.transform.position, Cam.transform.forward, out lookHit, FrayRange, (int)pushLayer))
                {
                    pushgripable pushgripable = lookHit.collider.GetComponent<pushgripable>();
                    if (pushgripable == null)
                    {
                        // Slot colliders are never pushed, and no new push starts while a push
                        // grip is held.
                        if (!pushgripping && lookHit.collider.GetComponent<partslotscript>() == null)
                        {
                            pushablescript pushable = lookHit.collider.GetComponentInParent<pushablescript>();
                            if (pushable != null)
                            {
                                // Pushing is refused while standing on the object being pushed,
                                // meaning grounded on the same root, unless pushEvenIfSameParent
                                // is set.
                                if (pushable.pushEvenIfSameParent || (!grounded.sensed || (grounded.sensed && grounded.T.root != pushable.transform.root)))
                                {
                                    canPush = true;
                                    StringPush = ls.l.g(ls.w.push);
                                    if (input.push)
                                    {
                                        MoveNearestLegHand(lookHit.point);
                                        pushable.Push(Cam.transform.forward, lookHit.point, true);
                                        // When the player is not grounded, the push also sends the
                                        // player backwards by selfNotGroundedPushForce.
                                        if (!grounded.sensed && RB != null)
                                        {
                                            RB.AddForce(-Cam.transform.forward * mainscript.s.selfNotGroundedPushForce);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // With no pushable hit, an airborne player can still shove off a
                                // surface if HasTapeStuckToHeavier() is true, but never off their
                                // own body.
                                if (!grounded.sensed && RB != null && HasTapeStuckToHeavier() && lookHit.collider.GetComponentInParent<fpscontroller>() != this)
                                {
                                    canPush = true;
                                    StringPush = ls.l.g(ls.w.push);
                                    if (input.push)
                                    {
                                        MoveNearestLegHand(lookHit.point);
                                        RB.AddForce(-Cam.transform.forward * mainscript.s.selfNotGroundedPushForce);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // A push grip needs a free pushgripable, no grip in hand, and the player
                        // grounded on a different root from the gripped object.
                        if (!pushgripable.inuse && pushgrip == null && grounded.sensed && grounded.T.root != pushgripable.transform.root)
                        {
                            canPush = true;
                            StringPush = ls.l.g(ls.w.pushadnsteer);
                            if (input.pushDown)
                            {
                                MoveNearestHand(lookHit.point, true);
                                pushgripping = true;
                                pushgripnow = true;
                                pushgrip = pushgripable;
                                pushgrip.GetRot();
                                pushgrip.inuse = true;
                                // The joint is added to the player. It locks movement along its
                                // local x and z axes, leaves y and all rotations free, and
                                // connects to the Rigidbody on the grip's root.
                                pushGripJoint = gameObject.AddComponent<ConfigurableJoint>();
                                pushGripJoint.xMotion = ConfigurableJointMotion.Locked;
                                pushGripJoint.yMotion = ConfigurableJointMotion.Free;
                                pushGripJoint.zMotion = ConfigurableJointMotion.Locked;
                                pushGripJoint.angularXMotion = ConfigurableJointMotion.Free;
                                pushGripJoint.angularYMotion = ConfigurableJointMotion.Free;
                                pushGripJoint.angularZMotion = ConfigurableJointMotion.Free;
                                pushGripJoint.connectedBody = pushgrip.transform.root.GetComponent<Rigidbody>();
                            }
                        }
                    }
                }
            }



        }
        if (input.point)
        {
            // The pointing weight rises at 15 per second and falls at 10 per second, both clamped
            // to 0..1. That is about 0.07 s to full and 0.1 s back to zero.
            pointingValue = Mathf.Clamp(pointingValue + Time.deltaTime * 15, 0, 1);
            BPointing = true;
            // pressedScrubbingTime is set only on the first call of a press, when lastScrubbing is
            // still false.
            if (!lastScrubbing)
                pressedScrubbingTime = t;
            scrubbing = true;
            Vector3 targetPointAtPos = pointAt.position;
            Quaternion targetPointAtRot;
            if (Physics.Raycast(ghostHead.position, ghostHead.forward, out lookHit, pointRange, (int)pointingLayer))
            {
                // On a hit, pointRange3 eases toward pointRange, and the marker moves toward a
                // point 0.025 units off the surface. The blend weight is InverseLerp(pointRange2,
                // pointRange, pointRange3). Example: 0.5, 2 and 1.25 give halfway.
                pointRange3 = Mathf.Lerp(pointRange3, pointRange, Time.deltaTime * 15);
                targetPointAtPos = Vector3.Lerp(targetPointAtPos, lookHit.point + lookHit.normal * 0.025f, Mathf.InverseLerp(pointRange2, pointRange, pointRange3));
                // The marker's up axis faces out along the surface normal. Its forward is the
                // camera's forward plus up, flattened onto the surface.
                targetPointAtRot = Quaternion.LookRotation(Vector3.ProjectOnPlane(Cam.transform.forward + Cam.transform.up, lookHit.normal), lookHit.normal);
            }
            else
            {
                // On a miss, pointRange3 eases back toward pointRange2, and the marker floats that
                // far ahead of ghostHead with its parent's rotation.
                pointRange3 = Mathf.Lerp(pointRange3, pointRange2, Time.deltaTime * 15);
                targetPointAtPos = ghostHead.position + ghostHead.forward * pointRange3;
                targetPointAtRot = pointAt.parent.rotation;
            }

            pointAt.position = targetPointAtPos;
            // Only the rotation is smoothed, at 8.5 per second. The position was already eased
            // through pointRange3.
            pointAt.rotation = Quaternion.Lerp(pointAt.rotation, targetPointAtRot, Time.deltaTime * 8.5f);

            pointKefe.Use(ghostHead, Th, gyro);
        }
        else
        {
            pointingValue = Mathf.Clamp(pointingValue - Time.deltaTime * 10, 0, 1);
        }
    }
}
