using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Named float values a mountable part carries (e.g. a wheel's radius, grip and mass); an unknown
/// name reads 0.
/// </summary>
public class dataonmountscript : MonoBehaviour
{
	[Serializable]
	public class data
	{
		public string name;
		public float value;
	}

	public List<data> datas = new List<data>();

	public float GetFloat(string _name)
	{
		data d = datas.Find((data x) => x.name == _name);
		return (d != null) ? d.value : 0f;
	}

	public void SetFloat(string _name, float _value)
	{
		data d = datas.Find((data x) => x.name == _name);
		if (d == null)
		{
			d = new data();
			d.name = _name;
			datas.Add(d);
		}
		d.value = _value;
	}
}
