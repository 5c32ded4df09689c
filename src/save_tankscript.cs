/*
 * Saves the fluid mix of one tank in a tosaveitemscript's tanks list as parallel arrays of fluid
 * type codes and amounts, with the list index kept in ind. Load calls FStart, clears the live
 * fluid list, rebuilds it from the arrays in order and calls Upd(false). NeedsSave skips any tank
 * whose total amount is not above zero.
 */
using System;
using UnityEngine;

[Serializable]
public class save_tankscript : iid2, ICopyable<save_tankscript>
{
	public uint id;

	public int ind;

	public float[] amount;

	public int[] type;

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

	public save_tankscript()
	{
	}

	public save_tankscript(tankscript _script, uint _id, int _ind)
	{
		Save(_script, _id, _ind);
	}

	public void Save(tosaveitemscript _tosave, int _ind)
	{
		Save(_tosave.tanks[_ind], _tosave.idInSave, _ind);
	}

	public save_tankscript(save_tankscript _from)
	{
		Copy(_from);
	}

	public void Save(tankscript _script, uint _id, int _ind)
	{
		id = _id;
		ind = _ind;
		// Index i in both arrays describes the same fluid; for example, two fluids give type =
		// [t0, t1] and amount = [a0, a1].
		int count = _script.F.fluids.Count;
		amount = new float[count];
		type = new int[count];
		for (int i = 0; i < count; i++)
		{
			// The fluid enum is stored as an int and cast back to mainscript.fluidenum in Load.
			type[i] = (int)_script.F.fluids[i].type;
			amount[i] = _script.F.fluids[i].amount;
		}
	}

	public void Load(tosaveitemscript _tosave, int _ind)
	{
		Load(_tosave.tanks[_ind]);
	}

	public void Load(tankscript _script)
	{
		// FStart is called before F.fluids is touched.
		_script.FStart();
		// The list is cleared first so the saved fluids replace the current ones instead of being
		// added to them.
		_script.F.fluids.Clear();
		// With amount null, for example after copying an empty record, the tank loads with no
		// fluids; type is read at the same indices as amount.
		if (amount != null)
		{
			for (int i = 0; i < amount.Length; i++)
			{
				_script.F.fluids.Add(new mainscript.fluid((mainscript.fluidenum)type[i], amount[i]));
			}
		}
		_script.Upd(false);
	}

	public bool NeedsSave(tosaveitemscript _tosave, int _ind)
	{
		// The comparison is strict, so a tank holding exactly zero is not saved.
		return _tosave.tanks[_ind].F.GetAmount() > 0f;
	}

	public void Copy(save_tankscript _from)
	{
		if (_from != null)
		{
			id = _from.id;
			ind = _from.ind;
			if (_from.amount != null && _from.amount.Length != 0)
			{
				amount = new float[_from.amount.Length];
				for (int i = 0; i < amount.Length; i++)
				{
					amount[i] = _from.amount[i];
				}
			}
			else
			{
				amount = null;
			}
			if (_from.type != null && _from.type.Length != 0)
			{
				type = new int[_from.type.Length];
				for (int j = 0; j < type.Length; j++)
				{
					type[j] = _from.type[j];
				}
			}
			else
			{
				type = null;
			}
		}
	}

	public save_tankscript Copy()
	{
		return new save_tankscript(this);
	}
}
