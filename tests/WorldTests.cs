using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

public class WorldTests
{
	// Lists the maps in the game mode window, picks the named one and starts a new game on it.
	static void NewGameOn(string map)
	{
		gamemodesettingsscript.s.Open();
		gamemodesettingsscript.s.dropdownMap.value = gamemodesettingsscript.s.dropdownMap.options.FindIndex(o => o.text == map);
		Program.NewGame(3);
		Program.Frames(5);
	}

	[Fact]
	public void ANewGameOnABspMapLoadsItsEntities()
	{
		TestGame.MainMenu();
		// A GoldSrc .bsp: the version, then lump 0 (the entities) as offset and length.
		byte[] text = Encoding.ASCII.GetBytes("{\n\"classname\" \"worldspawn\"\n}\n{\n\"classname\" \"info_player_start\"\n\"origin\" \"100 200 50\"\n}\n\0");
		byte[] bsp = new byte[12].Concat(text).ToArray();
		bsp[0] = 30; bsp[4] = 12; bsp[8] = (byte)text.Length;
		File.WriteAllBytes(pathscript.mapPath() + "/box.bsp", bsp);
		NewGameOn("box");

		mapSettingScript map = menuhandler.s.currentMainMap;
		Assert.Equal(menuhandler.mapType.bsp, map.mapClass.map.tip);
		Assert.NotNull(GameObject.Find("worldspawn").GetComponent<visszarako>());
		Vector3 start = new Vector3(100f, 50f, 200f) * 0.022577778f;
		Assert.Equal("info_player_start", map.bspOpen.selectedPlayerStart.name);
		Assert.True((map.bspOpen.playerStart.transform.position - start).magnitude < 0.01f, map.bspOpen.playerStart.transform.position.ToString());
	}

	[Fact]
	public void ANewGameOnAnImageMapTakesTheGroundFromItsImages()
	{
		TestGame.MainMenu();
		WritePng("hill_height.png", new Color32(51, 51, 51, 255));
		WritePng("hill_color.png", new Color32(200, 10, 10, 255));
		NewGameOn("hill");

		mapSettingScript map = menuhandler.s.currentMainMap;
		Assert.Equal(menuhandler.mapType.image, map.mapClass.map.tip);
		// Grey 0.2 of the default 100 metres.
		Assert.Equal(20.0, map.terrainSettings.Height(new Vector3d(1, 0, 1)), 2);
		Assert.Equal((Color)new Color32(200, 10, 10, 255), map.imageMapLoad.Texture(new Vector3d(1, 0, 1)));
	}

	static void WritePng(string name, Color32 c)
	{
		var t = new Texture2D(4, 4);
		t.SetPixels32(Enumerable.Repeat(c, 16).ToArray());
		File.WriteAllBytes(pathscript.mapPath() + "/" + name, t.EncodeToPNG());
	}
}
