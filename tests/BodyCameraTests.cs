/*
 * Drives a fresh game through scripted input and checks the player's camera, body, seat, HUD and
 * related objects. Most tests start with TestGame.NewGame and a seed, and the last one uses
 * Engine.DestroyAll for an empty scene. Each then sets fields on mainscript.s or the
 * fpscontroller, sets Input keys and axes, steps the game with Program.Frames or presses keys with
 * TestGame.Press, and asserts. The player is read back through mainscript.s.player, so every test
 * works on the game its own NewGame built. The helpers Item and Seat build objects 1.5 m ahead of
 * the camera, where the player's look reaches them, and Node builds bare transforms at world
 * positions.
 */
using UnityEngine;
using Xunit;

public class BodyCameraTests
{
	static fpscontroller Player() => mainscript.s.player;

	[Fact]
	public void LookTurnsTheCameraZoomNarrowsItLeanTiltsItAndTheBladderEmptiesWhileRelieving()
	{
		TestGame.NewGame(42);
		fpscontroller p = Player();
		mainscript.s.playerZoomFov = 30f;
		mainscript.s.pourSpeed = 1f;
		p.FmaxLean = 0.3f;
		p.FleanAngle = 20f;
		// The start house faces its road: turns are from the player's starting yaw.
		float yaw = p.BodyRot.eulerAngles.y;
		// After a single frame, Mouse X 30 must turn the camera 30 degrees from the starting yaw
		// and Mouse Y −20 must pitch it to 20 degrees.
		Input.SetAxis("Mouse X", 30f);
		Input.SetAxis("Mouse Y", -20f);
		Program.Frames(1);
		Input.SetAxis("Mouse Y", 0f);
		Assert.Equal(30f, Mathf.DeltaAngle(yaw, p.Cam.transform.eulerAngles.y), 2);
		Assert.Equal(20f, p.Cam.transform.eulerAngles.x, 2);

		Input.SetAxis("Mouse X", 0f);
		// While Z is held the camera takes playerZoomFov, 30, and one frame after release it must
		// be back at 60.
		Input.SetKey(KeyCode.Z, true);
		Program.Frames(1);
		Assert.True(p.zooming);
		Assert.Equal(30f, p.Cam.fieldOfView);
		Input.SetKey(KeyCode.Z, false);
		Program.Frames(1);
		Assert.Equal(60f, p.Cam.fieldOfView);

		// The mouse leans instead of turning while the lean key is held.
		Input.SetKey(KeyCode.LeftAlt, true);
		// With FmaxLean 0.3 and FleanAngle 20, Mouse X 50 gives half of each: a 0.15 offset to the
		// right and a roll of 350, that is −10 degrees. The yaw stays at the 30 reached above.
		Input.SetAxis("Mouse X", 50f);
		Program.Frames(1);
		Assert.True(p.Bleaning);
		Assert.Equal(30f, Mathf.DeltaAngle(yaw, p.BodyRot.eulerAngles.y), 2);
		Assert.Equal(350f, p.Cam.transform.eulerAngles.z, 2);
		Assert.Equal(0.15f, p.Cam.transform.localPosition.x, 3);
		// Mouse X −100 swings the lean the same distance to the other side, so the roll mirrors to
		// +10 degrees.
		Input.SetAxis("Mouse X", -100f);
		Program.Frames(1);
		Assert.Equal(10f, p.Cam.transform.eulerAngles.z, 2);
		Input.SetAxis("Mouse X", 0f);
		Input.SetKey(KeyCode.LeftAlt, false);
		// After release, 60 frames must end the lean and bring the camera back within 0.01 of its
		// local origin.
		Program.Frames(60);
		Assert.False(p.Bleaning);
		Assert.True(p.Cam.transform.localPosition.magnitude < 0.01f);

		// One unit of water goes into the bladder tank. With pourSpeed 1 and K held, it must fall
		// below 0.6 within 30 frames and below 0.01 after 60 more.
		p.piss.Tank.F.ChangeOne(1f, mainscript.fluidenum.water);
		Input.SetKey(KeyCode.K, true);
		Program.Frames(30);
		Assert.True(p.pissing);
		Assert.True(p.piss.Tank.F.GetAmount() < 0.6f, p.piss.Tank.F.GetAmount().ToString());
		Program.Frames(60);
		Assert.True(p.piss.Tank.F.GetAmount() < 0.01f, p.piss.Tank.F.GetAmount().ToString());
	}

	[Fact]
	public void TheInventoryHintShowsOnceTheInventoryHoldsSomething()
	{
		TestGame.NewGame(42);
		fpscontroller p = Player();
		// The scene shows the HUD.
		mainscript.s.showcrosshair2 = true;
		Assert.False(p.canTab);
		Assert.False(mainscript.s.menu.Tab.activeSelf);
		// The item spawns 1.5 m straight ahead of the camera, and one frame runs before F is
		// pressed.
		Item(p.Cam.transform.position + p.Cam.transform.forward * 1.5f);
		Program.Frames(1);
		TestGame.Press(KeyCode.F);
		Program.Frames(1);
		Assert.True(p.canTab);
		Assert.True(mainscript.s.menu.Tab.activeSelf);
		// The expected hint text begins with a space.
		Assert.Equal(" [Tab]: Inventory", mainscript.s.menu.TextTab.text);
	}

	// An item prefab as the spawners make one, on the items' layer.
	static void Item(Vector3 pos)
	{
		GameObject prefab = Engine.CreatePrefab("Box");
		prefab.layer = 9;
		prefab.AddComponent<Rigidbody>();
		prefab.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.4f);
		prefab.AddComponent<massScript>().mass = 2f;
		prefab.AddComponent<tosaveitemscript>();
		prefab.AddComponent<pickupable>().canInventory = true;
		// Only the spawned instance, not the prefab, goes to InitAfterSpawn, with a fresh key from
		// GetNewKey.
		savedatascript.s.InitAfterSpawn(Object.Instantiate(prefab, pos, Quaternion.identity), savedatascript.s.GetNewKey());
	}

	/// <summary>A car's driver seat as the car prefab holds it: a seat on the use layer with its sit point.</summary>
	static seatscript Seat(bool driver)
	{
		var root = new GameObject("car");
		var car = root.AddComponent<carscript>();
		car.RB = root.AddComponent<Rigidbody>();
		var seat = new GameObject("seat").AddComponent<seatscript>();
		// Parenting with worldPositionStays false keeps the seat at the root's origin. Moving the
		// root below therefore carries the seat and its collider onto the camera's line of sight.
		seat.transform.SetParent(root.transform, false);
		seat.gameObject.layer = 9;
		seat.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
		seat.sitPos = new GameObject("sitPos").transform;
		seat.sitPos.SetParent(seat.transform, false);
		seat.Car = car;
		seat.driverSeat0 = driver;
		fpscontroller p = Player();
		root.transform.position = p.Cam.transform.position + p.Cam.transform.forward * 1.5f;
		return seat;
	}

	[Fact]
	public void SittingInADriverSeatDrivesAndTheViewKeySwitchesToTheOutsideViewAndBack()
	{
		TestGame.NewGame(42);
		fpscontroller p = Player();
		seatscript seat = Seat(true);
		Program.Frames(1);
		TestGame.Press(KeyCode.E);
		Program.Frames(1);
		Assert.Same(seat, p.seat);
		Assert.True(p.Bdriving);

		// F5 is pressed three times. The first two check that drinkCol follows the view on and
		// off. The third turns the outside view back on, so GetOut is checked from that view and
		// must turn it off.
		TestGame.Press(KeyCode.F5);
		Assert.True(p.camView);
		Assert.True(p.otherView());
		Assert.False(p.drinkCol.enabled);
		TestGame.Press(KeyCode.F5);
		Assert.False(p.camView);
		Assert.True(p.drinkCol.enabled);

		TestGame.Press(KeyCode.F5);
		p.GetOut(p.transform.position + Vector3.up, false);
		Program.Frames(1);
		Assert.False(p.Bdriving);
		Assert.False(p.camView);

		// A few frames after a get-out or a sit the head is back on the body, so its look ray reaches a second seat.
		Program.Frames(30);
		Assert.InRange(Vector3.Distance(p.Cam.transform.position, p.BodyRot.position), 0f, 0.05f);
		// The second seat is a passenger seat. Thirty frames after E the player must sit in it,
		// with the head back within 0.05 of the body.
		seatscript second = Seat(false);
		Program.Frames(1);
		TestGame.Press(KeyCode.E);
		Program.Frames(30);
		Assert.Same(second, p.seat);
		Assert.InRange(Vector3.Distance(p.Cam.transform.position, p.BodyRot.position), 0f, 0.05f);
	}

	[Fact]
	public void APassengerSeatDoesNotDrive()
	{
		TestGame.NewGame(42);
		fpscontroller p = Player();
		Seat(false);
		Program.Frames(1);
		TestGame.Press(KeyCode.E);
		Program.Frames(1);
		Assert.True(p.Bsitting);
		Assert.False(p.Bdriving);
	}

	[Theory]
	[InlineData(42)]
	[InlineData(7)]
	public void ARespawnedPlayerComesBackAtTheStartPointOfItsGame(int seed)
	{
		TestGame.NewGame(seed);
		fpscontroller p = Player();
		Vector3 start = p.transform.position;
		// The player is moved away by (300, 20, −150) and killed before respawning. Assert.Equal
		// on Vector3 uses its exact Equals, so for each seed's game the respawn must restore the
		// start position exactly.
		p.Teleport(start + new Vector3(300f, 20f, -150f));
		Program.Frames(5);
		p.Death();
		Program.Frames(5);
		p.Respawn();
		Assert.Equal(start, p.transform.position);
	}

	[Fact]
	public void AMirrorInFrontOfTheCameraIsAimedAndDrawn()
	{
		TestGame.NewGame(42);
		fpscontroller p = Player();
		mainscript.s.minDist = 1f;
		mainscript.s.maxDist = 20f;
		mainscript.s.minFov = 30f;
		mainscript.s.maxFov = 60f;
		mainscript.s.defMirrorTexture = new RenderTexture(64, 64, 16);
		var m = new GameObject("mirror").AddComponent<mirrorscript>();
		m.M = new mainscript.mirror { T = m.transform, R = m.gameObject.AddComponent<MeshRenderer>() };
		m.M.C = new GameObject("mirrorCam").AddComponent<Camera>();
		m.M.CT = m.M.C.transform;
		m.M.CT.SetParent(m.transform, false);
		// The mirror faces the player (its up is its normal), 5 m ahead.
		m.transform.position = p.Cam.transform.position + p.Cam.transform.forward * 5f;
		// FromToRotation turns the mirror's up, its normal, to point back along the camera's
		// forward, toward the player.
		m.transform.rotation = Quaternion.FromToRotation(Vector3.up, -p.Cam.transform.forward);
		// FStart is called by hand before the frame. After it, the mirror's material must be on
		// its renderer, and its camera must look along the mirror's normal within 1 degree.
		m.FStart();
		Program.Frames(1);
		Assert.Same(m.M.mat, m.M.R.material);
		Assert.True(Vector3.Angle(m.transform.up, m.M.CT.forward) < 1f, m.M.CT.forward.ToString());
	}

	[Fact]
	public void ANewScreenshotFreesTheLastOne()
	{
		TestGame.NewGame(42);
		mainscript.s.ActuallyTakeScreenShot();
		Texture2D first = mainscript.s.menuBackGroundSaveSprite;
		Sprite sprite = mainscript.s.menu.menuBackGroundImage.sprite;
		mainscript.s.ActuallyTakeScreenShot();
		Program.Frames(1);
		// first and sprite still hold the old texture and sprite. The check passes only if both
		// compare equal to null once the second screenshot has freed them and a frame has run.
		Assert.True(first == null && sprite == null);
		Assert.True(mainscript.s.menuBackGroundSaveSprite != null && mainscript.s.menu.menuBackGroundImage.sprite != null);
	}

	static Transform Node(string name, Transform parent, Vector3 position)
	{
		Transform t = new GameObject(name).transform;
		// The node is parented first, with worldPositionStays true, and its world position is set
		// after. Position is therefore in world space whatever the parent's rotation, and a null
		// parent leaves the node at the root.
		t.SetParent(parent, true);
		t.position = position;
		return t;
	}

	[Fact]
	public void AFollowerTurnsItsAxisToTheTargetAndAnIKChainInATurnedBodyKeepsItsPoseAtRest()
	{
		// This is an empty scene rather than a new game, so only the objects made in this test
		// take part.
		Engine.DestroyAll();
		var f = new GameObject("follower").AddComponent<followavgposrot>();
		f.T = f.transform;
		f.rotation = true;
		f.Axis = Vector3.up;
		// The follower sits at the origin and its target 5 m along +Z, so one frame must turn the
		// follower's up axis to world forward.
		f.TR = Node("target", null, new Vector3(0f, 0f, 5f));
		Program.Frames(1);
		Assert.True(Vector3.Angle(f.T.up, Vector3.forward) < 0.1f, f.T.up.ToString());

		// A bent arm in a body turned 90 degrees, its hand already on the target.
		var ik = new GameObject("body").AddComponent<IKscript>();
		ik.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		Transform upper = Node("upper", ik.transform, Vector3.zero);
		Transform lower = Node("lower", upper, new Vector3(0f, 1f, 0f));
		ik.endBone = Node("hand", lower, new Vector3(1f, 1f, 0f));
		ik.chainLength = 2;
		// Rotating upper after its children exist moves lower and the hand with it. The target is
		// therefore made afterwards, at the hand's new position, and its own 60-degree yaw differs
		// from the hand's rotation.
		upper.rotation = Quaternion.Euler(10f, 20f, 0f);
		ik.endBone.rotation = Quaternion.Euler(0f, 0f, 30f);
		ik.target = Node("target", null, ik.endBone.position);
		ik.target.rotation = Quaternion.Euler(0f, 60f, 0f);
		// World rotations are recorded before LUpd. With the hand already at the target, each bone
		// must end within 0.1 degree of its rest rotation.
		Quaternion[] rest = { upper.rotation, lower.rotation, ik.endBone.rotation };
		ik.LUpd();
		Transform[] bones = { upper, lower, ik.endBone };
		for (int i = 0; i < 3; i++) Assert.True(Quaternion.Angle(rest[i], bones[i].rotation) < 0.1f, bones[i].name + " " + bones[i].rotation.eulerAngles);
	}
}
