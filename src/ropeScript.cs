using UnityEngine;

/// <summary>
/// The end of a wire (e.g. a power line) that hangs to another rope end: wire is stretched from
/// this end to the other one along its local z.
/// </summary>
public class ropeScript : MonoBehaviour
{
	public Transform wire;
	public bool connected;
	public ropeScript other;

	/// <summary>
	/// A null end (none found in range) leaves the rope unconnected.
	/// </summary>
	public void Connect(ropeScript _other)
	{
		if (_other == null)
		{
			return;
		}
		other = _other;
		connected = true;
		if (wire != null)
		{
			wire.position = (transform.position + other.transform.position) * 0.5f;
			wire.LookAt(other.transform.position);
			wire.localScale = new Vector3(wire.localScale.x, wire.localScale.y, Vector3.Distance(transform.position, other.transform.position));
		}
	}
}
