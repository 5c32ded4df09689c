using UnityEngine;

/// <summary>
/// Stereo 3D: two eye cameras beside the player's head, shown per the Stereo 3D setting
/// (settingsscript.S.IStereo3D), and the HUD canvas, which moves into the world when both eyes
/// or a VR headset must see it.
/// </summary>
public class S3DCamsHandlerScript : MonoBehaviour
{
	public enum m3DType
	{
		none,
		anaglyph,
		sideBySide,
		topBottom
	}

	public m3DType tip;
	public Camera leftCam;
	public Camera rightCam;
	public float eyeDistance = 0.064f;
	public Canvas canv;
	public Transform head;
	public float canvDistance = 1f;

	/// <summary>
	/// Turns the eye cameras on for a 3D mode and splits the screen between them: side by side,
	/// one above the other, or both full screen for anaglyph (the colour filtering is the
	/// cameras' own).
	/// </summary>
	public void Upd()
	{
		leftCam.enabled = rightCam.enabled = tip != m3DType.none;
		leftCam.transform.localPosition = Vector3.left * eyeDistance * 0.5f;
		rightCam.transform.localPosition = Vector3.right * eyeDistance * 0.5f;
		if (tip == m3DType.sideBySide)
		{
			leftCam.rect = new Rect(0f, 0f, 0.5f, 1f);
			rightCam.rect = new Rect(0.5f, 0f, 0.5f, 1f);
		}
		else if (tip == m3DType.topBottom)
		{
			leftCam.rect = new Rect(0f, 0.5f, 1f, 0.5f);
			rightCam.rect = new Rect(0f, 0f, 1f, 0.5f);
		}
		else
		{
			leftCam.rect = rightCam.rect = new Rect(0f, 0f, 1f, 1f);
		}
	}

	public void UpdFov(float _fov)
	{
		leftCam.fieldOfView = _fov;
		rightCam.fieldOfView = _fov;
	}

	/// <summary>
	/// In VR or stereo 3D the canvas is drawn in the world; _front places it before the head.
	/// Otherwise it stays a screen overlay.
	/// </summary>
	public void UpdCanv(bool _front)
	{
		if (!mainscript.IsVR() && tip == m3DType.none)
		{
			CanvReset();
			return;
		}
		canv.renderMode = RenderMode.WorldSpace;
		if (_front)
		{
			canv.transform.SetPositionAndRotation(head.position + head.forward * canvDistance, head.rotation);
		}
	}

	public void CanvReset()
	{
		canv.renderMode = RenderMode.ScreenSpaceOverlay;
	}
}
