// The start: Unity, the game's host, is not served, so this program does the host's part. It
// registers the scene, runs frames through the engine stand-in's loop, enters the seed and presses
// new game on the main menu as a user does, and prints what the game computed.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		int seed = 42, frames = 600;
		string save = null, load = null;
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--seed") seed = int.Parse(args[++i]);
			else if (args[i] == "--frames") frames = int.Parse(args[++i]);
			else if (args[i] == "--save") save = args[++i];
			else if (args[i] == "--load") load = args[++i];
		}
		OpenMainMenu(Path.Combine(Path.GetTempPath(), "game-example"));
		if (load != null) LoadGame(load);
		else NewGame(seed);
		Frames(frames);
		if (save != null) SaveGame(save);
		Report();
		// The far terrain's generator thread runs until the program ends, as in the game.
		Environment.Exit(0);
		return 0;
	}

	/// <summary>Starts the game in the folder given (its documents, data and settings), up to the main menu.</summary>
	public static void OpenMainMenu(string home)
	{
		// The game keeps its saves and settings under the user's documents: here the folder given.
		Directory.CreateDirectory(Path.Combine(home, "Documents"));
		Environment.SetEnvironmentVariable("HOME", home);
		Application.persistentDataPath = Path.Combine(home, "persistent");
		Application.dataPath = Path.Combine(home, "data");
		Directory.CreateDirectory(Application.persistentDataPath);
		CopyData(Path.Combine(AppContext.BaseDirectory, "Languages"), Path.Combine(Application.dataPath, "Languages"));
		Engine.RegisterScene(menuhandler.sceneName, Scene.Build);
		Engine.LoadSceneNow(menuhandler.sceneName);
		Engine.RunFrame();
	}

	/// <summary>Types the seed into the main menu's seed field and presses new game.</summary>
	public static void NewGame(int seed)
	{
		menuhandler.s.IFseedTMP.ActivateInputField();
		menuhandler.s.IFseedTMP.text = seed.ToString();
		menuhandler.s.IFseedTMP.DeactivateInputField();
		menuhandler.s.PressedStart();
		Engine.RunFrame();
	}

	/// <summary>Opens the save screen, types the name and presses save.</summary>
	public static void SaveGame(string name)
	{
		menuhandler.s.PressedSaveLoad();
		menuhandler.s.saveScreen.InputFieldSaveName.text = name;
		menuhandler.s.saveScreen.PressedSave();
		// A save of that name exists: the screen asks before it overwrites.
		if (menuhandler.s.saveScreen.ButtonSaveYesNo.activeSelf) menuhandler.s.saveScreen.PressedSaveYes();
	}

	/// <summary>Continues the save of that name from the save screen.</summary>
	public static void LoadGame(string name)
	{
		menuhandler.s.PressedSaveLoad();
		menuhandler.s.saveScreen.Load(pathscript.SaveDataName(name));
		Engine.RunFrame();
	}

	public static void Frames(int n)
	{
		for (int i = 0; i < n; i++) Engine.RunFrame();
	}

	static void Report()
	{
		Console.WriteLine("map: " + menuhandler.s.selectedMapName);
		Vector3d p = mainscript.GlobalFromUnityPos(mainscript.s.player.transform.position);
		Console.WriteLine(string.Format("player: ({0:0.00}, {1:0.00}, {2:0.00})", p.x, p.y, p.z));
		Console.WriteLine("road pieces: " + UnityEngine.Object.FindObjectsOfType<roadscript>().Length);
		Console.WriteLine("places: " + UnityEngine.Object.FindObjectsOfType<poiScript>().Length);
		survivalscript sv = mainscript.s.player.survival;
		Console.WriteLine(string.Format("hp {0:0.0}, food {1:0.0}, water {2:0.0}", sv.hp, sv.food, sv.water));
		Console.WriteLine("distance driven: " + mainscript.DistanceRead());
	}

	static void CopyData(string from, string to)
	{
		if (!Directory.Exists(from)) return;
		Directory.CreateDirectory(to);
		foreach (string f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)), true);
	}
}
