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
}
