/*
 * Saves whether a wearable is worn or held under the owner's save id. On load it restores that
 * state and, for worn or held items, has the player wear the item again.
 */
using UnityEngine;

[System.Serializable]
public class save_wear : iid, ICopyable<save_wear>
{

      	
	public uint id;
	public int player;//0 no wear, 1 wear, 2 hold


	public save_wear () { }
	public save_wear (save_wear _from) { Copy(_from); }
	public save_wear (wearable _script, uint _id)
	{
		Save(_script, _id);
	}


	public void	Save (tosaveitemscript _tosave)
	{
		Save(_tosave.wear, _tosave.idInSave);
	}

	public void	Save (wearable _script, uint _id) 
	{
		id					= _id;		
		player	= _script.player;
	}

    public void Load(tosaveitemscript _tosave)
    {
        Load(_tosave.wear);
        // Any nonzero state, 1 or 2 per the field comment, makes the player Wear the item's P.
        // Load(wearable) runs first, so the script already holds the restored value when Wear is
        // called.
        if (_tosave.wear.player > 0)
        {
            mainscript.s.player.Wear(_tosave.P);//to change player input! (proper move/wear)
        }
    }

    public void Load(wearable _script)
    {
        _script.player = player;
    }
	public bool NeedsSave (tosaveitemscript _tosave)
	{	return _tosave.wear.player!=0;
	}

        public void Copy(save_wear _from)
        {
            if (_from == null)
            {
                return;
            }

            this.id = _from.id;
            this.player = _from.player;
        }
        public save_wear Copy()
        {
            return new save_wear(this);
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
