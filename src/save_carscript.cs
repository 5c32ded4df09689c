/*
 * Snapshots a carscript's steering, handbrake values, distance, ignition, gear and whether its
 * blood effect is on, then writes them back on load. Load sets handbrake and prevHandBrake to the
 * same saved value. It replays blood only by calling GotDirty when the saved flag is true.
 */
using System;
using UnityEngine;

[Serializable]
public class save_carscript : iid, ICopyable<save_carscript>
{
	public uint id;

	public float steer;

	public float distance;

	public bool ignition;

	public int lampak;

	public float handbrake;

	public bool BhandBrake;

	public int gear;

	public bool blood;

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

	public save_carscript()
	{
	}

	public save_carscript(save_carscript _from)
	{
		Copy(_from);
	}

	public save_carscript(carscript _script, uint _id)
	{
		Save(_script, _id);
	}

	public void Save(tosaveitemscript _tosave)
	{
		Save(_tosave.car, _tosave.idInSave);
	}

	public void Save(carscript _script, uint _id)
	{
		id = _id;
		steer = _script.steer;
		handbrake = _script.handbrake;
		BhandBrake = _script.BhandBrake;
		distance = _script.distance;
		ignition = _script.ignition;
		gear = _script.gear;
		// blood stays at its current value, false for a new record, when the car has no blood
		// component.
		if (_script.blood != null)
		{
			blood = _script.blood.ON;
		}
	}

	public void Load(tosaveitemscript _tosave)
	{
		Load(_tosave.car);
	}

	public void Load(carscript _script)
	{
		_script.steer = steer;
		_script.BhandBrake = BhandBrake;
		// The chained assignment gives handbrake and prevHandBrake the same value, so both start
		// equal after load.
		_script.prevHandBrake = (_script.handbrake = handbrake);
		_script.distance = distance;
		_script.ignition = ignition;
		_script.gear = gear;
		// A false flag calls nothing, so Load never clears blood that is already present.
		if (blood)
		{
			_script.blood.GotDirty();
		}
	}

	public bool NeedsSave(tosaveitemscript _tosave)
	{
		return true;
	}

	public void Copy(save_carscript _from)
	{
		if (_from != null)
		{
			id = _from.id;
			steer = _from.steer;
			handbrake = _from.handbrake;
			BhandBrake = _from.BhandBrake;
			distance = _from.distance;
			ignition = _from.ignition;
			lampak = _from.lampak;
			gear = _from.gear;
			blood = _from.blood;
		}
	}

	public save_carscript Copy()
	{
		return new save_carscript(this);
	}
}
