using UnityEngine;

/// <summary>
/// The main planar reflection: a surface (transform.up is its normal) whose camera C renders
/// the scene mirrored through it, as mainscript's mirrors do.
/// </summary>
public class reflectionMainScript : MonoBehaviour
{
	public static reflectionMainScript s;
	public Renderer R;
	public Camera C;
	public Material mat;
	public bool on;

	private void Awake()
	{
		s = this;
	}

	public void Turn(bool turnOn, bool _render)
	{
		on = turnOn;
		R.material = (turnOn ? mat : mainscript.s.noMirrorMaterial);
		C.enabled = false;
		if (turnOn && _render)
		{
			C.Render();
		}
	}

	/// <summary>
	/// Renders what the viewer at _headPos, looking through _cam, sees in the surface.
	/// </summary>
	public static void SeeUpd(Camera _cam, Vector3 _headPos)
	{
		if (!s.on)
		{
			return;
		}
		Vector3 n = s.transform.up;
		Vector3 planeNormalDirection = Vector3.Project(_headPos - s.transform.position, n);
		s.C.transform.position = _headPos - planeNormalDirection * 2f;
		s.C.transform.rotation = Quaternion.LookRotation(Vector3.Reflect(_cam.transform.forward, n), Vector3.Reflect(-_cam.transform.up, n));
		s.C.fieldOfView = _cam.fieldOfView;
		s.C.Render();
	}
}
