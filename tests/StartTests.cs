/*
 * Checks that a new game from the main menu builds its world from the seed: the same seed gives
 * the same roads and another seed gives different ones. It also checks that a saved game reloads
 * with the player where it stood.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void NewGameFromTheMainMenuBuildsTheSeedsWorld()
	{
		TestGame.NewGame(42);
		Assert.False(DataFromMenuScript.s.mainmenu);
		Assert.Equal(42, menuhandler.s.currentMainMap.seed);
		// Sorted by x and then z, so the lists compare regardless of the order FindObjectsOfType
		// returns the roads in.
		var roads = Object.FindObjectsOfType<roadscript>().Select(r => r.transform.position).OrderBy(p => p.x).ThenBy(p => p.z).ToList();
		Assert.NotEmpty(roads);
		Assert.NotEmpty(Object.FindObjectsOfType<poiScript>());

		TestGame.NewGame(42);
		var again = Object.FindObjectsOfType<roadscript>().Select(r => r.transform.position).OrderBy(p => p.x).ThenBy(p => p.z).ToList();
		Assert.Equal(roads, again);

		TestGame.NewGame(7);
		var other = Object.FindObjectsOfType<roadscript>().Select(r => r.transform.position).OrderBy(p => p.x).ThenBy(p => p.z).ToList();
		Assert.NotEqual(roads, other);
	}

	[Fact]
	public void ASavedGameLoadsWithThePlayerWhereItWas()
	{
		TestGame.NewGame(5);
		mainscript.s.player.Teleport(new Vector3(12f, 3f, -7f));
		Program.Frames(1);
		// Both positions are taken in global coordinates and must agree within 0.01.
		Vector3d saved = mainscript.GlobalFromUnityPos(mainscript.s.player.transform.position);
		Program.SaveGame("t");
		Program.Frames(2);

		TestGame.MainMenu(true);
		Program.LoadGame("t");
		Program.Frames(5);
		Vector3d loaded = mainscript.GlobalFromUnityPos(mainscript.s.player.transform.position);
		Assert.True((loaded - saved).magnitude < 0.01, loaded.x + " " + loaded.y + " " + loaded.z);
	}
}
