using UnityEngine;

/// <summary>
/// An object's own mass; Mass() adds the masses of everything under it, and Upd puts the total on
/// its rigidbody.
/// </summary>
public class massScript : MonoBehaviour
{
	public float mass = 1f;
	public Rigidbody RB;

	public float OwnMass()
	{
		return mass;
	}

	public float Mass()
	{
		float m = 0f;
		foreach (massScript x in GetComponentsInChildren<massScript>())
		{
			m += x.OwnMass();
		}
		return m;
	}

	public void SetMass(float _mass)
	{
		mass = _mass;
		Upd();
	}

	public void Upd()
	{
		if (RB == null)
		{
			RB = GetComponent<Rigidbody>();
		}
		if (RB != null)
		{
			RB.mass = Mass();
		}
	}

	/// <summary>
	/// True when a rigidbody had to be added.
	/// </summary>
	public bool AddRB()
	{
		bool added = GetComponent<Rigidbody>() == null;
		RB = mainscript.AddRB(gameObject);
		RB.mass = Mass();
		return added;
	}

	public void RemoveRB()
	{
		mainscript.RemoveRB(gameObject);
		RB = null;
	}
}
