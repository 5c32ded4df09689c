/*
 * Saves a meterscript's two lists, mutatok and szamlapok, each as an array of save_meter records
 * that pair a tipus string with a float value. On load, records are matched to live entries by
 * tipus, not by position, so reordered lists keep their values. Live entries with no match keep
 * their current value. Null or empty lists save as null arrays and are skipped on load, and Copy
 * builds fresh arrays of fresh save_meter records.
 */
using System;

[Serializable]
public class save_meterscript : iid, ICopyable<save_meterscript>
{
	/// <summary>
	/// One saved value keyed by tipus; id is set only when built from a meterstuff, and stays 0
	/// when built from a szamlap.
	/// </summary>
	[Serializable]
	public class save_meter : iid, ICopyable<save_meter>
	{
		public uint id;

		public string tipus;

		public float value;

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

		public save_meter()
		{
		}

		public save_meter(save_meter _from)
		{
			Copy(_from);
		}

		public save_meter(meterscript.meterstuff _from, uint _id)
		{
			Save(_from, _id);
		}

		/// <summary>
		/// Does nothing; records are filled through the meterstuff and szamlap overloads.
		/// </summary>
		public void Save(tosaveitemscript _tosave)
		{
		}

		public save_meter(meterscript.szamlap _from)
		{
			Save(_from);
		}

		public void Save(meterscript.meterstuff _from, uint _id)
		{
			id = _id;
			value = _from.value;
			tipus = _from.tipus;
		}

		public void Save(meterscript.szamlap _from)
		{
			value = _from.value;
			tipus = _from.tipus;
		}

		/// <summary>
		/// Does nothing; values are written through the meterstuff and szamlap overloads.
		/// </summary>
		public void Load(tosaveitemscript _tosave)
		{
		}

		/// <summary>
		/// Only value is written; tipus is used by the caller for matching and is never written
		/// back.
		/// </summary>
		public void Load(meterscript.meterstuff _to)
		{
			_to.value = value;
		}

		public void Load(meterscript.szamlap _to)
		{
			_to.value = value;
		}

		public bool NeedsSave(tosaveitemscript _tosave)
		{
			return true;
		}

		public void Copy(save_meter _from)
		{
			if (_from != null)
			{
				id = _from.id;
				tipus = _from.tipus;
				value = _from.value;
			}
		}

		public save_meter Copy()
		{
			return new save_meter(this);
		}
	}

	public uint id;

	public save_meter[] mutatok;

	public save_meter[] szamlapok;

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

	public save_meterscript()
	{
	}

	public save_meterscript(save_meterscript _from)
	{
		Copy(_from);
	}

	public save_meterscript(meterscript _script, uint _id)
	{
		Save(_script, _id);
	}

	public void Save(tosaveitemscript _tosave)
	{
		Save(_tosave.meter, _tosave.idInSave);
	}

	public void Save(meterscript _script, uint _id)
	{
		id = _id;
		// A null or empty live list leaves mutatok untouched.
		if (_script.mutatok != null && _script.mutatok.Count > 0)
		{
			mutatok = new save_meter[_script.mutatok.Count];
			for (int i = 0; i < _script.mutatok.Count; i++)
			{
				mutatok[i] = new save_meter(_script.mutatok[i], _id);
			}
		}
		if (_script.szamlapok != null && _script.szamlapok.Count > 0)
		{
			szamlapok = new save_meter[_script.szamlapok.Count];
			for (int j = 0; j < _script.szamlapok.Count; j++)
			{
				szamlapok[j] = new save_meter(_script.szamlapok[j]);
			}
		}
	}

	public void Load(tosaveitemscript _tosave)
	{
		Load(_tosave.meter);
	}

	public void Load(meterscript _script)
	{
		// Each live entry is compared against every saved record, so if two records share a tipus
		// the later one's value wins.
		if (_script.mutatok != null && _script.mutatok.Count > 0 && mutatok != null)
		{
			for (int i = 0; i < _script.mutatok.Count; i++)
			{
				for (int j = 0; j < mutatok.Length; j++)
				{
					if (mutatok[j].tipus == _script.mutatok[i].tipus)
					{
						mutatok[j].Load(_script.mutatok[i]);
					}
				}
			}
		}
		// This early return skips szamlapok when either the live list or the saved array is
		// missing or empty.
		if (_script.szamlapok == null || _script.szamlapok.Count <= 0 || szamlapok == null)
		{
			return;
		}
		for (int k = 0; k < _script.szamlapok.Count; k++)
		{
			for (int l = 0; l < szamlapok.Length; l++)
			{
				if (szamlapok[l].tipus == _script.szamlapok[k].tipus)
				{
					szamlapok[l].Load(_script.szamlapok[k]);
				}
			}
		}
	}

	public bool NeedsSave(tosaveitemscript _tosave)
	{
		return true;
	}

	public void Copy(save_meterscript _from)
	{
		if (_from != null)
		{
			id = _from.id;
			if (_from.mutatok != null && _from.mutatok.Length != 0)
			{
				mutatok = new save_meter[_from.mutatok.Length];
				for (int i = 0; i < mutatok.Length; i++)
				{
					// Each element is rebuilt through the save_meter copy constructor, so the new
					// array holds its own records.
					mutatok[i] = new save_meter(_from.mutatok[i]);
				}
			}
			else
			{
				mutatok = null;
			}
			if (_from.szamlapok != null && _from.szamlapok.Length != 0)
			{
				szamlapok = new save_meter[_from.szamlapok.Length];
				for (int j = 0; j < szamlapok.Length; j++)
				{
					szamlapok[j] = new save_meter(_from.szamlapok[j]);
				}
			}
			else
			{
				szamlapok = null;
			}
		}
	}

	public save_meterscript Copy()
	{
		return new save_meterscript(this);
	}
}
