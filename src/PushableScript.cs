/*
 * Pushes this object's rigidbody at a world point, scaled by mass and the global push force,
 * optionally flattened to horizontal. In a connected session it can forward the push to other
 * players as a point local to this object.
 */
using UnityEngine;

public class pushablescript : MonoBehaviour
{
    public float modifier;
    public bool onlyProjected;
    public bool both;
    public bool pushEvenIfSameParent;
    Rigidbody RB;
    Vector3 dir;
    Vector3 lPos;
    tosaveitemscript tosave;

    public void PushLocal(Vector3 _dir, Vector3 _pos)
    {
        // Converts a local point to world space and never forwards the push to other players.
        _pos = transform.TransformPoint(_pos);
        Push(_dir, _pos,false);
    }

    public void Push(Vector3 _dir, Vector3 _pos, bool _sendMulti)
    {
        if(RB == null)
        {
            RB = GetComponent<Rigidbody>();
        }
        if (RB != null)
        {
            if (syncScript.IsConnected() && _sendMulti)
            {
                if (tosave == null)
                {
                    tosave = GetComponentInParent<tosaveitemscript>();
                }
                if (tosave != null)
                {
                    // The point is sent in this object's local space, the same form PushLocal
                    // accepts.
                    lPos = transform.InverseTransformPoint(_pos);
                    syncScript.s.SendPush(tosave.idInSave, _dir, lPos);
                }
            }
            _dir *= RB.mass * mainscript.s.pushForce;
            if (both)
            {
                dir = Vector3.ProjectOnPlane(_dir, Vector3.up);
                // The push is flattened only when within 45 degrees of horizontal; steeper pushes
                // keep their vertical part.
                if (Vector3.Angle(dir, _dir) < 45)
                {
                    _dir = dir;
                }
            }
            else if (onlyProjected)
            {
                _dir = Vector3.ProjectOnPlane(_dir, Vector3.up);
            }
            // Scaled by deltaTime and modifier so the applied force follows frame time.
            RB.AddForceAtPosition(_dir * Time.deltaTime * modifier, _pos);
        }
    }
}
