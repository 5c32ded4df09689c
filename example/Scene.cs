// The host's part of the one scene: Unity would build it from the scene file and the prefabs; here
// blank GameObjects stand in for the art and the prefabs, with the game's real components on them.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Rendering.PostProcessing;

/// <summary>
/// Build is the builder Program registers for the menu scene. Scripts made by Obj go into
/// sceneParts, which Blank reads so that a script's field of such a type points at that one
/// component. Prefab and Child fill their component at once, so those fields only find parts
/// registered before them. Obj leaves filling to Build's closing passes, which run once every part
/// exists.
/// </summary>
public static class Scene
{
	/// <summary>Whether the default and image maps have their far terrain, whose generator thread runs until the program ends.</summary>
	public static bool farTerrain = true;

	/// <summary>Builds the scene's objects: the menu, the hub, the player, the map prefabs.</summary>
	public static void Build()
	{
		// sceneParts is static, so without clearing it a second Build would point new scripts at
		// components of the previous build.
		sceneParts.Clear();

		var dfms = Prefab("DataFromMenu", typeof(DataFromMenuScript));
		var defaultMap = Prefab("DefaultMap", typeof(mapSettingScript));
		var defaultSettings = defaultMap.GetComponent<mapSettingScript>();
		defaultSettings.mapClass.map.mapName = "Default";
		defaultSettings.mapClass.map.defmapID = "default";
		defaultSettings.mapParent = defaultMap.transform;
		// Child fills terrainSettings before any Obj call, so its fields find no scene parts. It
		// belongs to a prefab, not to root, so the closing Fill passes never revisit it.
		defaultSettings.terrainSettings = Child<terrainGenSettings>(defaultMap, "terrain");
		defaultSettings.terrainSettings.noises.Add(new terrainGenSettings.noiseClass { scale = 2000f, height = 60f });
		defaultSettings.terrainSettings.noises.Add(new terrainGenSettings.noiseClass { scale = 300f, height = 8f });
		roadGenScript roads = Child<roadGenScript>(defaultMap, "roads");
		// The roads, the POI generator and the map all hold this same terrainGenSettings object,
		// not copies.
		roads.terrainSettings = defaultSettings.terrainSettings;
		roads.minDrawDist = new roadGenScript.drawDistSetting { chunkDist = 1, roadPlaceDist = 1500f };
		roads.maxDrawDist = new roadGenScript.drawDistSetting { chunkDist = 2, roadPlaceDist = 3000f };
		defaultSettings.roadGens.Add(roads);
		poiGenScript pois = Child<poiGenScript>(defaultMap, "pois");
		pois.terrainGen = defaultSettings.terrainSettings;
		pois.roadgen = roads;
		// The chained assignment sets genNearRoad, genDistant and roadAffects all to true.
		pois.genNearRoad = pois.genDistant = pois.roadAffects = true;
		pois.placeStartHouse = true;
		// The default map leaves the start house's place unset: it stands by the road at the origin.
		pois.startHousePos = null;
		pois.chunkSize = 1000f; pois.minDistBetween = 100f; pois.minCount = 2; pois.maxCount = 5;
		pois.mainRoadPOIChance = pois.sideRoadPOIChance = pois.farPOIChance = 1f;
		// All three draw settings get placeDistance 800, lodDistance 800 and removeDistance 1000.
		pois.noDistTerrainDrawSetting = pois.minDrawSetting = pois.maxDrawSetting = new poiGenScript.drawDistSetting { placeDistance = 800f, lodDistance = 800f, removeDistance = 1000f };
		// The main road, side road and far choices share this one list, whose only entry is 0.
		var house = new List<itemdatabase.b> { 0 };
		pois.allbiomes = new poiGenScript.perBiomeClass { poisMainRoad = house, poisSideRoad = house, poisFar = house };
		pois.biomes = new List<poiGenScript.perBiomeClass> { pois.allbiomes };
		defaultSettings.poiGens.Add(pois);
		// With farTerrain false, the field keeps what Fill gave it and no far terrain generator is
		// built for the map.
		if (farTerrain) defaultSettings.farTerrain = FarTerrain(defaultMap, defaultSettings.terrainSettings);
		var bspMap = Prefab("BspMap", typeof(mapSettingScript));
		var bspSettings = bspMap.GetComponent<mapSettingScript>();
		bspSettings.bspOpen = Child<bspOpenScript>(bspMap, "bsp");
		bspSettings.bspOpen.mapvis = Child<GenerateMapVis>(bspMap, "mapvis");
		// This relies on the Fill that Child ran on bspOpenScript, which gave its lightPrefab
		// field a blank child object; the child now gets a Light.
		bspSettings.bspOpen.lightPrefab.AddComponent<Light>();
		var imageMap = Prefab("ImageMap", typeof(mapSettingScript));
		var imageSettings = imageMap.GetComponent<mapSettingScript>();
		imageSettings.imageMapLoad = Child<imageMapLoadScript>(imageMap, "image");
		imageSettings.terrainSettings = Child<terrainGenSettings>(imageMap, "terrain");
		// The image map's terrain settings read from the image loader on the same prefab.
		imageSettings.terrainSettings.imageMap = imageSettings.imageMapLoad;
		if (farTerrain) imageSettings.farTerrain = FarTerrain(imageMap, imageSettings.terrainSettings);
		var mainMenuMap = Prefab("MainMenuMap", typeof(menuIkScript));
		// The main menu's map gets a player model built by Outfit, like the player's own.
		Outfit(Child<playermodeloutfitscript>(mainMenuMap, "model"));

		// The scene's objects are created inactive and woken together, as Unity does after loading.
		var root = new GameObject("Scene");
		root.SetActive(false);
		// Obj registers the menu in sceneParts, so the Fill passes point other scripts'
		// menuhandler fields at it.
		var menu = Obj<menuhandler>(root, "menu");
		menu.DFMSPrefab = dfms;
		menu.defaultMaps = new List<GameObject> { defaultMap };
		menu.mainMenuMap = mainMenuMap;
		menu.bspMapPrefab = bspMap;
		menu.imageMapPrefab = imageMap;
		var settings = Obj<settingsscript>(menu.gameObject, "settings");
		// The settings and save screens are their own windows, closed until opened.
		menu.SettingsObject = settings.gameObject;
		settings.gameObject.SetActive(false);
		// The settings menu's checkboxes, each bound to a bool of the settings; the 20th is VR.
		string[] toggles = { "BAlwaysShowFood", "BAlwaysShowHP", "BAlwaysShowPiss", "BAlwaysShowShit", "BAlwaysShowWater", "BAntialiasing", "BAutoClutch", "BAutoRun", "BAutoSave", "BAutoShift",
			"BCloudShadow", "BCrosshair", "BOldCrosshair", "BCustomRadio", "BDevMode", "BDof", "BEnableShadows", "BFog", "BGrass", "BVR",
			"BAutoLoad", "BDisableAutoSaveInCar", "BEnableFpsLimit", "BEnableSunGlassesEffects", "BGrayscale", "BHeatHaze", "BHelp", "BInvertMouseSensX", "BInvertMouseSensY", "BMirrors",
			"BPostProcessing", "BReducedGibs", "BReflection", "BShowFps", "BSkyObjs", "BVsync", "BWalkHeadBob", "CBShowAxesInGame" };
		// Each checkbox is a child named after its setting, and the same name is stored as the
		// setting it binds. tabMisc.toggles gets one entry per name, in the listed order.
		foreach (string t in toggles)
			settings.tabMisc.toggles.Add(new settingsscript.toggleClass { toggle = Child(t, settings.transform).AddComponent<Toggle>(), setting = t });
		// Its sliders (setting, from, to) and its choices (setting, options).
		var sliders = new (string, float, float)[] { ("FDrawDistance", 0f, 1f), ("FSound", 0f, 1f), ("FMouseSensXY", 0.1f, 5f), ("FMouseSensX", 0.1f, 5f), ("FMouseSensY", 0.1f, 5f),
			("FKeyLookSens", 0.1f, 10f), ("FCrosshairScale", 0.5f, 3f), ("FFPSLimit", 10f, 240f), ("FMirrorDrawDistance", 50f, 1000f) };
		// Each tuple is deconstructed, so for FFPSLimit the slider runs from 10 to 240.
		foreach (var (name, min, max) in sliders)
		{
			var slider = Child(name, settings.transform).AddComponent<Slider>();
			slider.minValue = min; slider.maxValue = max;
			settings.tabMisc.sliders.Add(new settingsscript.sliderClass { slider = slider, setting = name });
		}
		var dropdowns = new (string, string[])[] { ("ILUT", new[] { "Off", "C64", "Sepia" }), ("IRenderingPath", new[] { "Forward", "Deferred" }),
			("IStereo3D", new[] { "Off", "Anaglyph", "Side by side", "Top and bottom" }), ("IPhysicsLock", new[] { "Off", "Level 1", "Level 2", "Level 3" }) };
		// AddOptions keeps the listed order, so index 0 is the first name: for ILUT, 0 is Off and
		// 2 is Sepia.
		foreach (var (name, options) in dropdowns)
		{
			var dropdown = Child(name, settings.transform).AddComponent<Dropdown>();
			dropdown.AddOptions(new List<string>(options));
			settings.tabMisc.dropdowns.Add(new settingsscript.dropdownClass { dropdown = dropdown, setting = name });
		}
		Obj<ls>(menu.gameObject, "language");
		Obj<gamemodesettingsscript>(root, "gamemode");
		Obj<savedatascript>(root, "savedata");
		var saveScreen = Obj<newSaveScreenScript>(root, "saveScreen");
		menu.SaveLoadObject = saveScreen.gameObject;
		saveScreen.gameObject.SetActive(false);
		// The save name's text is the name field's own text.
		saveScreen.InputFieldSaveName = Child("InputFieldSaveName", saveScreen.transform).AddComponent<TMP_InputField>();
		saveScreen.TextSaveNameInput = Child("Text", saveScreen.InputFieldSaveName.transform).AddComponent<TextMeshProUGUI>();
		saveScreen.InputFieldSaveName.textComponent = saveScreen.TextSaveNameInput;
		// These are three empty autosave references, one for each of the three autosave buttons
		// made below.
		for (int i = 0; i < 3; i++) saveScreen.AutoSaveReferences.Add(new newSaveScreenScript.savereference("", null, false));
		// Six save buttons a page and three autosave buttons.
		Widgets(saveScreen, 6, "ButtonGameObjects", "ButtonImages", "ButtonSelections", "ButtonNameTexts");
		Widgets(saveScreen, 3, "ButtonAutoSaveGameObject", "ButtonAutoSaveImage", "ButtonAutoSaveSelection", "ButtonAutoSaveText");
		var main = Obj<mainscript>(root, "main");
		main.autoSaveInterval = 300f;
		main.canAutosaveTime = 10f;
		main.defConsumption = 1f;
		// main2 and its input script are made by Obj, so other scripts' fields of those types also
		// resolve to these.
		main.main2 = Obj<mainScript2>(root, "main2");
		main.main2.inp = Obj<inputscript>(root, "input");
		Obj<reflectionMainScript>(root, "reflection");
		var hands = Obj<vrHandsScript>(root, "vrHands");
		hands.LH = Child<handControllerInputScript>(hands.gameObject, "LH");
		hands.RH = Child<handControllerInputScript>(hands.gameObject, "RH");
		// Player registers the player, survival and stereo camera scripts in sceneParts before the
		// Fill passes run.
		main.player = Player(root);
		// The remove distance lies 200 beyond the spawn distance, and the freeze distance lies 100
		// beyond the unfreeze distance.
		var itemPlace = Obj<itemPlaceRemoveScript>(root, "itemPlaceRemove");
		itemPlace.itemSpawnDist = 1000f;
		itemPlace.itemRemoveDist = 1200f;
		itemPlace.itemFreezeDist = 500f;
		itemPlace.itemUnFreezeDist = 400f;
		Obj<sandStormSpawnScript>(root, "sandStormSpawn");
		Obj<custommusicscript>(root, "customRadio");
		Obj<dropdownsetting>(menu.gameObject, "dropDownMaps");
		Obj<kaposztaleves>(root, "console");
		// The multiplayer module's object is a root object of its own: it is kept across scene loads.
		var net = new GameObject("networking");
		// This object starts inactive like root, so its scripts wake only when it is switched on
		// at the end.
		net.SetActive(false);
		// This is added directly, not by Obj, so networkingScript is not entered in sceneParts;
		// the two children below are.
		net.AddComponent<AlletraSteamP2PBase.networkingScript>();
		Obj<AlletraSteamP2PBase.SteamP2PNetworkingUnderTheHoodScript>(net, "hood");
		Obj<AlletraSteamP2PBase.SteamP2PMenuHandlerScript>(net, "multiplayerMenu");
		var sync = Obj<syncScript>(root, "sync");
		sync.playerPrefab = OtherPlayer();
		sync.playerRemoveTime = 5f;
		var dayNight = Obj<napszakvaltakozas>(root, "dayNight");
		// The clouds' renderer holds their material, whose alpha sleeping fades.
		dayNight.cloudRenderer = Child("clouds", dayNight.transform).AddComponent<MeshRenderer>();
		// Each build makes a new Standard material for the clouds.
		dayNight.cloudRenderer.sharedMaterial = new Material(Shader.Find("Standard"));
		Database(Obj<itemdatabase>(root, "itemdatabase"));
		Obj<soundMainScript>(root, "sound");

		// The true argument includes inactive objects, which here means all of them, since root is
		// still off. Fill skips fields already holding a live object, so values set above stay.
		// Fields a Child call left empty get another lookup now that every part is registered.
		// Prefabs are not under root, so they are not revisited.
		foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>(true)) Fill(mb);
		foreach (MonoBehaviour mb in net.GetComponentsInChildren<MonoBehaviour>(true)) Fill(mb);
		// The player camera's post-processing layer and the script that sets its antialiasing.
		main.player.Cam.gameObject.AddComponent<PostProcessLayer>();
		main.player.Cam.gameObject.AddComponent<pplayermelle>();
		// The seed field's end of editing is bound to the menu in the scene.
		menu.IFseedTMP.onEndEdit.AddListener(text => menu.chSeed());
		// net is switched on before root, so its scripts wake first.
		net.SetActive(true);
		root.SetActive(true);
	}

	/// <summary>Arrays of UI widgets: count blank widgets each.</summary>
	static void Widgets(MonoBehaviour c, int count, params string[] fields)
	{
		foreach (string name in fields)
		{
			// The name must match a public field of c. A name that does not match leaves f null,
			// and the next line throws.
			FieldInfo f = c.GetType().GetField(name);
			// The array's element type decides what Blank makes. Where Blank has nothing for that
			// type, the elements stay null.
			Array a = Array.CreateInstance(f.FieldType.GetElementType(), count);
			// The elements are children of c, named after the field and their index, such as
			// ButtonImages0 and ButtonImages1.
			for (int i = 0; i < count; i++) a.SetValue(Blank(f.FieldType.GetElementType(), name + i, c.transform), i);
			f.SetValue(c, a);
		}
	}

	/// <summary>The other players' prefab: a model, its colliders and name tag.</summary>
	static GameObject OtherPlayer()
	{
		GameObject go = Engine.CreatePrefab("MultiplayerPlayer");
		Outfit(go.AddComponent<playermodeloutfitscript>());
		var mp = go.AddComponent<mpplayerscript>();
		// Fill runs before mass and cols are set, so those keep the values given here. cols holds
		// CBody as Fill left it, which is null if Blank had nothing for its type.
		Fill(mp);
		mp.mass = go.AddComponent<massScript>();
		mp.cols = new Collider[] { mp.CBody };
		Child<helptextscript>(go, "name");
		return go;
	}

	/// <summary>The player: body, head and camera, the survival values and the body's tanks.</summary>
	static fpscontroller Player(GameObject root)
	{
		fpscontroller p = Obj<fpscontroller>(root, "player");
		// The player object sits on layer 12.
		p.gameObject.layer = 12;
		p.FdefMaxSpeed = 4f; p.FspeedM = 1f; p.FrunM = 2f; p.FrayRange = 3f;
		// Items lie on layer 9, which the player's pickup and use rays look for.
		p.pickupLayer = p.useLayer = 1 << 9;
		p.minThrowForce = 0.3f; p.throwForceM = 500f;
		// These are three empty inventory slots, each holding null.
		p.inventory.AddRange(new pickupable[3]);
		p.RB = p.gameObject.AddComponent<Rigidbody>();
		p.C = new Collider[] { p.gameObject.AddComponent<CapsuleCollider>() };
		p.mass = p.gameObject.AddComponent<massScript>();
		p.survival = Obj<survivalscript>(p.gameObject, "survival");
		survivalscript sv = p.survival;
		sv.maxHp = sv.maxFood = sv.maxWater = sv.maxShit = 100f;
		sv.foodLoss = 0.05f; sv.waterLoss = 0.08f; sv.waterToPissRatio = 0.5f; sv.foodToShitRatio = 0.5f;
		sv.defTemp = 20f; sv.coldTemp = -10f; sv.hotTemp = 40f;
		sv.coldFoodLossModifier = sv.hotWaterLossModifier = 2f; sv.hotFoodLossModifier = sv.coldWaterLossModifier = 1f;
		sv.maxHealingSpeed = 0.5f; sv.healingToiletFullModfiier = 0.5f; sv.waterDamage = sv.foodDamage = 0.5f; sv.sleepModifier = 1f;
		// Tank gives the blood tank a capacity of 100 and fills it with 100 of blood.
		sv.blood = Tank(p.gameObject, "blood", mainscript.fluidenum.blood, 100f);
		// The bladder starts empty: Tank gives it capacity 1, which the next line raises to 2.
		p.bladder = Tank(p.gameObject, "bladder", mainscript.fluidenum.water, 0f);
		p.bladder.F.maxC = 2f;
		p.piss = Cap(p.bladder);
		// The mouth is an empty water tank of capacity 1, and its cap becomes the player's drink.
		p.drink = Cap(Tank(p.gameObject, "mouth", mainscript.fluidenum.water, 0f));
		// The head turns with the body, the camera and the hold point with the head.
		p.BodyRot = Child("BodyRot", p.transform).transform;
		p.Th = Child("Th", p.BodyRot).transform;
		p.Cam = Child("Cam", p.Th).AddComponent<Camera>();
		p.TpickedUpParent = Child("TpickedUpParent", p.Th).transform;
		p.s3d = Obj<S3DCamsHandlerScript>(p.gameObject, "s3d");
		p.ppc = Child<postprocesscontrol>(p.gameObject, "postprocess");
		p.ShaderHeatHaze = Child<postprocessingscript>(p.gameObject, "heatHaze");
		p.stepScript = Child<stepSoundScript>(p.gameObject, "steps");
		p.anim = Child<playeranimationscript>(p.gameObject, "animation");
		p.outfit = Outfit(Child<playermodeloutfitscript>(p.gameObject, "model"));
		p.wearedRenderer = Child<makeinvisible>(p.Th.gameObject, "wearedRenderer");
		p.pointKefe = Child<drotkefescript>(p.gameObject, "pointKefe");
		p.meleeWeaponHandle = Child<weaponhandlingscript>(p.gameObject, "melee");
		// The sensors are trigger spheres at these local offsets: grounded sits 1 below, the
		// wall-jump ones sit 0.5 ahead, and the second of those also 0.5 up.
		p.grounded = Sensor(p.gameObject, "grounded", new Vector3(0f, -1f, 0f));
		p.canwalljump = Sensor(p.gameObject, "canwalljump", new Vector3(0f, 0f, 0.5f));
		p.canwalljump2 = Sensor(p.gameObject, "canwalljump2", new Vector3(0f, 0.5f, 0.5f));
		p.interiorsens = Sensor(p.gameObject, "interiorsens", Vector3.zero);
		// The headroom sensor sits 1.2 above the body and is the only entry of sensList, with F
		// set to 1.
		p.sensList.Add(new fpscontroller.duckSens { S = Sensor(p.gameObject, "headroom", new Vector3(0f, 1.2f, 0f)), F = 1f });
		return p;
	}

	/// <summary>A player model: one character whose outfit has a body and a hat segment.</summary>
	static playermodeloutfitscript Outfit(playermodeloutfitscript model)
	{
		var ch = new playermodeloutfitscript.character { model = Child("character", model.transform) };
		// The character gets two segments: an enabled body and a disabled hat.
		ch.ch.segments = new[] { Segment(ch.model, "body", true), Segment(ch.model, "hat", false) };
		model.characters.Add(ch);
		return model;
	}

	/// <summary>
	/// Each segment lists its own child object and a renderer holding its own new Standard
	/// material.
	/// </summary>
	static playermodeloutfitscript.segment Segment(GameObject model, string name, bool enabled)
	{
		GameObject part = Child(name, model.transform);
		var seg = new playermodeloutfitscript.segment { BEnabled = enabled };
		seg.objs.Add(part);
		var renderer = part.AddComponent<MeshRenderer>();
		renderer.sharedMaterial = new Material(Shader.Find("Standard"));
		seg.renderers.Add(renderer);
		return seg;
	}

	/// <summary>
	/// The sensor is a child sens, already filled by Child, with a trigger sphere collider at the
	/// given local position.
	/// </summary>
	static sens Sensor(GameObject parent, string name, Vector3 localPosition)
	{
		sens s = Child<sens>(parent, name);
		s.transform.localPosition = localPosition;
		s.gameObject.AddComponent<SphereCollider>().isTrigger = true;
		return s;
	}

	static tankscript Tank(GameObject parent, string name, mainscript.fluidenum fluid, float amount)
	{
		tankscript t = Child<tankscript>(parent, name);
		// The capacity is the amount but at least 1, and only a positive amount is poured in.
		// Amount 100 gives a full tank of capacity 100; amount 0 gives an empty tank of capacity
		// 1.
		t.F.maxC = Mathf.Max(amount, 1f);
		if (amount > 0f) t.F.ChangeOne(amount, fluid);
		return t;
	}

	static tankcapscript Cap(tankscript tank)
	{
		// The cap is a child of the tank and points back at it.
		tankcapscript c = Child<tankcapscript>(tank.gameObject, "cap");
		c.Tank = tank;
		return c;
	}

	/// <summary>The prefabs that spawning looks up: road pieces, a power pole, a building, sandstorms.</summary>
	static void Database(itemdatabase db)
	{
		// Each value of roadTypeEmu gets one road prefab with four bone children, bone0 to bone3,
		// all listed for biome 0.
		foreach (roadGenScript.roadTypeEmu type in Enum.GetValues(typeof(roadGenScript.roadTypeEmu)))
		{
			GameObject piece = Prefab("Road " + type, typeof(roadscript));
			for (int i = 0; i < 4; i++) piece.GetComponent<roadscript>().bones.Add(Child("bone" + i, piece.transform).transform);
			db.roads.Add(new itemdatabase.roadClass { biome = 0, roadType = type, prefab = piece });
		}
		db.rPowerPole = Prefab("PowerPole");
		db.noBuilding = Prefab("NoBuilding");
		GameObject house = Prefab("House", typeof(poiScript));
		// The house is the only building. Its PlayerStart child sits 1 up and 4 along local z from
		// the house's origin.
		Child("PlayerStart", house.transform).transform.localPosition = new Vector3(0f, 1f, 4f);
		db.buildings.Add(house);
		db.storms.Add(Prefab("Sandstorm", typeof(sandstormscript)));
	}

	/// <summary>The far terrain: nine tiles around the player, built by its generator.</summary>
	static newFarTerrainScript FarTerrain(GameObject map, terrainGenSettings settings)
	{
		newFarTerrainScript far = Child<newFarTerrainScript>(map, "farTerrain");
		far.nrmg = Child<newNewRandomMapGen>(far.gameObject, "generator");
		// The generator's settings are the map's own terrainGenSettings object.
		far.nrmg.settings = settings;
		far.farViewDistance = 3000f;
		far.resolution = 30;
		far.fromPlayerDist = 300f;
		far.nearDownPush = 5f;
		// T and mf are parallel arrays of nine: tile i's transform is T[i] and its mesh filter is
		// mf[i], on the same object as a MeshRenderer.
		far.T = new Transform[9];
		far.mf = new MeshFilter[9];
		for (int i = 0; i < 9; i++)
		{
			far.T[i] = Child("tile" + i, far.transform).transform;
			far.mf[i] = far.T[i].gameObject.AddComponent<MeshFilter>();
			far.T[i].gameObject.AddComponent<MeshRenderer>();
		}
		return far;
	}

	static GameObject Prefab(string name, params Type[] components)
	{
		var go = Engine.CreatePrefab(name);
		// Each type is added and filled at once. A type that is not a MonoBehaviour fails the
		// cast.
		foreach (Type t in components) Fill((MonoBehaviour)go.AddComponent(t));
		return go;
	}

	static T Child<T>(GameObject parent, string name) where T : MonoBehaviour
	{
		var go = new GameObject(name);
		// Passing false keeps the new object's local position, rotation and scale rather than its
		// world ones.
		go.transform.SetParent(parent.transform, false);
		T c = go.AddComponent<T>();
		// The component is filled at once, so its fields of script types only find parts already
		// in sceneParts.
		Fill(c);
		return c;
	}

	// The scene's own parts, which other scripts' fields point at.
	static readonly Dictionary<Type, Component> sceneParts = new Dictionary<Type, Component>();
	static T Obj<T>(GameObject parent, string name) where T : MonoBehaviour
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		T c = go.AddComponent<T>();
		// The component is registered by exact type but not filled here. A later Obj of the same
		// type replaces the earlier entry.
		sceneParts[typeof(T)] = c;
		return c;
	}

	/// <summary>
	/// What the scene file would hold: each engine object a script's public field names gets a
	/// blank stand-in, and each field of a game script type points at that script in the scene.
	/// </summary>
	public static void Fill(MonoBehaviour c)
	{
		// The loop walks from the script's own type up to, but not including, MonoBehaviour,
		// taking each level's declared public instance fields once.
		for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
			{
				// Readonly fields are left alone. So is any field already holding a live engine
				// object, since Unity's bool test is false for null or destroyed objects; a later
				// pass therefore keeps what Build or an earlier pass set.
				if (f.IsInitOnly || (f.GetValue(c) is UnityEngine.Object o && o)) continue;
				object v = f.GetValue(c);
				// Art lists (clips, sprites, materials) hold one blank piece of art.
				Type e = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) ? f.FieldType.GetGenericArguments()[0] : null;
				// Only an existing, empty art array or list gets a blank. A null one is not an
				// IList, so it falls through to Blank, which returns null for it, and it stays
				// null.
				if (e != null && Art(e) && v is System.Collections.IList list && list.Count == 0)
				{
					// Arrays cannot grow, so an empty one is replaced by a new one-element array;
					// a List simply gets the blank added.
					if (list.IsFixedSize) { Array a = Array.CreateInstance(e, 1); a.SetValue(Blank(e, f.Name, c.transform), 0); f.SetValue(c, a); }
					else list.Add(Blank(e, f.Name, c.transform));
					continue;
				}
				// Other fields get what Blank makes. Where Blank returns null, the field keeps its
				// value.
				v = Blank(f.FieldType, f.Name, c.transform);
				if (v != null) f.SetValue(c, v);
			}
	}

	static bool Art(Type t) => t == typeof(AudioClip) || t == typeof(Sprite) || t == typeof(Material) || t == typeof(Texture) || t == typeof(Texture2D);

	static object Blank(Type type, string name, Transform parent)
	{
		// The tests run in this order, and the first match wins.
		if (type == typeof(GameObject)) return Child(name, parent);
		if (type == typeof(Transform)) return Child(name, parent).transform;
		// Concrete components from outside mainscript's assembly get a new child holding one.
		// Components from that assembly, and abstract ones, are only looked up in sceneParts by
		// exact type, so a field typed as a base class finds no part.
		if (typeof(Component).IsAssignableFrom(type) && type.Assembly != typeof(mainscript).Assembly && !type.IsAbstract)
			return Child(name, parent).AddComponent(type);
		if (typeof(Component).IsAssignableFrom(type) && sceneParts.TryGetValue(type, out Component part)) return part;
		if (type == typeof(Material)) return new Material(Shader.Find("Standard")) { name = name };
		// The clip has 44100 samples at 44100 Hz on one channel, so it is one second long.
		if (type == typeof(AudioClip)) return AudioClip.Create(name, 44100, 1, 44100, false);
		if (type == typeof(Sprite)) return Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
		if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(1, 1) { name = name };
		if (type == typeof(Mesh)) return new Mesh { name = name };
		if (type == typeof(PhysicMaterial)) return new PhysicMaterial(name);
		if (type == typeof(PostProcessProfile))
		{
			// The profile asset holds one settings object per effect.
			var profile = ScriptableObject.CreateInstance<PostProcessProfile>();
			// The profile gets seven effects.
			profile.AddSettings<AmbientOcclusion>(); profile.AddSettings<Bloom>(); profile.AddSettings<MotionBlur>(); profile.AddSettings<ColorGrading>();
			profile.AddSettings<DepthOfField>(); profile.AddSettings<AutoExposure>(); profile.AddSettings<Vignette>();
			return profile;
		}
		// Any other concrete type from the engine's own assembly with a parameterless constructor
		// is created directly; anything else gives null.
		if (typeof(UnityEngine.Object).IsAssignableFrom(type) && type.Assembly == typeof(GameObject).Assembly && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
			return Activator.CreateInstance(type);
		return null;
	}

	/// <summary>
	/// This makes a bare named child of parent, keeping its local transform values.
	/// </summary>
	static GameObject Child(string name, Transform parent)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent, false);
		return go;
	}
}
