using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A control the player works through the crosshair: a rotating part (door, lid), a slider, a
/// switch that steps through turn states, or a tuning knob. Its values move its transform and are
/// read by other scripts through GetValue, currentTurnState and tunedLerp.
/// </summary>
public class usablescript : MonoBehaviour
{
    public bool rotateAble, slideAble, turnable, tuneAble;
    public bool holdable, slideTurnable, slideWithScrollWithoutUse;
    public bool slideX, slideY, slideXi, slideYi;
    public bool disable;
    /// <summary>
    /// Crosshair hint image of a tuning control; noimg hides the switch hint.
    /// </summary>
    public Sprite img;
    public bool noimg;

    // Mouse mapping read by fpscontroller.CalcUsableAxis.
    public bool relativeRot, relativeRot2;
    public Transform MouseT, MouseT2;
    public Vector3 MouseAxis, MouseAxis2X, MouseAxis2Y;

    public float xRot, yRot, minX, maxX, minY, maxY;
    public float slideValue;
    /// <summary>
    /// Local offset of the part at slideValue 1.
    /// </summary>
    public Vector3 slideDir;

    public int currentTurnState;
    public int turnStates = 2;
    /// <summary>
    /// Local euler step per turn state and local euler turn at full tune.
    /// </summary>
    public Vector3 turnRot, tuneRot;
    public bool turned;
    public float lastHoldTime;
    public List<headlightscript> headlights = new List<headlightscript>();

    public bool tuned;
    public float tunedFloat, tempTunedFloat, tunedLerp;
    public string tuneValue;

    public uint tosaveid;
    public int usableid;
    public bool setid, setidpoi;
    public int poigenid;
    public Vector3d poiid;

    private bool started;
    private Vector3 defPos;
    private Quaternion defRot;
    private Vector4 sent;
    private int sentState = -1;

    public void SetID(uint _tosaveid, int _usableid)
    {
        tosaveid = _tosaveid;
        usableid = _usableid;
        setid = true;
    }

    public void SetID(int _poigenid, Vector3d _poiid, int _usableid)
    {
        poigenid = _poigenid;
        poiid = _poiid;
        usableid = _usableid;
        setidpoi = true;
        setid = true;
    }

    public bool Interactable()
    {
        return !disable;
    }

    public string GetRotateText()
    {
        return ls.l.g(ls.w.rotate);
    }

    public string GetSlideText()
    {
        return ls.l.g(ls.w.move);
    }

    /// <summary>
    /// A two-state switch offers on or off; a switch with more states offers use.
    /// </summary>
    public string GetTurnText()
    {
        if (turnStates == 2)
        {
            return ls.l.g(currentTurnState == 0 ? ls.w.turnon : ls.w.turnoff);
        }
        return ls.l.g(ls.w.use);
    }

    public string GetTuneText()
    {
        return ls.l.g(ls.w.rotate);
    }

    /// <summary>
    /// How far the control is worked, 0 to 1: the turn state, the tune, the slide or the opening
    /// angle. With _child, usables below this one count too and the largest value is returned.
    /// </summary>
    public float GetValue(bool _child = false)
    {
        float v;
        if (turnable)
        {
            v = (turnStates > 1) ? currentTurnState / (float)(turnStates - 1) : 0f;
        }
        else if (tuneAble)
        {
            v = tunedLerp;
        }
        else if (slideAble)
        {
            v = slideValue;
        }
        else
        {
            v = Mathf.Max(Open(xRot, minX, maxX), Open(yRot, minY, maxY));
        }
        if (_child)
        {
            foreach (usablescript u in GetComponentsInChildren<usablescript>())
            {
                if (u != this)
                {
                    v = Mathf.Max(v, u.GetValue());
                }
            }
        }
        return v;
    }

    private static float Open(float v, float min, float max)
    {
        float m = Mathf.Max(Mathf.Abs(min), Mathf.Abs(max));
        return (m > 0f) ? Mathf.Abs(v) / m : 0f;
    }

    /// <summary>
    /// Steps to the next turn state, wrapping to 0 after the last.
    /// </summary>
    public void Turn()
    {
        UpdTurnState((currentTurnState + 1) % turnStates);
        turned = true;
    }

    public void UpdTurnState(int i)
    {
        currentTurnState = Mathf.Clamp(i, 0, turnStates - 1);
        UpdTurnState(true);
    }

    /// <summary>
    /// Hands the current state to the lights this switch owns and moves the part.
    /// </summary>
    public void UpdTurnState(bool _send)
    {
        foreach (headlightscript h in headlights)
        {
            h.SwitchState(currentTurnState, this);
        }
        Refresh();
        if (_send)
        {
            SyncMulti(true);
        }
    }

    public void TuneReset()
    {
        tuned = false;
    }

    public void Refresh(float _slideValue, float _xRot, float _yRot, int _turnState)
    {
        slideValue = _slideValue;
        xRot = _xRot;
        yRot = _yRot;
        if (_turnState != currentTurnState)
        {
            currentTurnState = _turnState;
            UpdTurnState(false);
        }
        Refresh();
    }

    /// <summary>
    /// Clamps the values to their ranges and puts the part where they say.
    /// </summary>
    public void Refresh()
    {
        if (!started)
        {
            started = true;
            defPos = transform.localPosition;
            defRot = transform.localRotation;
        }
        xRot = Mathf.Clamp(xRot, minX, maxX);
        yRot = Mathf.Clamp(yRot, minY, maxY);
        slideValue = Mathf.Clamp01(slideValue);
        // A new tune raises tuned until the reader calls TuneReset.
        if (tunedLerp != tunedFloat)
        {
            tunedLerp = tunedFloat;
            tuned = true;
        }
        transform.localRotation = defRot * Quaternion.Euler(xRot, yRot, 0f) * Quaternion.Euler(turnRot * currentTurnState) * Quaternion.Euler(tuneRot * tunedLerp);
        transform.localPosition = defPos + slideDir * slideValue;
    }

    /// <summary>
    /// Crafted onto its place, the control starts from its rest position.
    /// </summary>
    public void Crafted()
    {
        Refresh(0f, 0f, 0f, currentTurnState);
    }

    /// <summary>
    /// Taken off, the control goes back to rest; relative mouse mapping follows the loose item.
    /// </summary>
    public void UnCrafted(Transform _item)
    {
        if (relativeRot)
        {
            MouseT = _item;
        }
        Refresh(0f, 0f, 0f, currentTurnState);
    }

    /// <summary>
    /// Switching VR on or off puts the part back where its values say.
    /// </summary>
    public void UpdVR()
    {
        Refresh();
    }

    /// <summary>
    /// Sends the values to the peers; without _force only when they changed since the last send.
    /// </summary>
    public void SyncMulti(bool _force)
    {
        if (!setid || !syncScript.IsConnected())
        {
            return;
        }
        Vector4 now = new Vector4(xRot, yRot, slideValue, tunedFloat);
        if (!_force && now == sent && sentState == currentTurnState)
        {
            return;
        }
        sent = now;
        sentState = currentTurnState;
        if (setidpoi)
        {
            syncScript.s.SendUsable(poigenid, poiid, usableid, xRot, yRot, slideValue, currentTurnState, tunedFloat);
        }
        else
        {
            syncScript.s.SendUsable(tosaveid, usableid, xRot, yRot, slideValue, currentTurnState, tunedFloat);
        }
    }

    /// <summary>
    /// Values from a peer are applied and kept as sent, so they are not echoed back.
    /// </summary>
    public void UpdFromMulti(float _tunedFloat, float _xRot, float _yRot, int _turnState, float _slideValue)
    {
        tunedFloat = tempTunedFloat = _tunedFloat;
        if (_turnState != currentTurnState)
        {
            turned = true;
        }
        Refresh(_slideValue, _xRot, _yRot, _turnState);
        sent = new Vector4(xRot, yRot, slideValue, tunedFloat);
        sentState = currentTurnState;
    }

    private void Update()
    {
        // A holdable switch springs back to 0 once it is no longer held.
        if (holdable && currentTurnState != 0 && Time.time - lastHoldTime > 0.1f)
        {
            UpdTurnState(0);
        }
        if (tempTunedFloat != tunedFloat)
        {
            tunedFloat = tempTunedFloat = Mathf.Clamp01(tempTunedFloat);
        }
        Refresh();
        SyncMulti(false);
    }
}
