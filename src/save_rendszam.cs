/*
 * Saves the S string of a rendszamscript under the owner's save id and restores it on load by
 * passing it to Same instead of assigning the field directly.
 */
using System;

[Serializable]
public class save_rendszam : iid, ICopyable<save_rendszam>
{
	public uint id;

	public string S;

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

	public save_rendszam()
	{
	}

	public save_rendszam(save_rendszam _from)
	{
		Copy(_from);
	}

	public save_rendszam(rendszamscript _script, uint _id)
	{
		Save(_script, _id);
	}

	public void Save(tosaveitemscript _tosave)
	{
		Save(_tosave.rendszam, _tosave.idInSave);
	}

	public void Save(rendszamscript _script, uint _id)
	{
		id = _id;
		S = _script.S;
	}

	public void Load(tosaveitemscript _tosave)
	{
		Load(_tosave.rendszam);
	}

	public void Load(rendszamscript _script)
	{
		// The saved string goes through Same, so whatever that method does with it applies on
		// load.
		_script.Same(S);
	}

	public bool NeedsSave(tosaveitemscript _tosave)
	{
		// Always saved, even when S is null.
		return true;
	}

	public void Copy(save_rendszam _from)
	{
		if (_from != null)
		{
			id = _from.id;
			S = _from.S;
		}
	}

	public save_rendszam Copy()
	{
		return new save_rendszam(this);
	}
}
