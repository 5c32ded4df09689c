/*
 * Runs a car, its dashboard and a door through the game frame loop and checks what the player
 * sees: ignition, fuel burn, driven wheels, gears, lights, gauges, doors, saving and the distance
 * counter. The static helpers build the parts a prefab would hold, and each test starts its own
 * game with TestGame.NewGame before adding them. The expected numbers assume 60 frames per
 * simulated second: for example, the door opens at speed 0.5 and is half open after 60 frames.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class VehicleTests
{
	/// <summary>A car as its prefab holds it: body, engine with its fuel tank, two driven wheels, a driver's seat.</summary>
	static carscript Car(float fuel, GameObject root = null)
	{
		// The root is optional so that CarPrefab can pass a prefab root. Placing the car 5 m along
		// x keeps it from overlapping the player.
		root = root ?? new GameObject("car");
		root.transform.position = mainscript.s.player.transform.position + new Vector3(5f, 0f, 0f);
		var car = root.AddComponent<carscript>();
		car.RB = root.AddComponent<Rigidbody>();
		// The list holds a reverse ratio, a default-constructed middle entry and one forward
		// ratio. The gearbox test adds a fourth entry before it selects gear 2.
		car.gears = new List<carscript.gearclass> { new carscript.gearclass { ratio = -3f }, new carscript.gearclass(), new carscript.gearclass { ratio = 3f } };
		var engine = new GameObject("engine");
		engine.transform.SetParent(root.transform, false);
		car.Engine = engine.AddComponent<enginescript>();
		car.Engine.T = engine.AddComponent<tankscript>();
		car.Engine.T.F.maxC = 50f;
		// The tank holds up to 50 and starts with the requested amount of gas. Car(0.05f)
		// therefore runs dry within seconds, and Car(40f) is still partly full after a minute.
		car.Engine.T.F.ChangeOne(fuel, mainscript.fluidenum.gas);
		car.Engine.fuelMix.fluids.Add(new mainscript.fluid(mainscript.fluidenum.gas, 1f));
		for (int i = 0; i < 2; i++)
		{
			var wheel = new GameObject("wheel" + i);
			wheel.transform.SetParent(root.transform, false);
			// Both wheels are driven, but only the first one steers. The tests read motorTorque
			// from wheels[0].
			car.wheels.Add(new carscript.wheelclass { W = wheel.AddComponent<WheelCollider>(), motor = true, steer = i == 0 });
		}
		var seat = new GameObject("seat").AddComponent<seatscript>();
		seat.transform.SetParent(root.transform, false);
		seat.Car = car;
		// Marks this seat as the driver's, so GetIn puts the player where the ignition and gear
		// keys act on this car.
		seat.driverSeat0 = true;
		return car;
	}

	/// <summary>A dashboard on the car: needles for speed (km/h), rpm and fuel, turning 180 degrees over their range.</summary>
	static meterscript Meter(carscript car)
	{
		var meter = new GameObject("meter").AddComponent<meterscript>();
		meter.transform.SetParent(car.transform, false);
		foreach ((string tipus, float max) in new[] { ("speed", 180f), ("rpm", 6000f), ("fuel", 50f) })
		{
			var needle = new GameObject(tipus).transform;
			needle.SetParent(meter.transform, false);
			// The needle angle is expected to be value / maxValue * 180. A speed of 36 km/h on the
			// 180 scale gives 36 degrees.
			meter.mutatok.Add(new meterscript.meterstuff { tipus = tipus, T = needle, maxValue = max, maxAngle = 180f });
		}
		return meter;
	}

	/// <summary>A door on the car, moved by its handle's value as the game's inputconnect does.</summary>
	static door_rot Door(carscript car)
	{
		var door = new GameObject("door").AddComponent<door_rot>();
		door.transform.SetParent(car.transform, false);
		door.angle = 80f;
		door.speed = 0.5f;
		var handle = door.gameObject.AddComponent<inputconnect>();
		handle.Sdoor_rot = door;
		// The other usable lists are set to empty, so Upd on the handle moves only this door.
		handle.IUsableV0To1 = new List<usablescript>(); handle.IUsableV1To1 = new List<usablescript>();
		handle.ISlotUsableV0To1 = new List<partslotscript>(); handle.ISlotUsableV1To1 = new List<partslotscript>();
		return door;
	}

	[Fact]
	public void TheDriversIgnitionKeyStartsTheEngineWhichBurnsFuelAndDrivesTheWheelsUntilTurnedOff()
	{
		TestGame.NewGame(3);
		carscript car = Car(20f);
		car.GetComponentInChildren<seatscript>().GetIn();
		Program.Frames(5);
		Assert.False(car.Engine.running);

		TestGame.Press(KeyCode.I);
		Program.Frames(60);
		Assert.True(car.ignition);
		Assert.True(car.Engine.running);
		Assert.Equal(car.Engine.idleRpm, car.Engine.rpm, 1);
		// The engine must burn fuel while it idles, so the tank has dropped below its starting 20.
		Assert.True(car.Engine.T.F.GetAmount() < 20f);

		TestGame.Press(KeyCode.C);
		Input.SetKey(KeyCode.W, true);
		Program.Frames(3);
		Assert.Equal(1, car.gear);
		Assert.True(car.wheels[0].W.motorTorque > 0f);
		Input.SetKey(KeyCode.W, false);

		TestGame.Press(KeyCode.I);
		Program.Frames(60);
		Assert.False(car.Engine.running);
		Assert.Equal(0f, car.Engine.rpm);
		// With the engine stopped, the tank level must stay the same across the next 30 frames.
		float left = car.Engine.T.F.GetAmount();
		Program.Frames(30);
		Assert.Equal(left, car.Engine.T.F.GetAmount());
	}

	[Fact]
	public void TheEngineStopsWhenItsFuelRunsOutAndWillNotStartDry()
	{
		TestGame.NewGame(3);
		carscript car = Car(0.05f);
		car.ignition = true;
		Program.Frames(5);
		Assert.True(car.Engine.running);
		// The tank starts with only 0.05, so it runs empty within these 120 frames.
		Program.Frames(120);
		Assert.False(car.Engine.running);
		Assert.True(car.Engine.T.F.GetAmount() <= 0.001f);

		car.ignition = false;
		Program.Frames(2);
		// Turning the ignition off and on again with an empty tank must not restart the engine.
		car.ignition = true;
		Program.Frames(30);
		Assert.False(car.Engine.running);
	}

	[Fact]
	public void TheGaugesFollowSpeedRpmAndFuel()
	{
		TestGame.NewGame(3);
		carscript car = Car(30f);
		meterscript meter = Meter(car);
		// A velocity of 10 m/s is 36 km/h, so the speed needle reads 36 on its 180 scale and turns
		// 36 degrees.
		car.RB.velocity = new Vector3(0f, 0f, 10f);
		car.ignition = true;
		Program.Frames(120);
		Assert.Equal(36f, meter.mutatok[0].value, 0);
		Assert.Equal(36f, meter.mutatok[0].T.localEulerAngles.z, 0);
		Assert.Equal(car.Engine.idleRpm, meter.mutatok[1].value, 0);
		Assert.Equal(car.Engine.T.F.GetAmount(), meter.mutatok[2].value, 1);
		Assert.Equal(car.Engine.T.F.GetAmount() / 50f * 180f, meter.mutatok[2].T.localEulerAngles.z, 0);

		car.ignition = false;
		car.RB.velocity = Vector3.zero;
		Program.Frames(120);
		// With the ignition off and the car stopped, speed and rpm fall to 0. The fuel needle
		// still shows what is left in the tank.
		Assert.Equal(0f, meter.mutatok[0].value, 1);
		Assert.Equal(0f, meter.mutatok[1].value, 0);
		Assert.Equal(car.Engine.T.F.GetAmount(), meter.mutatok[2].value, 1);
	}

	[Fact]
	public void ADoorTurnsTowardsItsHandlesValue()
	{
		TestGame.NewGame(3);
		door_rot door = Door(Car(10f));
		door.GetComponent<inputconnect>().Upd(1f);
		Program.Frames(60);
		// At speed 0.5 the door moves halfway in 60 frames and is still moving. It reaches full
		// open, 80 degrees, within the next 90 frames.
		Assert.Equal(0.5f, door.state, 1);
		Assert.True(door.isMoving);
		Program.Frames(90);
		Assert.Equal(1f, door.state);
		Assert.Equal(80f, door.transform.localEulerAngles.y, 1);

		door.GetComponent<inputconnect>().Upd(0f);
		Program.Frames(150);
		Assert.Equal(0f, door.state);
		Assert.Equal(0f, Quaternion.Angle(Quaternion.identity, door.transform.localRotation), 1);
	}

	/// <summary>The car prefab as the item database holds it, saved under its own tosaveitemscript.</summary>
	static GameObject CarPrefab()
	{
		carscript car = Car(40f, Engine.CreatePrefab("Car"));
		var tosave = car.gameObject.AddComponent<tosaveitemscript>();
		// The id is the prefab's index in the item database. The load test calls CarPrefab again
		// on a rebuilt scene, so the same index points back to this prefab.
		tosave.id = itemdatabase.s.items.Count;
		tosave.RB = car.RB; tosave.car = car; tosave.engine = car.Engine; tosave.meter = Meter(car);
		tosave.tanks = new List<tankscript> { car.Engine.T };
		tosave.door_rots = new List<door_rot> { Door(car) };
		tosave.partslotscripts = new List<partslotscript>();
		itemdatabase.s.items.Add(car.gameObject);
		return car.gameObject;
	}

	[Fact]
	public void ASavedCarLoadsWithItsIgnitionGearFuelEngineGaugesAndDoor()
	{
		TestGame.NewGame(3);
		carscript car = mainscript.s.Spawn(CarPrefab()).GetComponent<carscript>();
		car.ignition = true;
		car.gear = 1;
		car.distance = 1234f;
		// Setting the handle to 1 for 60 frames leaves the door part-way open. This checks that
		// the saved door state is a value between the limits.
		car.GetComponentInChildren<inputconnect>().Upd(1f);
		Program.Frames(60);
		float fuel = car.Engine.T.F.GetAmount(), temp = car.Engine.temp, door = car.GetComponentInChildren<door_rot>().state, needle = car.GetComponentInChildren<meterscript>().mutatok[2].value;
		Assert.True(fuel < 40f && door > 0.2f && door < 1f);
		Program.SaveGame("car");

		TestGame.MainMenu(true);
		// The rebuilt menu scene must register the car prefab again before loading, so that the
		// saved id finds it.
		Engine.RegisterScene(menuhandler.sceneName, () => { Scene.Build(); CarPrefab(); });
		Program.LoadGame("car");
		carscript loaded = null;
		// The car appears only once loading has finished, so the loop polls for up to 120 frames.
		for (int i = 0; i < 120 && loaded == null; i++) { Program.Frames(1); loaded = Object.FindObjectOfType<carscript>(); }
		Assert.NotNull(loaded);
		Assert.True(loaded.ignition);
		Assert.Equal(1, loaded.gear);
		Assert.Equal(1234f, loaded.distance, 0);
		Assert.Equal(fuel, loaded.Engine.T.F.GetAmount(), 3);
		Assert.Equal(temp, loaded.Engine.temp, 3);
		Assert.Equal(door, loaded.GetComponentInChildren<door_rot>().state, 3);
		Assert.Equal(needle, loaded.GetComponentInChildren<meterscript>().mutatok[2].value, 3);
	}

	[Fact]
	public void TheClutchKeyWithAGearKeySelectsTheGearAutoShiftFollowsTheSpeedAndTheLightsKeyTurnsTheSwitch()
	{
		TestGame.NewGame(3);
		carscript car = Car(20f);
		car.gears.Add(new carscript.gearclass { ratio = 1.5f });
		car.lightUsable = new GameObject("lights").AddComponent<usablescript>();
		car.lightUsable.turnable = true;
		car.lightUsable.turnStates = 3;
		seatscript seat = car.GetComponentInChildren<seatscript>();
		seat.sitPos = seat.transform;
		mainscript.s.player.GetIn(seat);
		settingsscript.s.S.BAutoClutch = false;
		car.ignition = true;
		Program.Frames(30);

		// LeftShift is held as the clutch while each gear key is pressed. The sequence goes up,
		// into reverse, to neutral and back to 1.
		Input.SetKey(KeyCode.LeftShift, true);
		var gears = new[] { (KeyCode.Alpha1, 1), (KeyCode.Alpha2, 2), (KeyCode.R, -1), (KeyCode.N, 0), (KeyCode.Alpha1, 1) };
		foreach ((KeyCode key, int gear) in gears)
		{
			TestGame.Press(key);
			Assert.Equal(gear, car.gear);
		}
		Input.SetKey(KeyCode.W, true);
		Program.Frames(60);
		Assert.True(car.Engine.rpm > 2000f);
		// The engine revs above 2000 while the clutch is held, but no torque reaches the wheels
		// until the clutch is released.
		Assert.Equal(0f, car.wheels[0].W.motorTorque);
		Input.SetKey(KeyCode.LeftShift, false);
		Program.Frames(3);
		Assert.True(car.wheels[0].W.motorTorque > 0f);
		TestGame.Press(KeyCode.Alpha2);
		// Without the clutch held, pressing a gear key leaves the gear unchanged.
		Assert.Equal(1, car.gear);

		foreach (int state in new[] { 1, 2, 0 })
		{
			// The light switch has three states, so each press moves it to the next state: 1, 2,
			// then back to 0.
			TestGame.Press(KeyCode.L);
			Assert.Equal(state, car.lightUsable.currentTurnState);
		}

		settingsscript.s.S.BAutoClutch = true;
		TestGame.Press(KeyCode.C);
		// With auto clutch on, C shifts up from 1 to 2, and the player stays seated.
		Assert.Equal(2, car.gear);
		Assert.True(mainscript.s.player.Bsitting);

		settingsscript.s.S.BAutoShift = true;
		mainscript.s.autoShiftMinTime = 0.5f;
		// With a minimum of 0.5 s between shifts, one shift can happen every 30 frames. That is
		// why the car is still in gear 2 after 20 frames at rest and has dropped to 1 after 40.
		mainscript.s.autoShiftStopSpeed = 1f;
		Program.Frames(40);
		Assert.Equal(1, car.gear);
		car.RB.velocity = car.transform.forward * 30f;
		// Moving at 30 m/s, the car shifts up within at most 300 frames. The engine is then
		// expected to be at its maximum rpm.
		for (int i = 0; i < 300 && car.gear == 1; i++) { Program.Frames(1); }
		Assert.Equal(2, car.gear);
		Assert.Equal(car.Engine.maxRpm, car.Engine.rpm, 0);
		car.RB.velocity = Vector3.zero;
		Input.SetKey(KeyCode.W, false);
		Program.Frames(20);
		Assert.Equal(2, car.gear);
		Program.Frames(20);
		Assert.Equal(1, car.gear);
	}

	[Fact]
	public void TheDistanceDrivenCountsKilometresOnTheMainMenuUntilReset()
	{
		TestGame.NewGame(3);
		carscript car = Car(20f);
		car.GetComponentInChildren<seatscript>().GetIn();
		car.RB.velocity = new Vector3(0f, 0f, 72f);
		Program.Frames(1000);
		car.RB.velocity = Vector3.zero;
		// A speed of 72 m/s over 1000 frames at 1/60 s each covers 1200 m, which is read back as
		// 1.2 km.
		Assert.Equal(1.2f, mainscript.DistanceRead(), 2);

		menuhandler.s.PressedMainMenu();
		Program.Frames(5);
		// The main menu shows the distance as a whole number of kilometres, so 1.2 km appears as
		// 1km.
		Assert.Equal(" Distance driven: 1km", menuhandler.s.DistanceDriven.text);
		menuhandler.s.PressedResetDist();
		Assert.Equal(" Distance driven: 0km", menuhandler.s.DistanceDriven.text);
	}
}
