using UnityEngine;

/// <summary>
/// Marks an object that dev mode may delete (X while looking at it).
/// </summary>
public class cheatedStuff : MonoBehaviour
{
	// A saved item leaves the save and multiplayer in its own tosaveitemscript.OnDestroy.
	public void Delete()
	{
		Destroy(gameObject);
	}
}
