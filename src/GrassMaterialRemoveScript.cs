using UnityEngine;

/// <summary>
/// A terrain renderer whose grass material is dropped while grass is switched off.
/// </summary>
public class GrassMaterialRemoveScript : MonoBehaviour
{
	public Renderer R;

	void Start()
	{
		mainscript.s.GrassMaterialRemoveList.Add(this);
		Upd(settingsscript.s.S.BGrass);
	}

	void OnDestroy()
	{
		mainscript.s.GrassMaterialRemoveList.Remove(this);
	}

	public void Upd(bool _enabled)
	{
		if (R == null) R = GetComponent<Renderer>();
		R.sharedMaterials = _enabled ? mainscript.s.MsGrassOn : mainscript.s.MsGrassOff;
	}
}
