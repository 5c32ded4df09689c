using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

public class MapWorldTests
{
	// Lists the maps in the game mode window, picks the named one and starts a new game on it.
	static void NewGameOn(string map)
	{
		gamemodesettingsscript.s.Open();
		gamemodesettingsscript.s.dropdownMap.value = gamemodesettingsscript.s.dropdownMap.options.FindIndex(o => o.text == map);
		Program.NewGame(3);
		Program.Frames(5);
	}

	// A GoldSrc .bsp in the Maps folder: the version, then lump 0 (the entities) as offset and length.
	static void WriteBsp(string file, string entities)
	{
		byte[] text = Encoding.ASCII.GetBytes(entities + "\0");
		using (var w = new BinaryWriter(File.Create(pathscript.mapPath() + "/" + file)))
		{
			w.Write(30); w.Write(12); w.Write(text.Length); w.Write(text);
		}
	}

	static List<string> LoggedExceptions()
	{
		var logged = new List<string>();
		Application.logMessageReceived += (text, trace, type) => { if (type == LogType.Exception) logged.Add(text); };
		return logged;
	}

	[Fact]
	public void BspMapsPutThePlayerOnASpawnPointAndLightTheirLights()
	{
		TestGame.MainMenu();
		Vector3 sceneStart = mainscript.s.player.transform.position;
		WriteBsp("hall.bsp", "{\n\"classname\" \"worldspawn\"\n}\n"
			+ "{\n\"classname\" \"info_player_start\"\n\"origin\" \"100 200 50\"\n}\n"
			+ "{\n\"classname\" \"info_player_start\"\n\"origin\" \"-300 40 10\"\n}\n"
			+ "{\n\"classname\" \"light\"\n\"origin\" \"0 0 100\"\n\"_light\" \"255 128 0 200\"\n}\n");
		WriteBsp("empty.bsp", "{\n\"classname\" \"worldspawn\"\n}\n");
		// Listed whatever the case of its extension, opened as name + ".bsp": on a case-sensitive disk it is missing.
		WriteBsp("Upper.BSP", "{\n\"classname\" \"worldspawn\"\n}\n");
		List<string> exceptions = LoggedExceptions();
		NewGameOn("hall");

		const float scale = 0.022577778f;
		Vector3 p = mainscript.s.player.transform.position;
		Assert.True((p - new Vector3(100f, 50f, 200f) * scale).magnitude < 0.01f || (p - new Vector3(-300f, 10f, 40f) * scale).magnitude < 0.01f, p.ToString());
		Light l = Object.FindObjectsOfType<Light>().Single(x => (x.transform.position - new Vector3(0f, 100f, 0f) * scale).magnitude < 0.01f);
		Assert.Equal(new Color(1f, 128f / 255f, 0f), l.color);
		Assert.Equal(1.25f, l.intensity, 3);

		// A second map loaded without items keeps the first map's items and puts the player on its own spawn point.
		WriteBsp("arena.bsp", "{\n\"classname\" \"worldspawn\"\n}\n{\n\"classname\" \"info_player_deathmatch\"\n\"origin\" \"0 400 0\"\n}\n");
		bspOpenScript bsp = menuhandler.s.currentMainMap.bspOpen;
		GameObject crate = TestGame.Item("crate", p).gameObject;
		bsp.items.Add(crate);
		bsp.Load(pathscript.mapPath(), "arena", false);
		Program.Frames(1);
		Assert.True(crate != null);
		Assert.True((mainscript.s.player.transform.position - new Vector3(0f, 0f, 400f) * scale).magnitude < 0.01f);

		TestGame.MainMenu(true);
		NewGameOn("empty");
		Assert.Equal(menuhandler.mapType.bsp, menuhandler.s.currentMainMap.mapClass.map.tip);
		Assert.Equal(sceneStart, mainscript.s.player.transform.position);

		TestGame.MainMenu(true);
		var errors = new List<string>();
		Application.logMessageReceived += (text, trace, type) => { if (type == LogType.Error) errors.Add(text); };
		NewGameOn("Upper");
		Assert.Equal(!File.Exists(pathscript.mapPath() + "/Upper.bsp"), errors.Any(e => e.Contains("Upper.bsp")));
		Assert.True(napszakvaltakozas.s.started);
		Assert.Empty(exceptions);
	}

	static void WritePng(string name, params Color32[] columns)
	{
		var t = new Texture2D(columns.Length, 2);
		t.SetPixels32(columns.Concat(columns).ToArray());
		File.WriteAllBytes(pathscript.mapPath() + "/" + name, t.EncodeToPNG());
	}

	[Fact]
	public void AnImageMapBuildsItsTerrainTilesFromItsHeightAndColourImages()
	{
		TestGame.MainMenu();
		Color32 black = new Color32(0, 0, 0, 255), white = new Color32(255, 255, 255, 255), red = new Color32(200, 10, 10, 255), blue = new Color32(10, 10, 200, 255);
		WritePng("hill_height.png", black, black, white, white);
		WritePng("hill_color.png", red, red, blue, blue);
		// The image spans 3 pixels of 1000 m, centred on the origin: the tiles around the player reach it.
		gamemodesettingsscript.s.S.map.imageMapPixelSize = 1000f;
		gamemodesettingsscript.s.SaveSettings();
		Scene.farTerrain = true;
		NewGameOn("hill");

		// The tiles are built on the far terrain's thread and applied one a frame.
		mapSettingScript map = menuhandler.s.currentMainMap;
		for (int i = 0; i < 500 && map.farTerrain.moved; i++)
		{
			System.Threading.Thread.Sleep(10);
			Program.Frames(1);
		}
		Assert.False(map.farTerrain.moved);
		var colours = new HashSet<Color>();
		var heights = new List<double>();
		foreach (MeshFilter mf in map.farTerrain.mf)
		{
			for (int i = 0; i < mf.mesh.vertices.Length; i++)
			{
				Vector3d g = mainscript.GlobalFromUnityPos(mf.transform.TransformPoint(mf.mesh.vertices[i]));
				// Vertices near the player are pushed down by up to nearDownPush.
				Assert.InRange(map.terrainSettings.Height(g) - g.y, -0.01, map.farTerrain.nearDownPush + 0.01);
				Assert.Equal(map.imageMapLoad.Texture(g), mf.mesh.colors[i]);
				colours.Add(mf.mesh.colors[i]);
				heights.Add(g.y);
			}
		}
		Assert.Contains((Color)red, colours);
		Assert.Contains((Color)blue, colours);
		Assert.True(heights.Max() - heights.Min() > 90.0);
		// The white end reaches 1500 m east of the centre and no farther.
		Assert.Equal(map.imageMapLoad.maxHeight, map.imageMapLoad.Height(new Vector3d(1400, 0, 0)), 1);
		Assert.Equal(map.imageMapLoad.defHeight, map.imageMapLoad.Height(new Vector3d(1600, 0, 0)));
	}

	// A flickering light as its prefab holds it: one noise layer from dark to full.
	static lightdither Flicker(string name)
	{
		var go = new GameObject(name);
		go.AddComponent<Light>();
		lightdither d = go.AddComponent<lightdither>();
		d.lerp = 100f;
		d.dithers = new List<lightdither.dither> { new lightdither.dither { speed = 1f, speed2 = 2f, maxThershold = 1f, maxValue = 1f } };
		return d;
	}

	// A street lamp in the house prefab: its electronics, its light, and facing a little down.
	static kozlampa LampInTheHouse()
	{
		var lamp = new GameObject("lamp");
		lamp.transform.SetParent(itemdatabase.s.buildings[0].transform, false);
		lamp.transform.localRotation = Quaternion.Euler(20f, 0f, 0f);
		kozlampa k = lamp.AddComponent<kozlampa>();
		k.electronics = lamp.AddComponent<electronicsscript>();
		k.electronics.maxOutput = 1f;
		k.GLight = new GameObject("light");
		k.GLight.transform.SetParent(lamp.transform, false);
		k.LLight = k.GLight.AddComponent<Light>();
		return k;
	}

	[Fact]
	public void LightsFlickerAndStreetLampsOfABuildingLightAtNight()
	{
		TestGame.MainMenu();
		Engine.RegisterScene(menuhandler.sceneName, () => { Scene.Build(); LampInTheHouse(); mainscript.s.kozlampakOn = true; });
		Program.NewGame(42);
		Program.Frames(30);
		Light a = Flicker("a").GetComponent<Light>(), b = Flicker("b").GetComponent<Light>();
		Program.Frames(1);
		var ia = new List<float>();
		var ib = new List<float>();
		for (int i = 0; i < 120; i++)
		{
			Program.Frames(1);
			ia.Add(a.intensity);
			ib.Add(b.intensity);
		}
		Assert.True(ia.Max() - ia.Min() > 0.1f && ib.Max() - ib.Min() > 0.1f);
		Assert.NotEqual(ia, ib);

		kozlampa lamp = Object.FindObjectOfType<kozlampa>();
		Assert.Contains(lamp.GLight, mainscript.s.lights);
		Assert.Equal(0f, lamp.transform.forward.y, 3);
		Assert.False(lamp.GLight.activeSelf);
		// The clock is wound on to 21:36, then to 6:00.
		napszakvaltakozas.s.tekeres = 0.6f;
		Program.Frames(2);
		Assert.True(lamp.GLight.activeSelf);
		napszakvaltakozas.s.tekeres = 0.35f;
		Program.Frames(2);
		Assert.False(lamp.GLight.activeSelf);
	}

	[Fact]
	public void SleepingEightHoursSkipsTheClockAndTheStormsTurnToTheirNightColour()
	{
		TestGame.MainMenu();
		// Eight hours of the 1440-second day, slept in 2 seconds.
		Engine.RegisterScene(menuhandler.sceneName, () => { Scene.Build(); mainscript.s.sleepTimeInGame = 480f; mainscript.s.sleepRealTime = 2f; mainscript.s.sleepGain = 2f; });
		Program.NewGame(42);
		Program.Frames(30);
		List<string> exceptions = LoggedExceptions();
		sandstormscript storm = Object.Instantiate(itemdatabase.s.storms[0], mainscript.s.player.transform.position, Quaternion.identity).GetComponent<sandstormscript>();
		storm.destroyDist = 1e6f;
		storm.nightColor = Color.blue;
		// The clock is wound on to 14:24.
		napszakvaltakozas.s.tekeres = 0.3f;
		Program.Frames(2);
		Color day = storm.bigParticleSystem.main.startColor.color;
		Assert.NotEqual(Color.blue, day);

		Input.SetKey(KeyCode.V, true);
		for (int i = 0; i < 120 && !mainscript.s.sleeping; i++) Program.Frames(1);
		Input.SetKey(KeyCode.V, false);
		float t = napszakvaltakozas.s.t;
		for (int i = 0; i < 300 && mainscript.s.sleeping; i++) Program.Frames(1);
		Assert.False(mainscript.s.sleeping);
		// A frame of sleep is four minutes of the day.
		Assert.InRange((napszakvaltakozas.s.t - t) * 24f, 7.999f, 8.1f); // float sums of the clock fall a hair short of 8
		Assert.Equal(Color.blue, storm.bigParticleSystem.main.startColor.color);
		Assert.Empty(exceptions);
		// On to 10:24 the next morning.
		napszakvaltakozas.s.tekeres = 0.5f;
		Program.Frames(2);
		Assert.Equal(day, storm.bigParticleSystem.main.startColor.color);
	}
}
