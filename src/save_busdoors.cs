/*
 * Saves the opened and signed flags of each door on a busdoorscripts as two parallel bool arrays
 * and writes them back on load. Load walks only as far as the shorter of the live door array and
 * the saved Bopened array, so a change in door count is tolerated. For each door it restores, it
 * sets changed and changed2 and calls Refresh. Copy builds new arrays and turns a null or empty
 * source array into null.
 */
using System;

[Serializable]
public class save_busdoors : iid, ICopyable<save_busdoors>
{
	public uint id;

	public bool[] Bopened;

	public bool[] Bsigned;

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

	public save_busdoors()
	{
	}

	public save_busdoors(save_busdoors _from)
	{
		Copy(_from);
	}

	public save_busdoors(busdoorscripts _script, uint _id)
	{
		Save(_script, _id);
	}

	public void Save(tosaveitemscript _tosave)
	{
		Save(_tosave.busdoorscript, _tosave.idInSave);
	}

	public void Save(busdoorscripts _script, uint _id)
	{
		id = _id;
		// Both arrays are sized from doors, so index i in each refers to doors[i].
		Bopened = new bool[_script.doors.Length];
		Bsigned = new bool[_script.doors.Length];
		for (int i = 0; i < Bopened.Length; i++)
		{
			Bopened[i] = _script.doors[i].Bopened;
			Bsigned[i] = _script.doors[i].Bsigned;
		}
	}

	public void Load(tosaveitemscript _tosave)
	{
		Load(_tosave.busdoorscript);
	}

	public void Load(busdoorscripts _script)
	{
		for (int i = 0; i < _script.doors.Length && i < Bopened.Length; i++)
		{
			_script.doors[i].Bopened = Bopened[i];
			_script.doors[i].Bsigned = Bsigned[i];
			// These flags are set once per restored door; with no doors or an empty saved array,
			// neither they nor Refresh are touched.
			_script.changed = true;
			_script.changed2 = true;
			_script.Refresh(_script.doors[i]);
		}
	}

	public bool NeedsSave(tosaveitemscript _tosave)
	{
		return true;
	}

	public void Copy(save_busdoors _from)
	{
		if (_from != null)
		{
			id = _from.id;
			// Copy makes a new array rather than sharing the source's.
			if (_from.Bopened != null && _from.Bopened.Length != 0)
			{
				Bopened = new bool[_from.Bopened.Length];
				for (int i = 0; i < Bopened.Length; i++)
				{
					Bopened[i] = _from.Bopened[i];
				}
			}
			else
			{
				Bopened = null;
			}
			if (_from.Bsigned != null && _from.Bsigned.Length != 0)
			{
				Bsigned = new bool[_from.Bsigned.Length];
				for (int j = 0; j < Bsigned.Length; j++)
				{
					Bsigned[j] = _from.Bsigned[j];
				}
			}
			else
			{
				Bsigned = null;
			}
		}
	}

	public save_busdoors Copy()
	{
		return new save_busdoors(this);
	}
}
