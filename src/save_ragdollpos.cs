/*
 * Saves a ragdollchildpos as an array of posRotd entries, one per element of its poss array paired
 * with the same index in rots. Save calls SaveData on the script before reading those arrays. On
 * load, the array goes to LoadData and then UpdPos is called. Copy builds new posRotd entries and
 * turns a null or empty source into null.
 */
using System;

[Serializable]
public class save_ragdollpos : iid, ICopyable<save_ragdollpos>
{
	public uint id;

	public posRotd[] childs;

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

	public save_ragdollpos()
	{
	}

	public save_ragdollpos(save_ragdollpos _from)
	{
		Copy(_from);
	}

	public save_ragdollpos(ragdollchildpos _script, uint _id)
	{
		Save(_script, _id);
	}

	public void Save(tosaveitemscript _tosave)
	{
		Save(_tosave.ragdollPos, _tosave.idInSave);
	}

	public void Save(ragdollchildpos _script, uint _id)
	{
		id = _id;
		_script.SaveData();
		// The count comes from poss alone, and rots is read at the same index, so rots needs at
		// least as many elements.
		int count = _script.poss.Length;
		childs = new posRotd[count];
		for (int i = 0; i < count; i++)
		{
			childs[i] = new posRotd(_script.poss[i], _script.rots[i]);
		}
	}

	public void Load(tosaveitemscript _tosave)
	{
		Load(_tosave.ragdollPos);
	}

	public void Load(ragdollchildpos _script)
	{
		// LoadData receives the saved array as it is, including null after copying an empty
		// record, and UpdPos follows it.
		_script.LoadData(childs);
		_script.UpdPos();
	}

	public bool NeedsSave(tosaveitemscript _tosave)
	{
		return true;
	}

	public void Copy(save_ragdollpos _from)
	{
		if (_from != null)
		{
			id = _from.id;
			if (_from.childs != null && _from.childs.Length != 0)
			{
				childs = new posRotd[_from.childs.Length];
				for (int i = 0; i < childs.Length; i++)
				{
					childs[i] = new posRotd(_from.childs[i]);
				}
			}
			else
			{
				childs = null;
			}
		}
	}

	public save_ragdollpos Copy()
	{
		return new save_ragdollpos(this);
	}
}
