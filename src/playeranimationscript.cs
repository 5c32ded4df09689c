/*
 * Drives a player's limb and pelvis target transforms from received poses, smoothing between the
 * previous and the latest pose over the interval at which poses arrive. setPose stores positions
 * and Euler offsets in the local space of T and shifts the current set into the previous set.
 * Update blends the two sets each frame until the predicted next arrival time passes. While
 * connected, a coroutine sends this object's pose through the sync script, and a test coroutine
 * can feed these targets into another player's setPose. CarHeadBob separately computes a clamped
 * head offset from a parent body's velocity.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class playeranimationscript : MonoBehaviour
{

    public mpplayerscript testplayer;
    public Transform T;
    public float testInterval;
    public bool enableTest;

    // Start is called before the first frame update
    void Start()
    {
        if (enableTest)
            StartCoroutine(DoTest());
    }

    /// <summary>
    /// Every testInterval seconds, samples the targets relative to T and passes them to the test
    /// player's animation: positions in T's space, and Euler angles minus T's angles.
    /// </summary>
    IEnumerator DoTest()
    {
        if (T == null)
            T = transform;
        while (enableTest)
        {
            testplayer.anim.setPose(T.InverseTransformPoint(HHTarget.position), T.InverseTransformPoint(LHTarget.position), T.InverseTransformPoint(RHTarget.position), T.InverseTransformPoint(LLTarget.position), T.InverseTransformPoint(RLTarget.position), T.InverseTransformPoint(Pelvis.position),
            HHTarget.eulerAngles - T.eulerAngles, LHTarget.eulerAngles - T.eulerAngles, RHTarget.eulerAngles - T.eulerAngles, LLTarget.eulerAngles - T.eulerAngles, RLTarget.eulerAngles - T.eulerAngles, Pelvis.eulerAngles - T.eulerAngles);

            yield return new WaitForSeconds(testInterval);
        }
    }

    public float lastTime;
    public float intervalTime;
    public float nextTime;
    public float lerp;

    /*
     every update: lerp from last position to the transform's current position at "lerp" amount of the between interval time last and current Time
    Every pose recieved: set the interval time, next time transform's position and rotation, and move the last ones to back.
     */

    public bool gotUpd;

    /// <summary>
    /// Each row follows the order HHTarget, LHTarget, RHTarget, LLTarget, RLTarget, Pelvis in T's
    /// local space. The rows hold, in turn, the newest positions, the previous positions, the
    /// newest Euler offsets and the previous Euler offsets.
    /// </summary>
    public Vector3 hht, lht, rht, llt, rlt, ppt;
    public Vector3 lhht, llht, lrht, lllt, lrlt, rpt;
    public Vector3 rhht, rlht, rrht, rllt, rrlt, pplt;
    public Vector3 lrhht, lrlht, lrrht, lrllt, lrrlt, lrplt;
    public Vector3 headBobAtGotPose;

    public float lastThRotX;
    public float currentThRotX;

    public void setPose(Vector3 hh, Vector3 lh, Vector3 rh, Vector3 ll, Vector3 rl, Vector3 pp,
        Vector3 rhh, Vector3 rlh, Vector3 rrh, Vector3 rll, Vector3 rrl, Vector3 rp)
    {
        gotUpd = true;

        // intervalTime is the gap since the previous pose, and nextTime predicts the next pose one
        // such gap ahead. Example: poses at 10.0 and 10.1 give intervalTime 0.1 and nextTime 10.2,
        // so Update blends from the old pose to the new one between 10.1 and 10.2.
        intervalTime = Time.time - lastTime;
        nextTime = Time.time + intervalTime;
        lastTime = Time.time;

        // The newest values move into the previous slots before the arguments overwrite them.
        lhht = hht;
        llht = lht;
        lrht = rht;
        lllt = llt;
        lrlt = rlt;
        rpt = ppt;

        hht = hh;
        lht = lh;
        rht = rh;
        llt = ll;
        rlt = rl;
        ppt = pp;

        lrhht = rhht;
        lrlht = rlht;
        lrrht = rrht;
        lrllt = rllt;
        lrrlt = rrlt;
        lrplt = pplt;

        rhht = rhh;
        rlht = rlh;
        rrht = rrh;
        rllt = rll;
        rrlt = rrl;
        pplt = rp;
    }

    public void SetThRotX(float _thRotX)
    {
        // Keeps the last two values so that Update can blend Th's X rotation with the same factor
        // as the limbs.
        lastThRotX = currentThRotX;
        currentThRotX = _thRotX;
    }

    public Transform HHTarget;
    public Transform LHTarget;
    public Transform RHTarget;
    public Transform LLTarget;
    public Transform RLTarget;
    public Transform Pelvis;
    public Transform Th;

    // Update is called once per frame
    void Update()
    {
        if (gotUpd)
        {
            if (T == null)
                T = transform;

            // InverseLerp clamps to 0 to 1, so a late update holds the newest pose instead of
            // extrapolating past it; two poses in one frame leave no interval and show the newest.
            lerp = nextTime > lastTime ? Mathf.InverseLerp(lastTime, nextTime, Time.time) : 1f;
            HHTarget.position = Vector3.Lerp(T.TransformPoint(lhht), T.TransformPoint(hht), lerp);
            LHTarget.position = Vector3.Lerp(T.TransformPoint(llht), T.TransformPoint(lht), lerp);
            RHTarget.position = Vector3.Lerp(T.TransformPoint(lrht), T.TransformPoint(rht), lerp);
            LLTarget.position = Vector3.Lerp(T.TransformPoint(lllt), T.TransformPoint(llt), lerp);
            RLTarget.position = Vector3.Lerp(T.TransformPoint(lrlt), T.TransformPoint(rlt), lerp);
            Pelvis.position = Vector3.Lerp(T.TransformPoint(rpt), T.TransformPoint(ppt), lerp);
            // Each rotation is built by adding its offset back onto T's Euler angles, reversing
            // the subtraction done in DoTest.
            HHTarget.rotation = Quaternion.Lerp(Quaternion.Euler(T.eulerAngles + lrhht), Quaternion.Euler(T.eulerAngles + rhht), lerp);
            LHTarget.rotation = Quaternion.Lerp(Quaternion.Euler(T.eulerAngles + lrlht), Quaternion.Euler(T.eulerAngles + rlht), lerp);
            RHTarget.rotation = Quaternion.Lerp(Quaternion.Euler(T.eulerAngles + lrrht), Quaternion.Euler(T.eulerAngles + rrht), lerp);
            LLTarget.rotation = Quaternion.Lerp(Quaternion.Euler(T.eulerAngles + lrllt), Quaternion.Euler(T.eulerAngles + rllt), lerp);
            RLTarget.rotation = Quaternion.Lerp(Quaternion.Euler(T.eulerAngles + lrrlt), Quaternion.Euler(T.eulerAngles + rrlt), lerp);
            Pelvis.rotation = Quaternion.Lerp(Quaternion.Euler(T.eulerAngles + lrplt), Quaternion.Euler(T.eulerAngles + pplt), lerp);

            if (Th != null)
            {
                // Th copies HHTarget's position; only Th's local X rotation is blended.
                Th.position = HHTarget.position;

                Th.localRotation = Quaternion.Lerp(Quaternion.Euler(lastThRotX, 0, 0), Quaternion.Euler(currentThRotX, 0, 0), lerp);
            }

            // Blending stops once the predicted next time passes, leaving the targets at the
            // newest pose until the next setPose.
            if (Time.time > nextTime)
            {
                gotUpd = false;
            }
        }

        // sendingCoroutine keeps only one send loop running. The loop clears the flag when the
        // connection drops or sendPos turns off, and a later Update can then start a new loop.
        if (syncScript.IsConnected() && sendPos && !sendingCoroutine)
        {
            StartCoroutine(DoSend());
        }
    }

    public bool sendPos;
    public float sendInterval;
    public bool sendingCoroutine;

    IEnumerator DoSend()
    {
        sendingCoroutine = true;

        while (syncScript.IsConnected() && sendPos)
        {
            syncScript.s.SendPlayerAnim(this);
            yield return new WaitForSeconds(sendInterval);
        }

        sendingCoroutine = false;
    }

    public Vector3 VCarV;
    public Vector3 VHeadV;
    public float headBackM;
    public float headBackLerp;
    public float headForwardLerp;
    public float maxHeadBobX;
    public float maxHeadBobY;
    public float maxHeadBobZ;
    public Vector3 VHeadBob;

    /// <summary>
    /// VCarV eases toward the negated parent velocity scaled by headBackM, and VHeadV eases toward
    /// the opposite of VCarV, so their sum tends back toward zero as VHeadV catches up. When _died
    /// is true, neither value changes and the last sum is reused. The sum is split along the three
    /// given axes, and each part is clamped to its own maximum.
    /// </summary>
    public Vector3 CarHeadBob(float _dt, Vector3 _parentRBvelocity, bool _died, Vector3 _right, Vector3 _up, Vector3 _forward)
    {
        if (!_died)
        {
            VCarV = Vector3.Lerp(VCarV, -_parentRBvelocity * headBackM, headBackLerp * _dt);
            VHeadV = Vector3.Lerp(VHeadV, -VCarV, headForwardLerp * _dt);
        }

        VHeadBob = VCarV + VHeadV;

        VHeadBob =
            Vector3.ClampMagnitude(Vector3.Project(VHeadBob, _right), maxHeadBobX) +
            Vector3.ClampMagnitude(Vector3.Project(VHeadBob, _up), maxHeadBobY) +
            Vector3.ClampMagnitude(Vector3.Project(VHeadBob, _forward), maxHeadBobZ);

        return VHeadBob;
    }
}
