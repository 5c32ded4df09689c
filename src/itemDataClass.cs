/*
 * Bundles a save's per-item record lists into one serializable object, with one list per record
 * kind. Copy fills each list from another instance through savedatascript.Copy. RemoveID drops one
 * id's entries through savedatascript.Remove or Remove2. Append adds another instance's entries
 * after the existing ones. All three methods walk the same twenty-six lists in the same order, so
 * a new list field needs a matching line in each of them, or it will be skipped when copying,
 * removing or merging.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Marked serializable so the public list fields can be serialized, and each field starts as an
/// empty list, so a freshly constructed instance has no null lists.
/// </summary>
[Serializable]
public class itemDataClass
{
	public List<save_item> items = new List<save_item>();

	public List<save_partcondition> partconditions = new List<save_partcondition>();

	public List<save_ammo> ammo = new List<save_ammo>();

	public List<save_weapon> weapon = new List<save_weapon>();

	public List<save_tankscript> tanks = new List<save_tankscript>();

	public List<save_usablescript> usable = new List<save_usablescript>();

	public List<save_meterscript> meter = new List<save_meterscript>();

	public List<save_carscript> car = new List<save_carscript>();

	public List<save_engine> engine = new List<save_engine>();

	public List<save_attachable> attachable = new List<save_attachable>();

	public List<save_nyulscript> nyul = new List<save_nyulscript>();

	public List<save_ragdollpos> ragdollpos = new List<save_ragdollpos>();

	public List<save_busdoors> busdoorscript = new List<save_busdoors>();

	public List<save_color> colors = new List<save_color>();

	public List<save_slideOnCollider> slideOnCollider = new List<save_slideOnCollider>();

	public List<save_rendszam> rendszam = new List<save_rendszam>();

	public List<save_randomType> randoms = new List<save_randomType>();

	public List<save_door_rot> door_rots = new List<save_door_rot>();

	public List<save_ginlamp> ginlamp = new List<save_ginlamp>();

	public List<save_wear> wear = new List<save_wear>();

	public List<save_food> food = new List<save_food>();

	public List<save_outfit> outfit = new List<save_outfit>();

	public List<save_randomScale> randomScales = new List<save_randomScale>();

	public List<save_newai> newai = new List<save_newai>();

	public List<save_painting> painting = new List<save_painting>();

	public List<save_physicslock> physLocks = new List<save_physicslock>();

	/// <summary>
	/// Takes each list from _from through savedatascript.Copy, passing the field by ref so the
	/// helper can replace the list itself. _from must not be null, because its fields are read
	/// directly.
	/// </summary>
	public void Copy(itemDataClass _from)
	{
		savedatascript.Copy(ref items, _from.items);
		savedatascript.Copy(ref partconditions, _from.partconditions);
		savedatascript.Copy(ref ammo, _from.ammo);
		savedatascript.Copy(ref weapon, _from.weapon);
		savedatascript.Copy(ref tanks, _from.tanks);
		savedatascript.Copy(ref usable, _from.usable);
		savedatascript.Copy(ref meter, _from.meter);
		savedatascript.Copy(ref car, _from.car);
		savedatascript.Copy(ref engine, _from.engine);
		savedatascript.Copy(ref attachable, _from.attachable);
		savedatascript.Copy(ref nyul, _from.nyul);
		savedatascript.Copy(ref ragdollpos, _from.ragdollpos);
		savedatascript.Copy(ref busdoorscript, _from.busdoorscript);
		savedatascript.Copy(ref colors, _from.colors);
		savedatascript.Copy(ref slideOnCollider, _from.slideOnCollider);
		savedatascript.Copy(ref rendszam, _from.rendszam);
		savedatascript.Copy(ref randoms, _from.randoms);
		savedatascript.Copy(ref door_rots, _from.door_rots);
		savedatascript.Copy(ref ginlamp, _from.ginlamp);
		savedatascript.Copy(ref wear, _from.wear);
		savedatascript.Copy(ref food, _from.food);
		savedatascript.Copy(ref outfit, _from.outfit);
		savedatascript.Copy(ref randomScales, _from.randomScales);
		savedatascript.Copy(ref newai, _from.newai);
		savedatascript.Copy(ref painting, _from.painting);
		savedatascript.Copy(ref physLocks, _from.physLocks);
	}

	/// <summary>
	/// Drops every entry for _id from all lists. Each list is paired with either Remove or Remove2,
	/// and that pairing must stay as written when lists are added or moved.
	/// </summary>
	public void RemoveID(uint _id)
	{
		savedatascript.Remove(items, _id);
		savedatascript.Remove2(partconditions, _id);
		savedatascript.Remove(ammo, _id);
		savedatascript.Remove(weapon, _id);
		savedatascript.Remove2(tanks, _id);
		savedatascript.Remove2(usable, _id);
		savedatascript.Remove(meter, _id);
		savedatascript.Remove(car, _id);
		savedatascript.Remove(engine, _id);
		savedatascript.Remove(attachable, _id);
		savedatascript.Remove(nyul, _id);
		savedatascript.Remove(ragdollpos, _id);
		savedatascript.Remove(busdoorscript, _id);
		savedatascript.Remove2(colors, _id);
		savedatascript.Remove(slideOnCollider, _id);
		savedatascript.Remove(rendszam, _id);
		savedatascript.Remove2(randoms, _id);
		savedatascript.Remove2(door_rots, _id);
		savedatascript.Remove(ginlamp, _id);
		savedatascript.Remove(wear, _id);
		savedatascript.Remove(food, _id);
		savedatascript.Remove(outfit, _id);
		savedatascript.Remove2(randomScales, _id);
		savedatascript.Remove(newai, _id);
		savedatascript.Remove(painting, _id);
		savedatascript.Remove2(physLocks, _id);
	}

	/// <summary>
	/// Merges _from into this instance list by list, keeping the existing entries first. Nothing is
	/// deduplicated, so records for an id present in both instances appear twice. For example,
	/// three items here and two in _from give five, with the two added at the end. _from must not
	/// be null.
	/// </summary>
	public void Append(itemDataClass _from)
	{
		Append(ref items, _from.items);
		Append(ref partconditions, _from.partconditions);
		Append(ref ammo, _from.ammo);
		Append(ref weapon, _from.weapon);
		Append(ref tanks, _from.tanks);
		Append(ref usable, _from.usable);
		Append(ref meter, _from.meter);
		Append(ref car, _from.car);
		Append(ref engine, _from.engine);
		Append(ref attachable, _from.attachable);
		Append(ref nyul, _from.nyul);
		Append(ref ragdollpos, _from.ragdollpos);
		Append(ref busdoorscript, _from.busdoorscript);
		Append(ref colors, _from.colors);
		Append(ref slideOnCollider, _from.slideOnCollider);
		Append(ref rendszam, _from.rendszam);
		Append(ref randoms, _from.randoms);
		Append(ref door_rots, _from.door_rots);
		Append(ref ginlamp, _from.ginlamp);
		Append(ref wear, _from.wear);
		Append(ref food, _from.food);
		Append(ref outfit, _from.outfit);
		Append(ref randomScales, _from.randomScales);
		Append(ref newai, _from.newai);
		Append(ref painting, _from.painting);
		Append(ref physLocks, _from.physLocks);
	}

	/// <summary>
	/// Adds all of _from to the end of _to. _to is passed by ref so that a list created for a null
	/// _to is written back into the caller's field.
	/// </summary>
	public void Append<T>(ref List<T> _to, List<T> _from)
	{
		// A null or empty source changes nothing, so a null _to stays null in that case rather
		// than becoming an empty list.
		if (_from != null && _from.Count != 0)
		{
			if (_to == null)
			{
				_to = new List<T>();
			}
			_to.AddRange(_from);
		}
	}
}
