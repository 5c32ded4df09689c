/*
 * Stores the rtipus value of one randomTypeSelector in a tosaveitemscript's randoms list, keyed
 * through iid2 by the owner's save id and the list index. Load sets rtipus, clears started, calls
 * Refresh and then sets started to true.
 */
using System;

[Serializable]
public class save_randomType : iid2, ICopyable<save_randomType>
{
	public uint id;

	public int ind;

	public int tipus;

	uint iid2.id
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

	int iid2.ind => ind;

	public save_randomType()
	{
	}

	public save_randomType(save_randomType _from)
	{
		Copy(_from);
	}

	public save_randomType(randomTypeSelector _script, uint _id, int _ind)
	{
		Save(_script, _id, _ind);
	}

	public void Save(tosaveitemscript _tosave, int _ind)
	{
		// _ind selects the selector and is also stored so Load reaches the same list entry.
		Save(_tosave.randoms[_ind], _tosave.idInSave, _ind);
	}

	public void Save(randomTypeSelector _script, uint _id, int _ind)
	{
		id = _id;
		ind = _ind;
		tipus = _script.rtipus;
	}

	public void Load(tosaveitemscript _tosave, int _ind)
	{
		Load(_tosave.randoms[_ind]);
	}

	public void Load(randomTypeSelector _script)
	{
		_script.rtipus = tipus;
		// Refresh runs while started is false, and started is true once Load returns, whatever it
		// was before.
		_script.started = false;
		_script.Refresh();
		_script.started = true;
	}

	public bool NeedsSave(tosaveitemscript _tosave, int _ind)
	{
		// Every selector is saved.
		return true;
	}

	public void Copy(save_randomType _from)
	{
		if (_from != null)
		{
			id = _from.id;
			ind = _from.ind;
			tipus = _from.tipus;
		}
	}

	public save_randomType Copy()
	{
		return new save_randomType(this);
	}
}
