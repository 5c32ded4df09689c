/*
 * Records whether an objSlideOnColliderScript is disabled. NeedsSave asks for a record only when
 * the script is disabled. Load can only call Disable, so it never enables a script again.
 */
using System;

[Serializable]
public class save_slideOnCollider : iid, ICopyable<save_slideOnCollider>
{
	public uint id;

	public bool disabled;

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

	public save_slideOnCollider()
	{
	}

	public save_slideOnCollider(save_slideOnCollider _from)
	{
		Copy(_from);
	}

	public save_slideOnCollider(objSlideOnColliderScript _script, uint _id)
	{
		Save(_script, _id);
	}

	public void Save(tosaveitemscript _tosave)
	{
		Save(_tosave.slideOnCollider, _tosave.idInSave);
	}

	public void Save(objSlideOnColliderScript _script, uint _id)
	{
		id = _id;
		disabled = _script.disabled;
	}

	public void Load(tosaveitemscript _tosave)
	{
		Load(_tosave.slideOnCollider);
	}

	public void Load(objSlideOnColliderScript _script)
	{
		// A false flag does nothing, so the script keeps whatever state it already has.
		if (disabled)
		{
			_script.Disable();
		}
	}

	public bool NeedsSave(tosaveitemscript _tosave)
	{
		// Enabled scripts produce no record, so a load without a record leaves the script as it
		// starts.
		return _tosave.slideOnCollider.disabled;
	}

	public void Copy(save_slideOnCollider _from)
	{
		if (_from != null)
		{
			id = _from.id;
			disabled = _from.disabled;
		}
	}

	public save_slideOnCollider Copy()
	{
		return new save_slideOnCollider(this);
	}
}
