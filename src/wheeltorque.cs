/*
 * Each frame, recentres this object locally and sets unit motor torque.
 */
using UnityEngine;
public class wheeltorque : MonoBehaviour {
	public WheelCollider C;
	void Update () {
		this.transform.localPosition = Vector3.zero;
		C.motorTorque = 1.0f;
	}
}
