/*
 * Checks that a save comes back, from the save screen and from Continue, with its held and stored
 * items. The loaded game must keep running and must stream far items out and back in. The settings
 * screen's controls must take effect and survive a restart through settings.json. SaveWithItems
 * builds the item prefabs, plays a new game, fills two inventory slots, saves and returns to the
 * menu. It also registers a menu scene builder so the prefabs exist again for the load, and
 * AssertLoadedAndRunning then checks the loaded state. Set changes one control on the misc tab by
 * its setting key.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using Xunit;

public class LoadSettingsTests
{
	// A crate and a bottle as the item database holds them: items 0 and 1 on the item layer.
	static void Items()
	{
		foreach (string name in new[] { "Crate", "Bottle" })
		{
			GameObject prefab = Engine.CreatePrefab(name);
			prefab.layer = 9;
			prefab.AddComponent<Rigidbody>();
			prefab.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.4f);
			prefab.AddComponent<massScript>().mass = 2f;
			// The id is the database index the prefab takes on the next line, so the crate is 0
			// and the bottle is 1.
			prefab.AddComponent<tosaveitemscript>().id = itemdatabase.s.items.Count;
			pickupable p = prefab.AddComponent<pickupable>();
			p.canInventory = true;
			p.cols = new List<layerScript> { prefab.AddComponent<layerScript>() };
			itemdatabase.s.items.Add(prefab);
		}
	}

	/// <summary>A new game saved under "items" with the bottle in slot 1 and the crate in the hand (slot 0), then the main menu.</summary>
	static void SaveWithItems()
	{
		TestGame.MainMenu();
		// The registered builder adds the two prefabs whenever the menu scene is built, so saved
		// ids 0 and 1 resolve after the menu reloads. It is registered again after returning to
		// the menu at the end.
		Engine.RegisterScene(menuhandler.sceneName, () => { Scene.Build(); Items(); });
		Items();
		Program.NewGame(11);
		Program.Frames(30);
		fpscontroller p = mainscript.s.player;
		// Switches to slot 1 before the first pickup so the bottle lands there. Slot 0 is selected
		// last, so the crate stays in hand.
		p.InvSwitchTo(1, true);
		p.Pickup(mainscript.s.Spawn(itemdatabase.s.items[1]).GetComponent<pickupable>());
		p.InvSwitchTo(0, true);
		p.Pickup(mainscript.s.Spawn(itemdatabase.s.items[0]).GetComponent<pickupable>());
		Program.SaveGame("items");
		TestGame.MainMenu(true);
		Engine.RegisterScene(menuhandler.sceneName, () => { Scene.Build(); Items(); });
	}

	/// <summary>The loaded game runs on: the load is over, time runs, food falls, the items are back.</summary>
	static void AssertLoadedAndRunning()
	{
		Program.Frames(2);
		fpscontroller p = mainscript.s.player;
		float food = p.survival.food;
		// 120 frames must lower food by more than 0.05, which shows that game time runs after the
		// load.
		Program.Frames(120);
		Assert.False(DataFromMenuScript.s.load);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(p.survival.food < food - 0.05f, food + " " + p.survival.food);
		Assert.Equal("Crate(Clone)", p.pickedUp.name);
		// The held crate and inventory slot 0 must be the same object.
		Assert.Same(p.pickedUp, p.inventory[0]);
		Assert.Equal("Bottle(Clone)", p.inventory[1].name);
	}

	[Fact]
	public void ASaveLoadedFromTheSaveScreenRunsOnWithItsItemsAndStreamsThem()
	{
		SaveWithItems();
		Program.LoadGame("items");
		AssertLoadedAndRunning();

		// The crate dropped at the start goes when the player is far and comes back with it.
		fpscontroller p = mainscript.s.player;
		uint crate = p.pickedUp.tosave.idInSave;
		Vector3 start = p.transform.position;
		p.Drop();
		// Dropped and left 1500 units behind, the crate leaves the live item table. Returning to
		// the start brings it back under the same save id.
		p.Teleport(start + new Vector3(1500f, 0f, 0f));
		Program.Frames(90);
		Assert.False(savedatascript.s.items.ContainsKey(crate));
		p.Teleport(start);
		Program.Frames(90);
		Assert.True(savedatascript.s.items.ContainsKey(crate));
	}

	[Fact]
	public void ContinueLoadsTheLastSaveAndAMissingSaveLeavesTheMenu()
	{
		SaveWithItems();
		menuhandler.s.PressedContinueMainMenu();
		AssertLoadedAndRunning();

		TestGame.MainMenu(true);
		// With the last save's file deleted, Continue has nothing to load, and the game stays on
		// the main menu with no load pending. A new game with seed 3 still starts normally
		// afterwards.
		File.Delete(mainscript.GetLastSavePath());
		menuhandler.s.PressedContinueMainMenu();
		Program.Frames(2);
		Assert.True(DataFromMenuScript.s.mainmenu);
		Assert.False(DataFromMenuScript.s.load);
		Program.NewGame(3);
		Program.Frames(2);
		Assert.Equal(3, menuhandler.s.currentMainMap.seed);
	}

	static void Set(string setting, object value)
	{
		settingsscript.tabClass tab = settingsscript.s.tabMisc;
		// The boxed value's type picks the control: bool sets a toggle, float sets a slider, and
		// anything else is unboxed as int for a dropdown. Dropdown values must therefore be passed
		// as int, or the unboxing cast throws.
		if (value is bool b) tab.toggles.Find(t => t.setting == setting).toggle.isOn = b;
		else if (value is float f) tab.sliders.Find(t => t.setting == setting).slider.value = f;
		else tab.dropdowns.Find(t => t.setting == setting).dropdown.value = (int)value;
	}

	[Fact]
	public void TheSettingsScreensCheckboxesSlidersAndChoicesAreAppliedAndKept()
	{
		TestGame.MainMenu();
		var probe = new GameObject("probe").AddComponent<ReflectionProbe>();
		// A probe carrying reflectionsscript, so the reflection toggle has a probe to switch off.
		probe.gameObject.AddComponent<reflectionsscript>();
		Program.Frames(1);
		Set("BPostProcessing", false);
		Set("BReflection", false);
		Set("BAntialiasing", false);
		// Draw distance 0 shows up in the next game as a disabled far camera.
		Set("FDrawDistance", 0f);
		Set("FMouseSensXY", 2f);
		// ILUT choice 2 comes back as the sepia LUT, and IRenderingPath choice 1 comes back as
		// deferred shading, as the new game below checks.
		Set("ILUT", 2);
		Set("IRenderingPath", 1);
		PostProcessLayer layer = mainscript.s.player.Cam.GetComponent<PostProcessLayer>();
		Assert.False(mainscript.s.PPVMAIN.enabled || probe.enabled || QualitySettings.realtimeReflectionProbes);
		Assert.Equal(PostProcessLayer.Antialiasing.None, layer.antialiasingMode);

		// Kept in settings.json: the next start's game applies them.
		TestGame.MainMenu(true);
		Program.NewGame(1);
		Program.Frames(30);
		fpscontroller p = mainscript.s.player;
		Assert.False(mainscript.s.PPVMAIN.enabled || p.farCamera.enabled);
		Assert.Equal(PostProcessLayer.Antialiasing.None, p.Cam.GetComponent<PostProcessLayer>().antialiasingMode);
		Assert.Equal(RenderingPath.DeferredShading, p.Cam.renderingPath);
		p.ppc.PMain.TryGetSettings(out ColorGrading grading);
		Assert.Equal(GradingMode.External, grading.gradingMode.value);
		Assert.Same(p.ppc.LutSepia, grading.ldrLut.value);
		float yaw = p.BodyRot.eulerAngles.y;
		Input.SetAxis("Mouse X", 10f);
		Program.Frames(1);
		Input.SetAxis("Mouse X", 0f);
		// Mouse sensitivity 2 doubles one frame of mouse X 10 into 20 degrees of yaw.
		Assert.Equal(20f, Mathf.DeltaAngle(yaw, p.BodyRot.eulerAngles.y), 2);

		TestGame.MainMenu(true);
		// After the restart, the menu's toggle still shows the saved off state.
		Assert.False(settingsscript.s.tabMisc.toggles.Find(t => t.setting == "BPostProcessing").toggle.isOn);
		Set("BPostProcessing", true);
		Set("BReflection", true);
		Set("BAntialiasing", true);
		Assert.True(mainscript.s.PPVMAIN.enabled && QualitySettings.realtimeReflectionProbes);
		Assert.Equal(PostProcessLayer.Antialiasing.TemporalAntialiasing, mainscript.s.player.Cam.GetComponent<PostProcessLayer>().antialiasingMode);
	}
}
