/*
 * Checks how the world is generated and streamed around the player: road chunks and their main
 * paths, the nearest point on a road, place points, the grid tool, start houses, far terrain
 * tiles, dungeons, world recentring, sandstorms, birds, planes and holiday decorations. Positions
 * are compared in global Vector3d coordinates, converted with mainscript.GlobalFromUnityPos, so
 * the results do not depend on where the Unity origin currently is. Helpers that build a map or
 * scene register a builder with Engine.RegisterScene before starting the game, so the new game's
 * scene includes it. Tests that compare places turn recentring off, so those places stay where
 * they were.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class WorldJobTests
{
	static List<Vector3d> Places<T>() where T : Component
	{
		// Returns the global position of every live object of type T. Destroyed objects are not
		// returned, so the list shrinks when places are removed.
		return Object.FindObjectsOfType<T>().Select(c => mainscript.GlobalFromUnityPos(c.transform.position)).ToList();
	}

	static double Flat(Vector3d a, Vector3d b)
	{
		// Copies b's height into a, so only the x and z distance counts. Roads and places follow
		// the terrain's height, which would otherwise skew the comparison.
		a.y = b.y;
		return (a - b).magnitude;
	}

	// Same seed same network, other seed other: StartTests. Recentering (its own test below) is off
	// here, so the places compared stay put.
	[Fact]
	public void RoadPiecesAreAddedAheadOfThePlayerAndRemovedBehind()
	{
		TestGame.NewGame(42);
		// Turns recentring off for this test, as the comment above explains.
		kaposztaleves.s.settings.visszarakas = false;
		Vector3d start = mainscript.GlobalFromUnityPos(mainscript.s.player.transform.position);
		// The point 7000 m ahead along z is far enough that no road piece is near it at the start.
		Vector3d ahead = start + new Vector3d(0, 0, 7000);
		List<Vector3d> before = Places<roadscript>();
		Assert.Contains(before, p => Flat(p, start) < 1000);
		Assert.DoesNotContain(before, p => Flat(p, ahead) < 1500);

		// After the move, road pieces must exist near the new position, and the ones near the
		// start must be gone.
		mainscript.s.player.Teleport(mainscript.UnityPosFromGlobal(ahead));
		Program.Frames(5);
		List<Vector3d> after = Places<roadscript>();
		Assert.Contains(after, p => Flat(p, ahead) < 1500);
		Assert.DoesNotContain(after, p => Flat(p, start) < 1000);
	}

	[Fact]
	public void RoadsComeBackUnderANewParentAfterARestartAndAMainRoadOnlyMapUpdatesAroundAnyPosition()
	{
		TestGame.NewGame(42);
		roadGenScript roads = menuhandler.s.currentMainMap.roadGens[0];
		int pieces = Object.FindObjectsOfType<roadscript>().Length;
		roads.Restart();
		Program.Frames(5);
		Assert.True(roads.parent != null);
		// Restart rebuilds the same number of road pieces, all under the new parent object.
		Assert.Equal(pieces, Object.FindObjectsOfType<roadscript>().Count(r => r.transform.parent == roads.parent));

		roads.hasSideRoad = false;
		// Two updates far apart along x and z, with side roads off, must still create the chunk
		// that is keyed at the second position.
		roads.Upd(new Vector3d(10 * roads.chunkSize, 0, 0));
		roads.Upd(new Vector3d(0, 0, 10 * roads.chunkSize));
		Assert.Contains(new Vector3d(0, 0, 10 * roads.chunkSize), roads.chunks.Keys);
	}

	// A map of main roads only: inside a chunk only the path that the search picks is main road.
	[Fact]
	public void EveryMainRoadInsideAChunkIsOnItsMainPath()
	{
		foreach (int seed in new[] { 6, 9 })
		{
			TestGame.MainMenu();
			// The builder turns off side roads on the default map's first road generator before
			// the game starts. Registering it again for each seed rebuilds the menu scene with the
			// same setting.
			Engine.RegisterScene(menuhandler.sceneName, () => { Scene.Build(); menuhandler.s.defaultMaps[0].GetComponent<mapSettingScript>().roadGens[0].hasSideRoad = false; });
			Program.NewGame(seed);
			Program.Frames(5);
			// Only roads whose two ends lie in the same chunk are checked. Each main road of that
			// kind must be listed by its index in that chunk's mainRoad.
			foreach (var chunk in menuhandler.s.currentMainMap.roadGens[0].chunks)
				for (int i = 0; i < chunk.Value.roads.Count; i++)
					if (chunk.Value.roads[i].roadType == roadGenScript.roadTypeEmu.mainRoad && chunk.Value.roads[i].chunk1.Equals(chunk.Value.roads[i].chunk2))
						Assert.Contains(i, chunk.Value.mainRoad);
		}
	}

	// A straight road along x whose elements share their end bones: a long one, then two short ones.
	[Fact]
	public void TheNearestPointOnARoadLiesBesideThePointAlsoAtTheStartOfAnElement()
	{
		var road = new roadGenScript.roadClass(Vector3d.zero, 0, Vector3d.zero, 1, Vector3d.zero, Vector3d.zero, 0f, 0f, Vector3d.zero, 0, roadGenScript.roadTypeEmu.sideRoad);
		// The element bones run every 10 m along x. Neighbouring elements share their end bone,
		// for example 100 and 300.
		foreach (int[] bones in new[] { new[] { 0, 100 }, new[] { 100, 300 }, new[] { 300, 320 }, new[] { 320, 340 } })
		{
			var e = new roadGenScript.roadElementClass();
			for (int x = bones[0]; x <= bones[1]; x += 10) e.bonePos.Add(new Vector3d(x, 0, 0));
			road.roadElements.Add(e);
		}
		// The point at x 298 lies between the bones at 290 and 300. The point at x 315 lies inside
		// the third element, which starts at 300. In both cases the nearest point must be straight
		// beside the query point, not snapped to a bone.
		Assert.Equal(298, roadGenScript.NearestPointOnRoadBone(new Vector3d(298, 0, 5), road).x, 6);
		Assert.Equal(315, roadGenScript.NearestPointOnRoadBone(new Vector3d(315, 0, 5), road).x, 6);
	}

	// Points of a chunk: the drawn count runs up to the highest count, each point keeps its own cell's seed.
	[Fact]
	public void APlaceChunkDrawsUpToItsHighestCountAndKeepsASeedPerPoint()
	{
		var counts = new HashSet<int>();
		for (int i = 0; i < 40; i++)
		{
			// Forty cells with the same seed must draw between 2 and 5 points each. Every point
			// gets one seed, so the two lists have the same length.
			Assert.True(poiGenScript.RandomPoints(2, 5, 100, Vector3d.zero, new Vector2Int(i, 0), 1000, 42, out List<Vector3d> points, out List<int> seeds, out _));
			Assert.Equal(points.Count, seeds.Count);
			counts.Add(points.Count);
		}
		// Both limits, 2 and 5, must actually occur, along with every count between them.
		Assert.Equal(new[] { 2, 3, 4, 5 }, counts.OrderBy(c => c));
	}

	// The grid tool's neighbour keys match the grid's keys also for a step such as 0.1.
	[Fact]
	public void TheGridToolReachesTheNeighboursOfEveryNode()
	{
		TestGame.MainMenu();
		GameObject cube = Engine.CreatePrefab("cube");
		new GameObject("label").AddComponent<UnityEngine.UI.Text>().transform.SetParent(cube.transform, false);
		pathFinding grid = new GameObject("grid").AddComponent<pathFinding>();
		// A 4 by 4 grid gives 16 nodes, so c[15] is the last node. The 0.1 step is the case where
		// neighbour keys must still match the grid's own keys.
		grid.mapSize = 4; grid.nodeSize = 0.1f; grid.testCubePrefab = cube;
		Program.Frames(1);
		List<pathFinding.ncoord> c = grid.nodeCoords;
		grid.startNode = c[0]; grid.endNode = c[15];
		grid.Run();
		// Updating c[1] and then c[2] must reach c[3] as a neighbour, with c[2] as its previous
		// node.
		grid.UpdNode(c[1]);
		grid.UpdNode(c[2]);
		Assert.Equal(0.6, grid.nodes[c[3]].startDist, 5);
		Assert.Equal(c[2], grid.nodes[c[3]].prevNode);
	}

	[Fact]
	public void ANewGameStartsAtTheStartHousesPlayerStartAndFarPlacesAreRemovedAndRestored()
	{
		TestGame.NewGame(42);
		kaposztaleves.s.settings.visszarakas = false;
		fpscontroller player = mainscript.s.player;
		// Single requires exactly one place whose PlayerStart child sits where the player spawned.
		poiScript house = Object.FindObjectsOfType<poiScript>().Single(p => (p.transform.Find("PlayerStart").position - player.transform.position).magnitude < 0.01f);
		Vector3d at = mainscript.GlobalFromUnityPos(house.transform.position);

		player.Teleport(player.transform.position + new Vector3(0f, 0f, 2000f));
		Program.Frames(5);
		// A destroyed Unity object compares equal to null, so this checks that the house was
		// removed once the player was 2000 m away.
		Assert.True(house == null);
		Assert.DoesNotContain(Places<poiScript>(), p => Flat(p, at) < 1);

		player.Teleport(mainscript.UnityPosFromGlobal(at));
		Program.Frames(30);
		// Going back must restore a place at the same global spot, within 0.01 m.
		Assert.Contains(Places<poiScript>(), p => Flat(p, at) < 0.01);
	}

	// A new game with the far terrain, at the draw distance chosen in the settings; waits until its tiles are built.
	static newFarTerrainScript FarTerrain(float drawDistance)
	{
		TestGame.MainMenu();
		// The far terrain and the draw distance are set before Program.NewGame, and PBack applies
		// the settings.
		Scene.farTerrain = true;
		settingsscript.s.S.FDrawDistance = drawDistance;
		settingsscript.s.PBack(true);
		Program.NewGame(4);
		Program.Frames(2);
		newFarTerrainScript far = menuhandler.s.currentMainMap.farTerrain;
		Built(far);
		return far;
	}

	static void Built(newFarTerrainScript far)
	{
		// The loop waits at least 5 frames and then continues while far.moved is set, up to 600
		// frames. Each frame sleeps 1 ms, so real time passes between frames.
		for (int i = 0; i < 600 && (i < 5 || far.moved); i++)
		{
			Program.Frames(1);
			Thread.Sleep(1);
		}
	}

	[Fact]
	public void TheFarTerrainTilesLieAtTheMapsHeightFollowThePlayerAndAreOffAtDrawDistanceZero()
	{
		newFarTerrainScript far = FarTerrain(0f);
		// At draw distance 0 the script is disabled and no tile has a mesh.
		Assert.False(far.enabled);
		Assert.All(far.mf, f => Assert.Null(f.sharedMesh));

		far = FarTerrain(0.5f);
		terrainGenSettings ground = menuhandler.s.currentMainMap.terrainSettings;
		foreach (MeshFilter f in far.mf)
		{
			// The first vertex of each tile, converted to global coordinates, must lie at the
			// map's terrain height within 0.1.
			Vector3d corner = mainscript.GlobalFromUnityPos(f.transform.position + f.sharedMesh.vertices[0]);
			Assert.Equal(ground.Height(corner), corner.y, 1);
		}

		Vector3 moved = mainscript.s.player.transform.position + new Vector3(600f, 0f, 0f);
		mainscript.s.player.Teleport(moved);
		Built(far);
		// After a 600 m move, tile 4 must be centred on the player's new x and z.
		Assert.Equal(moved.x, far.mf[4].transform.position.x, 1);
		Assert.Equal(moved.z, far.mf[4].transform.position.z, 1);
	}

	/// <summary>A map prefab whose generator is a dungeon: one tile set per tile type, rooms and corridors.</summary>
	static GameObject DungeonMap()
	{
		GameObject map = Engine.CreatePrefab("DungeonMap");
		mapSettingScript ms = map.AddComponent<mapSettingScript>();
		ms.mapClass.map.mapName = "Dungeon";
		ms.mapClass.map.defmapID = "dungeon";
		ms.dungeonGen = new GameObject("dungeon").AddComponent<dungeonGeneratorScript>();
		ms.dungeonGen.transform.SetParent(map.transform, false);
		dungeonGeneratorScript d = ms.dungeonGen;
		d.tileSize = 4f; d.mapSize = 80; d.roomChance = 0.3f; d.corridor2Chance = 0.3f; d.corridor3Chance = 0.2f;
		d.minCorridorLength = 2; d.maxCorridorLength = 6; d.minRoomSize = 2; d.maxRoomSize = 4;
		d.rooms = new List<dungeonGeneratorScript.categoryClass> { new dungeonGeneratorScript.categoryClass { tileType = dungeonGeneratorScript.tileTipus.room, chance = 1f } };
		d.corridors = new List<dungeonGeneratorScript.categoryClass> { new dungeonGeneratorScript.categoryClass { tileType = dungeonGeneratorScript.tileTipus.corridor, chance = 1f } };
		// One prefab set per tileTipus name. The part names start with that name, such as "room
		// wall", which is what the dungeon test looks for.
		d.tiles = Enum.GetNames(typeof(dungeonGeneratorScript.tileTipus)).Select(t => new dungeonGeneratorScript.tilePrefabclass
		{ wall = Engine.CreatePrefab(t + " wall"), door = Engine.CreatePrefab(t + " door"), floor = Engine.CreatePrefab(t + " floor"), ceiling = Engine.CreatePrefab(t + " ceiling") }).ToList();
		return map;
	}

	static List<string> Dungeon(int seed)
	{
		TestGame.MainMenu();
		// The map is added both to the scene builder and to the current scene's map list. The map
		// picker then offers "Dungeon", and it is found by that text.
		Engine.RegisterScene(menuhandler.sceneName, () => { Scene.Build(); menuhandler.s.defaultMaps.Add(DungeonMap()); });
		menuhandler.s.defaultMaps.Add(DungeonMap());
		gamemodesettingsscript.s.Open();
		gamemodesettingsscript.s.dropdownMap.value = gamemodesettingsscript.s.dropdownMap.options.FindIndex(o => o.text == "Dungeon");
		Program.NewGame(seed);
		Program.Frames(2);
		Transform parent = GameObject.Find("DungeonParent").transform;
		// Each tile is described by its name, position and rotation. Two dungeons are equal only
		// if every tile matches in order.
		return Enumerable.Range(0, parent.childCount).Select(i => parent.GetChild(i)).Select(t => t.name + t.position + t.eulerAngles).ToList();
	}

	[Fact]
	public void TheSameSeedBuildsTheSameDungeonAndAnotherSeedAnother()
	{
		List<string> dungeon = Dungeon(5);
		Assert.Contains(dungeon, t => t.StartsWith("room wall"));
		Assert.Contains(dungeon, t => t.StartsWith("corridor door"));
		Assert.Equal(dungeon, Dungeon(5));
		Assert.NotEqual(dungeon, Dungeon(6));
	}

	[Fact]
	public void TheWorldRecentresAroundAFarPlayerAndObjectsFallenUnderTheMapAreLiftedBack()
	{
		TestGame.NewGame(9);
		fpscontroller player = mainscript.s.player;
		// The player is moved 3000 m along x. The global position is recorded after the move, so
		// it can be compared once recentring has happened.
		player.Teleport(new Vector3(3000f, player.transform.position.y, 0f));
		Vector3d playerAt = mainscript.GlobalFromUnityPos(player.transform.position);
		// The player's prefab moves with the world, and so does the ground, on the layer the hub looks for;
		// a loose item has fallen under the ground.
		player.gameObject.AddComponent<visszarako>();
		// The layer mask has only bit 8 set, which matches the ground object's layer 8.
		mainscript.s.UnderMapSensLayerMask = 1 << 8;
		var ground = new GameObject("ground") { layer = 8 };
		ground.AddComponent<BoxCollider>().size = new Vector3(100f, 1f, 100f);
		ground.AddComponent<visszarako>();
		ground.transform.position = player.transform.position + Vector3.down * 2f;
		var item = new GameObject("item").AddComponent<visszarako>();
		item.lookUnderMap = item.important = true;
		// The item is placed 5 m along x and 10 m below the ground's centre, which puts it under
		// the map.
		item.transform.position = ground.transform.position + new Vector3(5f, -10f, 0f);
		Program.Frames(185);
		// After recentring, the player is expected at x -2000 with an unchanged global position.
		// The item keeps its 5 m offset, giving x -1995.
		Assert.Equal(-2000f, player.transform.position.x, 0);
		Assert.True((mainscript.GlobalFromUnityPos(player.transform.position) - playerAt).magnitude < 0.01);
		Assert.Equal(-1995f, item.transform.position.x, 0);
		// The ground box is 1 m tall, so its top is at +0.5. The lifted item is expected 1.5 above
		// the ground's centre, which is 1 m above the surface.
		Assert.Equal(ground.transform.position.y + 1.5f, item.transform.position.y, 2);
	}

	[Fact]
	public void ASandstormSpawnsInRangePushesALooseItemAndDiesOutFarAway()
	{
		TestGame.NewGame(6);
		fpscontroller player = mainscript.s.player;
		// The storm prefab's and the spawner's designer values.
		sandstormscript prefab = itemdatabase.s.storms[0].GetComponent<sandstormscript>();
		prefab.radius = 400f; prefab.destroyDist = 1000f; prefab.lifeGain = prefab.lifeLossOnOtherBiome = 2f;
		prefab.windForce = 50f; prefab.windLm = 1 << 9;
		sandStormSpawnScript spawner = Object.FindObjectOfType<sandStormSpawnScript>();
		// The storm must be found within 40 frames, at 270 to 330 m from the player, around the
		// spawner's 300 m radius.
		spawner.minTime = spawner.maxTime = 1000f;
		spawner.radius = 300f;
		var crate = new GameObject("crate") { layer = 9 };
		crate.AddComponent<BoxCollider>();
		Rigidbody rb = crate.AddComponent<Rigidbody>();
		crate.transform.position = player.transform.position + Vector3.right * 2f;
		Program.Frames(40);
		// Only this storm has the 400 m radius, which tells it apart from any other storm.
		sandstormscript storm = Object.FindObjectsOfType<sandstormscript>().Single(s => s.radius == 400f);
		Assert.Contains(storm, napszakvaltakozas.s.sandStorms);
		Assert.InRange(Flat(mainscript.GlobalFromUnityPos(storm.transform.position), mainscript.GlobalFromUnityPos(player.transform.position)), 270, 330);
		Assert.Equal(1f, storm.life);
		// The crate is on layer 9, which is the storm's wind layer mask, so it must be pushed.
		Assert.True(rb.velocity.magnitude > 0f);

		// Moving the player 1200 m away from the storm, beyond its 1000 m destroy distance, must
		// destroy the storm and clear it from the list.
		player.Teleport(storm.transform.position + (player.transform.position - storm.transform.position).normalized * 1200f);
		Program.Frames(40);
		Assert.True(storm == null);
		Assert.Empty(napszakvaltakozas.s.sandStorms);
	}

	[Fact]
	public void PlanesCrossTheSkyAboveThePlayerAndBirdsCircleAPlace()
	{
		TestGame.MainMenu();
		// Birds on the house prefab, as a place's prefab holds them.
		Engine.RegisterScene(menuhandler.sceneName, () =>
		{
			Scene.Build();
			var birds = new GameObject("birds").AddComponent<tempRandomFlyerSpawnScript>();
			// The bird spawner is attached to the first building prefab, so the start house places
			// it with the rest of the place.
			birds.transform.SetParent(itemdatabase.s.buildings[0].transform, false);
			birds.randomFlyerPrefab = Engine.CreatePrefab("Bird");
			birds.randomFlyerPrefab.AddComponent<Rigidbody>();
			randomFlyer bird = birds.randomFlyerPrefab.AddComponent<randomFlyer>();
			bird.minTime = 1f; bird.maxTime = 2f; bird.maxRangeFromStart = 30f; bird.minRange = 5f; bird.maxRange = 20f;
			bird.minSpeed = 5f; bird.maxSpeed = 10f; bird.velocityLerp = bird.rotLerp = 2f; bird.soundMinTime = bird.soundMaxTime = 100f;
			birds.offsetty = 20f; birds.rangeVertical = 4f; birds.rangeHorizontalMin = 5f; birds.rangeHorizontalMax = 10f;
			birds.minCount = 3; birds.maxCount = 4; birds.chanceToSpawn = 1f;
		});
		Program.NewGame(8);
		Program.Frames(30);
		fpscontroller player = mainscript.s.player;
		poiScript house = Object.FindObjectsOfType<poiScript>().Single(p => (p.transform.Find("PlayerStart").position - player.transform.position).magnitude < 0.01f);
		List<randomFlyer> birdsHere = Object.FindObjectsOfType<randomFlyer>().Where(b => Vector3.Distance(b.transform.position, house.transform.position) < 40f).ToList();
		// Exactly three birds are expected within 40 m of the start house.
		Assert.Equal(3, birdsHere.Count);
		Program.Frames(20);
		Assert.All(birdsHere, b => Assert.True(b.GetComponent<Rigidbody>().velocity.magnitude > 0.1f));

		var sky = new GameObject("planes").AddComponent<AirPlaneSpawnScript>();
		GameObject plane = Engine.CreatePrefab("Plane");
		plane.AddComponent<Rigidbody>();
		sky.AirPlanePrefabs = new[] { plane };
		sky.chances = new[] { 1f };
		// A speed of 3000 is 50 m per frame, which the one-frame check below expects.
		sky.minSpawnTime = sky.maxSpawnTime = 0.5f; sky.maxPlaneNum = 2; sky.height = 800f; sky.speed = 3000f;
		sky.destroyDistance = 3000f; sky.spawnDistance = 500f; sky.maxAngle = 30f;
		Program.Frames(2);
		Transform first = sky.Planes.Single();
		// A new plane flies 800 m above the player and is kinematic.
		Assert.Equal(player.transform.position.y + 800f, first.position.y, 1);
		Assert.True(first.GetComponent<Rigidbody>().isKinematic);
		Vector3 at = first.position;
		Program.Frames(1);
		Assert.Equal(50f, Vector3.Distance(at, first.position), 1);
		Program.Frames(30);
		// A second plane appears within 30 frames, at most the two that maxPlaneNum allows.
		Assert.Equal(2, sky.Planes.Count);
		Program.Frames(90);
		Assert.True(first == null);
		Assert.InRange(sky.Planes.Count, 1, 2);
		// A new plane appears within spawnDistance of the holder, also 2000 m from the world's origin.
		foreach (float x in new[] { 0f, 2000f })
		{
			// The player is moved directly rather than with Teleport. The loop then waits up to
			// 120 frames for a plane that was not in the list before.
			player.transform.position = new Vector3(x, player.transform.position.y, 0f);
			List<Transform> before = sky.Planes.ToList();
			for (int i = 0; i < 120 && sky.Planes.All(before.Contains); i++) Program.Frames(1);
			Vector3 offset = sky.Planes.Last().position - sky.PlaneCustomSpace.position;
			Assert.InRange(new Vector2(offset.x, offset.z).magnitude, 0f, 500f);
		}
	}

	[Fact]
	public void AHolidayDecorationShowsOnlyInItsDates()
	{
		TestGame.NewGame(1);
		mainscript.holidayDate[] dates = mainscript.holidayDates;
		DateTime today = DateTime.Now, off = today.AddDays(10), yesterday = today.AddDays(-1), before = today.AddDays(-2);
		try
		{
			// Halloween and April Fools' Day are off today; Christmas runs over the new year and covers today.
			mainscript.holidayDates = new[] { new mainscript.holidayDate(off.Month, off.Day, off.Month, off.Day), new mainscript.holidayDate(yesterday.Month, yesterday.Day, before.Month, before.Day), new mainscript.holidayDate(off.Month, off.Day, off.Month, off.Day) };
			var decorations = new GameObject("decorations").AddComponent<holidayScript>();
			GameObject pumpkin = new GameObject("pumpkin"), noPumpkin = new GameObject("noPumpkin"), tree = new GameObject("tree"), plain = new GameObject("plain");
			decorations.objs = new List<hclass>
			{
				new hclass { holiday = mainscript.holiday.halloween, objs = new List<GameObject> { pumpkin }, inverseObjs = new List<GameObject> { noPumpkin } },
				new hclass { holiday = mainscript.holiday.christmass, objs = new List<GameObject> { tree } },
				new hclass { holiday = mainscript.holiday.none, objs = new List<GameObject> { plain } },
			};
			Program.Frames(1);
			// Halloween is off, so its object is hidden and its inverse object is shown. Christmas
			// is on, so the tree is shown. The "none" entry is hidden while some holiday is
			// active.
			Assert.Equal(new[] { false, true, true, false }, new[] { pumpkin, noPumpkin, tree, plain }.Select(g => g.activeSelf));
		}
		finally
		{
			// Restores the shared static dates so that later tests see the real ones.
			mainscript.holidayDates = dates;
		}
	}
}
