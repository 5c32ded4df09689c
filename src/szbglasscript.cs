/*
 * Registers itself on its wearable and, while worn, swaps in its post-processing profile and
 * sun-flare setting.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class szbglasscript : MonoBehaviour
{
	public wearable w;

	public PostProcessProfile PP;

	public bool disableLensFlare;

	private void Start()
	{
		w.sunglass = this;
		if (w.wearing)
		{
			Puton(puton: true);
		}
	}

	public void Puton(bool puton)
	{
		if (puton)
		{
			mainscript.s.disableSunFlare = disableLensFlare;
			if (PP != null)
			{
				mainscript.s.PPVSunGlasses.profile = PP;
			}
		}
		else
		{
			// Taking the glasses off always re-enables the sun flare and clears the profile,
			// whatever was set before.
			mainscript.s.disableSunFlare = false;
			mainscript.s.PPVSunGlasses.profile = null;
		}
	}
}
