/*
 * On the first FStart, creates a grip object from GripPrefab, connects this object's joint to it
 * and makes the grip's attachablescript the item's attachable. FStart runs once per instance and
 * starts the linked grips first. It then passes utanfuto on to the attachable. The grip is
 * destroyed along with this object.
 */
using UnityEngine;

public class attachgripscript : MonoBehaviour
{
    public attachgripscript[] grips;
    public tosaveitemscript tosaveitem;

    public Transform GripPos;
    public utanfutoscript utanfuto;
    public Joint J;
    public GameObject Grip, GripPrefab;

    public bool fixGripPos;
    public Vector3 VgripPos;

    public bool started;

    public void FStart()
    {
        if (started)
            return;
        started = true;

        foreach (attachgripscript a in grips)
        {
            a.FStart();
        }

        if (Grip == null)
        {
            Grip = Instantiate(GripPrefab, GripPos.position, GripPos.rotation);

            tosaveitem.attachable = Grip.GetComponent<attachablescript>();

            J.connectedAnchor = Vector3.zero;
            // With fixGripPos the anchor is the fixed VgripPos; otherwise it is GripPos in the
            // joint's own space.
            J.anchor = fixGripPos ? VgripPos : J.transform.InverseTransformPoint(GripPos.position);
            J.connectedBody = Grip.GetComponent<Rigidbody>();
        }

        tosaveitem.attachable.utanfuto = utanfuto;
    }


    public Vector3 targetAttachPos;

    void OnDestroy()
    {
        if (Grip != null)
            Destroy(Grip);
    }

    public void ForcePos(Vector3 _pos)
    {
        // Moves this object so that GripPos lands on _pos: if GripPos is 1 unit ahead, this object
        // ends 1 unit behind _pos.
        transform.position = _pos + (transform.position - GripPos.position);
    }
}
