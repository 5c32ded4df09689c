/*
 * In VR only, before this camera culls, aligns camera T with Target and renders it by hand.
 */
using UnityEngine;

public class followcamrot2 : MonoBehaviour
{
	public Transform Target;

	public Transform T;

	private void OnPreCull()
	{
		if (mainscript.IsVR())
		{
			T.rotation = Target.rotation;
			T.GetComponent<Camera>().Render();
		}
	}
}
