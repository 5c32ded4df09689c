using UnityEngine;

/// <summary>
/// A hose hung on a tank cap. While attached, fluid runs by gravity from the cap's tank into the
/// tank whose cap is under the free end, as long as that end is lower.
/// </summary>
public class tubescript : MonoBehaviour
{
	public tankcapscript cap;
	public Transform end;
	public float endRadius = 0.2f;
	public bool stored;

	public void TryAttach(tankcapscript _cap)
	{
		if (_cap.canttube || _cap.tube != null)
		{
			return;
		}
		cap = _cap;
		cap.tube = this;
		transform.SetParent(cap.transform);
		transform.position = cap.transform.position;
		transform.rotation = cap.transform.rotation;
	}

	public void Detach()
	{
		if (cap != null)
		{
			cap.tube = null;
			transform.SetParent(null);
		}
		cap = null;
	}

	/// <summary>
	/// A tube put into the inventory comes off its cap.
	/// </summary>
	public void Store(int _slot)
	{
		Detach();
		stored = true;
	}

	public void UnStore()
	{
		stored = false;
	}

	private void Update()
	{
		if (cap == null || end == null || end.position.y >= cap.transform.position.y)
		{
			return;
		}
		foreach (Collider c in Physics.OverlapSphere(end.position, endRadius))
		{
			tankcapscript target = c.GetComponent<tankcapscript>();
			if (target != null && target != cap && target.Tank.F.GetAmount() < target.Tank.F.maxC)
			{
				target.Tank.F.pour(cap.Tank.F, mainscript.s.pourSpeed * cap.valve * cap.flowA * Time.deltaTime, true);
				target.Filling();
				target.Tank.Upd(false);
				cap.Tank.Upd(false);
				return;
			}
		}
	}
}
