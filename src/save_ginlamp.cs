/*
 * Stores a ginlampscript's single float value under the owner's save id and writes it back on
 * load, with no other step.
 */
using UnityEngine;

[System.Serializable]
public class save_ginlamp : iid, ICopyable<save_ginlamp>
{

      	
	public uint id;
	public float value;


	public save_ginlamp () { }
	public save_ginlamp (save_ginlamp _from) { Copy(_from); }
	public save_ginlamp (ginlampscript _script, uint _id)
	{
		Save(_script, _id);
	}


	public void	Save (tosaveitemscript _tosave)
	{
		Save(_tosave.ginlamp, _tosave.idInSave);
	}

	public void	Save (ginlampscript _script, uint _id) 
	{
		id					= _id;		
		value	= _script.value;
	}

	public void	Load (tosaveitemscript _tosave) 
	{
		Load(_tosave.ginlamp);
	}

	public void	Load (ginlampscript _script)
	{
		// Only the value is assigned; nothing on the lamp is refreshed here.
		_script.value		= value;
	}
	public bool NeedsSave (tosaveitemscript _tosave)
	{
		// Exactly 0 counts as a new lamp's default and is not saved; any other value, negative
		// ones included, is.
		return _tosave.ginlamp.value != 0;//==0 is new object: default
	}

        public void Copy(save_ginlamp _from)
        {
            if (_from == null)
            {
                return;
            }

            this.id = _from.id;
            this.value = _from.value;
        }
        public save_ginlamp Copy()
        {
            return new save_ginlamp(this);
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
