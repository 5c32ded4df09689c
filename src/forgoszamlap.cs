/*
 * Runs a counter of rotating digit wheels. Upd splits a value into per-wheel digit values in base
 * szamrendszer, and Update turns each wheel toward its digit times 360/base degrees, easing the
 * shown angle. Wheel 0 and continous wheels turn smoothly by their fractional digit. The others
 * hold whole digits and roll to the next only while every lower wheel is in its last digit,
 * following wheel 0's fraction. TurnOn and TurnOff swap each wheel's material where one is set.
 */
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

	private float degreesPerStep;

	private bool nine;

	public void TurnOn()
	{
		foreach (szam digit in szamok)
		{
			if (digit.MOn != null)
			{
				digit.r.material = digit.MOn;
			}
		}
	}

	public void TurnOff()
	{
		foreach (szam digit in szamok)
		{
			if (digit.MOff != null)
			{
				digit.r.material = digit.MOff;
			}
		}
	}

	public void Upd(float value)
	{
		if (useMultiplier)
		{
			value *= multiplier;
		}
		foreach (szam digit in szamok)
		{
			// Direct wheels are skipped and keep the alakiertek set from outside.
			if (!digit.direct)
			{
				// Place value is base^(power - tizedesjegyek + 1). With base 10, power 1 and
				// tizedesjegyek 1 it is 10, so 1234.5 gives 1234.5 % 10 / 10 * 10 = 4.5.
				hatvany = Mathf.Pow(szamrendszer, digit.helyiertekHatvany - tizedesjegyek + 1f);
				if (hatvany == 0f)
				{
					digit.alakiertek = 0f;
				}
				else
				{
					digit.alakiertek = value % hatvany / hatvany * szamrendszer;
				}
			}
		}
	}

	private void Update()
	{
		degreesPerStep = 360f / szamrendszer;
		for (int i = 0; i < szamok.Length; i++)
		{
			if (i == 0 || szamok[i].continous)
			{
				angle = szamok[i].alakiertek * degreesPerStep;
			}
			else
			{
				nine = true;
				for (int j = 1; i - j >= 0; j++)
				{
					// Any lower-index wheel below base-1 cancels the carry roll.
					if (szamok[i - j].alakiertek < szamrendszer - 1)
					{
						nine = false;
						break;
					}
				}
				if (nine)
				{
					// Rolls one step as wheel 0 goes from base-1 to base. With base 10, wheel 0 at
					// 9.4 moves this wheel 40% of a step.
					angle = Mathf.LerpAngle((int)szamok[i].alakiertek * degreesPerStep, ((int)szamok[i].alakiertek + 1) * degreesPerStep, Mathf.InverseLerp(szamrendszer - 1, szamrendszer, szamok[0].alakiertek));
				}
				else
				{
					angle = (int)szamok[i].alakiertek * degreesPerStep;
				}
			}
			// Eases toward the target by deltaTime*20. At 50 fps that is 40% of the gap per frame.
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
				// With no axis flag set, the wheel turns about x.
				szamok[i].T.localEulerAngles = new Vector3(szamok[i].inv ? (0f - szamok[i].angle) : szamok[i].angle, 0f, 0f);
			}
		}
	}
}
