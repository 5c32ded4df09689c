using UnityEngine;

/// <summary>
/// Puts the rigidbody's centre of mass at T.
/// </summary>
public class setcenterofmass : MonoBehaviour
{
	public Transform T;

	private void Start()
	{
		GetComponent<Rigidbody>().centerOfMass = transform.InverseTransformPoint(T.position);
	}
}
