using UnityEngine;

/// <summary>
/// An extra camera listed in mainscript.Cams that follows the graphics settings.
/// </summary>
public class camscript : MonoBehaviour
{
	public Camera cam;
	public bool distantCamera;
	public bool mirror;

	/// <summary>
	/// A distant camera follows the distant terrain setting and the draw distance, as the player's
	/// far camera does; other cameras take the rendering path (mainscript sets the mirrors' own).
	/// </summary>
	public void FUpd()
	{
		if (distantCamera)
		{
			cam.enabled = settingsscript.s.S.GetDistantTerrain();
			cam.farClipPlane = settingsscript.s.S.GetDrawDistance() * 4f;
		}
		else if (!mirror)
		{
			if (settingsscript.s.S.IRenderingPath == 0)
			{
				cam.renderingPath = RenderingPath.Forward;
			}
			else if (settingsscript.s.S.IRenderingPath == 1)
			{
				cam.renderingPath = RenderingPath.DeferredShading;
			}
		}
	}
}
