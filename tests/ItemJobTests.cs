/*
 * Covers what items do beyond being held: inventory slots, gravity while carried, wall attach
 * points, trunk storage and car locking, pushing and gripping, drinking and pouring, dev-mode
 * burial, random looks on spawn, wheel and tyre mounting, trailer hitching and part slots. Each
 * test starts a new game and builds its objects from bare components. It then advances the game
 * with Program.Frames and simulated keys before reading state. Helpers put things on the camera's
 * forward line and build tanks, trunks, parts and slots with only the fields the tested code uses.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ItemJobTests
{
	const int ItemLayer = 9;

	static fpscontroller Player()
	{
		TestGame.NewGame(42);
		return mainscript.s.player;
	}

	/// <summary>
	/// A point on the camera's forward line, so an object placed there is the one the player looks
	/// at.
	/// </summary>
	static Vector3 Ahead(float distance)
	{
		Transform cam = mainscript.s.player.Cam.transform;
		return cam.position + cam.forward * distance;
	}

	// A tank with a cap on the use layer, holding water.
	static tankcapscript Canister(GameObject go, float water, float max)
	{
		tankscript tank = go.AddComponent<tankscript>();
		tank.F.maxC = max;
		// An empty tank skips ChangeOne, so passing 0 water leaves it with no fluid.
		if (water > 0f)
		{
			tank.F.ChangeOne(water, mainscript.fluidenum.water);
		}
		tankcapscript cap = go.AddComponent<tankcapscript>();
		cap.Tank = tank;
		cap.valve = 1f;
		cap.flowA = 1f;
		return cap;
	}

	[Fact]
	public void TabStoresTheHeldItemAndTakesTheSlotsBackInOrder()
	{
		fpscontroller p = Player();
		pickupable a = TestGame.Item("a", Ahead(1.5f));
		Program.Frames(2);
		// F takes the item, which lands in inventory slot 0; Tab then stores it, moves the
		// selection to slot 1 and hides the item.
		TestGame.Press(KeyCode.F, 1, 2);
		Assert.Same(a, p.inventory[0]);
		TestGame.Press(KeyCode.Tab, 1, 2);
		Assert.Equal(1, p.selectedInv);
		Assert.Null(p.pickedUp);
		Assert.False(a.gameObject.activeSelf);

		pickupable b = TestGame.Item("b", Ahead(1.5f));
		Program.Frames(2);
		TestGame.Press(KeyCode.F, 1, 2);
		Assert.Same(b, p.inventory[1]);
		// Two Tabs end on slot 0, with a back in hand and active while b stays hidden in slot 1.
		TestGame.Press(KeyCode.Tab, 1, 2);
		TestGame.Press(KeyCode.Tab, 1, 2);
		Assert.Equal(0, p.selectedInv);
		Assert.Same(a, p.pickedUp);
		Assert.True(a.gameObject.activeSelf);
		Assert.False(b.gameObject.activeSelf);
		Assert.Same(b, p.inventory[1]);
	}

	[Fact]
	public void AnItemThatKeepsItsOwnGravityIsCarriedAndFallsAgainWhenDropped()
	{
		fpscontroller p = Player();
		pickupable a = TestGame.Item("a", Ahead(1.5f));
		// With dontAffectGravity set, the carried body stays non-kinematic with gravity on, and
		// gravity is still on after it is dropped.
		a.dontAffectGravity = true;
		Program.Frames(2);
		TestGame.Press(KeyCode.F, 1, 2);
		Assert.Same(a, p.pickedUp);
		Assert.False(a.RB.isKinematic);
		Assert.True(a.RB.useGravity);
		TestGame.Press(KeyCode.F, 1, 2);
		Assert.Null(p.pickedUp);
		Assert.True(a.RB.useGravity);
	}

	[Fact]
	public void AnItemTakenOffAWallItWasStuckToSitsOnTheNextPointItIsAttachedTo()
	{
		fpscontroller p = Player();
		// Fifty metres up keeps the ray and the wall clear of the ground; the ray starts 5 m ahead
		// and meets the wall's near face at 9.5 m.
		Vector3 at = p.transform.position + new Vector3(0f, 50f, 0f);
		var wall = new GameObject("wall").AddComponent<BoxCollider>();
		wall.transform.position = at + new Vector3(0f, 0f, 10f);
		pickupable a = TestGame.Item("hook", at);
		attachablescript hook = a.gameObject.AddComponent<attachablescript>();
		hook.useColliderAttachPoint = true;
		hook.FStart();
		Assert.True(Physics.Raycast(at + new Vector3(0f, 0f, 5f), Vector3.forward, out RaycastHit hit));
		hook.Attach(hit);
		// After a collider attach, Detach must clear that point, since the next Attach at a new
		// point 5 m to the side has to land within 0.5 m of it.
		hook.Detach();
		Program.Frames(1);
		Vector3 point = at + new Vector3(5f, 0f, 0f);
		hook.Attach(hook.NewPoint(point, Quaternion.identity));
		Assert.InRange(Vector3.Distance(point, a.transform.position), 0f, 0.5f);
	}

	[Fact]
	public void ATrunkHoldsLooseItemsAndLocksACarByThePhysicsLockLevel()
	{
		mountStuff trunk = Trunk(Player());
		Transform van = trunk.transform.parent;
		pickupable box = TestGame.Item("box", van.position);
		var quad = new GameObject("quad").AddComponent<carscript>();
		quad.transform.position = van.position + new Vector3(1f, 0f, 0f);
		quad.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
		quad.RB = quad.gameObject.AddComponent<Rigidbody>();
		quad.gears = new List<carscript.gearclass> { new carscript.gearclass { ratio = -3f }, new carscript.gearclass(), new carscript.gearclass { ratio = 3f } };
		quad.wheels.Add(new carscript.wheelclass { W = new GameObject("wheel").AddComponent<WheelCollider>() });
		quad.wheels[0].W.transform.SetParent(quad.transform, false);
		// The box and the quad both start inside the 3 × 2 × 3 trigger: the box at its centre, the
		// quad 1 m to the side, inside the 1.5 m half-width. Three seconds of frames let the trunk
		// take them.
		Program.Frames(180);
		Assert.Same(trunk, box.physlock);
		Assert.Same(trunk.transform, box.transform.parent);
		Assert.Null(box.GetComponent<Rigidbody>());
		// At lock level 2, a car inside the trunk is locked and its wheel collider switched off.
		Assert.True(quad.locked);
		Assert.False(quad.wheels[0].W.enabled);

		// Dropping the lock level to 0 releases stored items, which are unparented and given a
		// rigidbody again.
		settingsscript.s.S.IPhysicsLock = 0;
		Program.Frames(90);
		Assert.Null(box.physlock);
		Assert.Null(box.transform.parent);
		Assert.NotNull(box.GetComponent<Rigidbody>());
	}

	// A van 20 m ahead of the player with a trunk space at level 2.
	static mountStuff Trunk(fpscontroller p)
	{
		// Mount checks see every layer, and the lock level is set to 2 before the trunk exists.
		mainscript.s.mountLayerMask = ~0;
		settingsscript.s.S.IPhysicsLock = 2;
		var van = new GameObject("van");
		van.transform.position = p.transform.position + new Vector3(0f, 0f, 20f);
		van.AddComponent<Rigidbody>();
		van.AddComponent<massScript>().mass = 1000f;
		var tosave = van.AddComponent<tosaveitemscript>();
		var trunk = new GameObject("trunk").AddComponent<mountStuff>();
		trunk.transform.SetParent(van.transform, false);
		trunk.sType = mountStuff.storageType.trunk;
		trunk.parentTosave = tosave;
		trunk.col = trunk.gameObject.AddComponent<BoxCollider>();
		trunk.col.isTrigger = true;
		trunk.col.size = new Vector3(3f, 2f, 3f);
		// The van's save entry lists the trunk among its physics locks before it is registered.
		tosave.physLocks = new List<mountStuff> { trunk };
		savedatascript.s.InitAfterSpawn(van, savedatascript.s.GetNewKey());
		return trunk;
	}

	[Fact]
	public void ATrunkStoresAnItemByItsChildColliderLeavesIgnoredCarsAndLetsGoWithoutASaveOwner()
	{
		fpscontroller p = Player();
		mountStuff trunk = Trunk(p);
		// Even without a save owner, the trunk must still store and release items.
		trunk.parentTosave = null;
		// The item's collider is on a child whose layer script has no item set.
		GameObject prefab = Engine.CreatePrefab("crate");
		prefab.AddComponent<Rigidbody>();
		prefab.AddComponent<massScript>().mass = 2f;
		prefab.AddComponent<tosaveitemscript>();
		// The pickup's cols list is empty, so the collider on the lid child is reached only
		// through the child's own layer script.
		prefab.AddComponent<pickupable>().cols = new List<layerScript>();
		var lid = new GameObject("lid");
		lid.transform.SetParent(prefab.transform, false);
		lid.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.4f);
		lid.AddComponent<layerScript>();
		pickupable crate = savedatascript.s.InitAfterSpawn(Object.Instantiate(prefab, trunk.transform.position, Quaternion.identity), savedatascript.s.GetNewKey()).P;
		pickupable box = TestGame.Item("box", trunk.transform.position + new Vector3(-1f, 0f, 0f));
		var quad = new GameObject("quad").AddComponent<carscript>();
		quad.transform.position = trunk.transform.position + new Vector3(1f, 0f, 0f);
		quad.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
		quad.RB = quad.gameObject.AddComponent<Rigidbody>();
		quad.gears = new List<carscript.gearclass> { new carscript.gearclass { ratio = -3f }, new carscript.gearclass(), new carscript.gearclass { ratio = 3f } };
		// A car in ignoreCars stays unlocked, though it sits inside the trunk.
		trunk.ignoreCars = new[] { quad };
		Program.Frames(180);
		Assert.Same(trunk, crate.physlock);
		Assert.Same(trunk, box.physlock);
		Assert.False(quad.locked);

		// Unstore releases everything at once, without a change in lock level.
		trunk.Unstore();
		Assert.Null(crate.physlock);
		Assert.Null(box.physlock);
		Assert.Null(box.transform.parent);
	}

	[Fact]
	public void ATrunkHoldsARagdollOnlyOnceEachOfItsPartsHasSettled()
	{
		fpscontroller p = Player();
		mountStuff trunk = Trunk(p);
		pickupable leg = TestGame.Item("leg", Ahead(2f));
		pickupable arm = TestGame.Item("arm", Ahead(2f));
		var body = new GameObject("body").AddComponent<ragdollchildpos>();
		body.childs = new Transform[0];
		body.joints = new jointHelpScript[0];
		body.ps = new[] { leg, arm };
		leg.tosave.ragdollPos = body;
		Program.Frames(2);
		// Marking the arm as just dropped keeps it out of the trunk, because storing the leg takes
		// the ragdoll's parts only when all of them have settled.
		arm.DroppedTime = Time.time;
		trunk.Store(leg, _ignoreRigidbody: false);
		Assert.Null(arm.transform.parent);
		// After 70 frames, a little over a second, the arm counts as settled, and the same Store
		// call takes it too.
		Program.Frames(70);
		trunk.Store(leg, _ignoreRigidbody: false);
		Assert.Same(trunk.transform, arm.transform.parent);
	}

	[Fact]
	public void ThePushKeyPushesAnObjectAndAGripSteersAVehicle()
	{
		fpscontroller p = Player();
		// A grip is taken and pushed standing on a floor.
		new GameObject("floor").AddComponent<BoxCollider>().transform.position = p.transform.position + new Vector3(0f, -1.6f, 0f);
		// Pushing aims only at ItemLayer, where both the crate and the grip are put.
		p.pushLayer = 1 << ItemLayer;
		mainscript.s.pushForce = 100f;
		var crate = new GameObject("crate") { layer = ItemLayer };
		crate.transform.position = Ahead(1.5f);
		crate.AddComponent<BoxCollider>();
		Rigidbody rb = crate.AddComponent<Rigidbody>();
		rb.mass = 50f;
		crate.AddComponent<pushablescript>().modifier = 1f;
		Program.Frames(2);
		Input.SetKey(KeyCode.Y, true);
		Program.Frames(10);
		Input.SetKey(KeyCode.Y, false);
		// The crate must move along the camera's forward line, within one degree.
		Assert.True(Vector3.Angle(rb.velocity, p.Cam.transform.forward) < 1f && rb.velocity.magnitude > 0.1f, rb.velocity.ToString());
		Object.Destroy(crate);

		p.pushgripForce = 1000f;
		var car = new GameObject("car").AddComponent<carscript>();
		car.transform.position = Ahead(2f);
		car.RB = car.gameObject.AddComponent<Rigidbody>();
		car.RB.mass = 800f;
		var grip = new GameObject("grip") { layer = ItemLayer }.AddComponent<pushgripable>();
		grip.transform.SetParent(car.transform, false);
		grip.transform.position = Ahead(1.5f);
		grip.gameObject.AddComponent<BoxCollider>();
		grip.car = car;
		Program.Frames(2);
		Input.SetKey(KeyCode.Y, true);
		Program.Frames(2);
		// Two frames of Y on the grip start gripping it instead of a plain push.
		Assert.True(p.pushgripping);
		Assert.Same(grip, p.pushgrip);
		Input.SetKey(KeyCode.W, true);
		Program.Frames(10);
		Input.SetKey(KeyCode.W, false);
		Input.SetKey(KeyCode.Y, false);
		Assert.True(car.RB.velocity.magnitude > 0.1f, car.RB.velocity.ToString());
		// Letting go of the key keeps the grip; the next press lets it go, and the hands are free again.
		Program.Frames(1);
		Assert.True(p.pushgripping);
		TestGame.Press(KeyCode.Y);
		Assert.False(p.pushgripping);
		Assert.False(grip.inuse);
		// Release also removes the joint from the player, and a pickup straight after shows the
		// hands are free.
		Assert.Null(p.GetComponent<ConfigurableJoint>());
		Object.Destroy(car.gameObject);
		pickupable item = TestGame.Item("item", Ahead(1.5f));
		Program.Frames(2);
		TestGame.Press(KeyCode.F);
		Assert.Same(item, p.pickedUp);
	}

	[Fact]
	public void EmptyHandsDrinkFromABarrelAndAHeldBottleFillsIt()
	{
		fpscontroller p = Player();
		// With pourSpeed and drinkModifier at 1 and water at 50, the player has room to drink.
		mainscript.s.pourSpeed = 1f;
		p.drinkModifier = 1f;
		p.survival.water = 50f;
		var barrel = new GameObject("barrel") { layer = ItemLayer };
		barrel.transform.position = Ahead(1.5f);
		barrel.AddComponent<BoxCollider>();
		// Five units sit in a ten-unit tank; half a second of clicking with empty hands drinks
		// some of it, and the drink waits in toDrink.
		tankcapscript canister = Canister(barrel, 5f, 10f);
		Program.Frames(2);
		Input.SetKey(KeyCode.Mouse0, true);
		Program.Frames(30);
		Input.SetKey(KeyCode.Mouse0, false);
		Program.Frames(2);
		float drunk = 5f - canister.Tank.F.GetAmount();
		Assert.True(drunk > 0.1f, drunk.ToString());
		Assert.True(p.survival.toDrink > 0.1f, p.survival.toDrink.ToString());

		pickupable bottle = TestGame.Item("bottle", Ahead(1f));
		bottle.tank = Canister(bottle.gameObject, 2f, 2f).Tank;
		// The barrel moves back to 2.5 m so that the bottle at 1 m is the one picked up, and the
		// barrel stays ahead to be poured into.
		canister.transform.position = Ahead(2.5f);
		Program.Frames(2);
		TestGame.Press(KeyCode.F, 1, 2);
		Assert.Same(bottle, p.pickedUp);
		Input.SetKey(KeyCode.Mouse0, true);
		Program.Frames(30);
		Input.SetKey(KeyCode.Mouse0, false);
		Assert.True(bottle.tank.F.GetAmount() < 2f);
		// Fluid is conserved: the barrel holds its 5, minus what was drunk, plus what left the
		// bottle. For example, drinking 0.5 and pouring 0.8 leaves 5.3.
		Assert.Equal(5f - drunk + (2f - bottle.tank.F.GetAmount()), canister.Tank.F.GetAmount(), 3);
	}

	[Fact]
	public void DevModeBuriesTheLookedAtItemWhichCannotBePickedUpUntilDugOut()
	{
		fpscontroller p = Player();
		settingsscript.s.S.BDevMode = true;
		pickupable item = TestGame.Item("chest", Ahead(1.5f));
		item.gameObject.AddComponent<cheatedStuff>();
		var ground = new GameObject("ground");
		// The 100 m ground box centred 50.2 m below the item puts its top 0.2 m under the item's
		// centre.
		ground.transform.position = item.transform.position - new Vector3(0f, 50.2f, 0f);
		ground.AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 100f);
		Program.Frames(2);
		// U in dev mode buries the item looked at: it is marked buried, made kinematic, and not
		// taken by F.
		TestGame.Press(KeyCode.U, 1, 2);
		Assert.True(item.tosave.buried);
		Assert.True(item.RB.isKinematic);
		TestGame.Press(KeyCode.F, 1, 2);
		Assert.Null(p.pickedUp);

		// Raising the item 0.3 m, to 0.5 m above the ground's top, frees it: F picks it up and
		// clears the buried flag.
		item.transform.position += Vector3.up * 0.3f;
		Program.Frames(2);
		TestGame.Press(KeyCode.F, 1, 2);
		Assert.Same(item, p.pickedUp);
		Assert.False(item.tosave.buried);
	}

	[Fact]
	public void ASpawnedItemTakesARandomTypeAndScale()
	{
		TestGame.NewGame(42);
		GameObject prefab = Engine.CreatePrefab("Bottle");
		var tosave = prefab.AddComponent<tosaveitemscript>();
		// The id is the next index in the item database, which is where the prefab is then added.
		tosave.id = itemdatabase.s.items.Count;
		itemdatabase.s.items.Add(prefab);
		var types = prefab.AddComponent<randomTypeSelector>();
		var looks = new GameObject[] { new GameObject("green"), new GameObject("brown") };
		foreach (GameObject look in looks)
		{
			look.transform.SetParent(prefab.transform, false);
		}
		// Two types with chances 1 and 3, each showing one child, so the second should come up
		// about three times as often as the first.
		types.tipusok = new[] { new randomTypeSelector.tipus { chance = 1f, objects = new[] { looks[0] }, Move = new Transform[0], Target = new Transform[0] }, new randomTypeSelector.tipus { chance = 3f, objects = new[] { looks[1] }, Move = new Transform[0], Target = new Transform[0] } };
		var scale = prefab.AddComponent<randomScaleScript>();
		// The test expects both looks to share one uniform scale between 0.5 and 2.
		scale.scales = new[] { new randomScaleScript.cscale { one = true, minScale = new Vector3(0.5f, 0.5f, 0.5f), maxScale = new Vector3(2f, 2f, 2f), objs = new[] { looks[0], looks[1] } } };
		tosave.randoms = new List<randomTypeSelector> { types };
		tosave.randomScales = new List<randomScaleScript> { scale };

		var seen = new HashSet<int>();
		for (int i = 0; i < 12; i++)
		{
			GameObject item = mainscript.s.Spawn(prefab);
			randomTypeSelector t = item.GetComponent<randomTypeSelector>();
			seen.Add(t.rtipus);
			// Only the chosen child is active; 1 - rtipus names the other child, which works
			// because there are exactly two.
			Assert.True(t.transform.GetChild(t.rtipus).gameObject.activeSelf && !t.transform.GetChild(1 - t.rtipus).gameObject.activeSelf);
			float s = t.transform.GetChild(0).localScale.x;
			Assert.True(s >= 0.5f && s <= 2f && t.transform.GetChild(1).localScale == new Vector3(s, s, s), s.ToString());
		}
		// Twelve spawns must show both types, and a spawn given 1 as its second argument comes out
		// as type 1.
		Assert.Equal(2, seen.Count);
		Assert.Equal(1, mainscript.s.Spawn(prefab, 1).GetComponent<randomTypeSelector>().rtipus);
	}

	// A part as its prefab holds it: an item that attaches into a slot.
	static attachablescript Part(string name, float mass)
	{
		// The part is placed 3 m ahead with the given mass, and its attachable runs FStart at
		// once, before any slot takes it.
		pickupable p = TestGame.Item(name, Ahead(3f), mass);
		p.tosave.attachable = p.gameObject.AddComponent<attachablescript>();
		p.tosave.attachable.FStart();
		return p.tosave.attachable;
	}

	static partslotscript Slot(Transform parent)
	{
		var slot = new GameObject("slot").AddComponent<partslotscript>();
		slot.transform.SetParent(parent, false);
		// T is the slot's own transform.
		slot.T = slot.transform;
		return slot;
	}

	[Fact]
	public void AWheelTakesItsRadiusAndGripFromItsTyreAndTurnsWithTheSteering()
	{
		TestGame.NewGame(42);
		var car = new GameObject("car").AddComponent<carscript>();
		car.transform.position = mainscript.s.player.transform.position + new Vector3(5f, 0f, 0f);
		car.RB = car.gameObject.AddComponent<Rigidbody>();
		car.gears = new List<carscript.gearclass> { new carscript.gearclass { ratio = -3f }, new carscript.gearclass(), new carscript.gearclass { ratio = 3f } };
		var hub = new GameObject("hub").AddComponent<wheelgraphicsscript>();
		hub.transform.SetParent(car.transform, false);
		hub.W = hub.gameObject.AddComponent<WheelCollider>();
		hub.car = car;
		hub.slot = Slot(hub.transform);
		// The hub's collider is the car's only wheel and is marked to steer.
		car.wheels.Add(new carscript.wheelclass { W = hub.W, steer = true });
		var seat = new GameObject("seat").AddComponent<seatscript>();
		seat.transform.SetParent(car.transform, false);
		seat.Car = car;
		seat.driverSeat0 = true;

		attachablescript rim = Part("rim", 15f);
		wheelscript wheel = rim.tosave.P.wheel = rim.gameObject.AddComponent<wheelscript>();
		wheel.mass = rim.GetComponent<massScript>();
		wheel.data = rim.gameObject.AddComponent<dataonmountscript>();
		wheel.gumi = Slot(rim.transform);
		wheel.felniRadius = 0.3f;
		attachablescript tyre = Part("tyre", 10f);
		gumiscript gumi = tyre.tosave.P.gumi = tyre.gameObject.AddComponent<gumiscript>();
		gumi.radius = 0.45f; gumi.slip1 = 1.5f; gumi.slip2 = 2f;
		// The rim alone sets the radius to its felniRadius of 0.3; once the tyre is mounted in the
		// rim's slot, the radius becomes the tyre's 0.45 and the friction stiffness takes slip1
		// and slip2.
		hub.slot.Craft(rim);
		Program.Frames(70);
		Assert.Equal(0.3f, hub.W.radius);
		wheel.gumi.Craft(tyre);
		Program.Frames(70);
		Assert.Equal(0.45f, hub.W.radius);
		Assert.Equal(1.5f, hub.W.forwardFriction.stiffness);
		Assert.Equal(2f, hub.W.sidewaysFriction.stiffness);

		// After getting in at the driver seat and holding D for a second, the wheel collider's
		// steer angle must match the car's to one decimal.
		seat.GetIn();
		Input.SetKey(KeyCode.D, true);
		Program.Frames(60);
		Input.SetKey(KeyCode.D, false);
		Assert.Equal(car.steerAngle, hub.W.steerAngle, 1);
	}

	[Fact]
	public void AHitchedTrailerMovesItsCentreOfMassAndFollowsTheTowingCarsLights()
	{
		TestGame.NewGame(42);
		var car = new GameObject("car").AddComponent<carscript>();
		car.transform.position = mainscript.s.player.transform.position + new Vector3(5f, 0f, 0f);
		car.RB = car.gameObject.AddComponent<Rigidbody>();
		car.gears = new List<carscript.gearclass> { new carscript.gearclass { ratio = -3f }, new carscript.gearclass(), new carscript.gearclass { ratio = 3f } };
		var carLights = car.gameObject.AddComponent<rearlights>();
		carLights.car = car;
		Transform hitch = new GameObject("hitch").transform;
		hitch.SetParent(car.transform, false);
		hitch.localPosition = new Vector3(0f, 0f, -2f);

		GameObject gripPrefab = Engine.CreatePrefab("Grip");
		gripPrefab.AddComponent<Rigidbody>();
		gripPrefab.AddComponent<tosaveitemscript>();
		gripPrefab.AddComponent<attachablescript>();
		gripPrefab.AddComponent<massScript>();
		gripPrefab.AddComponent<BoxCollider>();
		gripPrefab.AddComponent<pickupable>().cols = new List<layerScript> { gripPrefab.AddComponent<layerScript>() };
		var trailer = new GameObject("trailer").AddComponent<utanfutoscript>();
		trailer.transform.position = car.transform.position + new Vector3(0f, 0f, -4f);
		// The trailer is scaled by 2, so a world-space anchor would differ from the local grip
		// point at z 1.
		trailer.transform.localScale = new Vector3(2f, 2f, 2f);
		trailer.RB = trailer.gameObject.AddComponent<Rigidbody>();
		trailer.attachedCenter = new GameObject("attached").transform;
		trailer.attachedCenter.SetParent(trailer.transform, false);
		trailer.attachedCenter.localPosition = new Vector3(0f, 0f, 1f);
		trailer.detachedCenter = new GameObject("detached").transform;
		trailer.detachedCenter.SetParent(trailer.transform, false);
		var lights = trailer.gameObject.AddComponent<rearlights>();
		lights.utanfuto = trailer;
		var grip = trailer.gameObject.AddComponent<attachgripscript>();
		grip.GripPrefab = gripPrefab;
		grip.GripPos = trailer.attachedCenter;
		grip.J = trailer.gameObject.AddComponent<ConfigurableJoint>();
		grip.utanfuto = trailer;
		grip.tosaveitem = trailer.gameObject.AddComponent<tosaveitemscript>();
		grip.tosaveitem.attachgrip = grip;
		savedatascript.s.InitAfterSpawn(trailer.gameObject, savedatascript.s.GetNewKey());
		// After the trailer is registered, its save entry's attachable is the grip hook, which is
		// registered in turn; the joint then connects to the hook's body.
		attachablescript hook = grip.tosaveitem.attachable;
		savedatascript.s.InitAfterSpawn(hook.gameObject, savedatascript.s.GetNewKey());
		Program.Frames(2);
		Assert.Same(grip.Grip, hook.gameObject);
		Assert.Same(hook.GetComponent<Rigidbody>(), grip.J.connectedBody);
		// The joint's anchor is the grip point in the trailer's own space, however it is scaled.
		Assert.True(grip.J.anchor == new Vector3(0f, 0f, 1f));

		hook.Attach(hitch);
		Program.Frames(2);
		// Hitched, the centre of mass moves to attachedCenter's local (0, 0, 1) and the lights
		// follow the towing car; unhitched, it returns to detachedCenter at the origin and the
		// lights let go.
		Assert.Equal(new Vector3(0f, 0f, 1f), trailer.RB.centerOfMass);
		Assert.Same(car, lights.currentCar);
		hook.Detach();
		Program.Frames(2);
		Assert.Equal(Vector3.zero, trailer.RB.centerOfMass);
		Assert.Null(lights.currentCar);
	}

	[Fact]
	public void AnEmptySlotUncraftsNothingAndAFallingPartTakesTheSlotsDropTurn()
	{
		TestGame.NewGame(42);
		partslotscript slot = Slot(new GameObject("holder").transform);
		// UnCraft on an empty slot returns false.
		Assert.False(slot.UnCraft(false));
		// fixDtR with a yaw of 90 gives a part this turn when it leaves the slot.
		slot.fixDtR = true;
		slot.VfixDtR = new Vector3(0f, 90f, 0f);
		attachablescript filter = Part("filter", 1f);
		slot.Craft(filter);
		Program.Frames(30);
		// UnCraft(true) with a part in the slot returns true, and the released filter faces 90
		// degrees about y.
		Assert.True(slot.UnCraft(true));
		Assert.Equal(90f, filter.T.eulerAngles.y, 1);
	}
}
