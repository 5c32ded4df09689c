using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The game's state is static (the singletons, the engine's objects): tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the example does, in a folder of its own, without the far terrain's thread.</summary>
public static class TestGame
{
	public static string Home;

	/// <summary>Starts afresh, in a new folder unless sameFolder (to load what the last game saved).</summary>
	public static void MainMenu(bool sameFolder = false)
	{
		Engine.DestroyAll();
		Input.ResetAll();
		// Packets a lobby of the last test left in the loopback are not this game's.
		while (Steamworks.SteamNetworking.IsP2PPacketAvailable(out uint size)) Steamworks.SteamNetworking.ReadP2PPacket(new byte[size], size, out _, out _);
		Scene.farTerrain = false;
		if (!sameFolder || Home == null) Home = Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName());
		Program.OpenMainMenu(Home);
	}

	public static void NewGame(int seed, int frames = 30)
	{
		MainMenu();
		Program.NewGame(seed);
		Program.Frames(frames);
	}

	/// <summary>Holds a key for some frames, lets it go and runs some more.</summary>
	public static void Press(KeyCode key, int frames = 1, int after = 1)
	{
		Input.SetKey(key, true);
		Program.Frames(frames);
		Input.SetKey(key, false);
		Program.Frames(after);
	}

	// A loose item as its prefab holds it: body, collider, mass, save entry and pickup; spawned, then given a save key.
	public static pickupable Item(string name, Vector3 pos, float mass = 2f)
	{
		GameObject prefab = Engine.CreatePrefab(name);
		prefab.layer = 9; // the item layer
		prefab.AddComponent<Rigidbody>();
		prefab.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.4f);
		prefab.AddComponent<massScript>().mass = mass;
		prefab.AddComponent<tosaveitemscript>();
		pickupable pr = prefab.AddComponent<pickupable>();
		pr.canInventory = true;
		pr.cols = new List<layerScript> { prefab.AddComponent<layerScript>() };
		GameObject go = Object.Instantiate(prefab, pos, Quaternion.identity);
		return savedatascript.s.InitAfterSpawn(go, savedatascript.s.GetNewKey()).P;
	}
}
