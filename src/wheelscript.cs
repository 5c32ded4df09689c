/*
 * Copies tyre radius and slip, or rim radius and the global slip values, plus the current mass
 * into the wheel's data once a second.
 */
using UnityEngine;
using System.Collections;

public class wheelscript : MonoBehaviour {
	public massScript mass;
	public dataonmountscript data;
	public partslotscript gumi;
	public float felniRadius;
	void Start() {
		StartCoroutine(DoRefresh());
	}
	IEnumerator DoRefresh() {
		// The loop ends when the component is disabled, and re-enabling does not restart it
		// because only Start launches the loop.
		while(enabled) {
			Refresh();
			yield return new WaitForSeconds(1.0f);
		}
	}
	public void Refresh () {
		if (gumi.hasPart() && gumi.part().tosave.P != null && gumi.part().tosave.P.gumi != null) {
			data.SetFloat("radius",gumi.part().tosave.P.gumi.radius);
			data.SetFloat("s1",gumi.part().tosave.P.gumi.slip1);
			data.SetFloat("s2",gumi.part().tosave.P.gumi.slip2);
			data.SetFloat("mass",mass.Mass());
		} else {
			data.SetFloat("radius",felniRadius);
			data.SetFloat("s1",mainscript.s.WheelSlip1);
			data.SetFloat("s2",mainscript.s.WheelSlip2);
			data.SetFloat("mass",mass.Mass());
		}
	}
}
