using UnityEngine;

public class laserScript : MonoBehaviour
{
    public Transform laserStart;
    public Transform laserTransform;
    public Vector3 laserEnd;

    // Start is called before the first frame update
    void Start()
    {
        if (laserTransform == null)
        {
            laserTransform = transform;
        }
    }

    public void SetLaserEnd(Vector3 _laserEnd)
    {
        // Get Vector3 of laser direction so we make sure laser goes to wall
        laserEnd = laserStart.position + Vector3.Project(_laserEnd - laserStart.position, laserStart.forward);
        // Set transform of laser to looking at laser end
        laserTransform.position = (laserStart.position + laserEnd) * 0.5f;
        // Gives a look rotation of zero when the end equals the start.
        laserTransform.rotation = Quaternion.LookRotation(laserEnd - laserStart.position);
        // Make sure thick laser stretches to end point
        laserTransform.localScale = new Vector3(laserTransform.localScale.x, laserTransform.localScale.y, (laserEnd - laserStart.position).magnitude);
    }

    public void ResetLaserEnd()
    {
        // Default beam length of 100 units straight ahead.
        SetLaserEnd(laserStart.position + (laserStart.forward*100f));
    }

}
