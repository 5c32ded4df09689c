using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds fluids by type and amount in F; its level and colour drive the fluid graphic. Amounts of
/// minFluid and maxFluid are shares of the capacity F.maxC.
/// </summary>
public class tankscript : MonoBehaviour
{
	public mainscript.fluidcontainer F = new mainscript.fluidcontainer();
	public fluidGraphicScript fluidGraphic;
	public bool noFillFrom;
	public bool slowOil;

	public bool alwaysDefaultFluid;
	public float emptyChance;
	public float minFluid;
	public float maxFluid = 1f;
	public float mixChance;
	public bool noMixedFluids;
	public List<mainscript.fluidenum> randomFluids;
	public List<tankscript> otherTanks = new List<tankscript>();

	public uint tosaveid;
	public int tankid;
	public bool isPoi;
	public int poigenid;
	public Vector3d poiid;
	public float syncTime = 1f;
	public float lastSyncTime;

	public bool started;
	private List<mainscript.fluid> defFluids;

	private void Start()
	{
		FStart();
		Upd(false);
	}

	/// <summary>
	/// Keeps the starting contents as the default that MakeDefault restores.
	/// </summary>
	public void FStart()
	{
		if (started)
		{
			return;
		}
		started = true;
		defFluids = new List<mainscript.fluid>();
		foreach (mainscript.fluid f in F.fluids)
		{
			defFluids.Add(new mainscript.fluid(f));
		}
	}

	public void SetID(uint _tosaveid, int _tankid)
	{
		tosaveid = _tosaveid;
		tankid = _tankid;
		isPoi = false;
	}

	public void SetID(int _poigenid, Vector3d _poiid, int _tankid)
	{
		poigenid = _poigenid;
		poiid = _poiid;
		tankid = _tankid;
		isPoi = true;
	}

	public void MakeDefault()
	{
		FStart();
		F.Copy(defFluids);
		Upd(true);
	}

	/// <summary>
	/// Empty with emptyChance; otherwise filled to a random share between minFluid and maxFluid,
	/// with the default fluids or one of randomFluids, mixed with a second one by mixChance.
	/// </summary>
	public void RandomFluid()
	{
		FStart();
		if (Random.Range(0f, 1f) < emptyChance)
		{
			F.fluids.Clear();
		}
		else
		{
			float amount = Random.Range(minFluid, maxFluid) * F.maxC;
			if (alwaysDefaultFluid || randomFluids == null || randomFluids.Count == 0)
			{
				F.Copy(defFluids);
				F.ChangeWithoutMix(amount - F.GetAmount(), false);
			}
			else
			{
				F.fluids.Clear();
				float mix = (!noMixedFluids && Random.Range(0f, 1f) < mixChance) ? Random.Range(0f, 1f) : 0f;
				F.ChangeOne(amount * (1f - mix), randomFluids[Random.Range(0, randomFluids.Count)]);
				if (mix > 0f)
				{
					F.ChangeOne(amount * mix, randomFluids[Random.Range(0, randomFluids.Count)]);
				}
			}
		}
		Upd(true);
	}

	public void Upd(bool UpdSync)
	{
		if (fluidGraphic != null)
		{
			fluidGraphic.Upd(F.GetAmount(), F.GetColor());
		}
		if (UpdSync && syncScript.IsConnected())
		{
			SyncMulti();
		}
	}

	/// <summary>
	/// Sends the contents once they changed and syncTime passed since the last send.
	/// </summary>
	public void CheckSyncTime()
	{
		if (F.unsynced && Time.time - lastSyncTime > syncTime)
		{
			SyncMulti();
		}
	}

	public void SyncMulti()
	{
		lastSyncTime = Time.time;
		if (isPoi)
		{
			syncScript.s.SendTank(poigenid, poiid, tankid, F.fluids);
		}
		else
		{
			syncScript.s.SendTank(tosaveid, tankid, F.fluids);
		}
		F.ResetSync();
	}
}
