/*
 * Records a generated world object by generator id, category and position id, and whether it is
 * destroyed. Copy and the copy constructor copy all four fields.
 */
using UnityEngine;

[System.Serializable]
public class save_obj : ICopyable<save_obj>
{
    public int genid;
    public int category;
    public Vector3d posid;

    public bool destroyed;

    public save_obj()
    { }

	public save_obj(int _genid, int _category, Vector3d _posid)
    {
        genid = _genid;
        category = _category;
        posid = _posid;
	
        // Every record made with this constructor is marked destroyed; the parameterless one
        // leaves destroyed false.
        destroyed = true;
    }

        public save_obj(save_obj _from)
        {
            Copy(_from);
        }
        public void Copy(save_obj _from)
        {
            this.genid = _from.genid;
            this.category = _from.category;
            this.posid = _from.posid;
            this.destroyed = _from.destroyed;
        }
        public save_obj Copy()
        {
            return new save_obj(this);
        }
    }
