/*
 * Marks an item as worn or removed: stores the wearer's player index (-1 by default), turns its
 * colliders off while worn and passes the state to an optional sunglass script.
 */
using UnityEngine;
public class wearable : MonoBehaviour {
	public wearableType tipus;
	public Collider[] c;
	public int player;
	public szbglasscript sunglass;
	public Renderer[] Renderers;
	public bool wearing;
	public bool useCenterObj;
	public Transform CenterObj;
	public void Wear(bool puton,int _player=-1) {
		wearing = puton;
		player = _player;
		foreach (Collider col in c) {
			col.enabled = !puton;
		}
		if (sunglass != null) {
			sunglass.Puton(puton);
		}
	}
}
