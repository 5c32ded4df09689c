/*
 * Saves the rotation, slide, turn state and tuned value of one usablescript in a
 * tosaveitemscript's usables list, keyed by the owner's save id plus the list index. The
 * float-only Save overload sets the five state fields without touching id or ind and returns this,
 * so a record can also be filled from loose values. Load writes tunedFloat to both tunedFloat and
 * tempTunedFloat, then hands slide, rotations and turn state to Refresh.
 */
using System;
using UnityEngine;

[Serializable]
public class save_usablescript : iid2, ICopyable<save_usablescript>
{
	public uint id;

	public int ind;

	public float xRot;

	public float yRot;

	public float slideValue;

	public int currentTurnState;

	public float tunedFloat;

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

	public save_usablescript()
	{
	}

	public save_usablescript(usablescript _u, uint _id, int _ind)
	{
		Save(_u, _id, _ind);
	}

	public save_usablescript(save_usablescript _from)
	{
		Copy(_from);
	}

	public void Save(tosaveitemscript _tosave, int _ind)
	{
		Save(_tosave.usables[_ind], _tosave.idInSave, _ind);
	}

	public save_usablescript Save(usablescript _u, uint _id, int _ind)
	{
		id = _id;
		ind = _ind;
		// id and ind are set here because the overload below leaves them alone; its returned this
		// is passed on.
		return Save(_u.xRot, _u.yRot, _u.slideValue, _u.currentTurnState, _u.tunedFloat);
	}

	public save_usablescript Save(float _xrot, float _yrot, float _slideValue, int _currentTurnState, float _tunedFloat)
	{
		xRot = _xrot;
		yRot = _yrot;
		slideValue = _slideValue;
		currentTurnState = _currentTurnState;
		tunedFloat = _tunedFloat;
		return this;
	}

	public void Load(tosaveitemscript _tosave, int _ind)
	{
		Load(_tosave.usables[_ind]);
	}

	public void Load(usablescript _u)
	{
		// Both tuned fields get the same saved value.
		_u.tempTunedFloat = tunedFloat;
		_u.tunedFloat = tunedFloat;
		// Refresh takes slideValue first, then xRot, yRot and currentTurnState, an order different
		// from the field order.
		_u.Refresh(slideValue, xRot, yRot, currentTurnState);
	}

	public bool NeedsSave(tosaveitemscript _tosave, int _ind)
	{
		// Every usable is saved.
		return true;
	}

	public void Copy(save_usablescript _from)
	{
		if (_from != null)
		{
			id = _from.id;
			ind = _from.ind;
			xRot = _from.xRot;
			yRot = _from.yRot;
			slideValue = _from.slideValue;
			currentTurnState = _from.currentTurnState;
			tunedFloat = _from.tunedFloat;
		}
	}

	public save_usablescript Copy()
	{
		return new save_usablescript(this);
	}
}
