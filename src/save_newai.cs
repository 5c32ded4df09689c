/*
 * Captures an NPC's died, sleeping and first flags and the three health values on its breakable,
 * keyed by the owner's save id. Load restores the healths and flags first and only then, if died
 * was saved, calls Die(false), so the healths are already in place when Die runs. Copy duplicates
 * every field into a separate record.
 */
using UnityEngine;

[System.Serializable]
public class save_newai : iid, ICopyable<save_newai>
{

      	public uint id;
	public bool died;
	public bool sleeping;
	public bool first;
	public float health;
	public float shootHealth;
	public float explosionHealth;

	public save_newai() { }

	public save_newai (save_newai _from) { Copy(_from); }

	public save_newai (newAiScript _script, uint _id) { Save(_script, _id); }

	public void	Save (tosaveitemscript _tosave)
	{
		Save(_tosave.npc, _tosave.idInSave);
	}

	public void	Save (newAiScript _script, uint _id) 
	{
		id		= _id;
		died 	= _script.died;
		// Save and Load both go through breakable, so an npc whose breakable is null throws.
		health	= _script.breakable.health;
		shootHealth	= _script.breakable.shootHealth;
		explosionHealth	= _script.breakable.explosionHealth;
		sleeping= _script.sleeping;
		first 	= _script.first;
	}

	public void	Load (tosaveitemscript _tosave) 
	{
		Load(_tosave.npc);
	}
	
	public void	Load (newAiScript _script) 
	{
		_script.breakable.health = health;
		_script.breakable.shootHealth = shootHealth;
		_script.breakable.explosionHealth = explosionHealth;
		_script.sleeping= sleeping;
		_script.first	= first;
		// The script's died field is never assigned directly; a saved death is restored only by
		// calling Die(false).
		if( died ) _script.Die(false);
	}

	public bool NeedsSave (tosaveitemscript _tosave)
	{
	// Every NPC is saved, alive or dead.
	return true;
	}


        public void Copy(save_newai _from)
        {
            if (_from == null)
            {
                return;
            }
            this.id = _from.id;
            this.died = _from.died;
            this.sleeping = _from.sleeping;
            this.first = _from.first;
            this.health = _from.health;
            this.shootHealth = _from.shootHealth;
            this.explosionHealth = _from.explosionHealth;
        }
        public save_newai Copy()
        {
            return new save_newai(this);
        }
        uint iid.id
        {
            get {
                return this.id;
            }

            set
            {

                this.id = value;
            }
        }
}
