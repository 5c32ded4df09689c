/*
 * Keeps a reflection probe registered with the main script and switches it on or off from the
 * reflection setting.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class reflectionsscript : MonoBehaviour
{
	private ReflectionProbe RP;

	private void Start()
	{
		mainscript.s.reflections.Add(this);
		RP = GetComponent<ReflectionProbe>();
		RP.backgroundColor = mainscript.s.bgcolor;
		Upd(settingsscript.s.S.BReflection);
	}

	private void OnDestroy()
	{
		mainscript.s.reflections.Remove(this);
	}

	public void Upd(bool pB)
	{
		RP.enabled = pB;
		// IndividualFaces spreads the probe's cubemap faces over several frames.
		RP.timeSlicingMode = ReflectionProbeTimeSlicingMode.IndividualFaces;
	}
}
