using UnityEngine;

/// <summary>
/// The main menu's character: starts its IK chains once the menu map is placed.
/// </summary>
public class menuIkScript : MonoBehaviour
{
	public void FStart()
	{
		foreach (IKscript ik in GetComponentsInChildren<IKscript>())
		{
			ik.FStart();
		}
	}
}
