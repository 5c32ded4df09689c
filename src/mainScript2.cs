using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// mainscript's second part: the input it hands to the HUD, the multiplayer switch and the
/// canvases that move into the world in VR. mainscript.Awake sets s from its main2 field.
/// </summary>
public class mainScript2 : MonoBehaviour
{
	public static mainScript2 s;
	public inputscript inp;
	public bool disableMultiplayer;
	public List<Canvas> vrCanvs;

	// In VR a screen overlay is not seen, so the canvases are drawn in the world instead.
	public void UpdVRCanv()
	{
		foreach (Canvas c in vrCanvs)
		{
			c.renderMode = mainscript.IsVR() ? RenderMode.WorldSpace : RenderMode.ScreenSpaceOverlay;
		}
	}
}
