/*
 * Polls a sphere overlap each physics step, keeping the first hit and the full hit array; like
 * sens, results persist about three steps after the last hit.
 */
using UnityEngine;

public class sens2 : MonoBehaviour {

    public LayerMask LM;

    public int v;
    public bool sensed;
    public float radius;
    public Collider T;
    public Collider[] T2;
    public Collider[] cols;

    void FixedUpdate () {
        if(v>0) {
            v--;
        }else{
            sensed=false;
            T = null;
            T2 = null;
        }

        // Runs after the decay, so a hit in this step re-arms v before anything is cleared.
        cols = Physics.OverlapSphere( transform.position, radius, LM);
        if(cols.Length!=0) {
            sensed=true;
            v = 3;
            T=cols[0];
            T2=cols;
        }
    }
}
