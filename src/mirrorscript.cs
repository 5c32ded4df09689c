using UnityEngine;

/// <summary>
/// A rear-view mirror: gives its camera its own render texture and material, and registers it with
/// mainscript, which renders the mirrors near the player.
/// </summary>
public class mirrorscript : MonoBehaviour
{
	public mainscript.mirror M;
	public bool started;

	public void FStart()
	{
		if (started)
		{
			return;
		}
		started = true;
		M.rt = new RenderTexture(mainscript.s.defMirrorTexture.width, mainscript.s.defMirrorTexture.height, mainscript.s.defMirrorTexture.depth);
		M.C.targetTexture = M.rt;
		M.mat = new Material(mainscript.s.defMirrorMaterial);
		M.mat.mainTexture = M.rt;
		mainscript.s.Mirrors.Add(M);
		M.Turn(settingsscript.s.S.BMirrors, false);
	}

	private void OnDestroy()
	{
		if (started && mainscript.s != null)
		{
			mainscript.s.Mirrors.Remove(M);
		}
	}
}
