using UnityEngine;

/// <summary>
/// A trailer: its centre of mass moves to attachedCenter while it is hitched, and its lights
/// follow the rear lights of what tows it.
/// </summary>
public class utanfutoscript : MonoBehaviour
{
	public rearlights rear;
	public Rigidbody RB;
	public Transform attachedCenter;
	public Transform detachedCenter;

	public void RefreshCenterOffMass(bool _attached, rearlights _rear = null)
	{
		rear = _rear;
		if (RB == null)
		{
			RB = GetComponent<Rigidbody>();
		}
		RB.centerOfMass = transform.InverseTransformPoint((_attached ? attachedCenter : detachedCenter).position);
	}
}
