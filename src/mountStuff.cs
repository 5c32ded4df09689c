/*
 * Detects loose pickupable items, and for some storage types other cars, inside a box volume and
 * freezes them by reparenting them under this transform and removing their rigidbodies, then
 * releases them when storing is no longer allowed. FStart must run first (SetID calls it); until
 * then Update does nothing. FStart runs QuickFreeze over three frames so that items already inside
 * get stored. After that, Update rescans about once a second and uses CanStore, a table of
 * physics-lock setting by storage type, to choose between FreezeUpd and Unstore. The stored and
 * storedcars lists are the shared state that Store, Unstore, UnstoreVehicles and CheckStored keep
 * in step with the hierarchy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class mountStuff : MonoBehaviour
{
	/// <summary>
	/// Each value is a column in the CanStore table; forcedOn stores under every listed setting and
	/// outside under none.
	/// </summary>
	public enum storageType
	{
		glovestore,
		basket,
		insideRack,
		trunk,
		engineBay,
		passengerRoom,
		outsideRack,
		outside,
		hide,
		forcedOn
	}

	/// <summary>
	/// Seconds an item, or every part of a ragdoll, must have lain since its last drop before it
	/// can be stored.
	/// </summary>
	private static float neededDropTime = 1f;

	public carscript[] ignoreCars;

	public bool noPhysicsLock;

	public bool onlyManual;

	public bool dontLockIfPickedUp;

	public bool dropIfPickedUp;

	public pickupable Pick;

	public tosaveitemscript parentTosave;

	public partslotscript[] slot;

	public usablescript[] susable;

	public usablescript[] invertsusable;

	public bool stillUseSlotAndUsable;

	public storageType sType;

	public BoxCollider col;

	public GameObject visual;

	private float lastSensed;

	public Collider[] cols;

	/// <summary>
	/// Result of the previous Scan; an overlap only counts when the collider appears in both this
	/// scan and the previous one.
	/// </summary>
	public Collider[] lastcols;

	public massScript mass;

	/// <summary>
	/// Cached child count that MassUpd compares against to decide whether the mass must be
	/// recomputed.
	/// </summary>
	private int childCount;

	private Transform colParentTransform;

	public uint tosaveid;

	public int id;

	private bool started = false;

	private float minMag = 0.010000001f;

	/// <summary>
	/// Items this mount has physics-locked; CheckStored prunes entries that were destroyed or now
	/// have another parent.
	/// </summary>
	public List<pickupable> stored = new List<pickupable>();

	public List<carscript> storedcars = new List<carscript>();

	public bool cstore;

	private int currentSetting;

	private pickupable current;

	/// <summary>
	/// The started flag makes repeat calls do nothing. This caches the parent transform Scan
	/// depends on, and starts the initial freeze only when the component is active, because a
	/// coroutine cannot start on an inactive object.
	/// </summary>
	public void FStart()
	{
		if (!started)
		{
			started = true;
			if (visual != null)
			{
				visual.SetActive(false);
			}
			mass = GetComponentInParent<massScript>();
			colParentTransform = col.transform.parent;
			if (isActiveAndEnabled)
			{
				StartCoroutine(StartFreeze());
			}
		}
	}

	/// <summary>
	/// Records the save id and slot index that SendLocalPos reports, then initialises.
	/// </summary>
	public void SetID(uint _tosaveid, int _index)
	{
		tosaveid = _tosaveid;
		id = _index;
		FStart();
	}

	/// <summary>
	/// Runs three scan-and-freeze passes, each at the end of a frame, so items that appear around
	/// the same time are also caught.
	/// </summary>
	private IEnumerator StartFreeze()
	{
		int i = 0;
		while (i < 3)
		{
			yield return new WaitForEndOfFrame();
			QuickFreeze(_prescan: true);
			yield return null;
			i++;
		}
	}

	/// <summary>
	/// The box centre is the parent position plus the collider's local offset and centre, rotated
	/// into world space. The half extents scale size by the collider's local scale, so size (2,1,1)
	/// with scale (1,2,1) gives (1,1,0.5). Only layers in the mount mask are hit.
	/// </summary>
	public void Scan()
	{
		cols = Physics.OverlapBox(colParentTransform.position + colParentTransform.TransformDirection(col.transform.localPosition + col.center), new Vector3(col.size.x * col.transform.localScale.x, col.size.y * col.transform.localScale.y, col.size.z * col.transform.localScale.z) * 0.5f, col.transform.rotation, mainscript.s.mountLayerMask);
	}

	/// <summary>
	/// With _prescan, cols is filled first, so FreezeUpd's compare with the previous scan sees the
	/// same colliders twice and can store at once instead of waiting a second pass.
	/// </summary>
	public void QuickFreeze(bool _prescan)
	{
		if (_prescan)
		{
			Scan();
		}
		if (CanStore())
		{
			FreezeUpd();
		}
		else
		{
			Unstore();
		}
		MassUpd();
	}

	/// <summary>
	/// Resets the Update timer and rescans. For each collider present in both scans it locks
	/// foreign cars (trunk only) and stores the collider's pickupable if that item passes the
	/// filters below.
	/// </summary>
	public void FreezeUpd()
	{
		lastSensed = Time.time;
		lastcols = cols;
		Scan();
		for (int i = 0; i < cols.Length; i++)
		{
			bool inLastScan = false;
			for (int j = 0; j < lastcols.Length; j++)
			{
				if (cols[i] == lastcols[j])
				{
					inLastScan = true;
					break;
				}
			}
			if (!inLastScan)
			{
				continue;
			}
			// A collider counts only if it sits under a different root or belongs to a different
			// save item than this mount.
			if (cols[i].transform.root != transform.root || cols[i].GetComponentInParent<tosaveitemscript>() != parentTosave)
			{
				if (sType == storageType.trunk)
				{
					carscript car = cols[i].GetComponentInParent<carscript>();
					if (car != null && car != GetComponentInParent<carscript>() && NotInIgnoreCar(car))
					{
						car.Lock(_b: true);
						if (!storedcars.Contains(car))
						{
							storedcars.Add(car);
						}
					}
				}
				// A layerScript points to its pickupable, falling back to the nearest parent
				// pickupable; without one, the collider itself must carry the pickupable.
				layerScript layer = cols[i].GetComponent<layerScript>();
				pickupable item;
				if (layer != null)
				{
					item = layer.p;
					if (item == null)
					{
						item = layer.GetComponentInParent<pickupable>();
					}
				}
				else
				{
					item = cols[i].GetComponent<pickupable>();
				}
				if (item == null || item.tosave == null || item.dontMount || item.pickedUp || item.physlock != null || item.CheckDontMountTillPickup())
				{
					continue;
				}
				// Attachable items qualify only if not crafted and not attached. In a connected
				// session the item must also not be held, equipped, stored or worn, and
				// neededDropTime must have passed since it was dropped.
				if (item.tosave.attachable == null || (item.tosave.attachable != null && !item.crafted))
				{
					if ((item.tosave.attachable == null || (item.tosave.attachable != null && !item.tosave.attachable.attached)) && (!syncScript.IsConnected() || (syncScript.IsConnected() && item.tosave != null && !item.tosave.mppickedup && !item.tosave.mpequipped && !item.tosave.mpstored && !item.tosave.mpweared)) && Time.time - item.DroppedTime >= neededDropTime)
					{
						Store(item, _ignoreRigidbody: false);
					}
				}
			}
		}
	}

	/// <summary>
	/// mass.Upd runs only when the child count differs from the last check, so passes that change
	/// nothing skip the recompute.
	/// </summary>
	public void MassUpd()
	{
		if (transform.childCount != childCount)
		{
			childCount = transform.childCount;
			if (mass != null)
			{
				mass.Upd();
			}
		}
	}

	/// <summary>
	/// Resends local positions for each live stored item whose save script reports a pending sync,
	/// looking up a missing tosave along the way.
	/// </summary>
	public void SyncStored()
	{
		for (int i = 0; i < stored.Count; i++)
		{
			if (stored[i] == null)
			{
				continue;
			}
			if (stored[i].tosave == null)
			{
				stored[i].tosave = stored[i].GetComponent<tosaveitemscript>();
			}
			if (stored[i].tosave != null && parentTosave != null && stored[i].tosave.HasToSendSyncLocal())
			{
				stored[i].SendLocalPos(parentTosave.idInSave, id, transform);
			}
		}
	}

	private void Update()
	{
		if (!started)
		{
			return;
		}
		// Runs at most about once per second; FreezeUpd also writes lastSensed, so a freeze pass
		// made elsewhere pushes the next one back.
		if (!onlyManual && Time.time - lastSensed >= 1f)
		{
			lastSensed = Time.time;
			CheckStored();
			if (!noPhysicsLock)
			{
				if (CanStore())
				{
					// With dontLockIfPickedUp set, freezing waits while Pick is held or sits under
					// a local or remote player.
					if (!dontLockIfPickedUp || (!Pick.pickedUp && Pick.GetComponentInParent<fpscontroller>() == null && Pick.GetComponentInParent<mpplayerscript>() == null))
					{
						FreezeUpd();
					}
				}
				else
				{
					Unstore();
				}
			}
			// Car locking here depends only on the local setting being nonzero, not on CanStore.
			if (settingsscript.s.S.IPhysicsLock != 0 && (sType == storageType.trunk || sType == storageType.passengerRoom))
			{
				FreezeUpdVehicle();
			}
			MassUpd();
		}
	}

	/// <summary>
	/// Reparents the item, or each part of its ragdoll, under this mount, records it in stored and
	/// physics-locks it; on the host it then sends the new local position. Unless _ignoreRigidbody
	/// is set, an item without a rigidbody is left untouched.
	/// </summary>
	public void Store(pickupable _p, bool _ignoreRigidbody)
	{
		if (_p == null)
		{
			return;
		}
		if (_p.RB == null)
		{
			_p.RB = _p.GetComponent<Rigidbody>();
		}
		if (_ignoreRigidbody || _p.RB != null)
		{
			if (_p.tosave.ragdollPos != null)
			{
				// A ragdoll is stored only when none of its parts is held or freshly dropped.
				bool settled = true;
				pickupable[] ps = _p.tosave.ragdollPos.ps;
				foreach (pickupable part in ps)
				{
					if (part.pickedUp || Time.time - part.DroppedTime < neededDropTime)
					{
						settled = false;
					}
				}
				// When some part is not settled the ragdoll stays where it is, yet it is still
				// added to stored and locked below.
				if (settled)
				{
					_p.tosave.ragdollPos.Freeze();
					ps = _p.tosave.ragdollPos.ps;
					for (int i = 0; i < ps.Length; i++)
					{
						pickupable part = ps[i];
						part.parentBeforeMount = part.transform.parent;
						part.transform.parent = transform;
					}
				}
			}
			else
			{
				_p.parentBeforeMount = _p.transform.parent;
				_p.transform.parent = transform;
				mainscript.RemoveRB(_p.RB);
				// Counting the new child here means MassUpd will not call mass.Upd a second time
				// for it.
				childCount++;
				if (mass != null)
				{
					mass.Upd();
				}
			}
			if (!stored.Contains(_p))
			{
				stored.Add(_p);
			}
			_p.PhysLock(this);
			// Clients stop here; only the host sends the position.
			if (!syncScript.IsHost())
			{
				return;
			}
			if (parentTosave == null)
			{
				Debug.Log(gameObject.name + " parentTosave null", gameObject);
			}
			if (_p.tosave == null)
			{
				_p.tosave = _p.GetComponent<tosaveitemscript>();
			}
			if (_p.tosave != null && _p.tosave.HasToSendSyncLocal())
			{
				_p.SendLocalPos(parentTosave.idInSave, id, transform);
			}
		}
	}

	public void FreezeUpdVehicle()
	{
		lastSensed = Time.time;
		lastcols = cols;
		Scan();
		for (int i = 0; i < cols.Length; i++)
		{
			bool inLastScan = false;
			for (int j = 0; j < lastcols.Length; j++)
			{
				if (cols[i] == lastcols[j])
				{
					inLastScan = true;
					break;
				}
			}
			if (inLastScan && cols[i].transform.root != transform.root)
			{
				carscript car = cols[i].GetComponentInParent<carscript>();
				if (car != null && NotInIgnoreCar(car))
				{
					car.Lock(_b: true);
					if (!storedcars.Contains(car))
					{
						storedcars.Add(car);
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns false for a car listed in ignoreCars; a null or empty list ignores no car.
	/// </summary>
	private bool NotInIgnoreCar(carscript _car)
	{
		if (ignoreCars != null && ignoreCars.Length != 0)
		{
			for (int i = 0; i < ignoreCars.Length; i++)
			{
				if (_car == ignoreCars[i])
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Clients take the setting from the lobby and fall back to the local one if that throws.
	/// Example: setting 1 stores a basket but not a trunk, setting 2 stores both, and setting 3
	/// adds passengerRoom. Any value outside 0 to 3 leaves cstore false.
	/// </summary>
	public bool CanStore()
	{
		// A held mount with dropIfPickedUp refuses storing before the table is consulted.
		if (Pick != null && Pick.pickedUp && dropIfPickedUp)
		{
			return false;
		}
		cstore = false;
		currentSetting = settingsscript.s.S.IPhysicsLock;
		if (!syncScript.IsHostOrSingle())
		{
			try
			{
				currentSetting = syncScript.GetPhysicsLock();
			}
			catch
			{
				currentSetting = settingsscript.s.S.IPhysicsLock;
				Debug.Log("CLOG Cloudn't Get Physics Lock Setting From Lobby");
			}
		}
		switch (currentSetting)
		{
		case 0:
			switch (sType)
			{
			case storageType.glovestore:
				cstore = false;
				break;
			case storageType.basket:
				cstore = false;
				break;
			case storageType.insideRack:
				cstore = false;
				break;
			case storageType.trunk:
				cstore = false;
				break;
			case storageType.engineBay:
				cstore = false;
				break;
			case storageType.passengerRoom:
				cstore = false;
				break;
			case storageType.outsideRack:
				cstore = false;
				break;
			case storageType.outside:
				cstore = false;
				break;
			case storageType.hide:
				cstore = false;
				break;
			case storageType.forcedOn:
				cstore = true;
				break;
			}
			break;
		case 1:
			switch (sType)
			{
			case storageType.glovestore:
				cstore = true;
				break;
			case storageType.basket:
				cstore = true;
				break;
			case storageType.insideRack:
				cstore = true;
				break;
			case storageType.trunk:
				cstore = false;
				break;
			case storageType.engineBay:
				cstore = false;
				break;
			case storageType.passengerRoom:
				cstore = false;
				break;
			case storageType.outsideRack:
				cstore = true;
				break;
			case storageType.outside:
				cstore = false;
				break;
			case storageType.hide:
				cstore = true;
				break;
			case storageType.forcedOn:
				cstore = true;
				break;
			}
			break;
		case 2:
			switch (sType)
			{
			case storageType.glovestore:
				cstore = true;
				break;
			case storageType.basket:
				cstore = true;
				break;
			case storageType.insideRack:
				cstore = true;
				break;
			case storageType.trunk:
				cstore = true;
				break;
			case storageType.engineBay:
				cstore = true;
				break;
			case storageType.passengerRoom:
				cstore = false;
				break;
			case storageType.outsideRack:
				cstore = true;
				break;
			case storageType.outside:
				cstore = false;
				break;
			case storageType.hide:
				cstore = true;
				break;
			case storageType.forcedOn:
				cstore = true;
				break;
			}
			break;
		case 3:
			switch (sType)
			{
			case storageType.glovestore:
				cstore = true;
				break;
			case storageType.basket:
				cstore = true;
				break;
			case storageType.insideRack:
				cstore = true;
				break;
			case storageType.trunk:
				cstore = true;
				break;
			case storageType.engineBay:
				cstore = true;
				break;
			case storageType.passengerRoom:
				cstore = true;
				break;
			case storageType.outsideRack:
				cstore = true;
				break;
			case storageType.outside:
				cstore = false;
				break;
			case storageType.hide:
				cstore = true;
				break;
			case storageType.forcedOn:
				cstore = true;
				break;
			}
			break;
		}
		if (cstore)
		{
			// Here storing needs some slotted part's usable value below 0.1, some susable below
			// 0.1, or some invertsusable above 0.9; if none holds, the result is false.
			if (stillUseSlotAndUsable)
			{
				bool result = false;
				if (slot != null)
				{
					for (int i = 0; i < slot.Length; i++)
					{
						if (slot[i] != null && slot[i].hasPart() && slot[i].part().tosave.P.usable != null && slot[i].part().tosave.P.usable.GetValue() < 0.1f)
						{
							result = true;
						}
					}
				}
				if (susable != null)
				{
					for (int j = 0; j < susable.Length; j++)
					{
						if (susable[j].GetValue() < 0.1f)
						{
							result = true;
						}
					}
				}
				if (invertsusable != null)
				{
					for (int k = 0; k < invertsusable.Length; k++)
					{
						if (invertsusable[k].GetValue() > 0.9f)
						{
							result = true;
						}
					}
				}
				return result;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Prunes stale entries, then drains stored from the front, unlocking each item still parented
	/// here and burying it as well if the parent save item is buried.
	/// </summary>
	public void Unstore()
	{
		CheckStored();
		while (stored.Count > 0)
		{
			current = stored[0];
			if (current != null && current.transform.parent == transform)
			{
				current.UnPhysicsLock();
				if (parentTosave != null && parentTosave.buried)
				{
					current.tosave.Bury();
				}
			}
			if (stored.Contains(current))
			{
				stored.Remove(current);
			}
		}
	}

	/// <summary>
	/// Unlocks every recorded car that still exists and empties the list.
	/// </summary>
	public void UnstoreVehicles()
	{
		while (storedcars.Count > 0)
		{
			if (storedcars[0] != null)
			{
				storedcars[0].Lock(_b: false);
			}
			storedcars.RemoveAt(0);
		}
	}

	/// <summary>
	/// Stepping the index back after RemoveAt keeps the following entry from being skipped.
	/// </summary>
	private void CheckStored()
	{
		for (int i = 0; i < stored.Count; i++)
		{
			if (stored[i] == null)
			{
				stored.RemoveAt(i);
				i--;
			}
			else if (stored[i].transform.parent != transform)
			{
				stored.RemoveAt(i);
				i--;
			}
		}
		for (int j = 0; j < storedcars.Count; j++)
		{
			if (storedcars[j] == null)
			{
				storedcars.RemoveAt(j);
				j--;
			}
		}
	}

	/// <summary>
	/// Items are released only while the scene is still loaded, so this happens when the mount
	/// alone is destroyed but not during a scene unload.
	/// </summary>
	private void OnDestroy()
	{
		if (gameObject.scene.isLoaded)
		{
			Unstore();
		}
	}
}
