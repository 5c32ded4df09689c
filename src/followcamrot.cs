/*
 * Just before this camera culls, copies T's rotation onto it, only outside VR.
 */
using UnityEngine;

public class followcamrot : MonoBehaviour
{
	public Transform T;

	private void OnPreCull()
	{
		if (!mainscript.IsVR())
		{
			base.transform.rotation = T.rotation;
		}
	}
}
