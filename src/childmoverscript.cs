using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the saved items that started under this object (and were unparented since) moving and
/// turning along with it.
/// </summary>
public class childmoverscript : MonoBehaviour
{
	public List<Transform> childs = new List<Transform>();

	private Vector3 lastPos;
	private Quaternion lastRot;

	private void Start()
	{
		lastPos = transform.position;
		lastRot = transform.rotation;
	}

	private void LateUpdate()
	{
		if (transform.position != lastPos || transform.rotation != lastRot)
		{
			Quaternion turn = transform.rotation * Quaternion.Inverse(lastRot);
			foreach (Transform t in childs)
			{
				if (t != null && t.parent != transform)
				{
					t.SetPositionAndRotation(transform.position + turn * (t.position - lastPos), turn * t.rotation);
				}
			}
			lastPos = transform.position;
			lastRot = transform.rotation;
		}
	}
}
