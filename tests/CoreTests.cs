/*
 * Drives the game through TestGame and Program.Frames to check four things: word lookup and label
 * refresh, a menu setting kept across restarts, the stages of the day cycle, and the F9 console.
 * Each test resets the game first, so no state carries from one test to the next.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CoreTests
{
	[Fact]
	public void TheLanguageGivesEachWordFromTheEnglishFileAndRefreshesItsLabels()
	{
		TestGame.MainMenu();
		// Every value of the enum must come back as something other than its own name, so the
		// English file loaded at the menu has to cover them all.
		foreach (ls.w w in Enum.GetValues(typeof(ls.w))) Assert.NotEqual(w.ToString(), ls.l.g(w));
		Assert.Equal("Keep trying", ls.l.g(ls.w.keeptrying));
		var label = new GameObject("label");
		Text text = label.AddComponent<Text>();
		label.AddComponent<languagetext>().w = ls.w.sleep;
		Program.Frames(1);
		Assert.Equal("Sleep", text.text);

		// The label is checked straight after FStart with no frame in between, so FStart itself
		// has to push the new words to labels that already exist.
		File.WriteAllText(pathscript.languagePath() + "Other.txt", "sleep=Alvas\n");
		ls.l.language = "Other";
		ls.l.FStart();
		Assert.Equal("Alvas", text.text);
		// A word the file lacks shows its name.
		Assert.Equal("sit", ls.l.g(ls.w.sit));
	}

	[Fact]
	public void ASettingChangedInTheMenuIsThereOnTheNextStart()
	{
		TestGame.MainMenu();
		settingsscript.toggleClass autoRun = settingsscript.s.tabMisc.toggles.Find(t => t.setting == "BAutoRun");
		Assert.False(settingsscript.s.S.BAutoRun);
		autoRun.toggle.isOn = true;
		Assert.True(settingsscript.s.S.BAutoRun);

		TestGame.MainMenu(true);
		Assert.True(settingsscript.s.S.BAutoRun);
		Assert.True(settingsscript.s.tabMisc.toggles.Find(t => t.setting == "BAutoRun").toggle.isOn);
	}

	[Fact]
	public void TheTimeOfDayRunsFromMorningThroughNoonToNight()
	{
		TestGame.NewGame(1);
		napszakvaltakozas day = napszakvaltakozas.s;
		Assert.True(day.reggeledik && !day.este);
		float t0 = day.t;
		day.dayLength = 0.6f; // an hour in a frame and a half
		Program.Frames(8);
		// Eight frames of 1/60 s with a 0.6 s day length advance t by 8/60/0.6, about 0.222,
		// checked to three places.
		Assert.Equal(t0 + 8f / 60f / 0.6f, day.t, 3);
		Assert.True(!day.reggeledik && !day.esteledik && !day.este && day.daylight == 1f, day.currentTime.ToString());
		Program.Frames(16);
		Assert.True(day.este && day.daylight == 0f && day.sunLight.intensity == 0f, day.currentTime.ToString());
	}

	[Fact]
	public void TheConsoleTogglesASettingByName()
	{
		TestGame.MainMenu();
		kaposztaleves console = kaposztaleves.s;
		Input.SetKey(KeyCode.F9, true);
		Program.Frames(1);
		Input.SetKey(KeyCode.F9, false);
		Assert.True(console.isOpen && console.window.activeSelf);

		console.input.text = "fly";
		console.input.onSubmit.Invoke(console.input.text);
		Assert.True(console.settings.fly);
		console.input.text = "nosuch";
		console.input.onSubmit.Invoke(console.input.text);
		Assert.Contains("Unknown command: nosuch", console.output.text);
		console.input.text = "fly";
		console.input.onSubmit.Invoke(console.input.text);
		Assert.False(console.settings.fly);
	}
}
