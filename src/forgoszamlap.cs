using System;
using UnityEngine;

public class forgoszamlap : MonoBehaviour
{
	[Serializable]
	public class szam
	{
		public Transform T;

		public Renderer r;

		public Material MOn;

		public Material MOff;

		public int helyiertekHatvany;

		public float alakiertek;

		public float angle;

		public bool continous;

		public bool x;

		public bool y;

		public bool z;

		public bool inv;

		public bool direct;
	}

	public int szamrendszer;

	public float tizedesjegyek;

	public bool useMultiplier;

	public float multiplier;

	public szam[] szamok;

	private float hatvany;

	private float angle;

	private float tempModifier;

	private bool nine;

	public void TurnOn()
	{
		szam[] array = szamok;
		foreach (szam szam in array)
		{
			if (szam.MOn != null)
			{
				szam.r.material = szam.MOn;
			}
		}
	}

	public void TurnOff()
	{
		szam[] array = szamok;
		foreach (szam szam in array)
		{
			if (szam.MOff != null)
			{
				szam.r.material = szam.MOff;
			}
		}
	}

	/// <summary>
	/// Only fills alakiertek for non-direct digits; Update turns it into rotation.
	/// </summary>
	public void Upd(float value)
	{
		if (useMultiplier)
		{
			value *= multiplier;
		}
		szam[] array = szamok;
		foreach (szam szam in array)
		{
			if (!szam.direct)
			{
				// Example: base 10, two decimals, exponent 2 gives 10^1=10, so value 123.45 yields
				// 3.45/10*10=3.45.
				hatvany = Mathf.Pow(szamrendszer, szam.helyiertekHatvany - tizedesjegyek + 1f);
				if (hatvany == 0f)
				{
					szam.alakiertek = 0f;
				}
				else
				{
					szam.alakiertek = value % hatvany / hatvany * (float)szamrendszer;
				}
			}
		}
	}

	private void Update()
	{
		// Degrees per digit step, e.g. 36 in base 10.
		tempModifier = 360f / (float)szamrendszer;
		for (int i = 0; i < szamok.Length; i++)
		{
			// The first digit and continuous digits roll smoothly with their exact value.
			if (i == 0 || szamok[i].continous)
			{
				angle = szamok[i].alakiertek * tempModifier;
			}
			else
			{
				// A digit only turns when every lower digit shows its top value, like an odometer
				// carry.
				nine = true;
				for (int j = 1; i - j >= 0; j++)
				{
					if (szamok[i - j].alakiertek < (float)(szamrendszer - 1))
					{
						nine = false;
						break;
					}
				}
				if (nine)
				{
					// During a carry it follows the fractional roll of the first digit from its
					// top value to the base.
					angle = Mathf.LerpAngle((float)((int)szamok[i].alakiertek) * tempModifier, (float)((int)szamok[i].alakiertek + 1) * tempModifier, Mathf.InverseLerp((float)(szamrendszer - 1), szamrendszer, szamok[0].alakiertek));
				}
				else
				{
					angle = (float)((int)szamok[i].alakiertek) * tempModifier;
				}
			}
			// Eases toward the target at a rate of 20 per second to avoid jumps.
			szamok[i].angle = Mathf.LerpAngle(szamok[i].angle, angle, Time.deltaTime * 20f);
			if (szamok[i].x)
			{
				szamok[i].T.localEulerAngles = new Vector3(szamok[i].inv ? (0f - szamok[i].angle) : szamok[i].angle, 0f, 0f);
			}
			else if (szamok[i].y)
			{
				szamok[i].T.localEulerAngles = new Vector3(0f, szamok[i].inv ? (0f - szamok[i].angle) : szamok[i].angle, 0f);
			}
			else if (szamok[i].z)
			{
				szamok[i].T.localEulerAngles = new Vector3(0f, 0f, szamok[i].inv ? (0f - szamok[i].angle) : szamok[i].angle);
			}
			else
			{
				szamok[i].T.localEulerAngles = new Vector3(szamok[i].inv ? (0f - szamok[i].angle) : szamok[i].angle, 0f, 0f);
			}
		}
	}
}
