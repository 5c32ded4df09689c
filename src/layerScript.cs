/*
 * Records, once per collider, its owning pickupable, its index, and the collider's starting
 * physics material and layer. These are the defaults kept in dpm and defLayer.
 */
using UnityEngine;

public class layerScript : MonoBehaviour
{
    public int defLayer;
    public bool started;

    public pickupable p;
    public PhysicMaterial dpm;
    public Collider col;
    public int index;

    public void FStart(pickupable _p, int _index)
    {
        // Later calls return early, so the first recorded material and layer are kept even if they
        // change afterwards.
        if (started == true)
        {
            return;
        }
        p = _p;
        this.index = _index;
        col = GetComponent<Collider>();
        dpm = col.material;

        defLayer = gameObject.layer;
        started = true;
    }
}
