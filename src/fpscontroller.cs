using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Rendering.PostProcessing;

public partial class fpscontroller : MonoBehaviour
{
    // A height level of the stand-up check: F is the duckValue reachable while sensor S is free.
    [System.Serializable]
    public class duckSens
    {
        public sens S;
        public float F;
    }

    // Scene parts
    public inputscript input;
    public survivalscript survival;
    public massScript mass;
    public Rigidbody RB;
    public Collider[] C;
    public Collider[] ragdolColliders;
    public Collider drinkCol;
    public Transform BodyRot;
    public Transform Th;
    public Transform THeadLean;
    public Transform TStandHeadPos;
    public Transform TdefStandPos;
    public Transform CamParent;
    public Transform CarCamParent;
    public Transform RH;
    public Transform usingHand;
    public Transform ghostHead;
    public Transform gyro;
    public Transform pointAt;
    public Transform pickedUpPoint;
    public Transform TpickedUpParent;
    public Transform TpickedUpParent2;
    public Transform lookObj3D;
    public Transform currentTarget;
    public GameObject[] pumpkinhead;
    public GameObject dropCamF4GameObject;
    public Camera Cam;
    public Camera mainCam;
    public Camera farCamera;
    public Camera skyCamera;
    public Camera saveScreenshotCam;
    public S3DCamsHandlerScript s3d;
    public postprocesscontrol ppc;
    public postprocessingscript ShaderHeatHaze;
    public PostProcessVolume DeadV;
    public AudioSource SDeathBellSource;
    public AudioSource Shorror;
    public AudioSource SleepCamSource;
    public sens grounded;
    public sens canwalljump;
    public sens canwalljump2;
    public sens interiorsens;
    public List<duckSens> sensList = new List<duckSens>();
    public stepSoundScript stepScript;
    public playeranimationscript anim;
    public playermodeloutfitscript outfit;
    public makeinvisible wearedRenderer;
    public drotkefescript pointKefe;
    public weaponhandlingscript meleeWeaponHandle;
    public tankscript bladder;
    public tankcapscript drink;
    public tankcapscript piss;
    public LayerMask attachLayer;
    public LayerMask useLayer;
    public LayerMask pickupLayer;
    public LayerMask pushLayer;
    public LayerMask pointingLayer;

    // Settings
    public float FrayRange;
    public float FdefMaxSpeed;
    public float FspeedM;
    public float FairM;
    public float FrunM;
    public float FduckM;
    public float FProneM;
    public float FGripM;
    public float ctrlDuckValue;
    public float FjumpForce;
    public float FduckJumpM;
    public float FwallJumpM;
    public float FwallJumpM2;
    public float FinverseDuck;
    public float FmaxFall;
    public float FGripLoose;
    public float FmaxGripFallSpeed;
    public float FCarSitWeightM;
    public float walkBobSpeed;
    public float walkBobSpeedRB;
    public float walkSpeedModifier;
    public float maxWalkBob;
    public float walkbobSoundF;
    public float minThrowForce;
    public float throwForceM;
    public float VMoveLockTime;
    public float rightHandTime;
    public float rightHandLerp;
    public float doorRelaseDist;
    public float seatPushForce;
    public float pushgripForce;
    public float drinkModifier;
    public float pointRange;
    public float pointRange2;
    public float FrayMf;
    public float FrayMd;
    public float FrayMr;
    public float FdefFov = 60f;
    public float FmaxLean;
    public float FleanAngle;

    // State
    public bool died;
    public bool mind = true;
    public bool godModeTillGrounded;
    public bool loadedmove;
    public bool Bsitting;
    public bool sat;
    public bool canSit;
    public bool canGetOut;
    public bool standLean;
    public bool Bleaning;
    public bool Bduck;
    public bool BduckJumped;
    public bool BcanDuckJump;
    public bool BcanJump;
    public bool BcanWallJump;
    public bool Bwalljump2ed;
    public bool griping;
    public bool Brun;
    public bool lastDucked;
    public bool getup;
    public bool spaceDuck;
    public bool spaceducked;
    public bool releasedJump;
    public bool lastGrounded;
    public bool interior;
    public bool forward;
    public bool backward;
    public bool wdown;
    public bool humming;
    public bool reloading;
    public bool zooming;
    public bool pissing;
    public bool Bbinoculars;
    public bool camView;
    public bool mapView;
    public bool switchedCam;
    public bool dropCam;
    public bool dropCamFollow;
    public bool dropCamF4Enabled;
    public bool camViewBeforeDropCam;
    public bool Looking;
    public bool BkeyLook;
    public bool Bpickedup;
    public bool BnowPickedUp;
    public bool releasedF;
    public bool EquippedNow;
    public bool BcanRightHandGrip;
    public bool BcanRecenter;
    public bool Bdriving;
    public bool pushgripping;
    public bool pushgripnow;
    public bool nowMounted;
    public bool BAttach;
    public bool noLMBUse;
    public bool used;
    public bool rotating;
    public bool Etuning;
    public bool BPointing;
    public bool scrubbing;
    public bool lastScrubbing;
    public bool attachableOriginToggle;
    public bool kWeapon;
    public bool dontShow3Dcrosshair;
    public bool showSleepText;
    public bool showhelpTextdisabled;

    // Prompts for the HUD, filled by RayStuff on each frame
    public bool BcanUse;
    public bool BcanTurn;
    public bool BcanTune;
    public bool BcanE;
    public bool BcanPickup;
    public bool BcanMount;
    public bool BcanDetach;
    public bool BCanAttach;
    public bool BCanAttachGlue;
    public bool BCanSit;
    public bool BLMB;
    public bool BhelpText;
    public bool Mouse;
    public bool canRotate;
    public bool canDrive;
    public bool canFill;
    public bool canFill2;
    public bool canPush;
    public bool canR;
    public bool canReload;
    public bool canusetube;
    public bool canTab;
    public bool canShiftR;
    public string E;
    public string G;
    public string R;
    public string LMB;
    public string MMB;
    public string capString;
    public string StringPickup;
    public string StringMountDismount;
    public string StringPush;
    public string TabText;
    public string shiftR;
    public string[] ShelpText;
    public Sprite weaponIcon;
    public Color weaponColor;

    public float dt;
    public float t;
    public float LOOKX;
    public float LOOKY;
    public float LookingTime;
    public float FxRot;
    public float FyRot;
    public float lastFxRot;
    public float duckValue = 1f;
    public float FmaxSpeed;
    public float speedWhenJumped;
    public float tempRBfloat;
    public float currentAdd;
    public float walkBobState;
    public float walkAnimationState;
    public float ws;
    public float weightM = 1f;
    public float weightM2 = 1f;
    public float throwForce;
    public float scroll;
    public float hearing = 1f;
    public float earRinging;
    public float earRingingTarget;
    public float earRingDir;
    public float deathSens;
    public float hpShowTime;
    public float statsShowTime;
    public float usePressedTime;
    public float pressedReload;
    public float lastReloadTime;
    public float lastETuned;
    public float deleteKeyPressedTime;
    public float pressedScrubbingTime;
    public float pointingValue;
    public float pointRange3;
    public float rightHandStartTime;
    public float VMoveLHValue;
    public float VMoveRHValue;
    public float speedAmount;
    public float currentFieldOfView;
    public Vector3 leanValue;
    public int ladderV;
    public int selectedInv;
    public Vector3 dir;
    public Vector3 forcedir;
    public Vector3 moveFBAxis;
    public Vector3 moveRLAxis;
    public Vector3 vxy;
    public Vector3 vz;
    public Vector3 lookPoint;
    public Vector3 vrCamOffsetBeforeOutside;
    public Quaternion vrCamRotOffsetBeforeOutside;
    public Color camBGColor;
    public RigidbodyConstraints defaultRBc;
    public PhysicMaterial[] defPhysMats;
    public Rigidbody interiorRB;
    public Rigidbody seatPushedRB;
    public ConfigurableJoint pushGripJoint;
    public RaycastHit[] attachHits;

    public List<pickupable> inventory = new List<pickupable>();
    public List<pickupable> weared = new List<pickupable>();
    public pickupable pickedUp;
    public pickupable inHandP;
    public pickupable lastinHandP;
    public pickupable lastPickedup;
    public Transform TpickedUp;
    public seatscript seat;
    public seatscript lastSeat;
    public seatscript currentlastSeat;
    public seatscript lookedSeat;
    public carscript Car;
    public carscript lastCar;
    public itemdatabase.CarType currentCar;
    public ladderscript TLadder;
    public tavcsoscript currentTavcso;
    public pushgripable pushgrip;
    public usablescript lookedUsable;
    public usablescript rotatings;
    public usablescript lastUse;
    public usablescript pressedUseuse;
    public usablescript seatUse;
    public List<usablescript> alreadySlideTurnedUsables = new List<usablescript>();
    public tankcapscript lookedCap;
    public tankcapscript pointedCap;
    public tankcapscript selectedCap;
    public List<mainscript.fluidenum> drinkFilter = new List<mainscript.fluidenum>();
    public helptextscript chelptext;
    public cheatedStuff chted;
    public computerscript lookedAtComputer;
    public displayscript lookedAtDisplay;
    public partslotscript hitslot;

    private void Awake()
    {
        // Revive puts these back after a death.
        defaultRBc = RB.constraints;
        defPhysMats = new PhysicMaterial[C.Length];
        for (int i = 0; i < C.Length; i++)
        {
            defPhysMats[i] = C[i].sharedMaterial;
        }
    }

    private void Start()
    {
        input = inputscript.i;
        // The cameras' antialiasing and the heat haze's depth texture follow the settings.
        foreach (pplayermelle pp in GetComponentsInChildren<pplayermelle>(true))
        {
            pp.FStart();
        }
        ShaderHeatHaze.FStart();
        // The game starts in the first-person view.
        SwitchToCockpitView(false);
        if (DataFromMenuScript.s.load)
        {
            StartCoroutine(LoadEnd());
        }
    }

    // A load finishes once the loaded map's first frame has run: the held, stored and seated
    // state comes back and the load flag is cleared, so mainscript.Update lets time run again.
    System.Collections.IEnumerator LoadEnd()
    {
        yield return null;
        savedatascript.s.LoadPlayerStuff();
        DataFromMenuScript.s.SetLoad(false);
    }

    private void Update()
    {
        dt = Time.deltaTime;
        t = Time.time;
        loadedmove = !DataFromMenuScript.s.load;
        scroll = Input.mouseScrollDelta.y;

        // The look prompts are only ever set by RayStuff, so last frame's are cleared first.
        BcanUse = BcanTurn = BcanTune = BcanE = BcanPickup = BcanMount = BcanDetach = false;
        BCanAttach = BCanAttachGlue = BCanSit = BLMB = Mouse = false;
        canRotate = canDrive = canFill = canPush = canR = canReload = canGetOut = false;
        nowMounted = BAttach = used = rotating = Etuning = BPointing = scrubbing = false;
        lookedUsable = null;
        lookedSeat = null;
        lookedCap = null;
        lookedAtComputer = null;
        lastUse = null;
        chelptext = null;
        capString = "";
        kWeapon = inHandP != null && inHandP.weapon != null;
        // A held gun, food or tape measure takes the left button for itself.
        pickupable held = (inHandP != null) ? inHandP : pickedUp;
        noLMBUse = held != null && (held.weapon != null || held.edible != null || held.tapeMeasure != null);
        if (kWeapon)
        {
            weaponIcon = inHandP.invImg;
            weaponColor = Color.white;
        }

        // Press times and per-press flags.
        if (input.useDown)
        {
            usePressedTime = Time.time;
            // Only a press that starts on foot may end in sitting down.
            canSit = !Bsitting;
        }
        if (!input.use && !input.useUp)
        {
            sat = false;
        }
        if (!input.use && !input.lmb)
        {
            alreadySlideTurnedUsables.Clear();
        }
        if (input.reloadDown)
        {
            pressedReload = Time.time;
        }
        if (Input.GetKeyDown(KeyCode.X))
        {
            deleteKeyPressedTime = Time.time;
        }
        // A part taken with the mount key stays fresh until that key is let go, so its release
        // does not mount it straight back.
        if (!input.pickup && !input.mount && !input.mountUp)
        {
            BnowPickedUp = false;
        }
        // The push press that took a grip does not also end it; once let go, the next press does.
        if (!input.push)
        {
            pushgripnow = false;
        }
        // The fill target stays chosen while LMB is held.
        if (!input.lmb)
        {
            selectedCap = null;
        }

        if (died || !mind)
        {
            return;
        }

        GetLook();
        BodyAndCamera();
        if (mainscript.s.crsrLocked && !otherView())
        {
            Look(!Bleaning, !Bleaning);
        }
        if (!mainscript.s.sleeping)
        {
            // After a sit or a get-out the head eases back onto the body, and after MoveCamParent
            // or RotateCamParent the view eases back onto the head.
            Th.localPosition = Vector3.Lerp(Th.localPosition, Vector3.zero, dt * 10f);
            CamParent.localPosition = Vector3.Lerp(CamParent.localPosition, Vector3.zero, dt * 10f);
            CamParent.localRotation = Quaternion.Lerp(CamParent.localRotation, Quaternion.identity, dt * 10f);
        }

        RayStuff();
        if (pushgripping && !pushgripnow && input.pushDown)
        {
            StopPushGripping();
        }
        lastScrubbing = scrubbing;
        if (chelptext == null || !chelptext.enabled)
        {
            BhelpText = false;
        }
        // The hand goes back to the body once it lets go of the control it was moved to.
        if (!used && !rotating)
        {
            usingHand.parent = transform;
        }

        RaycastHit hit;
        lookPoint = Physics.Raycast(Cam.transform.position, Cam.transform.forward, out hit, FrayRange) ? hit.point : Cam.transform.position + Cam.transform.forward * FrayRange;

        // Drinking from a looked-at cap with empty hands, or pouring from a held tank into it.
        if (canFill && pointedCap != null)
        {
            selectedCap = (pickedUp == null) ? drink : pointedCap;
        }
        canFill2 = false;
        if (selectedCap != null && pointedCap != null)
        {
            if (selectedCap == drink)
            {
                DrinkFill(pointedCap.Tank, drink, true);
            }
            else if (pickedUp != null && pickedUp.tank != null)
            {
                DrinkFill(pickedUp.tank, pointedCap, false);
            }
        }

        HandleHeld();
        HandleInventory();
        HandleHeldItemKeys();

        if (Bsitting)
        {
            showSleepText = seat.showSleepText;
            // A short use press that touched no control stands the player up.
            canGetOut = lastUse == null && !sat;
            if (canGetOut && input.useUp && Time.time - usePressedTime < mainscript.holdButtonTime)
            {
                GetOut(seat.sitPos.position + seat.sitPos.up * seat.getOutHeight, false);
            }
            return;
        }
        showSleepText = false;

        // Duck and stand up, limited by the head room sensors.
        GetM();
        if (Bduck && CanDuck())
        {
            // About half a second from standing to crouching.
            duckValue = Mathf.Max(ctrlDuckValue, duckValue - dt * 2f);
        }
        else if (!Bduck || getup)
        {
            duckValue += CanStandUp(dt * 2f);
        }

        lastGrounded = grounded.sensed;
        BcanJump = grounded.sensed;
        if (grounded.sensed)
        {
            godModeTillGrounded = false;
        }
        interior = interiorsens.sensed;
        interiorRB = interior ? interiorsens.T.root.GetComponent<Rigidbody>() : null;

        if (RB == null)
        {
            return;
        }
        GetDir();
        RB.useGravity = TLadder == null;
        if (TLadder != null)
        {
            // On a ladder forward climbs up along the ladder, backward climbs down and jump lets go.
            RB.velocity = TLadder.T.up * (input.forward - input.backward) * TLadder.speed + moveRLAxis * (input.right - input.left) * TLadder.speed;
            if (input.jumpDown)
            {
                TLadder = null;
                ladderV = 0;
                AJump();
            }
        }
        else
        {
            Move();
        }
    }

    private void FixedUpdate()
    {
        // ladderscript sets ladderV on every trigger stay step, so it runs out a few steps after
        // the player has left the ladder.
        if (ladderV > 0)
        {
            ladderV--;
        }
        else
        {
            TLadder = null;
        }
        // The held item is pulled onto its hold point in front of the head.
        if (pickedUp != null && pickedUp.RB != null)
        {
            pickedUp.RB.velocity = (TpickedUpParent.position - TpickedUp.position) / Time.fixedDeltaTime;
            pickedUp.RB.angularVelocity = Vector3.zero;
            TpickedUp.rotation = Quaternion.Lerp(TpickedUp.rotation, TpickedUpParent.rotation, Time.fixedDeltaTime * 10f);
        }
    }

    // Pickup presses pick up (in RayStuff); after the key was let go, the next press charges a
    // throw and its release drops or, once charged past minThrowForce, throws. Use puts on a held
    // wearable.
    void HandleHeld()
    {
        if (pickedUp == null)
        {
            throwForce = 0f;
            return;
        }
        if (input.pickup)
        {
            if (releasedF)
            {
                throwForce = Mathf.Min(throwForce + dt, 1f);
            }
        }
        else if (releasedF && throwForce > 0f)
        {
            Drop();
        }
        else
        {
            releasedF = true;
        }
        if (pickedUp != null && pickedUp.wear != null && !pickedUp.wear.wearing && input.useDown && lastUse == null)
        {
            Wear(pickedUp);
        }
    }

    // The keys on what the hands hold. An item that can be held in the right hand goes there once
    // the pickup key is let go, and the pickup key takes it out again; with empty hands the pickup
    // key takes off the last worn item. The left button bites or smokes held food, pulls out a
    // tape measure (a new press lets a stuck tape go) and reload reels the tape in. Zoom, or the
    // right button with nothing held in front, looks through held binoculars.
    void HandleHeldItemKeys()
    {
        if (pickedUp == null || BnowPickedUp)
        {
            BcanRightHandGrip = true;
        }
        if (inHandP != null && pickedUp == null && input.pickupDown)
        {
            RightHandRelease(true);
        }
        else if (pickedUp != null && pickedUp.canHoldRightHand && inHandP == null && BcanRightHandGrip && !input.pickup)
        {
            RightHandGrip();
        }
        else if (weared.Count > 0 && pickedUp == null && inHandP == null && input.pickupDown)
        {
            pickupable w = weared[weared.Count - 1];
            TakeOff(w, true);
            Pickup(w);
            PickedupRecenter();
        }

        pickupable held = (inHandP != null) ? inHandP : pickedUp;
        ediblescript food = (held != null) ? held.edible : null;
        if (food != null)
        {
            int bites = food.moreParts ? food.moreFoodParts.Length : food.parts.Length;
            if (food.continous ? input.lmb : (input.lmbDown && food.index < bites))
            {
                float shitValue;
                float hpValue;
                float waterValue;
                float foodValue = food.Eat(out shitValue, out hpValue, out waterValue, true);
                survival.Eat(foodValue, shitValue, hpValue, waterValue);
                ShowStats();
                // The last bite destroys the food at the end of the frame, so the hands let it go now.
                if (!food.continous && food.destroyOnEnd && food.index >= bites)
                {
                    if (inHandP == held)
                    {
                        RightHandRelease(false);
                    }
                    Drop(true);
                }
            }
        }

        tapeMeasureScript tape = (held != null) ? held.tapeMeasure : null;
        if (tape != null)
        {
            if (tape.stick && input.lmbDown)
            {
                tape.Release(false);
            }
            tape.lmb = input.lmb;
            tape.reload = input.reload;
            capString = tape.GetDistString();
        }

        tavcsoscript scope = (held != null) ? held.tavcso : null;
        if (scope != null && (input.zoom || (pickedUp == null && input.rmb)))
        {
            Bbinoculars = true;
            currentTavcso = scope;
            // While V is set the scope's own camera stays off and its focus gives the field of view.
            scope.V = 2;
            scope.Focusing(scroll);
            scope.makeInvisible.make = true;
            SetAllCamFov();
        }
        else if (Bbinoculars)
        {
            Bbinoculars = false;
            if (currentTavcso != null)
            {
                currentTavcso.makeInvisible.make = false;
            }
            SetAllCamFov(FdefFov);
        }
    }

    // The inventory key steps to the next slot.
    void HandleInventory()
    {
        if (input.GetKeyDown(inputscript.IN.inventory) && inventory.Count > 0)
        {
            InvSwitchTo((selectedInv + 1) % inventory.Count, false);
        }
    }

    // Zoom, lean, the seated views, relieving the bladder, the inventory hint and the driver flag.
    void BodyAndCamera()
    {
        // Zoom narrows the view to playerZoomFov while held (binoculars set their own).
        zooming = input.zoom;
        SetAllCamFov(zooming ? mainscript.s.playerZoomFov : FdefFov);

        // With the lean key held the mouse leans the view sideways, or up and down with the middle
        // button; a hundred degrees of mouse lean the whole way. Let go, it eases back upright.
        Bleaning = input.lean;
        if (Bleaning)
        {
            if (input.mmb)
            {
                leanValue.y = Mathf.Clamp(leanValue.y + LOOKY * 0.01f, -1f, 1f);
            }
            else
            {
                leanValue.x = Mathf.Clamp(leanValue.x + LOOKX * 0.01f, -1f, 1f);
            }
        }
        else
        {
            leanValue = Vector3.Lerp(leanValue, Vector3.zero, dt * 10f);
        }
        Cam.transform.localPosition = leanValue * FmaxLean;
        Cam.transform.localRotation = Quaternion.Euler(0f, 0f, -leanValue.x * FleanAngle);

        // Seated, the view key switches between the cockpit and the outside view; standing up
        // gives the cockpit view back.
        if (Bsitting && input.GetKeyDown(inputscript.IN.camView))
        {
            if (camView)
            {
                SwitchToCockpitView(false);
            }
            else
            {
                SwitchToOutsideView();
            }
        }
        else if (camView && !Bsitting)
        {
            SwitchToCockpitView(false);
        }

        // While the key is held the bladder empties through its cap.
        pissing = input.piss && piss.Tank.F.GetAmount() > 0f;
        if (pissing)
        {
            piss.Tank.F.ChangeWithoutMix(-Mathf.Min(piss.Tank.F.GetAmount(), mainscript.s.pourSpeed * piss.valve * piss.flowA * dt), false);
            piss.Filling();
            piss.Tank.Upd(false);
        }

        // The inventory key applies once the inventory holds something.
        canTab = false;
        foreach (pickupable p in inventory)
        {
            if (p != null)
            {
                canTab = true;
            }
        }
        TabText = ls.l.g(ls.w.inventory);

        Bdriving = Bsitting && seat.Car != null && (seat.driverSeat0 || seat.driverSeat1);
    }

    public void InvSwitchTo(int i, bool _force)
    {
        if (i == selectedInv && !_force)
        {
            return;
        }
        if (inHandP != null)
        {
            RightHandRelease(true);
        }
        if (pickedUp != null)
        {
            if (inventory[selectedInv] == pickedUp)
            {
                // The held item goes into its slot: released from the hand without leaving the
                // inventory, then disabled until it is selected again.
                pickupable p = pickedUp;
                pickedUpPoint.position = TpickedUpParent.position;
                pickedUpPoint.rotation = TpickedUpParent.rotation;
                pickedUpPoint.parent = TpickedUpParent;
                pickedUp = null;
                TpickedUp = null;
                Bpickedup = false;
                throwForce = 0f;
                p.Drop();
                p.Stored(selectedInv);
                p.gameObject.SetActive(false);
            }
            else
            {
                Drop();
            }
        }
        selectedInv = i;
        mainscript.s.RefreshInventory();
        if (inventory[i] != null)
        {
            pickupable p = inventory[i];
            p.gameObject.SetActive(true);
            p.transform.position = Cam.transform.position + Cam.transform.forward * p.recenterDist;
            p.UnStored();
            Pickup(p);
            PickedupRecenter();
        }
    }

    // Puts the held item's hold point back in front of the head.
    public void PickedupRecenter()
    {
        if (pickedUp == null)
        {
            return;
        }
        TpickedUpParent.position = Cam.transform.position + Cam.transform.forward * pickedUp.recenterDist;
        TpickedUpParent.rotation = pickedUp.useRecenterRot ? Cam.transform.rotation * Quaternion.Euler(pickedUp.recenterRot) : TpickedUp.rotation;
        TpickedUpParent2.position = TpickedUpParent.position;
        TpickedUpParent2.rotation = TpickedUpParent.rotation;
    }

    public void Wear(pickupable p)
    {
        if (inHandP == p)
        {
            RightHandRelease(false);
        }
        if (pickedUp == p)
        {
            Drop();
        }
        // 1 marks it worn by this player, so the save puts it back on.
        p.wear.Wear(true, 1);
        weared.Add(p);
        p.RB.isKinematic = true;
        // Under the worn renderers' object, which hides them from the first-person view.
        p.transform.parent = wearedRenderer.transform;
        p.transform.localPosition = p.wear.useCenterObj ? -p.wear.CenterObj.localPosition : Vector3.zero;
        p.transform.localRotation = Quaternion.identity;
        p.SyncInventory();
    }

    public void TakeOff(pickupable p, bool _sync)
    {
        weared.Remove(p);
        p.wear.Wear(false, 0);
        p.transform.parent = null;
        p.RB.isKinematic = false;
        if (_sync)
        {
            p.SyncInventory();
        }
    }

    // Turns, slides or tunes the control held in rotatings by this frame's look input.
    public void UseUsable()
    {
        usablescript u = rotatings;
        float x;
        float y;
        CalcUsableAxis(u, LOOKX, LOOKY, out x, out y);
        if (u.rotateAble)
        {
            u.Refresh(u.slideValue, Mathf.Clamp(u.xRot + x, u.minX, u.maxX), Mathf.Clamp(u.yRot + y, u.minY, u.maxY), u.currentTurnState);
        }
        else if (u.slideAble)
        {
            // Look input is in degrees; a hundred of them slide the whole way.
            float s = ((u.slideX ? x : 0f) - (u.slideXi ? x : 0f) + (u.slideY ? y : 0f) - (u.slideYi ? y : 0f)) * 0.01f + scroll;
            u.Refresh(Mathf.Clamp01(u.slideValue + s), u.xRot, u.yRot, u.currentTurnState);
        }
        if (u.tuneAble)
        {
            u.tempTunedFloat = Mathf.Clamp01(u.tempTunedFloat + y * 0.01f + scroll);
            u.tunedFloat = u.tempTunedFloat;
        }
    }

    // The using hand is put on the touched spot of the control and moves with it.
    public void MovedUsingHandObj(Vector3 _point, Vector3 _normal, Transform _t, usablescript _u)
    {
        usingHand.parent = _t;
        usingHand.position = _point;
        usingHand.rotation = Quaternion.LookRotation(_normal);
    }

    public void MoveNearestHand(Vector3 _point, bool _stay)
    {
        usingHand.parent = _stay ? null : transform;
        usingHand.position = _point;
    }

    public void MoveNearestLegHand(Vector3 _point)
    {
        MoveNearestHand(_point, false);
    }

    public bool HasTapeStuckToHeavier()
    {
        return (inHandP != null && inHandP.tapeMeasure != null && inHandP.tapeMeasure.StuckToHeavier()) || (pickedUp != null && pickedUp.tapeMeasure != null && pickedUp.tapeMeasure.StuckToHeavier());
    }

    public string GetAmmoString()
    {
        pickupable p = (inHandP != null) ? inHandP : pickedUp;
        if (p == null)
        {
            return "";
        }
        ammoscript a = (p.weapon != null) ? p.weapon.ammo : p.ammo;
        if (a == null || a.hideLookAtCountInInventory)
        {
            return "";
        }
        return a.noPerShow ? string.Format("{0:0}", a.GetAmmo()) : string.Format("{0:0}/{1:0}", a.GetAmmo(), a.max);
    }

    public void ShowHP()
    {
        hpShowTime = Time.time;
    }

    public void ShowStats()
    {
        statsShowTime = Time.time;
    }

    public void SetCamParent(Transform _parent)
    {
        CamParent.parent = _parent;
        CamParent.localPosition = Vector3.zero;
        CamParent.localRotation = Quaternion.identity;
    }

    public void MoveCamParent(Vector3 _pos)
    {
        CamParent.position = _pos;
    }

    public void RotateCamParent(Quaternion _rot)
    {
        CamParent.rotation = _rot;
    }

    public void RotateCamParent(Vector3 _dir)
    {
        CamParent.rotation = Quaternion.LookRotation(_dir);
    }

    public void Teleport(Vector3 _pos)
    {
        if (Bsitting)
        {
            GetOut(_pos, true);
        }
        transform.position = _pos;
        if (RB != null)
        {
            RB.velocity = Vector3.zero;
        }
    }

    public void Teleport(Vector3 _pos, Vector3 _euler)
    {
        Teleport(_pos);
        BodyRot.rotation = Quaternion.Euler(0f, _euler.y, 0f);
    }

    // Leaves the seat to _pos. Unless forced out (the seat is gone), the player keeps the
    // seat's speed.
    public void GetOut(Vector3 _pos, bool _force)
    {
        if (seat == null)
        {
            return;
        }
        seat.GetOut();
        lastSeat = seat;
        seat = null;
        Car = null;
        Bsitting = false;
        sat = true;
        transform.parent = null;
        Vector3 headPos = Th.position;
        transform.position = _pos;
        BodyRot.rotation = Quaternion.LookRotation(Vector3.ProjectOnPlane(Th.forward, Vector3.up));
        FxRot = 0f;
        Th.localEulerAngles = new Vector3(FyRot, 0f, 0f);
        MoveCamParent(headPos);
        foreach (Collider collider in C)
        {
            collider.gameObject.layer = 12;
        }
        // GetIn destroyed the rigidbody.
        mass.AddRB();
        RB = mass.RB;
        RB.constraints = defaultRBc;
        RB.interpolation = mainscript.RBI();
        if (!_force && lastSeat.RB != null)
        {
            RB.velocity = lastSeat.RB.velocity;
        }
        lastSeat.UpdMass();
    }

    public void Death()
    {
        died = true;
        mind = false;
        if (inHandP != null)
        {
            RightHandRelease(true);
        }
        Drop();
        StopPushGripping();
        // The body falls over freely and the ragdoll does not collide with the player colliders;
        // Revive undoes both.
        if (ragdolColliders != null)
        {
            foreach (var playerCollider in GetComponentsInChildren<Collider>(true))
            {
                for (int i = 0; i < ragdolColliders.Length; i++)
                {
                    Physics.IgnoreCollision(playerCollider, ragdolColliders[i], true);
                }
            }
        }
        if (RB != null)
        {
            RB.constraints = RigidbodyConstraints.None;
        }
        SDeathBellSource.Play();
        mainscript.s.Died();
    }

    public void Respawn()
    {
        Revive();
        Teleport(mainscript.UnityPosFromGlobal(mainscript.s.playerSpawnStartPos));
    }

    // Stands the fallen body up again and stops what it was doing.
    public void RagdolReset()
    {
        if (!Bsitting)
        {
            transform.rotation = Quaternion.identity;
        }
        if (RB != null)
        {
            RB.velocity = Vector3.zero;
            RB.angularVelocity = Vector3.zero;
        }
    }

    public void Revive()
    {
        // restore ability to hear
        hearing = 1;

        // disable ringing
        earRinging = 0;

        earRingingTarget = 0;

        // enable collisions for ragdoll colliders which matches with player moving collider
        if (ragdolColliders != null)
        {
            // Inactive children are included (true), so colliders that are disabled right now also
            // collide with the ragdoll again.
            foreach (var playerCollider in GetComponentsInChildren<Collider>(true))
            {
                for (int i = 0; i < ragdolColliders.Length; i++)
                {
                    if (playerCollider != null && ragdolColliders[i] != null)
                    {
                        Physics.IgnoreCollision(playerCollider, ragdolColliders[i], false);
                    }
                }
            }
        }

        // restore health and stamina
        survival.Restart();

        // enable godmod while player not in grounded
        // for the cases if he was unconscious on air
        godModeTillGrounded = true;

        // raise player head a little for ground
        if (!Bsitting)
        {
            transform.position += Vector3.up;
            // Adding up before flattening tilts the facing toward where the head pointed, and
            // projecting onto the horizontal plane keeps the body upright.
            BodyRot.rotation = Quaternion.LookRotation(Vector3.ProjectOnPlane(BodyRot.forward + BodyRot.up, Vector3.up).normalized);
        }
    
        SDeathBellSource.Stop();
        
        // restore movement
        mind = true;
        died = false;

        // restore rigidbody constraints
        if (RB != null)
        {
            RB.constraints = defaultRBc;
        }

        // restore default physic materials
        for (int i = 0; i < C.Length; i++)
        {
            // Assumes defPhysMats has at least as many entries as C; index i is shared between the
            // two arrays.
            C[i].sharedMaterial = defPhysMats[i];
        }

        mainscript.s.Revive();       


        // Runs last, after constraints and physic materials are restored, so the ragdoll reset
        // sees the player's normal physics state.
        RagdolReset();
    }

    public void GetLook()
    {
        LOOKY = input.lookY * settingsscript.s.S.FMouseSensXY * settingsscript.s.S.FMouseSensY;

        if (settingsscript.s.S.BInvertMouseSensY)
        {
            LOOKY = -LOOKY;
        }

        LOOKX = input.lookX * settingsscript.s.S.FMouseSensXY * settingsscript.s.S.FMouseSensX;
        
        if (settingsscript.s.S.BInvertMouseSensX)
        {
            LOOKX = -LOOKX;
        }

        BkeyLook = false;
        if (Bsitting && !Bleaning)
        {
            if (input.keyLooking)
            {
                BkeyLook = true;
                // Key look replaces the mouse values entirely and ignores the mouse sensitivity
                // and invert settings.
                LOOKX = (input.right - input.left) * settingsscript.s.S.FKeyLookSens;
                LOOKY = (input.forward - input.backward) * settingsscript.s.S.FKeyLookSens;
            }
        }
        

        if (LOOKX != 0 || LOOKY != 0)
        {
            LookingTime = 0.1f;          
            
            Looking = true;
        }
        else
        {
            if (LookingTime > 0)
            {
                // After input stops, Looking stays true for 0.1 seconds, counted down by dt, so
                // brief gaps between input frames don't flicker it.
                LookingTime -= dt;
            }
            else
            {
                Looking = false;
            }
        }
    }

    public bool otherView()
    {
        if (camView)
        {
            return true;
        }

        if (mapView)
        {
            return true;
        }

        return false;
    }
}
