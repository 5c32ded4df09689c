using UnityEngine;

/// <summary>
/// The opening of a tank: fluids are poured in and out through it at valve times flowA, it can
/// take a tube.
/// </summary>
public class tankcapscript : MonoBehaviour
{
	public tankscript Tank;
	public float valve = 1f;
	public float flowA = 1f;
	public bool canttube;
	/// <summary>
	/// The valve can be set by the player.
	/// </summary>
	public bool canTune;
	public Sprite img;
	/// <summary>
	/// True while fluid goes through the cap.
	/// </summary>
	public bool filling;
	public tubescript tube;
	public AudioSource fillSound;
	public GameObject fillEffect;

	public uint tosaveid;
	public int capid;

	private float lastFillTime = -1f;

	public void FStart()
	{
		if (Tank == null)
		{
			Tank = GetComponentInParent<tankscript>();
		}
		Tank.FStart();
	}

	public void SetTankCapId(uint _tosaveid, int _capid)
	{
		tosaveid = _tosaveid;
		capid = _capid;
	}

	public void SetValve(float _valve)
	{
		valve = _valve;
	}

	public string GetCapString()
	{
		return string.Format("{0:0.0}/{1:0.0}", Tank.F.GetAmount(), Tank.F.maxC);
	}

	/// <summary>
	/// Called every frame that fluid goes through; the fill effect shows while it keeps coming.
	/// </summary>
	public void Filling()
	{
		lastFillTime = Time.time;
		filling = true;
	}

	public void PlayFillSound()
	{
		if (fillSound != null && !fillSound.isPlaying)
		{
			fillSound.Play();
		}
	}

	private void Update()
	{
		filling = Time.time - lastFillTime < 0.1f;
		if (fillEffect != null)
		{
			fillEffect.SetActive(filling);
		}
	}
}
