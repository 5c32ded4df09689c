/*
 * Each frame moves T by the first enabled position mode (pos, then lerp, then clamp alone). It
 * then copies TargetRot, or looks at TargetLook from the position just set.
 */
using UnityEngine;

public class followposrotscript : MonoBehaviour
{
	public Transform T;

	public bool pos;

	public Transform TargetPos;

	public bool rot;

	public Transform TargetRot;

	public bool look;

	public Transform TargetLook;

	public Vector3 lookAngles;

	public bool lerp;

	public float flerp;

	public Transform Target1;

	public Transform Target2;

	public bool clamp;

	public float fclamp;

	public Transform C1;

	public Transform C2;

	private void Update()
	{
		if (pos)
		{
			T.position = TargetPos.position;
		}
		else if (lerp)
		{
			T.position = Vector3.Lerp(Target1.position, Target2.position, flerp);
			if (clamp)
			{
				// Clamp limits the blended point to fclamp from C1. With fclamp 1, a point 3 units
				// away ends 1 unit from C1 in the same direction.
				T.position = C1.position + Vector3.ClampMagnitude(T.position - C1.position, fclamp);
			}
		}
		else if (clamp)
		{
			T.position = C1.position + Vector3.ClampMagnitude(C2.position - C1.position, fclamp);
		}
		if (rot)
		{
			T.rotation = TargetRot.rotation;
		}
		else if (look)
		{
			// lookAngles is applied as an extra local rotation after facing the target.
			T.rotation = Quaternion.LookRotation(TargetLook.position - T.position) * Quaternion.Euler(lookAngles);
		}
	}
}
