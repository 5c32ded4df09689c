using UnityEngine;

/// <summary>
/// One ragdoll bone. Freezing stops it and makes it kinematic so it rides along with its parent;
/// unfreezing frees it and joins its joint again to the same body, re-anchored at the pose it has
/// then.
/// </summary>
public class jointHelpScript : MonoBehaviour
{
	public Rigidbody RB;
	public Joint J;

	public void FreezeStart()
	{
		if (RB == null)
		{
			RB = GetComponent<Rigidbody>();
		}
		if (J == null)
		{
			J = GetComponent<Joint>();
		}
		RB.velocity = Vector3.zero;
		RB.angularVelocity = Vector3.zero;
	}

	public void Freeze()
	{
		RB.isKinematic = true;
	}

	public void UnFreezeStart()
	{
		FreezeStart();
		RB.isKinematic = false;
	}

	/// <summary>
	/// Setting the connected body again makes the joint take its anchors from the current pose.
	/// </summary>
	public void UnFreeze()
	{
		if (J != null)
		{
			J.connectedBody = J.connectedBody;
		}
	}
}
