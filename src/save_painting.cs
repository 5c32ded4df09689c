/*
 * Saves which picture a painting shows as an index under the owner's save id and restores it.
 */
using UnityEngine;

[System.Serializable]
public class save_painting : iid, ICopyable<save_painting>
{

      	public uint id;
	public int index;

	public save_painting() { }

	public save_painting (paintingScript _script, uint _id) { Save(_script, _id); }

	public save_painting (save_painting _from) { Copy(_from); }

	public void	Save (tosaveitemscript _tosave)
	{
		Save(_tosave.painting, _tosave.idInSave);
	}

	public void	Save (paintingScript _script, uint _id) 
	{
            id = _id;		
		// An unselected painting is stored as index -1.
		if (_script.selected)
		{
			index	= _script.index;
		}
		else
		{
			index	= -1;
		}
	}

	public void	Load (tosaveitemscript _tosave) 
	{
		Load(_tosave.painting);
	}
	
	public void	Load (paintingScript _script) 
	{
		// Load sets selected to true even when the stored index is -1, and it does not check the
		// index range before calling Refresh.
		_script.index		= index;
		_script.selected	= true;
		_script.Refresh();
	}

	public bool NeedsSave (tosaveitemscript _tosave)
	{
	    // Always true, so every painting is recorded.
	    return true;
            }


        public void Copy(save_painting _from)
        {
            if (_from == null)
            {
                return;
            }
            this.id = _from.id;
            this.index = _from.index;

        }
        public save_painting Copy()
        {
            return new save_painting(this);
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
