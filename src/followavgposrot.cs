/*
 * Places T at the midpoint of TT1 and TT2 plus Offset in T's local axes, and can turn T so its
 * Axis points at TR, measured from the midpoint or from T's own position.
 */
using UnityEngine;

public class followavgposrot : MonoBehaviour
{
	public Transform T;

	public bool position;

	public Vector3 Offset;

	public Transform TT1;

	public Transform TT2;

	public bool rotation;

	public Vector3 Axis;

	public Transform TR;

	private Vector3 avgpos;

	private void Update()
	{
		if (position)
		{
			avgpos = (TT1.position + TT2.position) * 0.5f;
			T.position = avgpos + T.TransformVector(Offset);
		}
		else
		{
			avgpos = T.position;
		}
		if (rotation)
		{
			T.rotation = Quaternion.LookRotation(TR.position - avgpos) * Quaternion.FromToRotation(Axis, Vector3.forward);
		}
	}
}
