/*
 * GetRot returns the signed yaw in degrees since its previous call, around world up, then stores
 * the current forward.
 */
using UnityEngine;

public class pushgripable : MonoBehaviour
{
    public Transform HT;
    public carscript car;
    public bool inuse;
    public float steerValue;
    public Vector3 pushValue;
    public Vector3 lastForward;
    public float GetRot()
    {
        float angle = Vector3.SignedAngle(lastForward, transform.forward, Vector3.up);
        lastForward = transform.forward;
        return angle;
    }
}
