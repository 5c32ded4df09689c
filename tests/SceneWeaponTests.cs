using System.Collections.Generic;
using AlletraSteamP2PBase;
using UnityEngine;
using Xunit;

public class SceneWeaponTests
{

	[Fact]
	public void EscapeOpensThePauseMenuWhoseSaveScreenOpensOverItAndEscapeContinues()
	{
		TestGame.NewGame(42);
		menuhandler m = menuhandler.s;
		TestGame.Press(KeyCode.Escape, 1, 2);
		Assert.True(mainscript.s.pauseMenuOpen);
		Assert.True(m.Menu.activeSelf);

		m.PressedSaveLoad();
		Program.Frames(1);
		Assert.True(m.SaveLoadObject.activeSelf);
		Assert.False(m.Menu.activeSelf);
		m.saveScreen.InputFieldSaveName.text = "";
		Program.Frames(1);
		Assert.False(m.saveScreen.ButtonSave.activeSelf);
		m.saveScreen.InputFieldSaveName.text = "my save";
		Program.Frames(1);
		Assert.True(m.saveScreen.ButtonSave.activeSelf);
		m.saveScreen.PressedSave();
		Assert.True(System.IO.File.Exists(pathscript.SaveDataName("my save")));
		m.saveScreen.PressedBack();
		Program.Frames(1);
		Assert.True(m.Menu.activeSelf);

		TestGame.Press(KeyCode.Escape, 1, 2);
		Assert.False(mainscript.s.pauseMenuOpen);
		Assert.False(m.Menu.activeSelf);
	}

	[Fact]
	public void ThePlayersLookAndSensorsMeetOnlyWhatIsOutsideTheBody()
	{
		TestGame.NewGame(42);
		fpscontroller p = mainscript.s.player;
		Transform cam = p.Cam.transform;
		// Facing along z: the stand-in's colliders are their world-axis bounds, so the wall lies square.
		p.Teleport(p.transform.position, Vector3.zero);
		var wall = new GameObject("wall").AddComponent<BoxCollider>();
		wall.size = new Vector3(4f, 4f, 0.2f);
		wall.transform.SetPositionAndRotation(cam.position + cam.forward * 3f, cam.rotation);
		Program.Frames(1);
		Assert.Equal(2.9f, (p.lookPoint - cam.position).magnitude, 2);

		Object.Destroy(wall.gameObject);
		p.Teleport(p.transform.position + new Vector3(0f, 10f, 0f), Vector3.zero);
		TestGame.Press(KeyCode.LeftControl, 30, 2);
		Assert.False(p.grounded.sensed);
		Program.Frames(30);
		Assert.Equal(1f, p.duckValue);
	}

	// A loaf of six slices, in the item database as the spawned copy is made from it.
	static GameObject Loaf()
	{
		GameObject prefab = Engine.CreatePrefab("loaf");
		prefab.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
		prefab.AddComponent<Rigidbody>();
		prefab.AddComponent<massScript>();
		tosaveitemscript save = prefab.AddComponent<tosaveitemscript>();
		ediblescript food = save.food = prefab.AddComponent<ediblescript>();
		food.tosave = save;
		food.spawnIfShot = true;
		food.parts = new GameObject[6];
		for (int i = 0; i < 6; i++)
		{
			food.parts[i] = new GameObject("slice " + i);
			food.parts[i].transform.SetParent(prefab.transform, false);
		}
		save.id = itemdatabase.s.items.Count;
		itemdatabase.s.items.Add(prefab);
		return prefab;
	}

	static void AssertHalves()
	{
		ediblescript[] halves = Object.FindObjectsOfType<ediblescript>();
		Assert.Equal(2, halves.Length);
		Assert.All(halves, h => Assert.Equal(3, h.index));
		foreach (ediblescript h in halves)
		{
			Object.Destroy(h.gameObject);
		}
		Program.Frames(1);
	}

	[Fact]
	public void AHitSplitsFoodPicksTheSurfacesEffectAndDamagesAnotherPlayer()
	{
		TestGame.NewGame(42);
		fpscontroller p = mainscript.s.player;
		var effects = new ParticleSystem[7];
		for (int i = 0; i < effects.Length; i++)
		{
			effects[i] = new GameObject("hit effect " + i).AddComponent<ParticleSystem>();
		}
		mainscript.s.Particles = effects;
		// A gun as its prefab holds it: the barrel's rounds; here standing 5 m above the player.
		weaponscript gun = new GameObject("gun").AddComponent<weaponscript>();
		gun.ammo = new GameObject("rounds").AddComponent<ammoscript>();
		gun.ammo.transform.SetParent(gun.transform, false);
		gun.ammo.max = 6f;
		gun.ammo.SetIntAmmo(6);
		gun.transform.position = p.transform.position + new Vector3(0f, 5f, 0f);
		Vector3 ahead = gun.transform.position + gun.transform.forward * 2f;

		// A shot loaf splits in two, sharing its six slices; so does one struck by a melee swing
		// (the animation opens its hit window), and the halves are not struck again.
		GameObject prefab = Loaf();
		GameObject loaf = Object.Instantiate(prefab, ahead, Quaternion.identity);
		savedatascript.s.InitAfterSpawn(loaf, savedatascript.s.GetNewKey());
		Program.Frames(1);
		gun.Shoot();
		AssertHalves();
		meleeweaponscript knife = new GameObject("knife").AddComponent<meleeweaponscript>();
		knife.transform.position = ahead;
		loaf = Object.Instantiate(prefab, ahead, Quaternion.identity);
		savedatascript.s.InitAfterSpawn(loaf, savedatascript.s.GetNewKey());
		p.meleeWeaponHandle.Attack(knife);
		p.meleeWeaponHandle.AttackStart();
		Program.Frames(3);
		p.meleeWeaponHandle.AttackEnd();
		Object.Destroy(knife.gameObject);
		AssertHalves();

		var wall = new GameObject("wall").AddComponent<BoxCollider>();
		wall.size = new Vector3(2f, 2f, 0.2f);
		wall.transform.position = ahead;
		Vector3 hitPoint = ahead - gun.transform.forward * 0.1f;
		foreach (KeyValuePair<string, mainscript.particle> surface in new Dictionary<string, mainscript.particle> { { "Wood", mainscript.particle.wood }, { "Metal", mainscript.particle.spark } })
		{
			wall.gameObject.tag = surface.Key;
			gun.Shoot();
			Assert.Equal(hitPoint, effects[(int)surface.Value].transform.position);
		}
		Object.Destroy(wall.gameObject);
		Program.Frames(1);
		gun.Shoot();
		Assert.Equal(hitPoint, effects[(int)mainscript.particle.spark].transform.position);
		Assert.Equal(Vector3.zero, effects[(int)mainscript.particle.sand].transform.position);

		// Hosted, the player comes back through the loopback lobby as a second player, whose body
		// (the prefab's radius) takes hits once its colliders wake, 3 s after it appears. The gun,
		// held by the player, shoots at it from 2 m.
		syncScript.s.playerPrefab.GetComponent<mpplayerscript>().minBodyRadius = 0.3f;
		syncScript.s.playerPrefab.GetComponent<mpplayerscript>().maxBodyRadius = 0.3f;
		networkingScript.s.menu.APressedHost();
		Program.Frames(200);
		mpplayerscript other = syncScript.s.GetPlayerBySteamID(syncScript.OwnID()).mpscript;
		gun.transform.SetParent(p.transform, true);
		gun.transform.position = other.CBody.bounds.center + new Vector3(0f, 0f, 2f);
		gun.transform.LookAt(other.CBody.bounds.center);
		// Damage taken reaches hp at the player prefab's pace.
		p.survival.delaySpeed = 2f;
		float hp = p.survival.hp;
		gun.Shoot();
		Program.Frames(60);
		Assert.True(p.survival.hp < hp - 5f, p.survival.hp.ToString());
	}
}
