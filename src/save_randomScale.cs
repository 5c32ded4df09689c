/*
 * Saves the scale vectors of one randomScaleScript on a saved item, one vector3 per cscale entry.
 * The record is keyed by the owner's save id and the script's position in randomScales. Loading
 * through the tosaveitemscript overload writes the scales back, then sets the script's loaded flag
 * and calls Refresh.
 */
using UnityEngine;

[System.Serializable]
public class save_randomScale : iid2, ICopyable<save_randomScale>
{
      
        public uint id;

	public int ind;
	public vector3[] v;

	public save_randomScale() { }

	public save_randomScale (save_randomScale _from) { Copy(_from); }
        
	public save_randomScale (randomScaleScript.cscale[] _scales, uint _id, int _ind)
	{
		Save(_scales, _id, _ind);
	}

	public void	Save (tosaveitemscript _tosave, int _ind)
	{
		Save(_tosave.randomScales[_ind].scales, _tosave.idInSave, _ind);
	}

	public void	Save (randomScaleScript.cscale[] _scales, uint _id, int _ind) 
	{
            id = _id;		
		ind = _ind;
                // With null or empty scales, v is left as it was, which is null on a new record.
                if (_scales != null && _scales.Length > 0)
                {
                    v = new vector3[_scales.Length];
                    for (int i = 0; i < _scales.Length; i++)
                    {
                        v[i] = new vector3(_scales[i].scale);
                    }

                }
	}

	public void	Load (tosaveitemscript _tosave, int _ind) 
	{
		Load(_tosave.randomScales[_ind].scales);
		// These two lines pick the script with the record's own ind field, not the _ind argument
		// used to fetch the scales.
		_tosave.randomScales[ind].loaded = true;
		_tosave.randomScales[ind].Refresh();
	}
	
	public void	Load (randomScaleScript.cscale[] _scales) 
	{
            // A null v makes the loop do nothing; otherwise it covers the shorter array, e.g. 4
            // saved vectors and 6 scales restores the first 4.
            for (int i = 0; v != null && i < _scales.Length && i<v.Length; i++)
            {
                _scales[i].scale = v[i].Load();
            }
	}

	public bool NeedsSave (tosaveitemscript _tosave, int _ind)
	{
		// Always true, so every random scale is recorded.
		return true;
	}


        public void Copy(save_randomScale _from)
        {
            if (_from == null)
            {
                return;
            }
            this.id = _from.id;
            this.ind = _from.ind;

            // An empty or null source becomes null, and each vector3 is copied into a new
            // instance.
            if (_from.v != null && _from.v.Length > 0)

            {
                this.v = new vector3[_from.v.Length];
                for (int i = 0; i < _from.v.Length; i++)
                { this.v[i] = new vector3(_from.v[i]); }
            }
            else
                this.v = null;
        }
        public save_randomScale Copy()
        {
            return new save_randomScale(this);
        }



        uint iid2.id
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
            int iid2.ind
            {
                get {
                    return this.ind;
                }
            }
}
