/*
 * Records and restores an edible item's eaten flag, hp and index under the owner's save id. The
 * tosaveitemscript overloads forward to the script held in its food field. Load copies the three
 * values back, then calls UpdParts(false) and, for eaten food with an ember, ember.Up().
 */
using UnityEngine;

[System.Serializable]
public class save_food : iid, ICopyable<save_food>
{

      	public uint id;
	public bool ateOnce;
	public int index;
	public float hp;


	public save_food () { }
	public save_food (save_food _from) { Copy(_from); }
	public save_food (ediblescript _script, uint _id)
	{
		Save(_script, _id);
	}


	public void	Save (tosaveitemscript _tosave)
	{
		Save(_tosave.food, _tosave.idInSave);
	}

	public void	Save (ediblescript _script, uint _id) 
	{
		id					= _id;		
		ateOnce	= _script.ateOnce;
		hp	= _script.hp;
		index	= _script.index;
	}

	public void	Load (tosaveitemscript _tosave) 
	{
		Load(_tosave.food);
	}

	public void	Load (ediblescript _script) 
	{
		_script.ateOnce = ateOnce;
		_script.hp = hp;
		_script.index = index;
		// Runs after all three fields are assigned, so UpdParts sees the restored values.
		_script.UpdParts(false);
		// Skipped when the food was never eaten or has no ember attached.
		if (_script.ateOnce && _script.ember!=null)
		_script.ember.Up();	

	}
	public bool NeedsSave (tosaveitemscript _tosave)
	{
		return true;
	}

        public void Copy(save_food _from)
        {
            if (_from == null)
            {
                return;
            }

            this.id = _from.id;
            this.ateOnce = _from.ateOnce;
            this.index = _from.index;
            this.hp = _from.hp;
        }
        public save_food Copy()
        {
            return new save_food(this);
        }


        uint iid.id
        {
            get
            {
                return this.id;
            }

            set
            {
                this.id = value;
                            }
        }
}
