/*
 * Saves the items held by one mountStuff lock of a saved item and puts them back. Each item is
 * stored as its save id plus a position and rotation relative to the lock. The record is keyed by
 * the owner's id and the lock's position in physLocks. Save first prunes the stored list, then
 * fills three parallel arrays. Load places items that are not live yet from the saved item data,
 * moves each one to its saved pose and hands it to Store(P, false).
 */
using UnityEngine;

[System.Serializable]
public class save_physicslock : iid2, ICopyable<save_physicslock>
{
      
        public uint id;
	
	public int ind;
	public uint[] IDs;

	public vector3[] poss;
	public vector3[] rots; 

	public save_physicslock () { }

	public save_physicslock (save_physicslock _from) { Copy(_from); }

	public save_physicslock (mountStuff _script, uint _id, int _ind)
	{
		Save(_script, _id, _ind);
	}

	public void	Save (tosaveitemscript _tosave, int _ind)
	{
		Save(_tosave.physLocks[_ind], _tosave.idInSave, _ind);
	}

	public void	Save (mountStuff _script, uint _id, int _ind) 
	{
		id = _id;		
		ind = _ind;

		// The pruning edits _script.stored itself, not just this record; after RemoveAt, i--
		// re-checks the element that shifted into slot i.
		for (int i=0; i < _script.stored.Count; i++)
		{	if (_script.stored[i]==null)
			{	_script.stored.RemoveAt(i);
				i--;
			}
			else
			if (_script.stored[i].tosave==null)
			{	Debug.Log("0 CLOG ERROR stored save tosave==null: "+_script.stored[i].gameObject.name);
				_script.stored.RemoveAt(i);
				i--;
			}
		}
		// All three arrays take the pruned list's length, so index i describes the same item in
		// each.
		IDs	= new uint[_script.stored.Count];
		poss = new vector3[_script.stored.Count];
		rots = new vector3[_script.stored.Count];
		for( int i =0; i < _script.stored.Count; i++) 
		{	if (_script.stored[i].tosave==null)
			{	Debug.Log("1 CLOG ERROR stored save tosave==null: "+_script.stored[i].gameObject.name);
				continue;
			}
			IDs[i]			= _script.stored[i].tosave.idInSave;
			// The position is kept in the lock's local space, so on load the item follows wherever
			// the lock now is.
			poss[i]			= new vector3(_script.transform.InverseTransformPoint(_script.stored[i].transform.position));
			// The relative rotation is inverse(lock rotation) times item rotation, stored as Euler
			// angles; Load reverses it as lock rotation times Euler(saved).
			rots[i]			= new vector3((Quaternion.Inverse(_script.transform.rotation)*_script.stored[i].transform.rotation).eulerAngles);
		

		}
	}

	public void	Load (tosaveitemscript _tosave, int _ind) 
	{
		Load(_tosave.physLocks[_ind]);
	}
	
	public void	Load (mountStuff _script) 
	{
		if (IDs != null)
		for (int i =0; i < IDs.Length; i++)
		{
			// An id missing from the live items table is searched in the saved item data and
			// placed with PlaceOne; if IndexOfID finds nothing, no item is placed.
			if (!savedatascript.s.items.ContainsKey(IDs[i]))
			{
				int index;
				if (savedatascript.IndexOfID(savedatascript.s.data.itemData.items, IDs[i], out index))
				{
						itemPlaceRemoveScript.s.PlaceOne(IDs[i], index);
				}
			}

			// Checked again after placement; ids that are still absent are skipped without moving
			// or storing anything.
			if (savedatascript.s.items.ContainsKey(IDs[i]))
			{
				// Reads poss[i] and rots[i] for each id, so both arrays need at least IDs.Length
				// entries; Save fills them with equal lengths.
				savedatascript.s.items[IDs[i]].P.transform.SetPositionAndRotation(_script.transform.TransformPoint(poss[i].Load()), _script.transform.rotation * Quaternion.Euler( rots[i].Load()));
				_script.Store(savedatascript.s.items[IDs[i]].P, false);



			}
		}
	}

	public bool NeedsSave (tosaveitemscript _tosave, int _ind)
	{
		// Only locks holding at least one item are saved; the count is taken before Save prunes
		// the list.
		return (_tosave.physLocks[_ind].stored.Count > 0);
	}


        public void Copy(save_physicslock _from)
        {
            if (_from == null)
            {
                return;
            }
            this.id = _from.id;
            this.ind = _from.ind;
	// Copy builds new arrays element by element, giving each vector3 its own instance, and turns
	// an empty or null source array into null.
	if (_from.IDs != null && _from.IDs.Length > 0)

            {
                this.IDs = new uint[_from.IDs.Length];
                for (int i = 0; i < _from.IDs.Length; i++)
                { this.IDs[i] = _from.IDs[i]; }
            }
            else
                this.IDs = null;
        if (_from.poss != null && _from.poss.Length > 0)
        {
            this.poss = new vector3[_from.poss.Length];
            for (int i = 0; i < _from.poss.Length; i++)
            {
                this.poss[i] = new vector3(_from.poss[i]);
            }
        }
        else
            this.poss = null;
        if (_from.rots != null && _from.rots.Length > 0)
            {
                this.rots = new vector3[_from.rots.Length];
                for (int i = 0; i < _from.rots.Length; i++)
                {
                    this.rots[i] = new vector3(_from.rots[i]);
                }
            }
            else
                this.rots = null;

        }
        public save_physicslock Copy()
        {
            return new save_physicslock(this);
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
