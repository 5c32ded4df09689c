/*
 * Records where an attachable object is fixed and rebuilds that attachment on load. Save sorts the
 * attachment into one of three kinds: to an item, to a POI or to the world. It keeps the parent's
 * save id or POI lookup keys, the index of the collider or part slot used on that parent, and the
 * attach point in both parent-local and global coordinates. Load hands these to the static Load,
 * which finds the parent again and falls back to a plain attach point when the collider or slot
 * can no longer be found.
 */
using System;
using UnityEngine;

[Serializable]
public class save_attachable : iid, ICopyable<save_attachable>
{
	/// <summary>
	/// Stored in attachType as an int, and Load branches on these values; Save never writes toObj,
	/// but Load still handles it by attaching at the saved global position.
	/// </summary>
	public enum attachTypeEmu
	{
		none,
		toItem,
		toPOI,
		toObj,
		toWorld
	}

	/// <summary>
	/// Tells Load whether index points into the parent's colliders or its part-slot list; none, or
	/// any other value, sends Load to the plain parent-relative attach.
	/// </summary>
	public enum indexTypeEmu
	{
		none,
		collider,
		slot
	}

	/// <summary>
	/// Save id of the owning object, taken from idInSave.
	/// </summary>
	public uint id;

	public int indexType;

	public int attachType;

	/// <summary>
	/// Save id of the parent item, looked up again on load; meaningful only when attachType is
	/// toItem.
	/// </summary>
	public uint parentid;

	/// <summary>
	/// Index into the current main map's poiGens list; Restart sets it to -1 and Load rejects
	/// anything outside the list.
	/// </summary>
	public int poigenid;

	/// <summary>
	/// Position key of the POI, used first to work out its chunk and then as the key inside that
	/// chunk's pois.
	/// </summary>
	public Vector3d poiid;

	/// <summary>
	/// Restart sets it to -1, and IndexOf also returns -1 for a collider or slot it cannot find; on
	/// load, slot indices outside the list fall back to a plain attach.
	/// </summary>
	public int index;

	/// <summary>
	/// Attach point in the parent transform's local space; stays zero for world attachments.
	/// </summary>
	public Vector3d lpos;

	/// <summary>
	/// Attach point in global coordinates, written for every attached case and used whenever Load
	/// places the object in the world instead of on a parent.
	/// </summary>
	public Vector3d gpos;

	uint iid.id
	{
		get
		{
			return id;
		}
		set
		{
			id = value;
		}
	}

	public save_attachable()
	{
	}

	public save_attachable(save_attachable _from)
	{
		Copy(_from);
	}

	public save_attachable(attachablescript _script, uint _id)
	{
		Save(_script, _id);
	}

	public void Save(tosaveitemscript _tosave)
	{
		Save(_tosave.attachable, _tosave.idInSave);
	}

	public void Save(attachablescript _script, uint _id)
	{
		// Restart runs first so values from an earlier save are cleared. If the script is not
		// attached or has no point, the record stays at these defaults with attachType none, and
		// Load then attaches nothing.
		Restart();
		id = _id;
		if (_script.attached && _script.point != null)
		{
			poiScript attachedPoi = _script.AttachedToPOI();
			tosaveitemscript attachedItem = _script.AttachedToTosave();
			Transform parentTransform = null;
			// The item check comes first, so an attachable that reports both an item and a POI is
			// saved as toItem.
			if (attachedItem != null)
			{
				attachType = (int)attachTypeEmu.toItem;
				parentTransform = attachedItem.transform;
				parentid = attachedItem.idInSave;
				if (_script.slot == null)
				{
					indexType = (int)indexTypeEmu.collider;
					// The collider stored is the nearest one found on the attach point or its
					// parents.
					index = attachedItem.GetColliderIndex(_script.point.GetComponentInParent<Collider>());
				}
				else
				{
					indexType = (int)indexTypeEmu.slot;
					index = attachedItem.partslotscripts.IndexOf(_script.slot);
				}
			}
			else if (attachedPoi != null)
			{
				attachType = (int)attachTypeEmu.toPOI;
				parentTransform = attachedPoi.transform;
				poigenid = attachedPoi.poigenid;
				poiid = attachedPoi.posID;
				if (_script.slot == null)
				{
					indexType = (int)indexTypeEmu.collider;
					index = attachedPoi.cols.IndexOf(_script.point.GetComponentInParent<Collider>());
				}
				else
				{
					indexType = (int)indexTypeEmu.slot;
					index = attachedPoi.partslots.IndexOf(_script.slot);
				}
			}
			else
			{
				attachType = (int)attachTypeEmu.toWorld;
			}
			// parentTransform stays null in the world branch, and then lpos is left at zero.
			if (parentTransform == null)
			{
				attachType = (int)attachTypeEmu.toWorld;
			}
			else
			{
				Vector3 localPos = parentTransform.InverseTransformPoint(_script.point.position);
				lpos = new Vector3d(localPos.x, localPos.y, localPos.z);
			}
			// gpos is kept even for parented attachments so the POI branch of Load has a position
			// to fall back on.
			gpos = mainscript.GlobalFromUnityPos(_script.point.position);
		}
	}

	public void Load(tosaveitemscript _tosave)
	{
		Load(_tosave.attachable);
	}

	public void Load(attachablescript _script)
	{
		Load(_script, indexType, attachType, parentid, poigenid, poiid, index, lpos, gpos);
	}

	public static void Load(attachablescript _script, int _indexType, int _attachType, uint _parentid, int _poigenid, Vector3d _poiid, int _index, Vector3d _lpos, Vector3d _gpos)
	{
		// Raised around every attach call below and lowered again at the end of the method.
		_script.tempDontMoveAtAttach = true;
		if (_attachType == (int)attachTypeEmu.toItem)
		{
			// If the parent item is not found, no attach happens at all.
			if (itemPlaceRemoveScript.s.GetOne(_parentid, out var parentItem))
			{
				if (_indexType == (int)indexTypeEmu.collider)
				{
					Collider colliderFromIndex = parentItem.GetColliderFromIndex(_index);
					if (colliderFromIndex != null)
					{
						// The new point is parented to the collider's transform, but lpos is
						// converted through the parent item's transform, matching the space Save
						// measured it in.
						_script.Attach(_script.NewPoint(colliderFromIndex.transform, parentItem.transform.TransformPoint((Vector3)_lpos), Quaternion.identity), colliderFromIndex);
					}
					else
					{
						_script.Attach(_script.NewPoint(parentItem.transform, parentItem.transform.TransformPoint((Vector3)_lpos), Quaternion.identity));
					}
				}
				else if (_indexType == (int)indexTypeEmu.slot)
				{
					// An index outside the list, such as -1 from a failed IndexOf, falls back to
					// attaching to the item itself at lpos.
					if (_index >= 0 && _index < parentItem.partslotscripts.Count)
					{
						parentItem.partslotscripts[_index].Craft(_script);
					}
					else
					{
						_script.Attach(_script.NewPoint(parentItem.transform, parentItem.transform.TransformPoint((Vector3)_lpos), Quaternion.identity));
					}
				}
				else
				{
					_script.Attach(_script.NewPoint(parentItem.transform, parentItem.transform.TransformPoint((Vector3)_lpos), Quaternion.identity));
				}
			}
		}
		else if (_attachType == (int)attachTypeEmu.toPOI)
		{
			// All of these guards must pass or nothing is attached; there is no fallback to gpos
			// when the generator itself is missing.
			if (menuhandler.s.currentMainMap != null && menuhandler.s.currentMainMap.poiGens != null && _poigenid >= 0 && _poigenid < menuhandler.s.currentMainMap.poiGens.Count)
			{
				// The chunk key is derived from poiid and the generator's chunk size, then looked
				// up in that generator's chunks.
				Vector3d chunkPos = mainscript.GetChunkPos(_poiid, menuhandler.s.currentMainMap.poiGens[_poigenid].chunkSize);
				if (menuhandler.s.currentMainMap.poiGens[_poigenid].chunks.TryGetValue(chunkPos, out var chunk) && chunk.pois.TryGetValue(_poiid, out var poi) && poi.pobj != null)
				{
					if (_indexType == (int)indexTypeEmu.collider)
					{
						if (poi.pobj.cols != null && _index >= 0 && _index < poi.pobj.cols.Count)
						{
							_script.Attach(_script.NewPoint(poi.pobj.cols[_index].transform, poi.pobj.transform.TransformPoint((Vector3)_lpos), Quaternion.identity), poi.pobj.cols[_index]);
						}
						else
						{
							// This NewPoint overload takes no parent transform, only a position
							// and rotation.
							_script.Attach(_script.NewPoint(poi.pobj.transform.TransformPoint((Vector3)_lpos), Quaternion.identity));
						}
					}
					else if (_indexType == (int)indexTypeEmu.slot)
					{
						if (poi.pobj.partslots != null && _index >= 0 && _index < poi.pobj.partslots.Count)
						{
							poi.pobj.partslots[_index].Craft(_script);
						}
						else
						{
							_script.Attach(_script.NewPoint(poi.pobj.transform.TransformPoint((Vector3)_lpos), Quaternion.identity));
						}
					}
					else
					{
						_script.Attach(_script.NewPoint(poi.pobj.transform.TransformPoint((Vector3)_lpos), Quaternion.identity));
					}
				}
				else
				{
					// The chunk, the POI or its pobj is missing, so the object is attached at the
					// saved global position.
					_script.Attach(_script.NewPoint(mainscript.UnityPosFromGlobal(_gpos), Quaternion.identity));
				}
			}
		}
		else if (_attachType == (int)attachTypeEmu.toObj)
		{
			_script.Attach(_script.NewPoint(mainscript.UnityPosFromGlobal(_gpos), Quaternion.identity));
		}
		else if (_attachType == (int)attachTypeEmu.toWorld)
		{
			_script.Attach(_script.NewPoint(mainscript.UnityPosFromGlobal(_gpos), Quaternion.identity));
		}
		_script.tempDontMoveAtAttach = false;
	}

	public void Restart()
	{
		// Zero is none for both kind fields, and -1 marks no POI generator and no index.
		indexType = 0;
		attachType = 0;
		parentid = 0u;
		poigenid = -1;
		poiid = Vector3d.zero;
		index = -1;
		lpos = Vector3d.zero;
		gpos = Vector3d.zero;
	}

	public bool NeedsSave(tosaveitemscript _tosave)
	{
		// Only attached attachables produce a record.
		return _tosave.attachable.attached;
	}

	public void Copy(save_attachable _from)
	{
		// A null source leaves every field as it was.
		if (_from != null)
		{
			id = _from.id;
			indexType = _from.indexType;
			attachType = _from.attachType;
			parentid = _from.parentid;
			poigenid = _from.poigenid;
			poiid = _from.poiid;
			index = _from.index;
			lpos = _from.lpos;
			gpos = _from.gpos;
		}
	}

	public save_attachable Copy()
	{
		return new save_attachable(this);
	}
}
