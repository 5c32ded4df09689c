/*
 * A seat the player can occupy, carrying its save identity, limb and sit targets, rotation and
 * get-up limits, and links to neighbouring seats. SetID records the owner as either a saved item
 * or a POI. GetIn and GetOut flip inUse and, for driver seats of a linked car, that car's driving
 * flags. inUseMulti marks occupancy by another networked player and is cleared by Update once more
 * than a second of real time has passed since inUseMultiTime.
 */
using UnityEngine;

public class seatscript : MonoBehaviour
{
    public uint tosaveid;
    public int seatID;
    public bool setid;
    public bool setidpoi;
    public int poigenid;
    public Vector3d poiid;
    public Transform parentObj;
    public tosaveitemscript tosave;

    public void SetID(uint _tosaveid, int _seatid, tosaveitemscript _tosave) {
        tosaveid = _tosaveid;
        seatID = _seatid;
        tosave = _tosave;
        // The parent is taken from _tosave, so that argument must not be null.
        parentObj = tosave.transform;
        setid=true;
    }

    public void SetID(int _poigenid, Vector3d _poiid, int _seatid, Transform _parentObj) {
        poigenid = _poigenid;
        poiid = _poiid;
        seatID = _seatid;
        parentObj = _parentObj;
        // Both flags are set, so code that checks only setid treats POI seats as identified too.
        setidpoi = true;
        setid=true;
    }

    public int defPose = 0;

    public Transform LHpos;
    public Transform RHpos;
    public Transform LLpos;
    public Transform RLpos;

    public bool cantPushFromSeat;
    public bool usePushForceModifier;
    public float pushForce = 0f;
    public bool rootOrigin;
    public bool gyroOrigin;

    public bool lookInsteadOfLean;

    public Rigidbody RB;

    public float minGetUpAnlge;

    public seatscript mainseat;

    public float getOutHeight;

    public bool drivingActive;
    public bool driverSeat0;
    public bool driverSeat1;

    public bool showSleepText;

    public Transform sitPos;

    public bool limitLessRot;
    public float rotLimit;
    public float defYrot;
    public bool relativeRotLimit;

    public float getUpLimit;
    public bool getUpForward;
    public bool getUpLeft;
    public bool getUpRight;
    public bool getUpBack;
    public bool getUpUp;
    public bool getUpDown;

    public seatscript ForwardSeat;
    public seatscript RightSeat;
    public seatscript BackSeat;
    public seatscript LeftSeat;

	public bool inUse;
    public bool inUseMulti;
    public float inUseMultiTime;

    public carscript Car;

    public bool FreeCanSit() {
        if(inUse) {
            return false;
        }else if(syncScript.IsConnected() && inUseMulti) {
            return false;
        }else{
            return true;
        }
    }

    public bool BcantSitAngle=false;
    public float FcantSitAngle;

    private void Update()
    {
        // Uses real time, so the one-second expiry is unaffected by time scale or pauses.
        if(inUseMulti && Time.realtimeSinceStartup - inUseMultiTime > 1f) {
            inUseMulti = false;
        }
    }

    // Use this for initialization
    void Start () {
        RB = GetComponentInParent<Rigidbody>();
    }

    public void GetIn() {
        inUse=true;
        if(Car!=null) {
            // The two checks are independent, so one seat can drive both control sets of the car.
            if(driverSeat0) {
                Car.driving=true;
                Car.isPlayerDriving=true;
            }
            if(driverSeat1) {
                Car.driving2=true;
                Car.isPlayerDriving2=true;
            }
        }
    }

    public void GetOut() {
        inUse=false;
        if(Car!=null) {
            if(driverSeat0) {
                Car.driving = false;
                Car.isPlayerDriving = false;
            }
            if(driverSeat1) {
                Car.driving2 = false;
                Car.isPlayerDriving2 = false;
            }
            // Runs for any seat linked to a car, not only driver seats.
            Car.AutoShiftNeutralOnGetOut();
        }
    }

    public void UpdMass() {
        massScript ms = GetComponentInParent<massScript>();
        if(ms!=null) {
            ms.Upd();
        }
    }

    private void OnDestroy()
    {
        // Skips the ejection while the scene itself is unloading.
        if(!this.gameObject.scene.isLoaded) { return; }

        fpscontroller fpsc = GetComponentInChildren<fpscontroller>();

        // A player controller parented under this seat is put out at its current position before
        // the seat disappears.
        if(fpsc!=null && fpsc.seat!=null) {
            fpsc.GetOut(fpsc.transform.position, true);
        }
    }
}
