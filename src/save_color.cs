/*
 * Stores one entry of a tosaveitemscript's colors list as four RGBA floats with the owner's save
 * id and the entry index. Through iid2, ind lets several records share one id, one per color
 * entry. Load writes the color back and marks the entry's set flag.
 */
using System;
using UnityEngine;

[Serializable]
public class save_color : iid2, ICopyable<save_color>
{
	public uint id;

	public int ind;

	public float r;

	public float g;

	public float b;

	public float a;

	uint iid2.id
	{
		get
		{
			return id;
		}
		set
		{
			id = value;
		}
	}

	int iid2.ind => ind;

	public save_color()
	{
	}

	public save_color(Color _color, uint _id, int _ind)
	{
		Save(_color, _id, _ind);
	}

	public save_color(save_color _from)
	{
		Copy(_from);
	}

	public void Save(tosaveitemscript _tosave, int _ind)
	{
		// _ind both selects the colors entry and is stored, so Load can write back into the same
		// slot.
		Save(_tosave.colors[_ind].color, _tosave.idInSave, _ind);
	}

	public void Save(Color _color, uint _id, int _ind)
	{
		id = _id;
		ind = _ind;
		r = _color.r;
		g = _color.g;
		b = _color.b;
		a = _color.a;
	}

	public void Load(tosaveitemscript _tosave, int _ind)
	{
		_tosave.colors[_ind].color = Load();
		// set marks the entry as assigned after restore.
		_tosave.colors[_ind].set = true;
	}

	public Color Load()
	{
		return new Color(r, g, b, a);
	}

	public bool NeedsSave(tosaveitemscript _tosave, int _ind)
	{
		// Every color entry is saved, whatever its value.
		return true;
	}

	public void Copy(save_color _from)
	{
		if (_from != null)
		{
			id = _from.id;
			ind = _from.ind;
			r = _from.r;
			g = _from.g;
			b = _from.b;
			a = _from.a;
		}
	}

	public save_color Copy()
	{
		return new save_color(this);
	}
}
