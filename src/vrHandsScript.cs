using UnityEngine;

/// <summary>
/// The two VR hands; they are shown only while VR is on.
/// </summary>
public class vrHandsScript : MonoBehaviour
{
	public static vrHandsScript s;
	public handControllerInputScript LH;
	public handControllerInputScript RH;

	private void Awake()
	{
		s = this;
	}

	public void Init()
	{
		LH.gameObject.SetActive(mainscript.IsVR());
		RH.gameObject.SetActive(mainscript.IsVR());
	}
}
