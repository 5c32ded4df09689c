/*
 * Checks the first-person controller in a new game with seed 42: mouse look and walking, picking
 * up, dropping and throwing, ladders, survival drain and body temperature, and looking at a part
 * slot. Input is fed by setting axes and keys for some frames, then the body, head and rigidbody
 * are read back.
 */
using UnityEngine;
using System.Collections.Generic;
using Xunit;

public class PlayerTests
{
	const int ItemLayer = 9;

	static fpscontroller Player() => mainscript.s.player;

	[Fact]
	public void MoveInputWalksAlongTheBodyAndLookInputTurnsIt()
	{
		TestGame.NewGame(42);
		fpscontroller p = Player();
		// The start house stands along its road: the body starts turned as the house is.
		float y0 = p.BodyRot.eulerAngles.y;
		// One frame of mouse X 30 turns the body by 30 degrees. Mouse Y -20 tilts the head Th to
		// +20, so vertical input enters the pitch with its sign flipped.
		Input.SetAxis("Mouse X", 30f);
		Input.SetAxis("Mouse Y", -20f);
		Program.Frames(1);
		Input.SetAxis("Mouse X", 0f);
		Input.SetAxis("Mouse Y", 0f);
		Assert.Equal(30f, Mathf.DeltaAngle(y0, p.BodyRot.eulerAngles.y), 2);
		Assert.Equal(20f, p.Th.localEulerAngles.x, 2);

		// The house's floor, which the feet stand on.
		var floor = new GameObject("floor").AddComponent<BoxCollider>();
		floor.size = new Vector3(20f, 0.2f, 20f);
		// A 20 by 20 slab 1.1 below the player, for the feet to stand on so that walking has
		// ground.
		floor.transform.position = p.transform.position + new Vector3(0f, -1.1f, 0f);
		Program.Frames(3);
		Input.SetKey(KeyCode.W, true);
		Program.Frames(1);
		Vector3 v = p.RB.velocity;
		// After one frame of W, the velocity must already exceed 0.5 and point within 1 degree of
		// the body's forward.
		Assert.True(v.magnitude > 0.5f && Vector3.Angle(v, p.BodyRot.forward) < 1f, v.ToString());
		Program.Frames(20);
		Assert.Equal(p.FdefMaxSpeed, p.RB.velocity.magnitude, 2);
		Input.SetKey(KeyCode.LeftShift, true);
		Program.Frames(20);
		// Holding shift raises the steady speed from FdefMaxSpeed to FdefMaxSpeed times FrunM.
		Assert.Equal(p.FdefMaxSpeed * p.FrunM, p.RB.velocity.magnitude, 2);
	}

	[Fact]
	public void PickupPicksUpTheLookedAtItemAndAPressDropsOrALongPressThrowsIt()
	{
		TestGame.NewGame(42);
		fpscontroller p = Player();
		pickupable item = TestGame.Item("Box", p.Cam.transform.position + p.Cam.transform.forward * 1.5f);
		Program.Frames(2);
		// A short press takes the looked-at item into slot 0, moves it to the picked-up layer and
		// turns off its gravity.
		TestGame.Press(KeyCode.F);
		Assert.Same(item, p.pickedUp);
		Assert.Same(item, p.inventory[0]);
		Assert.Equal(mainscript.pickedUpLayer, item.gameObject.layer);
		Assert.False(item.RB.useGravity);

		// A second short press drops it back onto ItemLayer with gravity on and almost no speed.
		TestGame.Press(KeyCode.F);
		Assert.Null(p.pickedUp);
		Assert.Null(p.inventory[0]);
		Assert.Equal(ItemLayer, item.gameObject.layer);
		Assert.True(item.RB.useGravity);
		Assert.True(item.RB.velocity.magnitude < 0.1f, item.RB.velocity.ToString());

		TestGame.Press(KeyCode.F);
		Assert.Same(item, p.pickedUp);
		// Holding the key for 60 throws the item faster than 4 along the head's view.
		TestGame.Press(KeyCode.F, 60);
		Assert.Null(p.pickedUp);
		Vector3 v = item.RB.velocity;
		Assert.True(v.magnitude > 4f && Vector3.Angle(v, p.Th.forward) < 1f, v.ToString());
	}

	[Fact]
	public void APlayerInALadderClimbsItAndLetsGoWhenItLeaves()
	{
		TestGame.NewGame(42);
		fpscontroller p = Player();
		var ladder = new GameObject("ladder").AddComponent<ladderscript>();
		ladder.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		ladder.speed = 2f;
		ladder.transform.position = p.transform.position;
		Input.SetKey(KeyCode.W, true);
		Program.Frames(3);
		Assert.Same(ladder, p.TLadder);
		Assert.False(p.RB.useGravity);
		// In the ladder's trigger with W held, gravity is off and the velocity is exactly
		// ladder.speed upward. S gives the same speed downward.
		Assert.Equal(new Vector3(0f, 2f, 0f), p.RB.velocity);
		Input.SetKey(KeyCode.W, false);
		Input.SetKey(KeyCode.S, true);
		Program.Frames(1);
		Assert.Equal(new Vector3(0f, -2f, 0f), p.RB.velocity);

		// Moving the ladder 10 units away takes the player out of its trigger, which clears
		// TLadder and restores gravity.
		ladder.transform.position += new Vector3(0f, 0f, 10f);
		Program.Frames(10);
		Assert.Null(p.TLadder);
		Assert.True(p.RB.useGravity);
	}

	[Fact]
	public void WaterDrainsAtTheWaterLossRateAndABodyWarmsOrCoolsTowardTheAir()
	{
		TestGame.NewGame(42);
		survivalscript sv = Player().survival;
		// With food loss at zero, only water falls over the 30 frames.
		sv.foodLoss = 0f;
		float food = sv.food, water = sv.water;
		Program.Frames(30);
		Assert.Equal(food, sv.food);
		Assert.True(sv.water < water, sv.water.ToString());

		// The two-argument overload is a body at rest.
		float air = mainscript.s.GetTemp();
		Assert.Equal(mainscript.s.calcTempChange(air + 10f, 0f, 60f), mainscript.s.calcTempChange(air + 10f, 60f));
		// A body 10 degrees above the air cools (negative change), and one 10 below warms.
		Assert.True(mainscript.s.calcTempChange(air + 10f, 60f) < 0f);
		Assert.True(mainscript.s.calcTempChange(air - 10f, 60f) > 0f);
	}

	[Fact]
	public void LookingWithEmptyHandsAtAnEmptySlotThatCannotBeCraftedIsNoFault()
	{
		TestGame.NewGame(42);
		fpscontroller p = Player();
		var go = new GameObject("slot") { layer = ItemLayer };
		go.transform.position = p.Cam.transform.position + p.Cam.transform.forward * 1.5f;
		go.AddComponent<BoxCollider>();
		partslotscript slot = go.AddComponent<partslotscript>();
		slot.T = go.transform;
		slot.cantCraft = true;
		var faults = new List<string>();
		// Collects exceptions logged while the player looks at the empty, uncraftable slot. Any
		// exception fails the test.
		Application.LogCallback log = (text, trace, type) => { if (type == LogType.Exception) faults.Add(text); };
		Application.logMessageReceived += log;
		Program.Frames(3);
		Application.logMessageReceived -= log;
		Assert.Empty(faults);
	}
}
