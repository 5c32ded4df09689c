using System;
using UnityEngine;

/// <summary>
/// A bus's passenger doors: each opens or closes with its button and lights its sign, and every
/// change is sent to the other players.
/// </summary>
public class busdoorscripts : MonoBehaviour
{
	[Serializable]
	public class door
	{
		public door_rot D;
		public usablescript button;
		public usablescript signButton;
		public GameObject[] signs;
		public AudioSource sound;
		public bool Bopened;
		public bool Bsigned;
	}

	public door[] doors;
	public tosaveitemscript tosave;
	/// <summary>
	/// changed: something changed and is to be sent; changed2: a door opened or closed.
	/// </summary>
	public bool changed;
	public bool changed2;
	/// <summary>
	/// Set while a received state is applied, so it is not sent back; cleared on the next frame.
	/// </summary>
	public bool noMultiSync;

	private void Start()
	{
		if (tosave == null)
		{
			tosave = GetComponentInParent<tosaveitemscript>();
		}
	}

	private void Update()
	{
		noMultiSync = false;
		foreach (door d in doors)
		{
			bool opened = (d.button != null) ? (d.button.GetValue() > 0.5f) : d.Bopened;
			bool signed = (d.signButton != null) ? (d.signButton.GetValue() > 0.5f) : d.Bsigned;
			if (opened != d.Bopened || signed != d.Bsigned)
			{
				changed2 = opened != d.Bopened;
				changed = true;
				d.Bopened = opened;
				d.Bsigned = signed;
				Refresh(d);
			}
		}
	}

	public void Refresh(door d)
	{
		if (d.D != null)
		{
			d.D.input = d.Bopened ? 1f : 0f;
		}
		if (d.signs != null)
		{
			foreach (GameObject g in d.signs)
			{
				g.SetActive(d.Bsigned);
			}
		}
		if (changed2 && d.sound != null)
		{
			d.sound.Play();
		}
		if (changed && !noMultiSync && syncScript.IsConnected())
		{
			SendMulti();
		}
		changed = false;
		changed2 = false;
	}

	public void SendMulti()
	{
		syncScript.s.SendBusDoors(this);
	}
}
