/*
 * Exercises what held items do on each key: starting a new game, building each item from bare
 * components in front of the camera, and stepping frames with simulated input. Helper methods put
 * a pickup together and then wire onto it only the fields each behaviour reads. Every item is
 * placed at the same spot 1.5 m along the camera's forward line. An item left there could be
 * reached in place of the next one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using Xunit;

/// <summary>The keys on held items: eating and smoking, the tape measure, guns, binoculars, worn items, mounted parts.</summary>
public class HeldItemTests
{
	/// <summary>
	/// Every test pickup and the part slot are put on this layer.
	/// </summary>
	const int ItemLayer = 9;
	const int WallLayer = 25;

	[Fact]
	public void TheLeftButtonBitesHeldFoodUntilItIsUsedUpAndSmokesACigarette()
	{
		fpscontroller p = Player();
		survivalscript sv = p.survival;
		// The scene's one-shot sound prefab, which the bite's sound is played through.
		mainscript.s.Audio = Engine.CreatePrefab("Audio");
		mainscript.s.Audio.AddComponent<AudioSource>();
		mainscript.s.Audio.AddComponent<stimulscript>();
		// Two parts worth 20 in all make each bite worth 10, as the checks after each click show;
		// with destroyOnEnd set, the second bite removes the apple and empties the hands.
		ediblescript apple = Food(Item(p, "apple"), 2, 20f);
		apple.destroyOnEnd = true;
		TestGame.Press(KeyCode.F, 1, 15);
		// The baseline sums food and toEat, since a bite's value may still be waiting in toEat
		// when the check runs.
		float eaten = sv.food + sv.toEat;
		TestGame.Press(KeyCode.Mouse0, 1, 15);
		Assert.Equal(eaten + 10f, sv.food + sv.toEat, 0.1f);
		TestGame.Press(KeyCode.Mouse0, 1, 15);
		Assert.Equal(eaten + 20f, sv.food + sv.toEat, 0.1f);
		Assert.True(apple == null);
		Assert.False(p.Bpickedup);

		// A pack whose parts are all eaten gives nothing more.
		ediblescript pack = Food(Item(p, "pack"), 3, 30f);
		// Index 3 with three parts marks every part as eaten, so the next click must leave both
		// the total and the index unchanged.
		pack.index = 3;
		TestGame.Press(KeyCode.F, 1, 15);
		Assert.Same(pack.GetComponent<pickupable>(), p.pickedUp);
		eaten = sv.food + sv.toEat;
		TestGame.Press(KeyCode.Mouse0, 1, 15);
		Assert.Equal(eaten, sv.food + sv.toEat, 0.1f);
		Assert.Equal(3, pack.index);
		TestGame.Press(KeyCode.F, 1, 15);
		// The dropped pack is lifted clear of the spot where Item places the cigarette, so the
		// next pickup press reaches the cigarette.
		pack.transform.position += Vector3.up * 10f;

		// A cigarette burns down while the button is held, its tip glowing, and stops when let go.
		ediblescript cigarette = Food(Item(p, "cigarette"), 1, 0f);
		cigarette.continous = true;
		cigarette.isSmoke = true;
		cigarette.eatSpeed = 0.5f;
		cigarette.start = new[] { Child(cigarette.transform, "start", Vector3.zero) };
		cigarette.end = new[] { Child(cigarette.transform, "end", new Vector3(0f, 0f, -0.05f)) };
		cigarette.ember = Child(cigarette.transform, "ember", Vector3.zero).gameObject.AddComponent<emberScript>();
		TestGame.Press(KeyCode.F, 1, 15);
		Input.SetKey(KeyCode.Mouse0, true);
		// Sixty frames of 1/60 s give one second of burning at eatSpeed 0.5, which leaves hp near
		// 0.5, inside the accepted range of 0.4 to 0.6.
		Program.Frames(60);
		Assert.True(cigarette.ember.glow > 0.9f);
		Input.SetKey(KeyCode.Mouse0, false);
		Program.Frames(2);
		float hp = cigarette.hp;
		Assert.InRange(hp, 0.4f, 0.6f);
		// The remaining part sits between end and start by hp: at hp 0.5 that is halfway from z
		// -0.05 to z 0, so z -0.025 in the item's space.
		Assert.Equal(Vector3.Lerp(cigarette.end[0].position, cigarette.start[0].position, hp), cigarette.parts[0].transform.position);
		// Thirty frames with the button up must not burn any further.
		Program.Frames(30);
		Assert.Equal(hp, cigarette.hp);
	}

	[Fact]
	public void FoodWhosePartsAreAllEatenGivesNothingToAFurtherBite()
	{
		fpscontroller p = Player();
		ediblescript pack = Food(Item(p, "pack"), 2, 20f);
		Program.Frames(2);
		// Direct calls split foodValue evenly, so 20 over two parts gives 10 each; a third call on
		// the spent pack gives 0 and leaves index at the part count.
		Assert.Equal(10f, pack.Eat(out _, out _, out _, false));
		Assert.Equal(10f, pack.Eat(out _, out _, out _, false));
		Assert.Equal(0f, pack.Eat(out _, out _, out _, false));
		Assert.Equal(2, pack.index);
	}

	[Fact]
	public void ATapeMeasurePulledAgainstAWallReadsItsDistanceAndReloadRollsItBack()
	{
		fpscontroller p = Player();
		tapeMeasureScript tape = Tape(Item(p, "tape"));
		TestGame.Press(KeyCode.F, 1, 15);
		var wall = new GameObject("wall") { layer = WallLayer };
		// A default box collider is 1 m across, so the wall's near face sits 2.2 - 0.5 = 1.7 m
		// along the tape, the length the tape should stop at.
		wall.transform.position = tape.start.position + tape.start.forward * 2.2f;
		wall.AddComponent<BoxCollider>();

		Input.SetKey(KeyCode.Mouse0, true);
		Program.Frames(120);
		Input.SetKey(KeyCode.Mouse0, false);
		Program.Frames(2);
		Assert.True(tape.stick);
		Assert.Equal(1.7f, tape.currentLength, 0.01f);
		// The readout gives the length as three digits: 1.7 m as 170, and zero as 000 after
		// reeling in.
		Assert.StartsWith("170 ", p.capString);

		// A new press lets go of the wall, and reload reels the tape back into its case.
		TestGame.Press(KeyCode.Mouse0, 1, 15);
		Assert.False(tape.stick);
		Input.SetKey(KeyCode.R, true);
		Program.Frames(120);
		Input.SetKey(KeyCode.R, false);
		Program.Frames(2);
		Assert.Equal(0f, tape.currentLength);
		Assert.StartsWith("000 ", p.capString);
	}

	[Fact]
	public void APickedUpGunGoesIntoTheRightHandAndFiresWithTheLeftButtonWhileItHasRounds()
	{
		fpscontroller p = Player();
		pickupable pick = Item(p, "gun");
		pick.canHoldRightHand = true;
		// The weapon is set on both the pickup and its save entry, and the ammo is a child holding
		// a single round out of six.
		pick.weapon = pick.tosave.weapon = pick.gameObject.AddComponent<weaponscript>();
		pick.weapon.ammo = Child(pick.transform, "rounds", Vector3.zero).gameObject.AddComponent<ammoscript>();
		pick.weapon.ammo.max = 6f;
		pick.weapon.ammo.SetIntAmmo(1);
		TestGame.Press(KeyCode.F, 1, 15);
		Assert.Same(pick, p.inHandP);
		Assert.Null(p.pickedUp);
		Assert.Same(p.RH, pick.transform.parent);

		var target = new GameObject("target");
		target.transform.position = pick.transform.position + pick.transform.forward * 0.8f;
		target.AddComponent<BoxCollider>();
		breakablescript b = target.AddComponent<breakablescript>();
		b.health = 25f;
		// The one round is spent and takes 10 from the target's 25 health, leaving 15; the next
		// click has no rounds and does no damage.
		TestGame.Press(KeyCode.Mouse0, 1, 15);
		Assert.Equal(0f, pick.weapon.ammo.GetAmmo());
		Assert.Equal(15f, b.health);
		TestGame.Press(KeyCode.Mouse0, 1, 15);
		Assert.Equal(15f, b.health);

		// The pickup key takes it out of the hand again.
		TestGame.Press(KeyCode.F, 1, 15);
		Assert.Null(p.inHandP);
		Assert.Same(pick, p.pickedUp);
	}

	[Fact]
	public void HeldBinocularsLookedThroughNarrowTheViewFocusWithTheWheelAndGiveItBack()
	{
		fpscontroller p = Player();
		tavcsoscript scope = Binoculars(Item(p, "binoculars"));
		TestGame.Press(KeyCode.F, 1, 15);
		float fov = p.Cam.fieldOfView;

		// Holding Z looks through the binoculars; at the starting focus of 50 in a 0 to 100 range,
		// the view is halfway between 20 and 5 degrees, so 12.5, on both cameras.
		Input.SetKey(KeyCode.Z, true);
		Program.Frames(5);
		Assert.True(p.Bbinoculars);
		Assert.Same(scope, p.currentTavcso);
		Assert.True(scope.makeInvisible.make);
		Assert.Equal(12.5f, p.Cam.fieldOfView, 0.01f);
		Assert.Equal(12.5f, p.mainCam.fieldOfView, 0.01f);
		// A wheel step of 25 with sensitivity 1 moves focus from 50 to 75; three quarters of the
		// way along, the view is 20 - 0.75 × 15 = 8.75 degrees.
		Input.mouseScrollDelta = new Vector2(0f, 25f);
		Program.Frames(1);
		Input.mouseScrollDelta = Vector2.zero;
		Program.Frames(2);
		Assert.Equal(75f, scope.focusDistance);
		Assert.Equal(8.75f, p.Cam.fieldOfView, 0.01f);

		// Letting go of Z must restore the field of view recorded before looking through, on both
		// cameras, and clear makeInvisible.make.
		Input.SetKey(KeyCode.Z, false);
		Program.Frames(2);
		Assert.False(p.Bbinoculars);
		Assert.False(scope.makeInvisible.make);
		Assert.Equal(fov, p.Cam.fieldOfView);
		Assert.Equal(fov, p.mainCam.fieldOfView);
	}

	[Fact]
	public void AWornHatComesOffIntoTheHandWithThePickupKey()
	{
		fpscontroller p = Player();
		pickupable hat = Item(p, "hat");
		hat.wear = hat.gameObject.AddComponent<wearable>();
		hat.wear.c = new Collider[] { hat.GetComponent<Collider>() };
		Renderer look = hat.gameObject.AddComponent<MeshRenderer>();
		// F picks the hat up and E puts it on, which leaves the hands empty.
		TestGame.Press(KeyCode.F, 1, 15);
		TestGame.Press(KeyCode.E, 1, 15);
		Assert.Contains(hat, p.weared);
		Assert.Null(p.pickedUp);
		// Worn, it only casts its shadow in the first-person view.
		Assert.Equal(UnityEngine.Rendering.ShadowCastingMode.ShadowsOnly, look.shadowCastingMode);

		// With the hat worn, the pickup key takes it off and holds it, no longer parented to the
		// player.
		TestGame.Press(KeyCode.F, 1, 15);
		Assert.Empty(p.weared);
		Assert.False(hat.wear.wearing);
		Assert.Same(hat, p.pickedUp);
		Assert.Null(hat.transform.parent);
	}

	[Fact]
	public void APartDismountedWithTheMountKeyStaysInTheHandUntilASecondPressMountsIt()
	{
		fpscontroller p = Player();
		var slotObject = new GameObject("slot") { layer = ItemLayer };
		slotObject.transform.position = p.Cam.transform.position + p.Cam.transform.forward * 1.5f;
		slotObject.AddComponent<BoxCollider>();
		partslotscript slot = slotObject.AddComponent<partslotscript>();
		slot.T = slotObject.transform;
		slot.maintipus = new string[0];
		slot.tipus = new[] { "filter" };
		pickupable part = Item(p, "filter");
		attachablescript ac = part.tosave.attachable = part.gameObject.AddComponent<attachablescript>();
		ac.tosave = part.tosave;
		ac.maintipus = new string[0];
		ac.tipus = new[] { "filter" };
		// Craft mounts the part directly, and the wait lets it settle in the slot before the key
		// is used.
		slot.Craft(ac);
		Program.Frames(30);

		// The cycle runs twice, so a part that was remounted by key can be taken off again the
		// same way.
		for (int i = 0; i < 2; i++)
		{
			Assert.Same(ac, slot.part());
			// Holding T for ten frames takes the part out of the slot into the hand; a single
			// short press then mounts it back.
			Input.SetKey(KeyCode.T, true);
			Program.Frames(10);
			Input.SetKey(KeyCode.T, false);
			Program.Frames(15);
			Assert.False(slot.hasPart());
			Assert.Same(part, p.pickedUp);

			TestGame.Press(KeyCode.T, 1, 15);
			Assert.Same(ac, slot.part());
			Assert.True(ac.attached);
			Assert.Null(p.pickedUp);
		}
	}

	// A new game whose player has the prefab's reach, ray layers and inventory slots.
	static fpscontroller Player()
	{
		TestGame.NewGame(42);
		return mainscript.s.player;
	}

	static Transform Child(Transform parent, string name, Vector3 localPosition)
	{
		Transform t = new GameObject(name).transform;
		// The marker is placed in its parent's own space, so it moves with the item.
		t.SetParent(parent, false);
		t.localPosition = localPosition;
		return t;
	}

	// A spawned item in front of the player: body, collider, mass, save entry and pickup.
	static pickupable Item(fpscontroller p, string name)
	{
		var go = new GameObject(name) { layer = ItemLayer };
		go.transform.position = p.Cam.transform.position + p.Cam.transform.forward * 1.5f;
		go.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.2f);
		go.AddComponent<Rigidbody>();
		go.AddComponent<massScript>();
		go.AddComponent<tosaveitemscript>();
		var pick = go.AddComponent<pickupable>();
		// The cols list holds the item's own layer script, while cols2 stays empty.
		pick.cols = new List<layerScript> { go.AddComponent<layerScript>() };
		pick.cols2 = new List<layerScript>();
		// The finished object is registered under a fresh save key only once all its components
		// are on it.
		savedatascript.s.InitAfterSpawn(go, savedatascript.s.GetNewKey());
		return pick;
	}

	// Food of `parts` bites worth `value` in all.
	static ediblescript Food(pickupable pick, int parts, float value)
	{
		// The same component is set on the pickup and on its save entry, and its parts are empty
		// children at the item's origin.
		ediblescript e = pick.edible = pick.tosave.food = pick.gameObject.AddComponent<ediblescript>();
		e.tosave = pick.tosave;
		e.foodValue = value;
		e.parts = new GameObject[parts];
		for (int i = 0; i < parts; i++)
		{
			e.parts[i] = Child(pick.transform, "part" + i, Vector3.zero).gameObject;
		}
		return e;
	}

	// A 5 m tape whose end runs out along its case's forward and sticks to walls.
	static tapeMeasureScript Tape(pickupable pick)
	{
		tapeMeasureScript t = pick.tapeMeasure = pick.tosave.tapeMeasure = pick.gameObject.AddComponent<tapeMeasureScript>();
		t.pickupScript = pick;
		t.objTransform = pick.transform;
		t.move = Child(pick.transform, "move", Vector3.zero);
		t.start = Child(t.move, "start", Vector3.zero);
		t.back = Child(pick.transform, "back", Vector3.zero);
		t.end = Child(pick.transform, "end", Vector3.zero);
		t.segmentPrefab = new List<GameObject> { Child(pick.transform, "segment", Vector3.zero).gameObject };
		t.segmentCount = 4;
		t.slideOnCollider = pick.gameObject.AddComponent<objSlideOnColliderScript>();
		t.length = 5f;
		t.startSpeed = 1f;
		t.acceleration = 2f;
		t.reelInAcceleration = 2f;
		t.deceleration = 5f;
		t.damageSpeed = 100f;
		// A mask of the wall layer alone, so the tape's cast passes over the item's own collider
		// on ItemLayer and stops only at the wall.
		t.lm = 1 << WallLayer;
		return t;
	}

	// Binoculars whose focus from 100 m to 0 m turns their view from 5 to 20 degrees.
	static tavcsoscript Binoculars(pickupable pick)
	{
		// The scope camera gets a small 64 by 64 texture, and the profile carries a depth-of-field
		// setting; the fov and focus ranges set here fix the zoom values the binocular test
		// checks.
		tavcsoscript s = pick.tavcso = pick.gameObject.AddComponent<tavcsoscript>();
		s.CamR = Child(pick.transform, "camR", Vector3.zero).gameObject.AddComponent<Camera>();
		s.defRt = new RenderTexture(64, 64, 16);
		s.defM = new Material(Shader.Find("Standard"));
		s.R = new Renderer[0];
		s.makeInvisible = pick.gameObject.AddComponent<makeinvisible>();
		s.tavcsoProfile = ScriptableObject.CreateInstance<PostProcessProfile>();
		s.tavcsoProfile.AddSettings<DepthOfField>();
		s.minfocusDistance = 0f;
		s.maxfocusDistance = 100f;
		s.focusDistance = 50f;
		s.focusDistanceSens = 1f;
		s.minfov = 5f;
		s.maxfov = 20f;
		return s;
	}

}
