using UnityEngine;

/// <summary>
/// A part that a scrubbing tool (drotkefescript) can scrub: scrubbing2 is true while a tool in use
/// touches it, and lastHead is the head of whoever scrubbed it last. Disabled (broken), it is not
/// scrubbed and its model is hidden.
/// </summary>
public class objSlideOnColliderScript : MonoBehaviour
{
    public Transform model;
    public bool disabled;
    public bool scrubbing2;
    public Transform lastHead;
    private float lastScrub = -1f;

    public void Disable()
    {
        disabled = true;
        scrubbing2 = false;
        if (model != null)
            model.gameObject.SetActive(false);
    }

    private void OnTriggerStay(Collider other)
    {
        drotkefescript k = other.GetComponentInParent<drotkefescript>();
        if (disabled || k == null || !k.InUse())
            return;
        scrubbing2 = true;
        lastHead = k.head;
        lastScrub = Time.time;
    }

    private void Update()
    {
        if (scrubbing2 && Time.time - lastScrub > 0.1f)
            scrubbing2 = false;
    }
}
