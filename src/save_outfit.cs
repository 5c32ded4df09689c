/*
 * Saves the player model outfit: the selected character and, for each segment, an enabled flag and
 * an RGB color. save_outfitsegment holds one segment; its tankcapscript constructor, Save and Load
 * have empty bodies, so its fields are set only by object initialisers and Copy. save_outfit.Save
 * builds segments from GetData, and Load writes them onto the selected character and calls
 * Refresh(false).
 */
using UnityEngine;

[System.Serializable]

public class save_outfitsegment
{
	public bool enabled;
	public float r;
	public float g;
	public float b;
	public save_outfitsegment () { }
	public save_outfitsegment (save_outfitsegment _from)

        {
            Copy(_from);
        }
        public save_outfitsegment(tankcapscript _script)
        {
            Save(_script);
        }



        /// <summary>
        /// Empty body, so a segment built from a tankcapscript keeps default values.
        /// </summary>
        public void Save(tankcapscript _script)
        {
        }

	public void	Load (tankcapscript _script) 
	{
	}
	public bool NeedsSave (tosaveitemscript _tosave)
	{
		return true;
	}

        public void Copy(save_outfitsegment _from)
        {
            if (_from == null)
            {
                return;
            }
            this.enabled = _from.enabled;
            this.r = _from.r;
            this.g = _from.g;
            this.b = _from.b;
        }
        public save_outfitsegment Copy()
        {
            return new save_outfitsegment(this);
        }

}

[System.Serializable]
public class save_outfit : iid,  ICopyable<save_outfit>
{
	public uint id;
	public int selectedCharacter;
        public save_outfitsegment[] segments;

        public save_outfit() { }
	public save_outfit(uint _id) { id = _id; }
	public save_outfit(save_outfit _from) { Copy(_from); }
	public save_outfit (playermodeloutfitscript _script, uint _id) 
	{
                Save(_script, _id); 
        }

	public void	Save (tosaveitemscript _tosave)
	{ Save(_tosave.outfit, _tosave.idInSave); }

	public void	Save (playermodeloutfitscript _script, uint _id) 
	{
		id					= _id;
		_script.GetData(out selectedCharacter, out bool[] _enabled, out Color[] _colors);
		// The segment count follows _enabled.Length, and _colors is read at the same indexes, so
		// it must be at least as long.
		segments = new save_outfitsegment[_enabled.Length];
		for (int i = 0; i < segments.Length; i++)
		{
			// Alpha is not stored; Load rebuilds each color with alpha 1.
			segments[i] = new save_outfitsegment { enabled = _enabled[i], r = _colors[i].r, g = _colors[i].g, b = _colors[i].b };
		}
	}

	public void	Load (tosaveitemscript _tosave)
	{
		Load(_tosave.outfit);
	}

	public void	Load (playermodeloutfitscript _script)
	{
		// Assigned even when segments is null, and then used to index characters, so a saved index
		// past the end of characters throws.
		_script.selectedCharacter		= selectedCharacter;
                if (segments != null)
                {

                    // Stops at the shorter array: with 5 saved segments and 3 on the character,
                    // the first 3 are restored and the rest ignored.
                    for (int i = 0; i < _script.characters[_script.selectedCharacter].ch.segments.Length && i < segments.Length; i++)
                    {
                        _script.characters[_script.selectedCharacter].ch.segments[i].BEnabled = segments[i].enabled;
                        _script.characters[_script.selectedCharacter].ch.segments[i].Ccolor = new Color(segments[i].r, segments[i].g, segments[i].b, 1);
                    }
                    // Runs only when segments were saved.
                    _script.Refresh(false);
                }
	}

	public bool NeedsSave (tosaveitemscript _tosave)
	{
		return true;	
	}




        public void Copy(save_outfit _from)
        {
            if (_from == null)
            {
                return;
            }

            this.id = _from.id;
            this.selectedCharacter = _from.selectedCharacter;
            // An empty source array becomes null, so a copy never holds a zero-length segments
            // array.
            if (_from.segments != null && _from.segments.Length > 0)

            {
                    this.segments = new save_outfitsegment[_from.segments.Length];
                    // Each segment is a new object, so editing the copy leaves the source
                    // unchanged.
                    for (int i = 0; i < this.segments.Length; i++) this.segments[i] = new save_outfitsegment(_from.segments[i]);

            }
            else this.segments = null;

        }
        public save_outfit Copy()
        {
            return new save_outfit(this);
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
