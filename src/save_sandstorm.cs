/*
 * Snapshots a sandstorm: world position and Euler rotation as a posRotd, plus prefab id, life,
 * size, speed and the x and y direction components. Unlike the id-keyed records, it carries no
 * save id.
 */
using UnityEngine;

[System.Serializable]
public class save_sandstorm 
{

      	public posRotd transform;


	public int prefabid;
	public float life;
	public float size;



	public float speed;
	public float xdir;
	public float ydir;

	public save_sandstorm () { }
	public save_sandstorm (save_sandstorm _from) { Copy(_from); }
	public save_sandstorm (sandstormscript _script)
	{
		Save(_script);
	}


	public void	Save (sandstormscript _script) 
	{

		// Position and rotation are taken in world space.
		transform		= new posRotd(_script.transform.position, _script.transform.eulerAngles);
		prefabid	= _script.prefabid;		
		life	= _script.life;
		size	= _script.size;



		speed	= _script.speed;
		xdir	= _script.xdir;
		ydir	= _script.ydir;
	}

	/// <summary>
	/// Load does not apply transform or prefabid; it only sets started and the five numeric fields.
	/// </summary>
	public void	Load (sandstormscript _script) 
	{
		_script.started = true;

		_script.size	= size;
		_script.life		= life;
		_script.xdir = xdir;
		_script.ydir = ydir;
		_script.speed = speed;
	}
	public bool NeedsSave (tosaveitemscript _tosave)
	{
		return true;
	}

        public void Copy(save_sandstorm _from)
        {
            if (_from == null)
            {
                return;
            }

            // Builds a new posRotd from the source's rather than sharing it.
            this.transform = new posRotd(_from.transform);
            this.prefabid = _from.prefabid;
            this.life = _from.life;
            this.size = _from.size;


            this.speed = _from.speed;
            this.ydir = _from.ydir;
            this.xdir = _from.xdir;
        }
        public save_sandstorm Copy()
        {
            return new save_sandstorm(this);
        }

}
