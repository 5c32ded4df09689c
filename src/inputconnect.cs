/*
 * Each frame this turns a set of usable values into one 0/1 signal and uses it to drive a rotating
 * door, a sliding door and headlights. Usable values, read directly or from parts in slots, are
 * compared against limits first; a turn-state override then runs and can force the signal on or
 * off. When a car is linked, the outputs only follow the signal while its engine runs.
 */
using UnityEngine;
using System.Collections.Generic;


public class inputconnect : MonoBehaviour
{
	public carscript OnlyIfCarRunning;
	public float OnlyIfCarRunningConsumeMore;
	public float value;
	public bool value1or0; // true=1; false=0 - формируется в Upd()

	public usablescript turnOverride;
	public enum turnOverrideType
	{
		control,
		forceOn,
		forceOff
	}
	public List<turnOverrideType> turnOverrideT;

	public List<usablescript> IUsableV0To1;
	public List<partslotscript> ISlotUsableV0To1;
	public bool ISlotUsableV0To1NoPartInSlotIsSame;
	public bool includeUsablesChild0To1;
	public float iUsableV0To1Limit;
	public List<usablescript> IUsableV1To1;
	public List<partslotscript> ISlotUsableV1To1;
	public bool ISlotUsableV1To1NoPartInSlotIsSame;
	public bool includeUsablesChild1To1;
	public float iUsableV1To1Limit;

	public door_rot Sdoor_rot;
	public door_move Sdoor_move;
	public List<headlightscript> headLightState1_If0;
	public List<headlightscript> headLightState1_If1;

	public bool isMoving;
	bool canMove;

	public void Upd(float f)
	{
		value = f;
		// Only values strictly above 0.5 count as 1, so exactly 0.5 gives false.
		value1or0 = (value > 0.5f) ? true : false;
	}
	public void CheckIUsables()
	{
		// With all four lists empty, value is left alone, so a value set from outside through Upd
		// is kept.
		if (IUsableV0To1.Count == 0 && IUsableV1To1.Count == 0 && ISlotUsableV0To1.Count == 0 && ISlotUsableV1To1.Count == 0)
			return;
		// The signal starts at 0 and any single match sets it to 1, so the four lists combine as
		// an OR.
		Upd(0f);

		foreach (usablescript u in IUsableV0To1)
		{
			if (u == null)
				continue;
			if (u.GetValue(includeUsablesChild0To1) < iUsableV0To1Limit)
			{
				Upd(1f);
				break;
			}
		}
		foreach (usablescript u in IUsableV1To1)
		{
			if (u == null)
				continue;
			if (u.GetValue(includeUsablesChild1To1) > iUsableV1To1Limit)
			{
				Upd(1f);
				break;
			}
		}
		foreach (partslotscript p in ISlotUsableV0To1)
		{
			if (p == null)
				continue;
			// An empty slot, or a part without a usable, counts as a match only when the list's
			// NoPartInSlotIsSame flag is set.
			if (p.hasPart() && p.part().tosave.P.usable != null)
			{
				if (p.part().tosave.P.usable.GetValue(includeUsablesChild0To1) < iUsableV0To1Limit)
				{
					Upd(1f);
					break;
				}
			}
			else if (ISlotUsableV0To1NoPartInSlotIsSame)
			{
				Upd(1f);
				break;
			}
		}
		foreach (partslotscript p in ISlotUsableV1To1)
		{
			if (p == null)
				continue;
			if (p.hasPart() && p.part().tosave.P.usable != null)
			{
				if (p.part().tosave.P.usable.GetValue(includeUsablesChild1To1) > iUsableV1To1Limit)
				{
					Upd(1f);
					break;
				}
			}
			else if (ISlotUsableV1To1NoPartInSlotIsSame)
			{
				Upd(1f);
				break;
			}
		}
	}
	public void TurnOverride()
	{
		if (turnOverride != null)
		{
			// The list is indexed by the turn state's integer value, so it needs one entry per
			// state; control leaves the computed value unchanged.
			if (turnOverrideT[(int)turnOverride.currentTurnState] == turnOverrideType.forceOff)
				Upd(0f);
			else if (turnOverrideT[(int)turnOverride.currentTurnState] == turnOverrideType.forceOn)
				Upd(1f);
		}
	}

	void Update()
	{
		CheckIUsables();
		TurnOverride();

		canMove = true;
		if (OnlyIfCarRunning)
		{
			// isMoving still holds last frame's result here, so extra consumption is added the
			// frame after a door moved.
			if (OnlyIfCarRunning.Engine == null)
				canMove = false;
			else if (!OnlyIfCarRunning.Engine.running)
				canMove = false;
			else if (isMoving)
				OnlyIfCarRunning.Engine.ConsumeMore += OnlyIfCarRunningConsumeMore;
		}

		if (canMove)
		{
			if (Sdoor_rot != null)
				Sdoor_rot.input = value;

			if (Sdoor_move != null)
				Sdoor_move.input = value;

			if (headLightState1_If0 != null && headLightState1_If0.Count > 0)
				foreach (headlightscript h in headLightState1_If0)
					h.SwitchState(value1or0 ? 0 : 1, null);

			if (headLightState1_If1 != null && headLightState1_If1.Count > 0)
				foreach (headlightscript h in headLightState1_If1)
					h.SwitchState(value1or0 ? 1 : 0, null);
		}
		else
		{
			// Setting input to the current state holds each door where it is; headlights are not
			// changed.
			if (Sdoor_rot != null)
				Sdoor_rot.input = Sdoor_rot.state;

			if (Sdoor_move != null)
				Sdoor_move.input = Sdoor_move.state;
		}

		isMoving = false;
		if (Sdoor_rot != null)
			isMoving = isMoving || Sdoor_rot.isMoving;
		if (Sdoor_move != null)
			isMoving = isMoving || Sdoor_move.isMoving;
	}
}
