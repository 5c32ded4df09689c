using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One placed road element: its bones follow the element's bone positions.
/// </summary>
public class roadscript : MonoBehaviour
{
	public List<Transform> bones = new List<Transform>();
	public float powerPoleSideOffset = 8f;
	public roadGenScript roadgen;

	public void Init(roadGenScript _roadgen, Vector3d _chunk, int _roadId, int _element, int _seed)
	{
		roadgen = _roadgen;
	}

	/// <summary>
	/// Sets the object at the first bone facing the last one, and each bone on its position facing
	/// the next. Bones beyond the positions given stay on the last position.
	/// </summary>
	public void Place(List<Vector3d> _bonePos)
	{
		Vector3 first = mainscript.UnityPosFromGlobal(_bonePos[0]);
		Vector3 last = mainscript.UnityPosFromGlobal(_bonePos[_bonePos.Count - 1]);
		transform.SetPositionAndRotation(first, Quaternion.LookRotation(Vector3.ProjectOnPlane(last - first, Vector3.up)));
		for (int i = 0; i < bones.Count; i++)
		{
			int b = Mathf.Min(i, _bonePos.Count - 1);
			int from = Mathf.Min(b, _bonePos.Count - 2);
			Vector3 dir = mainscript.UnityPosFromGlobal(_bonePos[from + 1]) - mainscript.UnityPosFromGlobal(_bonePos[from]);
			bones[i].SetPositionAndRotation(mainscript.UnityPosFromGlobal(_bonePos[b]), Quaternion.LookRotation(dir));
		}
	}

	/// <summary>
	/// Puts a power pole beside the start of the element; its ropes are offered to the POIs.
	/// </summary>
	public void PowerPole(GameObject _prefab)
	{
		GameObject pole = Instantiate(_prefab, transform.position + transform.right * powerPoleSideOffset, transform.rotation, transform);
		foreach (ropeScript r in pole.GetComponentsInChildren<ropeScript>())
		{
			roadgen.AddRope(r);
		}
	}
}
