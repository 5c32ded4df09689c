/*
 * Drives item behaviour through real key presses in a new game: a switch that lights a lamp, a gun
 * that reloads from an ammo box and fires, an empty gun, and a breakable target. Each test builds
 * its objects in front of the player's camera through InFront and Item, so the crosshair ray hits
 * them. It then presses keys and checks the resulting state. Gun chains Item, the pickup key and
 * the right-hand grip, and Target places a box on the gun's forward axis so that shots land on it.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ItemTests
{
	const int ItemLayer = 9;

	[Fact]
	public void ASwitchTurnedThroughTheCrosshairSwitchesItsLights()
	{
		fpscontroller p = Player();
		Light bulb = new GameObject("bulb").AddComponent<Light>();
		var lamp = new GameObject("lamp").AddComponent<headlightscript>();
		lamp.energy = 1f; lamp.energyMove = 10f;
		// State 0 has no lights and state 1 lights the bulb at intensity 2, so each use of the
		// switch toggles between dark and lit.
		var lit = new headlightscript.lightClass { intensity = 2f, L = new List<Light> { bulb } };
		lamp.states = new List<headlightscript.lightState> { new headlightscript.lightState(), new headlightscript.lightState { lights = new List<headlightscript.lightClass> { lit } } };
		var sw = InFront(p, "switch", 1.5f).AddComponent<usablescript>();
		sw.turnable = true;
		sw.headlights.Add(lamp);
		Program.Frames(2);
		Assert.False(bulb.enabled);

		// The first use turns the switch to state 1, which takes the lamp to state 1 and enables
		// the bulb at that state's intensity. The second use wraps back to state 0 and disables it
		// again.
		TestGame.Press(KeyCode.E, 1, 15);
		Program.Frames(30);
		Assert.Equal(1, sw.currentTurnState);
		Assert.Equal(1, lamp.currentState);
		Assert.True(bulb.enabled && bulb.intensity == 2f);

		TestGame.Press(KeyCode.E, 1, 15);
		Program.Frames(30);
		Assert.Equal(0, lamp.currentState);
		Assert.False(bulb.enabled);
	}

	[Fact]
	public void AWeaponReloadsFromAnAmmoBoxAndFires()
	{
		fpscontroller p = Player();
		weaponscript gun = Gun(p, 0);
		ammoscript box = Item(p, "ammo box", 1.5f).gameObject.AddComponent<ammoscript>();
		box.GetComponent<pickupable>().ammo = box;
		box.max = 50f; box.SetIntAmmo(20);

		// Reload fills the empty six-round gun from the box, so 20 rounds minus 6 leaves 14 in the
		// box.
		TestGame.Press(KeyCode.R, 1, 15);
		Assert.Equal(6f, gun.ammo.GetAmmo());
		Assert.Equal(14f, box.GetAmmo());

		breakablescript target = Target(gun, 25f);
		// One shot spends one round (6 down to 5) and takes 10 health from the 25-health target.
		TestGame.Press(KeyCode.Mouse0, 1, 15);
		Assert.Equal(5f, gun.ammo.GetAmmo());
		Assert.Equal(15f, target.health);
	}

	[Fact]
	public void AnEmptyGunOnlyClicks()
	{
		weaponscript gun = Gun(Player(), 0);
		breakablescript target = Target(gun, 25f);
		TestGame.Press(KeyCode.Mouse0, 1, 15);
		Assert.Equal(0f, gun.ammo.GetAmmo());
		Assert.Equal(25f, target.health);
	}

	[Fact]
	public void ABreakableBreaksAfterEnoughHits()
	{
		weaponscript gun = Gun(Player(), 6);
		breakablescript target = Target(gun, 25f);
		target.sliceOnDestroy = true;
		// With the 10 per hit seen in the reload test, health goes 25, 15, 5, so two hits leave
		// the target standing and the third breaks it. The test then expects it destroyed, which
		// Unity's overloaded == reports as null.
		TestGame.Press(KeyCode.Mouse0, 1, 15);
		TestGame.Press(KeyCode.Mouse0, 1, 15);
		Assert.False(target.broken);
		TestGame.Press(KeyCode.Mouse0, 1, 15);
		Assert.True(target.broken);
		Assert.True(target == null);
	}

	// A new game whose player has the prefab's reach, ray layers and inventory slots.
	static fpscontroller Player()
	{
		TestGame.NewGame(42);
		return mainscript.s.player;
	}

	static GameObject InFront(fpscontroller p, string name, float distance)
	{
		// On the item layer, with a collider, at the given distance along the camera's view, so
		// the player's look ray hits it.
		var go = new GameObject(name) { layer = ItemLayer };
		go.transform.position = p.Cam.transform.position + p.Cam.transform.forward * distance;
		go.AddComponent<BoxCollider>();
		return go;
	}

	// A spawned item: body, collider, mass, save entry and pickup.
	static pickupable Item(fpscontroller p, string name, float distance)
	{
		GameObject go = InFront(p, name, distance);
		go.AddComponent<Rigidbody>();
		go.AddComponent<massScript>();
		go.AddComponent<tosaveitemscript>();
		var pick = go.AddComponent<pickupable>();
		pick.cols = new List<layerScript> { go.AddComponent<layerScript>() };
		pick.cols2 = new List<layerScript>();
		return pick;
	}

	// A six-round gun, picked up with the pickup key and taken into the right hand.
	static weaponscript Gun(fpscontroller p, int rounds)
	{
		pickupable pick = Item(p, "gun", 1.5f);
		pick.canHoldRightHand = true;
		// The same weaponscript is set on the pickup and on the save entry.
		pick.weapon = pick.GetComponent<tosaveitemscript>().weapon = pick.gameObject.AddComponent<weaponscript>();
		pick.weapon.ammo = new GameObject("rounds").AddComponent<ammoscript>();
		pick.weapon.ammo.transform.SetParent(pick.transform, false);
		pick.weapon.ammo.max = 6f;
		pick.weapon.ammo.SetIntAmmo(rounds);
		// Registers the hand-built gun with save data under a fresh key before it is picked up.
		savedatascript.s.InitAfterSpawn(pick.gameObject, savedatascript.s.GetNewKey());
		// The pickup key grabs the looked-at gun and RightHandGrip moves it to the right hand. The
		// 30 frames let that settle before the hand is checked.
		TestGame.Press(KeyCode.F, 1, 15);
		p.RightHandGrip();
		Program.Frames(30);
		Assert.Equal(pick, p.inHandP);
		return pick.weapon;
	}

	static breakablescript Target(weaponscript gun, float health)
	{
		var go = new GameObject("target");
		// 0.8 units along the gun's forward axis, on the default layer.
		go.transform.position = gun.transform.position + gun.transform.forward * 0.8f;
		go.AddComponent<BoxCollider>();
		var b = go.AddComponent<breakablescript>();
		b.health = health;
		return b;
	}

}
