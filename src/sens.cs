/*
 * Trigger sensor that remembers the last collider staying inside it. Each contact sets v to 3 and
 * every physics step lowers it, so the results clear about three steps after contact stops.
 */
using UnityEngine;

public class sens : MonoBehaviour {

    public Collider selfCol;

    public int v;
    public bool sensed;
    public Transform T;
    public float sensedTime;

    public handControllerInputScript vrhandinput;

    private void Start() {
        if(selfCol==null) {
            selfCol=GetComponent<Collider>();
        }
    }

    void FixedUpdate () {
        if(v>0) {
            v--;
        }else {
            T=null;
            sensed=false;
            vrhandinput=null;
        }
    }

    void OnTriggerStay(Collider c) {
        T = c.transform;
        sensed = true;
        v = 3;
        if(mainscript.IsVR()) {
            // In VR the touching collider's hand input is also looked up, and it is dropped
            // together with T.
            vrhandinput= T.GetComponentInParent<handControllerInputScript>();
        }
    }
}
