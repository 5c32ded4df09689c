/*
 * Manages one mounting point that attachablescript parts are installed into and removed from.
 * Craft registers a part, attaches it at T, refreshes mass, wheel-lock size, colliders and
 * turnable usables, then eases it into place with SmoothCraft or places it at once with SnapPart.
 * UnCraft undoes this and moves the freed part toward a drop pose taken from GetUnCraftPos or
 * SnapPartOff. CanCraft decides whether a part fits by matching tag strings. Startup runs FStart,
 * then SpawnPart, then FStart2, which may spawn a default part and then crafts whatever attachable
 * already sits under T.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class partslotscript : MonoBehaviour {
	/// <summary>
	/// May hold entries whose objects were destroyed; hasPart removes those before anything reads
	/// the list.
	/// </summary>
	public List<attachablescript> parts = new List<attachablescript>();
	/// <summary>
	/// When true, CanCraft does not refuse a part just because the slot is already occupied.
	/// </summary>
	public bool attachTarget;
	public List<usablescript> usables;
	public bool fixDt;
	/// <summary>
	/// Offset added to T's world position to get the detach position; it overrides DT's position.
	/// </summary>
	public Vector3 VfixDt;
	public bool fixDtR;
	/// <summary>
	/// World Euler angles for a detached part; they override DT's rotation.
	/// </summary>
	public Vector3 VfixDtR;
	public int id;
	public tosaveitemscript tosaveitem;
	public pickupable pick;

	public bool cantCraft;

	public bool cantUnCraft;

	/// <summary>
	/// Active when a part is installed and inactive when empty, unless inverse flips both states.
	/// </summary>
	public GameObject InstalledG;

	public bool inverse;

	public Transform T;

	/// <summary>
	/// Optional drop pose for detached parts; if DT, fixDt and fixDtR are all unset, UnCraft leaves
	/// the part where it is.
	/// </summary>
	public Transform DT;

	public List<mainscript.partstuff> S;

	public bool disableCollidersOnCraft;

	public bool dontRemoveAttachedWhenLookingAtThis;

	/// <summary>
	/// Both tag arrays are compared with the part's arrays of the same name in CanCraft.
	/// </summary>
	public string[] maintipus;
	public string[] tipus;

	public bool debug;

	public attachablescript tempStartPart;

	public int poigenid;
	public Vector3d poiid;

	public bool setid;

	public bool setidpoi;

	public uint tosaveid;

	private massScript mass;

	/// <summary>
	/// Hold the running easing coroutines so that starting a new one stops the previous one first.
	/// </summary>
	private IEnumerator lastUncraft;
	private IEnumerator lastCraft;

	/// <summary>
	/// Walks the list and removes null entries, stepping i back after each removal so the next
	/// entry is not skipped. Only then does it report whether any part is left.
	/// </summary>
	public bool hasPart()
	{
		for(int i = 0; i < parts.Count; i++) {
			if(parts[i] == null)
			{
				parts.RemoveAt(i);
				i--;
			}
		}
		return parts.Count > 0;
	}

	public bool hasPart(attachablescript _part)
	{
		return parts.Contains(_part);
	}

	/// <summary>
	/// Ignores null and duplicate parts, and recreates the list if it was cleared to null.
	/// </summary>
	public void AddPart(attachablescript _part) {
		if(_part == null)
		{
			return;
		}
		if(parts == null)
		{
			parts = new List<attachablescript>();
		}
		if (!parts.Contains(_part))
		{
			parts.Add(_part);
		}
	}

	/// <summary>
	/// Returns the first live part, so only parts[0] is treated as the installed one.
	/// </summary>
	public attachablescript part() {
		if (hasPart()) {
			return parts[0];
		}
		return null;
	}

	public randomTypeSelector randomTypeToStart;
	public bool enableSpawnProperPart;
	public GameObject properPart;
	[Serializable]
	public class randomPart {
		public GameObject prefab;
		public float chance;
	}
	public List<randomPart> randomParts;
	
	/// <summary>
	/// Eases the part until it is at its mount pose, is no longer in this slot, or
	/// craftSmoothMaxTime runs out. SnapPart then sets the exact pose, because the lerp only closes
	/// part of the gap each frame and may never land exactly.
	/// </summary>
	public IEnumerator SmoothCraft() {
		float startTime = Time.time;
		while (hasPart() && part().slot == this
			&& (!part().T.localPosition.Equals(Vector3.zero) || !part().T.localEulerAngles.Equals(part().localRotationAfterMount))
			&& Time.time - startTime < mainscript.s.craftSmoothMaxTime) {
			// The lerp factor is a fraction of the remaining gap: at a speed of 10 and 60 fps,
			// each frame covers about 1/6 of it.
			part().T.localPosition = Vector3.Lerp(part().T.localPosition, Vector3.zero, Time.deltaTime * mainscript.s.craftSmoothPosSpeed);
			part().T.localRotation = Quaternion.Lerp(part().T.localRotation, Quaternion.Euler(part().localRotationAfterMount), Time.deltaTime * mainscript.s.craftSmoothRotSpeed);
			yield return null;
		}
		SnapPart();
	}

	public void SnapPart() {
		if (hasPart()) {
			part().T.localPosition = Vector3.zero;
			part().T.localEulerAngles = part().localRotationAfterMount;
		}
	}

	/// <summary>
	/// Crafts a child attachable found under T into this slot, unless it already belongs here. If
	/// the slot is still empty afterwards, InstalledG is set to its empty state.
	/// </summary>
	public void FStart2() {
		tempStartPart = T.GetComponentInChildren<attachablescript>();
		if (!hasPart() && tempStartPart != null && tempStartPart.slot != this) {
			StartPart(tempStartPart);
			Craft(tempStartPart);
		}
		if (!hasPart() && InstalledG != null) {
			InstalledG.SetActive(inverse);
		}
	}
	/// <summary>
	/// Makes T default to this object's transform, and spawns nothing while the component is
	/// inactive or disabled.
	/// </summary>
	public void FStart()
	{
		if(T == null)
		{
			T = transform;
		}
		if (!isActiveAndEnabled)
		{
			return;
		}
		SpawnPart();
	}
	/// <summary>
	/// Spawns one frame later than a direct SpawnPart call would.
	/// </summary>
	IEnumerator DoSpawnStart() {
		yield return null;
		SpawnPart();
	}

	/// <summary>
	/// Unlike the overload below, this one records the point-of-interest identity and does not run
	/// FStart.
	/// </summary>
	public void SetID(int _poigenid, Vector3d _poiid, int _index) {
		poigenid = _poigenid;
		poiid = _poiid;
		id = _index;
		setidpoi = true;
		setid = true;
	}
	public void SetID(tosaveitemscript _tosave, int _index) {
		tosaveitem = _tosave;
		tosaveid = _tosave.idInSave;
		id = _index;
		setid = true;
		FStart();
	}

	/// <summary>
	/// Order matters: the part is registered and given this slot before Attach.
	/// tempDontMoveAtAttach is set only around the Attach call, and the part's final pose comes
	/// from SmoothCraft or SnapPart at the end.
	/// </summary>
	public void Craft(attachablescript p) {
		if (InstalledG != null) {
			InstalledG.SetActive(!inverse);
		}
		p.tosave.P.crafted = true;
		AddPart(p);
		p.slot = this;
		Transform newP = p.NewPoint(T, T.position, T.rotation);
		p.tempDontMoveAtAttach = true;
		p.Attach(newP);
		p.tempDontMoveAtAttach = false;
		p.Crafted(true);
		p.tosave.P.Crafted();
		if(mass == null && tosaveitem != null) {
			mass = tosaveitem.GetComponent<massScript>();
		}
		if (mass != null) {
			mass.Upd();
		}
		if(tosaveitem != null && tosaveitem.car != null) {
			tosaveitem.car.UpdWheelLockSize();
		}
		// Colliders are also turned off when this slot's own item is mounted in a slot that turns
		// them off, so the setting carries down nested parts.
		bool worksForItem = false;
		if(pick != null && pick.tosave.attachable != null && pick.tosave.attachable.slot != null) {
			worksForItem = pick.tosave.attachable.slot.disableCollidersOnCraft;
		}
		if (disableCollidersOnCraft || worksForItem) {
			p.tosave.P.SetCollider(false);
			foreach (partslotscript childSlot in p.tosave.partslotscripts) {
				foreach (attachablescript childPart in childSlot.parts) {
					childPart.tosave.P.SetCollider(false);
				}
			}
		}

		if (usables != null) {
			for (int j = 0; j < usables.Count; j++) {

				if (usables[j].turnable) {
					usables[j].UpdTurnState(false);
				}
			}
		}
		// Coroutines cannot start on an inactive object, so an inactive slot snaps the part into
		// place at once.
		if (gameObject.activeInHierarchy) {
			if (lastCraft != null) {
				StopCoroutine(lastCraft);
			}
			lastCraft = SmoothCraft();
			StartCoroutine(lastCraft);
		} else {
			SnapPart();
		}
	}

	public bool UnCraft() {
		return UnCraft(false);
	}
	/// <summary>
	/// Returns false when the slot is empty or, for a normal removal, when the part's cover slot
	/// holds a part. With _fallOff the cover is ignored and the part is flagged not to remount
	/// until it is picked up.
	/// </summary>
	public bool UnCraft(bool _fallOff) {
		if (!hasPart())
		{
			return false;
		}
		part().Crafted(false);

		if(_fallOff == false)
		{
			if (hasPart() && part().cover_CantCraftIfCovered != null && part().cover_CantCraftIfCovered.hasPart())
			{
				return false;
			}
		} else if (hasPart())
		{
			part().tosave.P.SetDontMountTillPickup();
		}
		if (InstalledG != null) {
			InstalledG.SetActive(inverse);
		}
		bool worksForItem = false;
		if (pick != null && pick.tosave.attachable != null && pick.tosave.attachable.slot != null) {
			worksForItem = pick.tosave.attachable.slot.disableCollidersOnCraft;
		}
		if (disableCollidersOnCraft || worksForItem) {
			part().tosave.P.SetCollider(true);
			foreach (partslotscript childSlot in part().tosave.partslotscripts) {
				if (childSlot != null && childSlot.hasPart()) {
					childSlot.part().tosave.P.SetCollider(true);
				}
			}
		}
		part().tosave.P.crafted = false;
		part().tosave.P.resetLayer();
		// Keeps a reference to the part's pickupable so that Crafted can be called on it after
		// Detach.
		pickupable partP = part().tosave.P;
		if (DT != null || fixDt || fixDtR) {
			if (gameObject.activeInHierarchy && !_fallOff) {
				if (lastUncraft != null) {
					StopCoroutine(lastUncraft);
				}
				lastUncraft = SmoothUnCraft(part());
				StartCoroutine(lastUncraft);
			} else {
				SnapPartOff(part());
			}
		}
		part().Detach();
		partP.Crafted();
		if (tosaveitem != null && mass == null) {
			mass = tosaveitem.GetComponent<massScript>();
		}
		if (mass != null) {
			mass.Upd();
		}
		if(tosaveitem != null && tosaveitem.car != null) {
			tosaveitem.car.UpdWheelLockSize();
		}
		return true;
	}

	/// <summary>
	/// Records the slot position and the player's view direction first. After one frame, partRot1
	/// holds the rotation the part picked up during that frame. Each later frame this delta is
	/// applied to the target rotation, and the part eases toward GetUnCraftPos until it is
	/// remounted, destroyed or time runs out.
	/// </summary>
	public IEnumerator SmoothUnCraft(attachablescript _part) {
		float startTime = Time.time;
		Vector3 slotpos = T.position;
		Vector3 viewForward = Vector3.zero;
		if(mainscript.s.player != null) {
			viewForward = mainscript.s.player.Th.forward;
		}
		Quaternion partRot1 = _part.T.rotation;
		yield return new WaitForEndOfFrame();
		partRot1 = Quaternion.Inverse(partRot1) * _part.T.rotation;
		while (_part != null
			&& _part.slot == null
			&& Time.time - startTime < mainscript.s.unCraftSmoothMaxTime) {
			Vector3 pos;
			Quaternion rot;
			GetUnCraftPos(_part, out pos, out rot);
			rot *= partRot1;
			_part.T.position = Vector3.Lerp(_part.T.position, pos, Time.deltaTime * mainscript.s.craftSmoothPosSpeed);
			_part.T.rotation = Quaternion.Lerp(_part.T.rotation, rot, Time.deltaTime * mainscript.s.craftSmoothRotSpeed);
			if(mainscript.s.player != null && mainscript.s.player.pickedUp == _part.tosave.P) {
				mainscript.s.player.UpdPPos(pos, _part.T.rotation);
			}
			// Stops easing if the slot moves more than 0.05 units, or if the player holds the part
			// and turns their view more than 5 degrees.
			if((T.position - slotpos).magnitude > 0.05f
				|| (mainscript.s.player != null && mainscript.s.player.pickedUp == _part.tosave.P
					&& Vector3.Angle(mainscript.s.player.Th.forward, viewForward) > 5f)) {
				break;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Places the part at the drop pose in one step. The checks run in the same order as in
	/// GetUnCraftPos, so fixDt and fixDtR override DT.
	/// </summary>
	public void SnapPartOff(attachablescript _part) {
		if (_part != null) {
			if (DT != null) {
				_part.T.position = DT.position;
				_part.T.rotation = DT.rotation;
				// Rotate works in local space, so the mount rotation is applied on top of DT's
				// rotation.
				_part.T.Rotate(_part.localRotationAfterMount);
			}
			if (fixDt) {
				_part.T.position = T.position + VfixDt;
			}
			if (fixDtR) {
				_part.T.eulerAngles = VfixDtR;
			}
			if (_part.T != _part.transform) {
				_part.T.parent = _part.transform;
			}
		}
	}

	/// <summary>
	/// When DT is unset, the target starts at the part's current pose, so only fixDt or fixDtR move
	/// it.
	/// </summary>
	public void GetUnCraftPos(attachablescript _part, out Vector3 _pos, out Quaternion _rot) {
		if (DT != null) {
			_pos = DT.position;
			_rot = DT.rotation * Quaternion.Euler(_part.localRotationAfterMount);
		} else {
			_pos = _part.T.position;
			_rot = _part.T.rotation;
		}
		if (fixDt) {
			_pos = T.position + VfixDt;
		}
		if (fixDtR) {
			_rot = Quaternion.Euler(VfixDtR);
		}
	}

	/// <summary>
	/// The slot's and the part's maintipus must share a string unless either array is empty; tipus
	/// must always share one. The first shared tipus decides the result, and a cover holding a part
	/// blocks it. Example: slot maintipus {"a"} and part {"b"} give false.
	/// </summary>
	public bool CanCraft(attachablescript _part)
	{
		if (!attachTarget && hasPart()) {
			return false;
		}

		bool can_craft = false;

		if (maintipus.Length < 1 || _part.maintipus.Length < 1) {
			can_craft = true;
		} else {
			foreach (string str in maintipus) {
				foreach (string str2 in _part.maintipus) {
					if (str == str2) {
						can_craft = true;
					}
				}
			}
		}

		if (can_craft) {
			foreach (string str in tipus) {
				foreach (string str2 in _part.tipus) {
					if (str == str2) {
						if (_part.cover_CantCraftIfCovered == null) {
							return true;
						}else if (!_part.cover_CantCraftIfCovered.hasPart()) {
							return true;
						}else {
							return false;
						}
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Runs FStart on every tosaveitemscript in the part's hierarchy, including the part's own
	/// object.
	/// </summary>
	public static void StartPart(attachablescript _part) {
		if (_part != null) {
			var tosaves = _part.GetComponentsInChildren<tosaveitemscript>();
			for(int i = 0; i < tosaves.Length; i++) {
				tosaves[i].FStart();
			}
		}
	}

	/// <summary>
	/// part() may return null here, and StartPart then does nothing. A proper part is instantiated
	/// from the item database only when the slot is empty, and FStart2 then crafts it.
	/// </summary>
	public void SpawnPart() {
		if(randomTypeToStart != null) {
			randomTypeToStart.FStart();
			StartPart(part());
		}
		if(enableSpawnProperPart && !hasPart() && properPart != null) {
			Instantiate(itemdatabase.s.Item(properPart.GetComponent<tosaveitemscript>().id), T);
		}
		FStart2();
	}
}
