/*
 * Moves T along T1→T2 by TT's distance from TT1, divided by the TT1–TT2 distance taken once at
 * Start. TT halfway gives the midpoint, and farther gives points past T2 because the lerp is
 * unclamped.
 */
using UnityEngine;

public class followspringscript : MonoBehaviour
{
	public Transform T;

	public Transform TT;

	public Transform T1;

	public Transform T2;

	public Transform TT1;

	public Transform TT2;

	private float maxDist;

	private void Start()
	{
		maxDist = Vector3.Distance(TT1.position, TT2.position);
	}

	private void Update()
	{
		T.position = Vector3.LerpUnclamped(T1.position, T2.position, Vector3.Distance(TT1.position, TT.position) / maxDist);
	}
}
