/*
 * Saves, restores and freezes the pose of a set of child transforms. SaveData reads the live
 * children into double-precision global positions and Euler angles, LoadData fills the same arrays
 * from stored records, and UpdPos writes them back onto the children. Freeze and UnFreeze drive
 * the joint helpers in two passes each. UnFreeze can briefly snap the children to the prefab's
 * pose so the joints are released from that pose, then put the children back where they were.
 * Destroying the component also destroys every child object.
 */
using System;
using UnityEngine;

public class ragdollchildpos : MonoBehaviour
{
	public GameObject prefab;

	public bool useResetRotUnfreeze;

	public bool setAllMassOnPickup;

	public bool setParent;

	public Transform Tparent;

	public Transform[] childs;

	public pickupable[] ps;

	public Vector3d[] poss;

	public Vector3[] rots;

	public bool freezed;

	public jointHelpScript[] joints;

	private Vector3[] pos;

	private Quaternion[] rot;

	private ragdollchildpos defScript;

	/// <summary>
	/// Falls back to this object's own transform when no parent was assigned; each public entry
	/// point below calls it first.
	/// </summary>
	public void FStart()
	{
		if (Tparent == null)
		{
			Tparent = transform;
		}
	}

	public void SaveData()
	{
		FStart();
		// The arrays are rebuilt at the size of childs, so a null child leaves a zero entry at its
		// index.
		poss = new Vector3d[childs.Length];
		rots = new Vector3[childs.Length];
		for (int i = 0; i < childs.Length; i++)
		{
			if (childs[i] != null)
			{
				poss[i] = mainscript.GlobalFromUnityPos(childs[i].position);
				rots[i] = new Vector3(childs[i].eulerAngles.x, childs[i].eulerAngles.y, childs[i].eulerAngles.z);
			}
		}
	}

	public void LoadData(posRotd[] _posrot)
	{
		FStart();
		poss = new Vector3d[_posrot.Length];
		rots = new Vector3[_posrot.Length];
		// UpdPos walks poss.Length, so the stored records must not outnumber the entries in
		// childs.
		for (int i = 0; i < poss.Length; i++)
		{
			poss[i] = _posrot[i].pos;
			rots[i] = _posrot[i].rot.Load();
		}
	}

	public void UpdPos()
	{
		FStart();
		for (int i = 0; i < poss.Length; i++)
		{
			childs[i].position = mainscript.UnityPosFromGlobal(poss[i]);
			childs[i].eulerAngles = new Vector3(rots[i].x, rots[i].y, rots[i].z);
		}
	}

	public void Freeze()
	{
		if (freezed)
		{
			return;
		}
		// The flag is set before the empty check, so a ragdoll with no children still counts as
		// frozen.
		freezed = true;
		if (childs.Length == 0)
		{
			return;
		}
		// All joints finish FreezeStart before any joint runs Freeze.
		for (int i = 0; i < joints.Length; i++)
		{
			joints[i].FreezeStart();
		}
		for (int j = 0; j < joints.Length; j++)
		{
			joints[j].Freeze();
		}
	}

	public void UnFreeze()
	{
		if (freezed)
		{
			freezed = false;
			for (int i = 0; i < joints.Length; i++)
			{
				joints[i].UnFreezeStart();
			}
			// With reset enabled, the joints are released while the children sit in the prefab
			// pose, and the saved pose is restored afterwards.
			if (useResetRotUnfreeze)
			{
				SetToDefPos();
			}
			for (int j = 0; j < joints.Length; j++)
			{
				joints[j].UnFreeze();
			}
			if (useResetRotUnfreeze)
			{
				ResetPosToBeforeDef();
			}
			// Each pickupable goes back to the parent it had before mounting.
			for (int k = 0; k < ps.Length; k++)
			{
				ps[k].transform.parent = ps[k].parentBeforeMount;
			}
		}
	}

	public void SetToDefPos()
	{
		if (prefab == null)
		{
			return;
		}
		// The prefab's childs are matched by index, so the prefab needs at least as many children
		// in the same order.
		defScript = prefab.GetComponent<ragdollchildpos>();
		pos = new Vector3[childs.Length];
		rot = new Quaternion[childs.Length];
		for (int i = 0; i < childs.Length; i++)
		{
			pos[i] = childs[i].position;
			rot[i] = childs[i].rotation;
		}
		for (int j = 0; j < childs.Length; j++)
		{
			childs[j].position = defScript.childs[j].position;
			childs[j].rotation = defScript.childs[j].rotation;
		}
	}

	public void ResetPosToBeforeDef()
	{
		if (prefab != null && pos != null && rot != null)
		{
			// The loop stops at the shortest of the three arrays, so a pose saved before childs
			// changed cannot overrun.
			for (int i = 0; i < childs.Length && i < pos.Length && i < rot.Length; i++)
			{
				childs[i].position = pos[i];
				childs[i].rotation = rot[i];
			}
		}
	}

	public void SetGravity(bool _enabled)
	{
		foreach (Transform child in childs)
		{
			if (child.GetComponent<Rigidbody>() != null)
			{
				child.GetComponent<Rigidbody>().useGravity = _enabled;
			}
		}
	}

	public bool PickedUp()
	{
		// True as soon as any pickupable reports being picked up.
		for (int i = 0; i < ps.Length; i++)
		{
			if (ps[i].PickedUp(true))
			{
				return true;
			}
		}
		return false;
	}

	private void OnDestroy()
	{
		for (int i = 0; i < childs.Length; i++)
		{
			if (childs[i] != null)
			{
				Destroy(childs[i].gameObject);
			}
		}
	}
}
