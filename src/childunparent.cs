using UnityEngine;

/// <summary>
/// A spawn wrapper: its child g is the real object, which is set free at start while the wrapper
/// goes away.
/// </summary>
public class childunparent : MonoBehaviour
{
	public GameObject g;

	private void Start()
	{
		g.transform.SetParent(null);
		Destroy(gameObject);
	}
}
