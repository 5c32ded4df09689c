/*
 * Saves an engine's rpm and temp under the owner's save id and writes both straight back on load,
 * with no checks or side calls.
 */
using System;

[Serializable]
public class save_engine : iid, ICopyable<save_engine>
{
	public uint id;

	public float rpm;

	public float temp;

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

	public save_engine()
	{
	}

	public save_engine(save_engine _from)
	{
		Copy(_from);
	}

	public save_engine(enginescript _script, uint _id)
	{
		Save(_script, _id);
	}

	public void Save(tosaveitemscript _tosave)
	{
		Save(_tosave.engine, _tosave.idInSave);
	}

	public void Save(enginescript _script, uint _id)
	{
		id = _id;
		rpm = _script.rpm;
		temp = _script.temp;
	}

	public void Load(tosaveitemscript _tosave)
	{
		Load(_tosave.engine);
	}

	public void Load(enginescript _script)
	{
		_script.rpm = rpm;
		_script.temp = temp;
	}

	public bool NeedsSave(tosaveitemscript _tosave)
	{
		// Engines are saved regardless of their state.
		return true;
	}

	public void Copy(save_engine _from)
	{
		if (_from != null)
		{
			id = _from.id;
			rpm = _from.rpm;
			temp = _from.temp;
		}
	}

	public save_engine Copy()
	{
		return new save_engine(this);
	}
}
