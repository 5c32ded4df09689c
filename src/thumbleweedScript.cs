using UnityEngine;

/// <summary>
/// A tumbleweed of the map's tumbleweedindex spawner.
/// </summary>
public class thumbleweedScript : MonoBehaviour
{
	public int tumbleweedindex = -1;
	public LayerMask wallLayer;
	public float wallCheckRadius = 1f;

	/// <summary>
	/// True when it is caught against a wall; such a tumbleweed is kept in the save, a free one is
	/// dropped when it is removed, so its spawner makes a new one.
	/// </summary>
	public bool CheckWalls()
	{
		return Physics.OverlapSphere(transform.position, wallCheckRadius, wallLayer).Length > 0;
	}
}
