/*
 * Exercises saving and loading through files. It covers autosave slot rotation, a named save
 * overwritten only after confirmation, and the save screen's paging, deletion and last-save
 * marking. It also reads save files back, refuses a file of another type, keeps the placeholder
 * thumbnail, and round-trips the records for meters, scales, far items and outfits. Most tests
 * start a new game with seed 2, write saves through Program.SaveGame or the save screen, and read
 * them back with pathscript.LoadBinary. SavedTime lets the autosave test poll a slot without
 * waiting for a write to finish.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using UnityEngine;
using Xunit;

public class SaveJobTests
{
	// The time of day a save holds, or -1 while it is missing or still being written.
	static float SavedTime(string name)
	{
		// LoadBinary gives null for a missing or half-written file, which becomes -1.
		savedata d = pathscript.LoadBinary<savedata>(pathscript.SaveDataName(name));
		return d == null ? -1f : d.time;
	}

	[Fact]
	public void AutosavesTakeTheThreeSlotsInTurnAndANamedSaveIsOverwrittenOnlyWhenConfirmed()
	{
		TestGame.NewGame(2);
		fpscontroller player = mainscript.s.player;
		// Ground under the player, and the hub's autosave timing as a scene would set it.
		var ground = new GameObject("ground");
		ground.AddComponent<BoxCollider>().size = new Vector3(50f, 1f, 50f);
		ground.transform.position = player.transform.position + Vector3.down * 1.2f;
		// With a half-second interval, autosaves come often enough to see four within the
		// 300-frame loop.
		mainscript.s.autoSaveInterval = 0.5f;
		mainscript.s.canAutosaveTime = 0.2f;
		float[] seen = new float[4];
		int count = 0;
		// Polls slot 1 every frame and stops at four distinct save times or after 300 frames.
		for (int f = 0; f < 300 && count < 4; f++)
		{
			Program.Frames(1);
			// Gives the save writer time between polls.
			Thread.Sleep(2);
			float t = SavedTime(pathscript.autosaveName1);
			// A time is recorded only when it differs from the last one seen, so a save that is
			// read several times counts once.
			if (t >= 0f && (count == 0 || t != seen[count - 1])) seen[count++] = t;
		}
		Assert.Equal(4, count);
		// Waits for the last write to settle before reading all three slots.
		Thread.Sleep(200);
		// The newest in the first slot, the two before it moved down, the oldest dropped.
		Assert.Equal(new[] { seen[3], seen[2], seen[1] }, new[] { pathscript.autosaveName1, pathscript.autosaveName2, pathscript.autosaveName3 }.Select(SavedTime));

		Program.SaveGame("mine");
		Vector3 first = player.transform.position;
		player.Teleport(first + new Vector3(4f, 0f, 0f));
		newSaveScreenScript screen = menuhandler.s.saveScreen;
		screen.TextSaveNameInput.text = "mine";
		screen.PressedSave();
		// Saving under an existing name only asks for confirmation, so until Yes the file still
		// holds the first position.
		Assert.True(screen.ButtonSaveYesNo.activeSelf);
		Assert.Equal(first.x, pathscript.LoadBinary<savedata>(pathscript.SaveDataName("mine")).player.pos.x, 3);
		screen.PressedSaveYes();
		// After Yes the file holds the new x, 4 further on, and "mine" becomes the last save.
		Assert.Equal(first.x + 4f, pathscript.LoadBinary<savedata>(pathscript.SaveDataName("mine")).player.pos.x, 3);
		Assert.Equal("mine", mainscript.GetLastSaveName());
	}

	[Fact]
	public void TheSaveScreenPagesSavesInDateOrderDeletesOneAndMarksOneAsTheLast()
	{
		TestGame.NewGame(2);
		// Names that sort as text in date order, listed here in shuffled order.
		string[] names = { "24_05_01_1200", "24_01_01_1200", "24_07_01_1200", "24_03_01_1200", "24_02_01_1200", "24_06_01_1200", "24_04_01_1200" };
		foreach (string n in names) Program.SaveGame(n);
		string[] sorted = names.OrderBy(n => n).ToArray();

		TestGame.MainMenu(true);
		newSaveScreenScript screen = menuhandler.s.saveScreen;
		screen.ColorLastSaveName = Color.red;
		menuhandler.s.PressedSaveLoad();
		Assert.Equal(7, screen.saveCount);
		// Seven saves and six buttons, so the first page shows the six oldest.
		Assert.Equal(sorted.Take(6), screen.ButtonNameTexts.Select(t => t.text));
		screen.ScrollFast(false);
		// Scrolling forward moves the page by two, so sorted[2] to sorted[6] fill five buttons and
		// the sixth button is hidden.
		Assert.Equal(sorted.Skip(2), screen.ButtonNameTexts.Take(5).Select(t => t.text));
		Assert.False(screen.ButtonGameObjects[5].activeSelf);

		// Slot 0 on this page is sorted[2], which the delete removes from disk and from the list.
		screen.SelectSlot(0);
		screen.PressedDelete();
		screen.PressedDeleteYes();
		Assert.False(File.Exists(pathscript.SaveDataName(sorted[2])));
		Assert.Equal(6, screen.saveCount);
		Assert.DoesNotContain(sorted[2], screen.ButtonNameTexts.Select(t => t.text));

		screen.SelectSlot(1);
		screen.PressedSetActive();
		// Setting slot 1 active makes it the last save and colours only that button with
		// ColorLastSaveName.
		Assert.Equal(screen.ButtonNameTexts[1].text, mainscript.GetLastSaveName());
		Assert.Equal(Color.red, screen.ButtonNameTexts[1].color);
		Assert.Equal(1, screen.ButtonNameTexts.Count(t => t.color.Equals(Color.red)));
	}

	[Fact]
	public void ASaveLoadsBackWhileAFileHoldingATypeNoSaveHoldsIsRefused()
	{
		TestGame.NewGame(2);
		Program.SaveGame("kept");
		savedata kept = pathscript.LoadBinary<savedata>(pathscript.SaveDataName("kept"));
		Assert.Equal(savedatascript.s.data.itemData.items.Count, kept.itemData.items.Count);
		Assert.Equal(mainscript.s.player.transform.position.x, kept.player.pos.x, 3);
		Assert.NotNull(pathscript.LoadBinary<saveproperties>(pathscript.SavePropertiesName("kept")));

		string other = pathscript.SaveDataName("other");
		// A file holding a serialized System.Version must load as null rather than as an object.
		using (FileStream f = File.Create(other)) new BinaryFormatter().Serialize(f, new System.Version(1, 2));
		Assert.Null(pathscript.LoadBinary<object>(other, false));
	}

	[Fact]
	public void AnAutosaveWithoutAPictureKeepsTheSharedPlaceholderOverRereads()
	{
		TestGame.NewGame(2);
		newSaveScreenScript screen = menuhandler.s.saveScreen;
		screen.spriteNoImage = Sprite.Create(new Texture2D(2, 2), new Rect(0f, 0f, 2f, 2f), Vector2.one * 0.5f);
		Program.SaveGame(pathscript.autosaveName1);
		// Removes the autosave's thumbnail, so the screen must fall back to the placeholder
		// sprite.
		File.Delete(pathscript.SaveThumbnailName(pathscript.autosaveName1));
		screen.Refresh();
		screen.Refresh();
		Program.Frames(1);
		Assert.True(screen.spriteNoImage != null);
		// After two refreshes, the shared placeholder sprite still exists and is the one shown for
		// the autosave.
		Assert.Same(screen.spriteNoImage, screen.ButtonAutoSaveImage[0].sprite);
	}

	[Fact]
	public void RecordsSavedWithoutEntriesLoadAndFarItemsComeInOnce()
	{
		TestGame.NewGame(2);
		// A dashboard saved with its counter only, loaded once it has a needle too.
		meterscript meter = new GameObject("dash").AddComponent<meterscript>();
		meter.mutatok = new List<meterscript.meterstuff>();
		meter.szamlapok = new List<meterscript.szamlap> { new meterscript.szamlap { tipus = "km", value = 123f } };
		// The record is made while the meter has only its km counter, and a needle is added
		// afterwards. Loading must still restore the counter to 123.
		save_meterscript saved = new save_meterscript(meter, 1);
		meter.mutatok.Add(new meterscript.meterstuff { tipus = "speed" });
		meter.szamlapok[0].value = 0f;
		saved.Load(meter);
		Assert.Equal(123f, meter.szamlapok[0].value);

		// Scales saved from an empty list leave the scale there is.
		var scale = new randomScaleScript.cscale { scale = Vector3.one * 2f };
		// A record built from an empty array leaves the target's scale of 2 unchanged.
		new save_randomScale(new randomScaleScript.cscale[0], 1, 0).Load(new[] { scale });
		Assert.Equal(Vector3.one * 2f, scale.scale);

		// Two items kept far away go into the save data once each, also into a bucket read without an item list.
		var far = new itemDataClass();
		// Two items about 5000 units out, 10 apart.
		far.items.Add(new save_item(9001, 0, new Vector3d(5000, 0, 5000), Vector3.zero));
		far.items.Add(new save_item(9002, 0, new Vector3d(5010, 0, 5000), Vector3.zero));
		int before = savedatascript.s.data.itemData.items.Count;
		savedatascript.s.AddToFarStuff(far);
		// Each far item is added exactly once.
		Assert.Equal(before + 2, savedatascript.s.data.itemData.items.Count);
		// Append onto a bucket whose list is null must create the list and take both items.
		var bucket = new itemDataClass { items = null };
		bucket.Append(far);
		Assert.Equal(2, bucket.items.Count);
	}

	[Fact]
	public void AModelsOutfitComesBackFromItsRecord()
	{
		TestGame.NewGame(2);
		playermodeloutfitscript Model()
		{
			var m = new GameObject("model").AddComponent<playermodeloutfitscript>();
			// Two characters, each with a single outfit segment.
			for (int c = 0; c < 2; c++) m.characters.Add(new playermodeloutfitscript.character { model = new GameObject("character"), ch = new playermodeloutfitscript.outfit { segments = new[] { new playermodeloutfitscript.segment() } } });
			return m;
		}
		playermodeloutfitscript dressed = Model(), other = Model();
		dressed.SetData(1, new[] { true }, new[] { new Color(0.2f, 0.4f, 0.6f, 1f) });
		// The dressed model's record, loaded onto a fresh model, restores character 1 with its
		// segment's enabled flag and colour.
		new save_outfit(dressed, 7).Load(other);
		Assert.Equal(1, other.selectedCharacter);
		Assert.True(other.characters[1].ch.segments[0].BEnabled);
		Assert.Equal(new Color(0.2f, 0.4f, 0.6f, 1f), other.characters[1].ch.segments[0].Ccolor);
	}
}
