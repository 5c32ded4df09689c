/*
 * Saves a nyulscript's size, its shoot health and three flags from its senses: alive, hasEars and
 * hasEyes. Load replays them as method calls. It clears started, applies size and health through
 * SetBasedOnSize and SetHealth, and calls LooseEars and LooseEyes only for parts that were
 * missing. It starts the death sequence on AI only when the saved state was not alive.
 */
using System;

[Serializable]
public class save_nyulscript : iid, ICopyable<save_nyulscript>
{
	public uint id;

	public bool alive;

	public float size;

	public float hp;

	public bool hasEars;

	public bool hasEyes;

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

	public save_nyulscript()
	{
	}

	public save_nyulscript(save_nyulscript _from)
	{
		Copy(_from);
	}

	public save_nyulscript(nyulscript _script, uint _id)
	{
		Save(_script, _id);
	}

	public void Save(tosaveitemscript _tosave)
	{
		Save(_tosave.nyul, _tosave.idInSave);
	}

	public void Save(nyulscript _script, uint _id)
	{
		id = _id;
		size = _script.size;
		// Health is read from the breakable's shootHealth and given back through SetHealth.
		hp = _script.breakable.shootHealth;
		alive = _script.senses.alive;
		hasEars = _script.senses.hasEars;
		hasEyes = _script.senses.hasEyes;
	}

	public void Load(tosaveitemscript _tosave)
	{
		Load(_tosave.nyul);
	}

	public void Load(nyulscript _script)
	{
		// Load clears started and does not set it back here.
		_script.started = false;
		_script.SetBasedOnSize(size);
		_script.SetHealth(hp);
		// The flags only remove parts; a true flag calls nothing, so parts already gone stay gone.
		if (!hasEars)
		{
			_script.senses.LooseEars();
		}
		if (!hasEyes)
		{
			_script.senses.LooseEyes();
		}
		// Death is started after size, health and senses are applied.
		if (!alive)
		{
			_script.AI.StartDie();
		}
	}

	public bool NeedsSave(tosaveitemscript _tosave)
	{
		return true;
	}

	public void Copy(save_nyulscript _from)
	{
		if (_from != null)
		{
			id = _from.id;
			alive = _from.alive;
			size = _from.size;
			hp = _from.hp;
			hasEars = _from.hasEars;
			hasEyes = _from.hasEyes;
		}
	}

	public save_nyulscript Copy()
	{
		return new save_nyulscript(this);
	}
}
