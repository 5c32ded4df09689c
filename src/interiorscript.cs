/*
 * Works out how open an interior space is, from 0 to 1, using the open values of its doors (fixed
 * usable doors and doors mounted in part slots), plus its parent interior's value scaled by the
 * door between them. Start adds the collider to mainscript.s.interiorCols and sizes the per-door
 * arrays, so GetValue relies on Start having run. OnDestroy takes the collider out again. Every
 * result is also kept in lastValue.
 */
using System.Collections.Generic;
using UnityEngine; 
using UnityEngine.UI; 
using UnityEngine.Rendering.PostProcessing; 

public class interiorscript : MonoBehaviour { 
    public Collider col;
    public bool invert;
    public int minDoorToMax;
    public float maxAtengedes;
    public interiorscript parent;
    public bool removableDoor;
    public bool useValue;
    public float value;
    public List<usablescript> doors;
    public List<partslotscript> doorSlots;
    public bool[] invertindividual;
    public bool[] invertindividual2;
    public float[] dvalues;
    public float[] dvalues2;
    public usablescript parentDoor;
    public partslotscript parentDoorSlot;
    /// <summary>
    /// Number of doors counted by the last GetValue call; inactive slots still count.
    /// </summary>
    float allDoors;
    public float lastValue;

    void Start()
    {
        if(col == null)
        {
            col = GetComponent<Collider>();
        }
        if (col != null && !mainscript.s.interiorCols.Contains(col))
        {
            mainscript.s.interiorCols.Add(col);
            mainscript.s.UpdInteriorTriggers();
        }
        if (removableDoor)
        {
            // dvalues is rebuilt on every Start, but a non-empty invertindividual set beforehand
            // is kept and needs one entry per slot.
            dvalues = new float[doorSlots.Count];
            if (invertindividual == null || invertindividual.Length < 1)
            {
                invertindividual = new bool[doorSlots.Count];
            }
        }
        if (doors != null && doors.Count > 0)
        {
            dvalues2 = new float[doors.Count];
            if (invertindividual2 == null || invertindividual2.Length < 1)
            {
                invertindividual2 = new bool[doors.Count];
            }
        }
    }

    public float GetValue()
    {
        return GetValue(true);
    }

    /// <summary>
    /// A child passes itself here; the parent term is skipped only when p is this interior's own
    /// parent, so two interiors naming each other as parent don't recurse back and forth.
    /// </summary>
    public float GetValue(interiorscript p)
    {
        if(p == parent)
        {
            return GetValue(false);
        }
        else
        {
            return GetValue(true);
        }
    }

    public float GetValue(bool useParent)
    {
        float output = 0;
        allDoors = 0;

        if (removableDoor)
        {
            allDoors = doorSlots.Count;
            for (int i = 0; i < doorSlots.Count; i++)
            {
                // Inactive slots add nothing to output but still raise allDoors, which lowers the
                // result.
                if (doorSlots[i].isActiveAndEnabled)
                {
                    if (doorSlots[i].hasPart())
                    {
                        if (doorSlots[i].part().tosave.P.usable != null)
                        {
                            dvalues[i] = doorSlots[i].part().tosave.P.usable.GetValue();
                            if (invertindividual[i])
                            {
                                dvalues[i] = 1 - dvalues[i];
                            }
                            // Doubling then clamping makes any door at 0.5 or more count as fully
                            // open; for example, 0.25 adds 0.5.
                            output += Mathf.Clamp(dvalues[i] * 2, 0, 1);
                        }
                        else
                        {
                            // A mounted part without a usable, like an empty slot below, counts as
                            // fully open.
                            output += 1;
                        }
                    }
                    else
                    {
                        output += 1;
                    }
                }
            }
        }
        if (doors != null && doors.Count > 0)
        {
            allDoors += doors.Count;
            for (int i = 0; i < doors.Count; i++)
            {
                dvalues2[i] = doors[i].GetValue();
                if (invertindividual2[i])
                {
                    dvalues2[i] = 1 - dvalues2[i];
                }
                output += Mathf.Clamp(dvalues2[i] * 2, 0, 1);
            }
        }
        // The parent's value is weighted by the connecting door: parentDoorSlot when doors are
        // removable, otherwise parentDoor, and 1 when neither applies.
        if (useParent && parent != null)
        {
            float parentdoor = 1;
            if (removableDoor)
            {
                if (parentDoorSlot.hasPart())
                {
                    if (parentDoorSlot.part().tosave.P.usable != null)
                    {
                        parentdoor = Mathf.Clamp(parentDoorSlot.part().tosave.P.usable.GetValue() * 2, 0, 1);
                    }
                    else
                    {
                        parentdoor = 1;
                    }
                }
                else
                {
                    parentdoor = 1;
                }
            }
            else if(parentDoor != null)
            {
                parentdoor = Mathf.Clamp(parentDoor.GetValue() * 2, 0, 1);
            }
            else
            {
                parentdoor = 1;
            }
            // The parent term adds to output without raising allDoors, so it can push the result
            // up to the cap.
            output += parent.GetValue(this) * parentdoor;
        }
        // Once output reaches minDoorToMax open-door units, the result jumps to 1, still capped by
        // maxAtengedes when that is non-zero.
        if(minDoorToMax != 0 && output >= minDoorToMax)
        {
            if(maxAtengedes != 0)
            {
                lastValue = 1 > maxAtengedes ? maxAtengedes : 1;
                return lastValue;
            }
            else
            {
                lastValue = 1;
                return lastValue;
            }
        }
        float v = 0;
        // allDoors is clamped to at least 1, so an interior with no doors returns its output
        // clamped to 0..1; two doors with output 0.5 give 0.25.
        v = Mathf.InverseLerp(0, Mathf.Clamp(allDoors, 1, 100), output);
        if (maxAtengedes != 0)
        {
            lastValue = v > maxAtengedes ? maxAtengedes : v;
            return lastValue;
        }
        else
        {
            lastValue = v;
            return lastValue;
        }
    }

    /// <summary>
    /// Nothing happens if the collider was never added.
    /// </summary>
    void OnDestroy()
    {
        if (mainscript.s.interiorCols.Contains(col))
        {
            mainscript.s.interiorCols.Remove(col);
            mainscript.s.UpdInteriorTriggers();
        }
    }
}
