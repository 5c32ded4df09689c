using UnityEngine;

/// <summary>
/// A tyre: its radius and grip (slip1 forward, slip2 sideways) are what the wheel it is fitted on
/// reports.
/// </summary>
public class gumiscript : MonoBehaviour
{
	public float radius;
	public float slip1;
	public float slip2;

	/// <summary>
	/// Makes the wheel the tyre sits on re-read its values.
	/// </summary>
	public void Refresh()
	{
		if (transform.parent == null)
		{
			return;
		}
		wheelscript w = transform.parent.GetComponentInParent<wheelscript>();
		if (w != null)
		{
			w.Refresh();
		}
	}
}
