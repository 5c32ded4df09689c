/*
 * Picks one variant from a weighted list and makes it the active one. It turns on that variant's
 * objects, moves transforms, crafts parts into slots, fills a tank and sets materials. FStart
 * makes the choice once, and Refresh applies whatever rtipus holds. Refresh can also be called
 * after rtipus is set from outside, for example from synced data. Child selectors get the same
 * index. Randomness comes either from Unity's global generator or from a seeded System.Random when
 * a seed was set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class randomTypeSelector : MonoBehaviour
{
	[Serializable]
	public class tipus
	{
		public float chance;

		public GameObject[] objects;

		public Transform[] Move;

		public Transform[] Target;

		public partslotscript[] partslots;

		public attachablescript[] partss;

		public tankscript tank;

		public mainscript.fluidcontainer fluid;

		public Renderer[] R;

		public Material M;
	}

	public tosaveitemscript tosave;

	public int inTosaveId;

	public tipus[] tipusok;

	public bool started;

	public bool forceStart;

	public int rtipus;

	public randomTypeSelector[] childs;

	public bool debugprint;

	private System.Random rnd;

	public float r;

	public float sum;

	public bool useSeed;

	public int seed;

	private void Start()
	{
		// Only the host or single player picks by itself on Start.
		if (forceStart && syncScript.IsHostOrSingle())
		{
			FStart();
		}
	}

	public void SetSeed(int _seed)
	{
		seed = _seed;
		rnd = new System.Random(seed);
		useSeed = true;
	}

	public void FStart()
	{
		// The started flag is checked first because the chances below are rewritten in place and
		// must not be added up twice.
		if (started || !enabled)
		{
			return;
		}
		if (debugprint)
		{
			Debug.Log(gameObject.name + " RandomTypeSelector.FStart()", gameObject);
		}
		started = true;
		sum = 0f;
		for (int i = 0; i < tipusok.Length; i++)
		{
			sum += tipusok[i].chance;
			// Each chance becomes a running total. Example: weights 1 and 3 become 1 and 4, so r
			// in [0, 4) picks variant 0 when below 1, otherwise variant 1.
			tipusok[i].chance = sum;
		}
		r = RandomValue(0f, sum);
		for (int j = 0; j < tipusok.Length; j++)
		{
			// If every weight is zero, no entry matches and rtipus keeps its previous value.
			if (r < tipusok[j].chance)
			{
				rtipus = j;
				break;
			}
		}
		Refresh();
	}

	public float RandomValue(float _v1, float _v2)
	{
		if (useSeed)
		{
			// The generator is created on first use if SetSeed was not called.
			if (rnd == null)
			{
				rnd = new System.Random(seed);
			}
			// Lerping NextDouble, which lies in [0, 1), gives a value from _v1 up to, but not
			// including, _v2.
			return Mathf.Lerp(_v1, _v2, (float)rnd.NextDouble());
		}
		return UnityEngine.Random.Range(_v1, _v2);
	}

	public void Refresh()
	{
		started = true;
		if (debugprint)
		{
			Debug.Log(gameObject.name + " Refresh: " + rtipus.ToString(), gameObject);
		}
		// An index that is out of range is logged and falls back to the first variant.
		if (rtipus >= tipusok.Length)
		{
			Debug.Log("Random Tipus Error: " + rtipus.ToString() + " , max: " + tipusok.Length.ToString() + " name: " + gameObject.name, gameObject);
			rtipus = 0;
		}
		// Objects of every variant are switched off first, so an object shared with the chosen
		// variant ends up on.
		for (int i = 0; i < tipusok.Length; i++)
		{
			for (int j = 0; j < tipusok[i].objects.Length; j++)
			{
				if (tipusok[i].objects[j] == null)
				{
					Debug.Log("RandomTypeObjNULL tip:" + i.ToString() + " j: " + j.ToString() + " ; " + gameObject.name, gameObject);
				}
				else
				{
					tipusok[i].objects[j].SetActive(value: false);
				}
			}
		}
		for (int k = 0; k < tipusok[rtipus].objects.Length; k++)
		{
			if (tipusok[rtipus].objects[k] == null)
			{
				Debug.Log("RandomTypeObjNULL tip:" + rtipus.ToString() + " j: " + k.ToString() + " ; " + gameObject.name, gameObject);
			}
			else
			{
				tipusok[rtipus].objects[k].SetActive(value: true);
				// Save items are started only if the object is really active, which also depends
				// on its parents.
				if (tipusok[rtipus].objects[k].activeInHierarchy)
				{
					tosaveitemscript[] tosaves = tipusok[rtipus].objects[k].GetComponentsInChildren<tosaveitemscript>();
					for (int l = 0; l < tosaves.Length; l++)
					{
						tosaves[l].FStart();
					}
				}
			}
		}
		// Move and Target are parallel arrays, so Target needs at least as many entries.
		for (int m = 0; m < tipusok[rtipus].Move.Length; m++)
		{
			tipusok[rtipus].Move[m].position = tipusok[rtipus].Target[m].position;
			tipusok[rtipus].Move[m].rotation = tipusok[rtipus].Target[m].rotation;
		}
		if (tipusok[rtipus].partslots != null && tipusok[rtipus].partslots.Length != 0 && tipusok[rtipus].partss != null && tipusok[rtipus].partss.Length != 0)
		{
			// partss and partslots pair up by index; each part is activated and started before it
			// is crafted into its slot.
			for (int n = 0; n < tipusok[rtipus].partss.Length; n++)
			{
				tipusok[rtipus].partss[n].gameObject.SetActive(value: true);
				partslotscript.StartPart(tipusok[rtipus].partss[n]);
				tipusok[rtipus].partslots[n].Craft(tipusok[rtipus].partss[n]);
			}
		}
		if (tipusok[rtipus].tank != null)
		{
			// The tank gets a fresh list of new fluid entries that copy type and amount, so it
			// does not share entries with the variant's template.
			tipusok[rtipus].tank.F.fluids = new List<mainscript.fluid>();
			for (int f = 0; f < tipusok[rtipus].fluid.fluids.Count; f++)
			{
				tipusok[rtipus].tank.F.fluids.Add(new mainscript.fluid());
				tipusok[rtipus].tank.F.fluids[f].type = tipusok[rtipus].fluid.fluids[f].type;
				tipusok[rtipus].tank.F.fluids[f].amount = tipusok[rtipus].fluid.fluids[f].amount;
			}
			tipusok[rtipus].tank.Upd(UpdSync: false);
		}
		if (tipusok[rtipus].R != null && tipusok[rtipus].R.Length != 0)
		{
			for (int ri = 0; ri < tipusok[rtipus].R.Length; ri++)
			{
				tipusok[rtipus].R[ri].sharedMaterial = tipusok[rtipus].M;
			}
		}
		for (int c = 0; c < childs.Length; c++)
		{
			// Children are given this index and refreshed directly, so they do not make their own
			// random choice.
			childs[c].forceStart = false;
			childs[c].rtipus = rtipus;
			childs[c].Refresh();
		}
	}

	public void SendMulti()
	{
		if (tosave != null)
		{
			// The chosen index is sent together with the owning save id and this selector's index
			// within that item.
			syncScript.s.SendRndType(tosave.idInSave, inTosaveId, rtipus);
		}
	}
}
