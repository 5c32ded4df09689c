using UnityEngine;

/// <summary>
/// An engine: starts when cranked with fuel it can burn, runs its rpm toward the throttle or the
/// driven wheels, burns fuel from its tank T while running and warms up while running.
/// </summary>
public class enginescript : MonoBehaviour
{
	public float rpm;
	public float temp;
	public bool running;
	/// <summary>
	/// Extra consumption asked for by consumers this frame; cleared after each update.
	/// </summary>
	public float ConsumeMore;
	public float idleRpm = 800f;
	public float crankRpm = 250f;
	public float maxRpm = 6000f;
	public float maxTorque = 150f;
	public float consumption = 1f;
	public float heatTransfer = 60f;
	public float runningHeat = 1f;
	/// <summary>
	/// The fluids the engine burns and their shares.
	/// </summary>
	public mainscript.fluidcontainer fuelMix = new mainscript.fluidcontainer();
	public tankscript T;

	private void Start()
	{
		if (T == null)
		{
			T = GetComponent<tankscript>();
		}
	}

	public float CanRun()
	{
		if (T == null || T.F.GetAmount() <= 0f)
		{
			return 0f;
		}
		return T.F.canRun(fuelMix, 1f);
	}

	/// <summary>
	/// One step: returns the torque given to the gearbox. _driveRpm is the wheels' rpm seen through
	/// the gears, used while _engaged; _speed cools the engine by airflow.
	/// </summary>
	public float Upd(bool _ignition, bool _starting, float _gas, float _driveRpm, bool _engaged, float _speed)
	{
		if (!_ignition)
		{
			running = false;
		}
		else if (_starting && !running && CanRun() > 0f)
		{
			running = true;
		}
		float target = 0f;
		if (running)
		{
			target = _engaged ? Mathf.Clamp(_driveRpm, idleRpm, maxRpm) : Mathf.Lerp(idleRpm, maxRpm, _gas);
			T.F.ChangeWithoutMix(-Mathf.Min(T.F.GetAmount(), mainscript.s.defConsumption * consumption * (rpm / maxRpm + ConsumeMore) * Time.deltaTime), false);
			T.Upd(false);
			if (CanRun() <= 0f)
			{
				running = false;
			}
		}
		else if (_starting && _ignition)
		{
			target = crankRpm;
		}
		rpm = Mathf.MoveTowards(rpm, target, mainscript.rpmChange * Time.deltaTime);
		temp += mainscript.s.calcTempChange(temp, _speed, heatTransfer);
		if (running)
		{
			temp += runningHeat * (rpm / maxRpm) * Time.deltaTime;
		}
		ConsumeMore = 0f;
		if (!running || rpm >= maxRpm)
		{
			return 0f;
		}
		return maxTorque * _gas * CanRun();
	}
}
