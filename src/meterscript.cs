using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The gauges of a dashboard: needles (mutatok), rolling counters (szamlapok) and LED displays,
/// fed from the car the meter sits in. Values by tipus: speed (km/h), rpm, fuel, temp, distance.
/// </summary>
public class meterscript : MonoBehaviour
{
	[Serializable]
	public class meterstuff
	{
		public string tipus;
		public Transform T;
		public Vector3 axis = Vector3.forward;
		public float minValue;
		public float maxValue;
		public float minAngle;
		public float maxAngle;
		public float value;

		public void Upd()
		{
			T.localEulerAngles = axis * Mathf.Lerp(minAngle, maxAngle, Mathf.InverseLerp(minValue, maxValue, value));
		}
	}

	/// <summary>
	/// A counter that adds up its value, e.g. the distance in km, and shows it on F.
	/// </summary>
	[Serializable]
	public class szamlap
	{
		public string tipus;
		public forgoszamlap F;
		public float value;
	}

	public List<meterstuff> mutatok = new List<meterstuff>();
	public List<szamlap> szamlapok = new List<szamlap>();
	public List<ledkijelzoscript> leds = new List<ledkijelzoscript>();
	public carscript car;

	private float lastDistance;

	public float GetValue(string _tipus)
	{
		switch (_tipus)
		{
			case "speed":
				return car.RB.velocity.magnitude * 3.6f;
			case "rpm":
				return car.Engine.rpm;
			case "fuel":
				return car.Engine.T.F.GetAmount();
			case "temp":
				return car.Engine.temp;
			case "distance":
				return car.distance / 1000f;
			default:
				return 0f;
		}
	}

	private void Update()
	{
		carscript c = GetComponentInParent<carscript>();
		if (c != car)
		{
			car = c;
			if (car != null)
			{
				lastDistance = car.distance;
			}
		}
		if (car == null)
		{
			return;
		}
		foreach (meterstuff m in mutatok)
		{
			m.value = GetValue(m.tipus);
			m.Upd();
		}
		foreach (szamlap s in szamlapok)
		{
			if (s.tipus == "distance")
			{
				s.value += (car.distance - lastDistance) / 1000f;
			}
			else
			{
				s.value = GetValue(s.tipus);
			}
			s.F.Upd(s.value);
			if (car.localIgnition)
			{
				s.F.TurnOn();
			}
			else
			{
				s.F.TurnOff();
			}
		}
		lastDistance = car.distance;
		foreach (ledkijelzoscript l in leds)
		{
			l.value = GetValue(l.vname) * l.multiplier;
			l.Upd();
		}
	}

	/// <summary>
	/// Drops the needles and displays to zero, e.g. when the meter comes off the car.
	/// </summary>
	public void nullaz()
	{
		foreach (meterstuff m in mutatok)
		{
			m.value = 0f;
			m.Upd();
		}
		foreach (ledkijelzoscript l in leds)
		{
			l.value = 0f;
			l.Upd();
		}
	}
}
