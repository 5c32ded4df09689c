/*
 * Snapshots the rotation state of one door_rot on a saved item and restores it. The owner's save
 * id plus the door's position in the owner's door_rots array identify the record. Save reads state
 * from the live script, Load writes it back and calls Refresh, and Copy duplicates all three
 * fields into a separate record.
 */
using UnityEngine;

[System.Serializable]
public class save_door_rot : iid2, ICopyable<save_door_rot>
{
      
        public uint id;
	
	public int ind;
	public float	state;

	public save_door_rot() { }

	public save_door_rot (save_door_rot _from) { Copy(_from); }

	public save_door_rot (door_rot _script, uint _id, int _ind)
	{
		Save(_script, _id, _ind);
	}

	public void	Save (tosaveitemscript _tosave, int _ind)
	{
		// The door is picked by _ind from door_rots, so an _ind outside that array throws here and
		// in the matching Load overload.
		Save(_tosave.door_rots[_ind], _tosave.idInSave, _ind);
	}

	public void	Save (door_rot _script, uint _id, int _ind) 
	{

		id = _id;		
		ind = _ind;
		state = _script.state;
	}

	public void	Load (tosaveitemscript _tosave, int _ind) 
	{
		Load(_tosave.door_rots[_ind]);
	}
	
	public void	Load (door_rot _script) 
	{
		// The saved state goes into both state and input, so input already matches state when
		// Refresh runs.
		_script.state = _script.input = state;
		_script.Refresh();
	}

	public bool NeedsSave (tosaveitemscript _tosave, int _ind)
	{
		// Ignores its arguments, so every door_rot gets a record.
		return true;
	}


        public void Copy(save_door_rot _from)
        {
            if (_from == null)
            {
                return;
            }

            this.id = _from.id;
            this.ind = _from.ind;
            this.state = _from.state;
          }
        public save_door_rot Copy()
        {
            return new save_door_rot(this);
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
