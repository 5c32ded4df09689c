using System;
using System.Collections.Generic;
using Steamworks;
using UnityEngine;

/// <summary>
/// A vehicle: takes the driver's throttle, brake, steering, gear, handbrake and ignition, runs its
/// engine and turns the result into wheel torque, brake torque and steer angles.
/// </summary>
public class carscript : MonoBehaviour
{
	[Serializable]
	public class gearclass
	{
		public float ratio;
	}

	[Serializable]
	public class wheelclass
	{
		public WheelCollider W;
		public SphereCollider lockCol;
		public bool steer;
		public bool motor;
		public bool handbrake;
	}

	[Serializable]
	public class bloodclass
	{
		public bool ON;
		public List<GameObject> objs;

		public void GotDirty()
		{
			ON = true;
			foreach (GameObject g in objs)
			{
				g.SetActive(true);
			}
		}
	}

	public itemdatabase.CarType carType;
	public mainscript.kerekagyTypes kerekagyType;
	public Rigidbody RB;
	public tosaveitemscript tosave;
	public uint carid;
	public bool setid;
	public List<Collider> cols = new List<Collider>();

	public enginescript Engine;
	public partslotscript engineSlot;
	public usablescript lightUsable;
	public bloodclass blood;

	public List<wheelclass> wheels = new List<wheelclass>();
	/// <summary>
	/// Offset by one: index 0 is reverse (gear -1), index 1 is neutral (gear 0).
	/// </summary>
	public List<gearclass> gears = new List<gearclass>();
	public float finalDrive = 4f;
	public float steerAngle = 35f;
	public float steerSpeed = 3f;
	public float maxBrakeTorque = 3000f;
	public float maxHandbrakeTorque = 3000f;
	public float handbrakeSpeed = 4f;

	public bool driving;
	public bool driving2;
	public bool isPlayerDriving;
	public bool isPlayerDriving2;

	public bool ignition;
	public bool localIgnition;
	public bool starting;
	public float steer;
	public float gas;
	public float brake;
	public float clutch;
	public float horn;
	public float bikeGas;
	public float handbrake;
	public float prevHandBrake;
	public bool BhandBrake;
	public int gear;
	public float distance;
	public bool locked;

	public tosaveitemscript.carWhatDoing lastMultiWhatDoing;
	public float lastMultiWhatDoingTime;

	private float startTime;
	private float lastSendTime;
	private float driveRpm;
	private float lastShiftTime;

	private void Start()
	{
		if (RB == null)
		{
			RB = GetComponent<Rigidbody>();
		}
		UpdWheelLockSize();
	}

	private void Update()
	{
		if (engineSlot != null)
		{
			Engine = engineSlot.hasPart() ? engineSlot.part().tosave.engine : null;
		}
		if (isPlayerDriving)
		{
			DriverInput();
		}
		else if (!driving && Time.realtimeSinceStartup - lastMultiWhatDoingTime > 1f)
		{
			// Nobody drives here and no peer reported driving within a second: pedals are released.
			gas = 0f;
			brake = 0f;
		}
		// Turning the key on cranks the engine for engineStartChanceTime.
		if (ignition && !localIgnition)
		{
			starting = true;
			startTime = Time.time;
		}
		if (starting && Time.time - startTime > mainscript.engineStartChanceTime)
		{
			starting = false;
		}
		localIgnition = ignition;
		handbrake = Mathf.MoveTowards(handbrake, BhandBrake ? 1f : 0f, handbrakeSpeed * Time.deltaTime);
		if (RB != null)
		{
			float d = RB.velocity.magnitude * Time.deltaTime;
			distance += d;
			if (isPlayerDriving)
			{
				mainscript.DistanceWrite(d / 1000f);
			}
		}
		if (isPlayerDriving && setid && syncScript.IsConnected())
		{
			if (handbrake != prevHandBrake)
			{
				syncScript.s.SendCarHandbrake(carid, handbrake);
				prevHandBrake = handbrake;
			}
			if (Time.time - lastSendTime > syncScript.s.syncItemInterwall)
			{
				lastSendTime = Time.time;
				syncScript.s.SendCarValues(carid, steer, clutch, brake, gas, gear, ignition, starting, (Engine != null) ? Engine.rpm : 0f, horn, bikeGas, (int)tosave.CarWhatDoing());
			}
		}
	}

	private void DriverInput()
	{
		gas = inputscript.i.throttle;
		brake = inputscript.i.brake;
		steer = Mathf.MoveTowards(steer, Mathf.Clamp(inputscript.i.steer, -1f, 1f), steerSpeed * Time.deltaTime);
		if (inputscript.i.GetKeyDown(inputscript.IN.handbrake))
		{
			BhandBrake = !BhandBrake;
		}
		// The three modes of mainscript's help texts: the clutch key with a gear key, up and down
		// with auto clutch, and the gear following the speed with auto shift.
		if (!settingsscript.s.S.BAutoClutch)
		{
			clutch = settingsscript.s.S.inputs[(int)inputscript.IN.shift].GetValue();
			if (clutch > 0.5f)
			{
				ShiftKey(inputscript.IN.reverse, -1);
				ShiftKey(inputscript.IN.neutral, 0);
				ShiftKey(inputscript.IN.gear1, 1);
				ShiftKey(inputscript.IN.gear2, 2);
				ShiftKey(inputscript.IN.gear3, 3);
				ShiftKey(inputscript.IN.gear4, 4);
			}
		}
		else if (settingsscript.s.S.BAutoShift)
		{
			clutch = 0f;
			AutoShift();
		}
		else
		{
			clutch = 0f;
			if (inputscript.i.GetKeyDown(inputscript.IN.upshift) && gear < gears.Count - 2)
			{
				gear++;
			}
			if (inputscript.i.GetKeyDown(inputscript.IN.downshift) && gear > -1)
			{
				gear--;
			}
		}
		if (inputscript.i.GetKeyDown(inputscript.IN.lights) && lightUsable != null)
		{
			lightUsable.Turn();
		}
		if (inputscript.i.GetKeyDown(inputscript.IN.ignition))
		{
			ignition = !ignition;
		}
	}

	private void ShiftKey(inputscript.IN _in, int _gear)
	{
		if (inputscript.i.GetKeyDown(_in) && _gear < gears.Count - 1)
		{
			gear = _gear;
		}
	}

	/// <summary>
	/// Below autoShiftStopSpeed the car stands: first gear, or reverse while only the brake is held,
	/// and in reverse the brake drives. Moving, it shifts up at the engine's top rpm and down at its
	/// idle rpm, at most once every autoShiftMinTime.
	/// </summary>
	private void AutoShift()
	{
		if (Time.time - lastShiftTime >= mainscript.s.autoShiftMinTime)
		{
			if (RB.velocity.magnitude <= mainscript.s.autoShiftStopSpeed)
			{
				SetAutoGear((brake > 0f && gas == 0f) ? -1 : 1);
			}
			else if (Engine != null && gear > 0)
			{
				if (Engine.rpm >= Engine.maxRpm && gear < gears.Count - 2)
				{
					SetAutoGear(gear + 1);
				}
				else if (Engine.rpm <= Engine.idleRpm && gear > 1)
				{
					SetAutoGear(gear - 1);
				}
			}
		}
		if (gear == -1)
		{
			gas = inputscript.i.brake;
			brake = inputscript.i.throttle;
		}
	}

	private void SetAutoGear(int _gear)
	{
		if (_gear != gear)
		{
			gear = _gear;
			lastShiftTime = Time.time;
		}
	}

	private void FixedUpdate()
	{
		driveRpm = 0f;
		int motors = 0;
		foreach (wheelclass w in wheels)
		{
			if (w.motor)
			{
				driveRpm += w.W.rpm;
				motors++;
			}
		}
		if (motors > 0)
		{
			driveRpm /= motors;
		}
		float ratio = gears[gear + 1].ratio * finalDrive;
		bool engaged = ratio != 0f && clutch < 0.5f;
		float torque = 0f;
		if (Engine != null)
		{
			torque = Engine.Upd(ignition, starting, gas, Mathf.Abs(driveRpm * ratio), engaged, (RB != null) ? RB.velocity.magnitude : 0f);
		}
		foreach (wheelclass w in wheels)
		{
			if (w.steer)
			{
				w.W.steerAngle = steer * steerAngle;
			}
			w.W.motorTorque = (w.motor && engaged) ? (torque * ratio / motors) : 0f;
			w.W.brakeTorque = brake * maxBrakeTorque + (w.handbrake ? (handbrake * maxHandbrakeTorque) : 0f);
		}
	}

	/// <summary>
	/// Only when no one is left at either wheel.
	/// </summary>
	public void AutoShiftNeutralOnGetOut()
	{
		if (!driving && !driving2)
		{
			gear = 0;
		}
	}

	/// <summary>
	/// A locked car (stored in a trunk) stands on its lock colliders instead of its wheels.
	/// </summary>
	public void Lock(bool _b)
	{
		locked = _b;
		foreach (wheelclass w in wheels)
		{
			w.W.enabled = !_b;
			if (w.lockCol != null)
			{
				w.lockCol.enabled = _b;
			}
		}
	}

	public void UpdWheelLockSize()
	{
		foreach (wheelclass w in wheels)
		{
			if (w.lockCol != null)
			{
				w.lockCol.radius = w.W.radius;
			}
		}
	}

	/// <summary>
	/// The car's own colliders, without those of parts that have their own save entry.
	/// </summary>
	public void UpdCols()
	{
		cols.Clear();
		foreach (Collider c in GetComponentsInChildren<Collider>())
		{
			if (c.GetComponentInParent<tosaveitemscript>() == tosave)
			{
				cols.Add(c);
			}
		}
	}

	public int GetColliderIndex(Collider _collider)
	{
		return cols.IndexOf(_collider);
	}

	public void MultiPosUpdate(tosaveitemscript.carWhatDoing _whatDoing)
	{
		lastMultiWhatDoing = _whatDoing;
		lastMultiWhatDoingTime = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// A peer's pedals and steering are taken only while no one drives here.
	/// </summary>
	public void UpdMultiValues(CSteamID _sid, float _steer, float _bikeGas, float _gas, float _brake, float _clutch, float _horn)
	{
		if (isPlayerDriving)
		{
			return;
		}
		steer = _steer;
		bikeGas = _bikeGas;
		gas = _gas;
		brake = _brake;
		clutch = _clutch;
		horn = _horn;
	}

	public void UpdMultiGear(int _gear, int _whatDoing)
	{
		if (tosave.ThisOneInChargeCar((tosaveitemscript.carWhatDoing)_whatDoing))
		{
			return;
		}
		gear = _gear;
	}

	public void UpdMultiIgnition(bool _ignition, bool _starting, float _rpm, int _whatDoing)
	{
		if (tosave.ThisOneInChargeCar((tosaveitemscript.carWhatDoing)_whatDoing))
		{
			return;
		}
		ignition = _ignition;
		starting = _starting;
		startTime = Time.time;
		if (Engine != null)
		{
			Engine.rpm = _rpm;
		}
	}

	public void UpdMultiHandbrake(float _handbrake)
	{
		prevHandBrake = (handbrake = _handbrake);
		BhandBrake = _handbrake > 0.5f;
	}

	public void UpdMultiSendAll()
	{
		syncScript.s.SendCarValues(carid, steer, clutch, brake, gas, gear, ignition, starting, (Engine != null) ? Engine.rpm : 0f, horn, bikeGas, (int)tosave.CarWhatDoing());
		syncScript.s.SendCarHandbrake(carid, handbrake);
	}
}
