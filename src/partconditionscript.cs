using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A part's condition (0 new, 1 used, 2 middle, 3 old, 4 rusty) for up to three groups of
/// renderers (state, state2, state3), and its paint colour. The look comes from the
/// mainscript.conditionmaterials entry named tipus.
/// </summary>
public class partconditionscript : MonoBehaviour
{
	public string tipus;
	public List<Renderer> R = new List<Renderer>();
	public List<Renderer> R2 = new List<Renderer>();
	public List<Renderer> R3 = new List<Renderer>();

	public int state;
	public int state2;
	public int state3;
	public Color color = Color.white;
	/// <summary>
	/// Index of the colour picked from the entry's colours.
	/// </summary>
	public int slectedRandomTipus;

	public bool randomStart;
	public int randomMin;
	public int randomMax;
	public bool enableOverrideMin;
	public int overRideMin;
	public bool enableOverrideMax;
	public int overRideMax;
	/// <summary>
	/// Percent chance that the colour is picked at random at start; -1 never.
	/// </summary>
	public int chanceToRandom;
	/// <summary>
	/// The colour is taken from the nearest partconditionscript above this one at start.
	/// </summary>
	public bool isChildnewColor;
	public bool setRandom;
	public bool loaded;

	private void Start()
	{
		if (loaded || setRandom)
		{
			Refresh(false);
			return;
		}
		if (isChildnewColor && transform.parent != null)
		{
			partconditionscript parent = transform.parent.GetComponentInParent<partconditionscript>();
			if (parent != null)
			{
				color = parent.color;
			}
		}
		if (randomStart)
		{
			StartRandom3(-1);
		}
		else
		{
			Refresh(false);
		}
	}

	private int RandomState()
	{
		int s = Random.Range(randomMin, randomMax + 1);
		if (enableOverrideMin)
		{
			s = Mathf.Max(s, overRideMin);
		}
		if (enableOverrideMax)
		{
			s = Mathf.Min(s, overRideMax);
		}
		return s;
	}

	private void RandomColor()
	{
		mainscript.conditionmaterial m = GetMaterial();
		if (m != null && m.colors.Count > 0)
		{
			slectedRandomTipus = Random.Range(0, m.colors.Count);
			color = m.colors[slectedRandomTipus];
		}
	}

	/// <summary>
	/// All three states are picked between _min and _max, and the colour at random.
	/// </summary>
	public void StartFullRandom(int _min, int _max)
	{
		state = Random.Range(_min, _max + 1);
		state2 = Random.Range(_min, _max + 1);
		state3 = Random.Range(_min, _max + 1);
		RandomColor();
		setRandom = true;
		Refresh(true);
	}

	/// <summary>
	/// All three states are _condition when it is 0 or more, otherwise each is picked between
	/// randomMin and randomMax, within the overrides; the colour is random by chanceToRandom.
	/// </summary>
	public void StartRandom3(int _condition)
	{
		state = (_condition >= 0) ? _condition : RandomState();
		state2 = (_condition >= 0) ? _condition : RandomState();
		state3 = (_condition >= 0) ? _condition : RandomState();
		if (Random.Range(0, 100) < chanceToRandom)
		{
			RandomColor();
		}
		setRandom = true;
		Refresh(true);
	}

	public void StartPaint(int _state, Color _color)
	{
		state = _state;
		state2 = _state;
		state3 = _state;
		color = _color;
		setRandom = true;
		Refresh(true);
	}

	private mainscript.conditionmaterial GetMaterial()
	{
		return mainscript.s.conditionmaterials.Find((mainscript.conditionmaterial x) => x.tipus == tipus);
	}

	private void Apply(List<Renderer> _rs, int _state, mainscript.conditionmaterial _m)
	{
		foreach (Renderer r in _rs)
		{
			if (_m != null && !_m.colorOnly)
			{
				switch (_state)
				{
					case 0:
						r.material = _m.New;
						break;
					case 1:
						r.material = _m.Used;
						break;
					case 2:
						r.material = _m.Middle;
						break;
					case 3:
						r.material = _m.Old;
						break;
					default:
						r.material = _m.Rusty;
						break;
				}
			}
			r.material.color = color;
		}
	}

	/// <summary>
	/// Shows the states and colour; with _sync they are also sent to the other players.
	/// </summary>
	public void Refresh(bool _sync)
	{
		mainscript.conditionmaterial m = GetMaterial();
		Apply(R, state, m);
		Apply(R2, state2, m);
		Apply(R3, state3, m);
		if (_sync && syncScript.IsConnected())
		{
			tosaveitemscript tosave = GetComponentInParent<tosaveitemscript>();
			if (tosave != null && tosave.partconditions.Contains(this))
			{
				syncScript.s.SendPartCondition(tosave.idInSave, tosave.partconditions.IndexOf(this), state, state2, state3, slectedRandomTipus, color);
			}
		}
	}
}
