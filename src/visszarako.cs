using UnityEngine;

/// <summary>
/// An object that moves with the world when mainscript recenters it, and optionally one that is
/// lifted back onto the map when it fell under it.
/// </summary>
public class visszarako : MonoBehaviour
{
	public bool visszarak = true;
	public bool lookUnderMap;
	// Checked by mainscript: one of these under the map lifts every lookUnderMap object.
	public bool important;
	// A static object (map geometry) is moved by its transform only, never through a Rigidbody.
	public bool isStatic;
	public Rigidbody RB;
	public float underMapCheckDist = 1000f;
	bool started;

	void Start()
	{
		FStart(visszarak, lookUnderMap, isStatic);
	}

	public void FStart()
	{
		FStart(true, true, false);
	}

	public void FStart(bool _visszarak, bool _lookUnderMap, bool _isStatic)
	{
		if (started)
		{
			return;
		}
		started = true;
		visszarak = _visszarak;
		lookUnderMap = _lookUnderMap;
		isStatic = _isStatic;
		if (!isStatic && RB == null)
		{
			RB = GetComponent<Rigidbody>();
		}
		if (visszarak)
		{
			mainscript.s.visszarakni.Add(this);
		}
		if (lookUnderMap)
		{
			mainscript.s.lookUnderMap.Add(this);
		}
		if (important)
		{
			mainscript.s.importantLookUnderMap.Add(this);
		}
	}

	void OnDestroy()
	{
		mainscript.s.visszarakni.Remove(this);
		mainscript.s.lookUnderMap.Remove(this);
		mainscript.s.importantLookUnderMap.Remove(this);
	}

	public void Visszarakas(Vector3 _dir)
	{
		transform.position += _dir;
		if (RB != null)
		{
			RB.position = transform.position;
		}
	}

	/// <summary>
	/// Under the map when the map's ground is above the object.
	/// </summary>
	public bool isUnderMap()
	{
		return Physics.Raycast(transform.position, Vector3.up, underMapCheckDist, mainscript.s.UnderMapSensLayerMask);
	}

	/// <summary>
	/// Puts the object back on the ground above it, if it is under the map.
	/// </summary>
	public void UnderMap()
	{
		if (!isUnderMap())
		{
			return;
		}
		RaycastHit hit;
		if (Physics.Raycast(transform.position + Vector3.up * underMapCheckDist, Vector3.down, out hit, underMapCheckDist, mainscript.s.UnderMapSensLayerMask))
		{
			transform.position = hit.point + Vector3.up;
			if (RB != null)
			{
				RB.position = transform.position;
			}
		}
	}
}
