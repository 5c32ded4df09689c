/*
 * Covers gameplay and tool components, each built by hand in a new game with seed 42. These are
 * footstep sounds, the sled, two-bone IK, ragdoll save and load, interference on electronics, the
 * F8 screenshot and log rotation. The rest are the free-fly camera, dev spawn and console,
 * interiors, followers and mirrors, and the radio. The helpers set only the fields each component
 * reads. WalkSounds supplies the sound prefab and one named clip per footstep type, and Playing
 * lists what is sounding. RagdollPrefab registers a spawnable body, and Station and Radio wire up
 * a channel and a tunable radio.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ToolJobTests
{
	static fpscontroller Player()
	{
		TestGame.NewGame(42);
		return mainscript.s.player;
	}

	// The one-shot sound prefab and a clip a surface for each footstep type.
	static void WalkSounds()
	{
		// The sound prefab gets an AudioSource and stimulscript and becomes mainscript's Audio.
		GameObject audio = Engine.CreatePrefab("Audio");
		audio.AddComponent<AudioSource>();
		audio.AddComponent<stimulscript>();
		mainscript.s.Audio = audio;
		mainscript.s.walkSounds = new List<mainscript.walkSound>();
		foreach (mainscript.walkSoundType t in System.Enum.GetValues(typeof(mainscript.walkSoundType)))
		{
			// Each clip is named after its walkSoundType member, so Playing can tell which surface
			// sounded from the clip name. Each clip is one second of mono audio at 44100 Hz.
			mainscript.s.walkSounds.Add(new mainscript.walkSound { volume = 1f, clips = new List<AudioClip> { AudioClip.Create(t.ToString(), 44100, 1, 44100, false) } });
		}
	}

	static string[] Playing()
	{
		// Names of the clips playing at this moment; sources without a clip are skipped.
		return Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying && a.clip != null).Select(a => a.clip.name).ToArray();
	}

	[Fact]
	public void WalkingPlaysTheFootstepsOfTheSurfaceUnderfoot()
	{
		fpscontroller p = Player();
		WalkSounds();
		// The mask selects layer 11 only, the floor's layer below.
		mainscript.s.floorLayerMask = 1 << 11;
		p.stepScript.rayDist = 2f;
		p.stepScript.stepSound = 1f;
		p.walkBobSpeed = 10f; p.maxWalkBob = 0.1f; p.walkbobSoundF = 0.05f;
		// The "Wood" tag picks the wood footstep. Adding otherStepSoundScript later overrides it
		// with grass.
		var floor = new GameObject("floor") { tag = "Wood", layer = 11 };
		floor.transform.position = p.transform.position - new Vector3(0f, 0.5f, 0f);
		floor.AddComponent<BoxCollider>().size = new Vector3(50f, 0.1f, 50f);
		Input.SetKey(KeyCode.W, true);
		Program.Frames(60);
		Assert.Contains("wood", Playing());
		Assert.DoesNotContain("grass", Playing());

		floor.AddComponent<otherStepSoundScript>().tip = mainscript.walkSoundType.grass;
		Program.Frames(60);
		Input.SetKey(KeyCode.W, false);
		Assert.Contains("grass", Playing());
	}

	[Fact]
	public void ARiddenSledIsDrivenByThrottleAndALoadedOneSlidesWithoutInput()
	{
		TestGame.NewGame(42);
		var sled = new GameObject("sled").AddComponent<szankoScript>();
		sled.transform.position = mainscript.s.player.transform.position + new Vector3(0f, 0f, 5f);
		sled.rb = sled.gameObject.AddComponent<Rigidbody>();
		sled.mass = sled.gameObject.AddComponent<massScript>();
		sled.mass.mass = 10f;
		// Mass 10 is under the slideAboveMass of 50, so the empty sled stays still, with its
		// runner inactive and its collider solid.
		sled.slideAboveMass = 50f;
		sled.source = sled.gameObject.AddComponent<AudioSource>();
		sled.cols = new Collider[] { sled.gameObject.AddComponent<BoxCollider>() };
		sled.wheels = new[] { new GameObject("runner").AddComponent<WheelCollider>() };
		sled.wheels[0].transform.SetParent(sled.transform, false);
		sled.seats = new[] { new GameObject("seat").AddComponent<seatscript>() };
		sled.seats[0].transform.SetParent(sled.transform, false);
		sled.moveForce = 100f; sled.maxSpeed = 10f; sled.velocityForwardLerp = 1f;
		Program.Frames(5);
		Assert.False(sled.wheels[0].gameObject.activeSelf);
		Assert.False(sled.cols[0].isTrigger);

		// Once someone is seated, W sets currentMove to 1 and pushes the sled forward, and the
		// runner and trigger collider switch on.
		sled.seats[0].GetIn();
		Input.SetKey(KeyCode.W, true);
		Program.Frames(30);
		Input.SetKey(KeyCode.W, false);
		Assert.Equal(1f, sled.currentMove);
		Assert.True(Vector3.Dot(sled.rb.velocity, sled.transform.forward) > 0.5f, sled.rb.velocity.ToString());
		Assert.True(sled.wheels[0].gameObject.activeSelf && sled.cols[0].isTrigger);

		sled.seats[0].inUse = false;
		// Unridden at mass 80, above 50, the sled ignores W, so currentMove stays 0. It still
		// keeps its runner and trigger collider.
		sled.mass.mass = 80f;
		Input.SetKey(KeyCode.W, true);
		Program.Frames(5);
		Input.SetKey(KeyCode.W, false);
		Assert.Equal(0f, sled.currentMove);
		Assert.True(sled.wheels[0].gameObject.activeSelf && sled.cols[0].isTrigger);
	}

	[Fact]
	public void AnArmReachesItsTargetKeepingItsBoneLengths()
	{
		TestGame.NewGame(42);
		var arm = new GameObject("arm").AddComponent<IKscript>();
		Transform shoulder = new GameObject("shoulder").transform, elbow = new GameObject("elbow").transform, hand = new GameObject("hand").transform;
		shoulder.SetParent(arm.transform, false);
		elbow.SetParent(shoulder, false);
		// Two 0.3 bones from the shoulder at the arm's origin, so the total reach is 0.6.
		elbow.localPosition = new Vector3(0f, -0.3f, 0f);
		hand.SetParent(elbow, false);
		hand.localPosition = new Vector3(0f, -0.3f, 0f);
		arm.endBone = hand;
		arm.chainLength = 2;
		arm.target = new GameObject("target").transform;
		// The target is about 0.41 from the shoulder, sqrt(0.09 + 0.04 + 0.04), inside the 0.6
		// reach. The hand must land on it while each bone keeps its 0.3 length.
		arm.target.position = new Vector3(0.3f, -0.2f, 0.2f);
		Program.Frames(2);
		Assert.Equal(0f, (hand.position - arm.target.position).magnitude, 3);
		Assert.Equal(0.3f, (elbow.position - shoulder.position).magnitude, 3);
		Assert.Equal(0.3f, (hand.position - elbow.position).magnitude, 3);

		// The new target is about 0.33 away, sqrt(0.01 + 0.09 + 0.01), and is also reached within
		// one frame.
		arm.target.position = new Vector3(-0.1f, 0.3f, 0.1f);
		Program.Frames(1);
		Assert.Equal(0f, (hand.position - arm.target.position).magnitude, 3);
		Assert.Equal(0.3f, (elbow.position - shoulder.position).magnitude, 3);
	}

	// A body item whose two limbs are its ragdoll's children, as a ragdoll prefab holds them.
	static GameObject RagdollPrefab()
	{
		GameObject body = Engine.CreatePrefab("Body");
		var tosave = body.AddComponent<tosaveitemscript>();
		// The id is the index the prefab takes in the item database.
		tosave.id = itemdatabase.s.items.Count;
		tosave.ragdollPos = body.AddComponent<ragdollchildpos>();
		tosave.ragdollPos.childs = new[] { new GameObject("arm").transform, new GameObject("leg").transform };
		foreach (Transform limb in tosave.ragdollPos.childs)
		{
			limb.SetParent(body.transform, false);
		}
		// Empty pickup and joint arrays leave only the two limbs to save.
		tosave.ragdollPos.ps = new pickupable[0];
		tosave.ragdollPos.joints = new jointHelpScript[0];
		itemdatabase.s.items.Add(body);
		return body;
	}

	[Fact]
	public void ARagdollsPoseIsSavedWithTheGameAndLoadedBack()
	{
		TestGame.NewGame(42);
		ragdollchildpos body = mainscript.s.Spawn(RagdollPrefab()).GetComponent<ragdollchildpos>();
		Program.Frames(2);
		body.childs[0].position = body.transform.position + new Vector3(1f, 2f, 3f);
		body.childs[0].eulerAngles = new Vector3(0f, 90f, 30f);
		body.childs[1].position = body.transform.position + new Vector3(-2f, 0.5f, 1f);
		// Limb positions are kept in global coordinates so they can be compared after the load.
		Vector3d[] poss = body.childs.Select(c => mainscript.GlobalFromUnityPos(c.position)).ToArray();
		Quaternion arm = body.childs[0].rotation;
		Program.SaveGame("ragdoll");

		TestGame.MainMenu(true);
		// The builder makes the body prefab again whenever the menu scene is built, so the saved
		// id finds it on load.
		Engine.RegisterScene(menuhandler.sceneName, () => { Scene.Build(); RagdollPrefab(); });
		Program.LoadGame("ragdoll");
		ragdollchildpos loaded = null;
		// Waits up to 120 frames until a body exists and its save entry reports loaded.
		for (int i = 0; i < 120 && (loaded == null || !loaded.GetComponent<tosaveitemscript>().loaded); i++) { Program.Frames(1); loaded = Object.FindObjectOfType<ragdollchildpos>(); }
		Assert.NotNull(loaded);
		for (int i = 0; i < 2; i++)
		{
			Assert.True((mainscript.GlobalFromUnityPos(loaded.childs[i].position) - poss[i]).magnitude < 0.01, loaded.childs[i].position.ToString());
		}
		Assert.Equal(0f, Quaternion.Angle(arm, loaded.childs[0].rotation), 1);
	}

	[Fact]
	public void InterferenceDimsTheElectronicsWhichRecoverAsItFades()
	{
		TestGame.NewGame(42);
		var lamp = new GameObject("lamp").AddComponent<Light>();
		lamp.intensity = 2f;
		var box = lamp.gameObject.AddComponent<electronicsscript>();
		box.maxOutput = 1f;
		box.lights = new[] { new electronicsscript.lightclass { lights = new[] { lamp } } };
		Program.Frames(2);
		Assert.Equal(1f, box.output);
		// Half the maximum jam halves the output to 0.5, and the lamp's intensity of 2 drops to 1.
		box.jamValue = mainscript.maxJamValue * 0.5f;
		Program.Frames(1);
		Assert.Equal(0.5f, box.output, 1);
		Assert.Equal(1f, lamp.intensity, 1);
		// The jam fades to zero within 120 frames, which restores output 1 and intensity 2.
		Program.Frames(120);
		Assert.Equal(0f, box.jamValue);
		Assert.Equal(1f, box.output);
		Assert.Equal(2f, lamp.intensity);
	}

	[Fact]
	public void F8WritesADepthAndAPlainScreenshot()
	{
		TestGame.NewGame(42);
		var shot = new GameObject("screenshot").AddComponent<screenshotscript>();
		shot.ps = shot.gameObject.AddComponent<postprocessingscript>();
		Program.Frames(1);
		// F8 writes a plain image and a depth image, both named with the screenshot's sdate, and
		// leaves the post-processing script disabled.
		TestGame.Press(KeyCode.F8, 1, 2);
		Program.Frames(5);
		string[] files = Directory.GetFiles(Path.Combine(pathscript.path(), "Screenshots")).Select(Path.GetFileName).ToArray();
		// Exactly two files means no other screenshot is in the folder.
		Assert.Equal(2, files.Length);
		Assert.Contains("TLDscrnsht_" + shot.sdate + ".png", files);
		Assert.Contains("TLDscrnsht_" + shot.sdate + "_depth.png", files);
		Assert.False(shot.ps.enabled);
	}

	[Fact]
	public void TheFirstLogLineOfARunRotatesTheLogFiles()
	{
		TestGame.NewGame(42);
		// Three existing logs, which the run's first logged line rotates.
		File.WriteAllText(pathscript.logPath1(), "last");
		File.WriteAllText(pathscript.logPath2(), "before");
		File.WriteAllText(pathscript.logPath3(), "oldest");
		new GameObject("log").AddComponent<logScript>();
		Debug.Log("first line");
		Debug.LogError("second line");
		// File 2 has moved to 3 and file 1 to 2, the oldest is dropped, and file 1 starts fresh
		// with both lines.
		Assert.Equal("before", File.ReadAllText(pathscript.logPath3()));
		Assert.Equal("last", File.ReadAllText(pathscript.logPath2()));
		string log = File.ReadAllText(pathscript.logPath1());
		Assert.Contains("first line", log);
		Assert.Contains("second line", log);
	}

	[Fact]
	public void TheFreeFlyCameraMovesAlongItsViewAndTurnsWithTheMouse()
	{
		TestGame.NewGame(42);
		var cam = new GameObject("flycam").AddComponent<ExtendedFlycam>();
		cam.gameObject.AddComponent<Camera>();
		Program.Frames(1);
		Input.SetAxis("Vertical", 1f);
		Program.Frames(60);
		// 60 frames of full forward move the camera 10 units along z. 60 more with shift move it
		// 30 further to 40, so shift triples the speed.
		Assert.Equal(10f, cam.transform.position.z, 1);
		Input.SetKey(KeyCode.LeftShift, true);
		Program.Frames(60);
		Input.SetKey(KeyCode.LeftShift, false);
		Input.SetAxis("Vertical", 0f);
		Assert.Equal(40f, cam.transform.position.z, 1);

		Input.SetAxis("Mouse X", 1f);
		Program.Frames(120);
		Input.SetAxis("Mouse X", 0f);
		// Steady mouse X keeps turning the camera past 100 degrees of yaw within 120 frames.
		Assert.True(cam.transform.eulerAngles.y > 100f, cam.transform.eulerAngles.ToString());
	}

	[Fact]
	public void DevSpawnPutsTheItemAtTheLookPointAndTheConsoleTurnsOnTheCoordinates()
	{
		fpscontroller p = Player();
		GameObject prefab = Engine.CreatePrefab("Crate");
		prefab.AddComponent<BoxCollider>();
		// The scene shows the HUD.
		mainscript.s.showcrosshair2 = true;
		Program.Frames(1);
		GameObject crate = mainscript.s.Spawn(prefab);
		// Spawn puts the crate 0.75 above the player's look point.
		Assert.Equal(0f, (crate.transform.position - (p.lookPoint + Vector3.up * 0.75f)).magnitude, 3);

		Assert.False(mainscript.s.menu.TCoord.gameObject.activeSelf);
		TestGame.Press(KeyCode.F9, 1, 2);
		Assert.True(kaposztaleves.s.isOpen);
		// Submits the command through the console's input field as typing would, and the second F9
		// closes the console.
		kaposztaleves.s.input.onSubmit.Invoke("coord");
		TestGame.Press(KeyCode.F9, 1, 2);
		Program.Frames(10);
		Assert.True(mainscript.s.menu.TCoord.gameObject.activeSelf);
		// The coordinates text is shown and starts with "X ".
		Assert.StartsWith("X ", mainscript.s.menu.TCoord.text);
	}

	[Fact]
	public void AnInteriorRegistersItsColliderAndIsExposedByItsOpenDoors()
	{
		TestGame.NewGame(42);
		var cabin = new GameObject("cabin").AddComponent<interiorscript>();
		cabin.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		cabin.doors = new List<usablescript>();
		for (int i = 0; i < 2; i++)
		{
			var door = new GameObject("door" + i).AddComponent<usablescript>();
			door.transform.SetParent(cabin.transform, false);
			door.slideAble = true;
			cabin.doors.Add(door);
		}
		Program.Frames(2);
		// A started interior adds its collider to interiorCols. Destroying the interior must
		// remove that collider, leaving no null or cabin entry.
		Assert.Contains(cabin.col, mainscript.s.interiorCols);
		Assert.Equal(0f, cabin.GetValue());
		cabin.doors[0].slideValue = 0.25f;
		// With both doors shut the value is 0. Opening door 0 to 0.25 gives 0.25, and then opening
		// door 1 fully gives 0.75.
		Assert.Equal(0.25f, cabin.GetValue(), 3);
		cabin.doors[1].slideValue = 1f;
		Assert.Equal(0.75f, cabin.GetValue(), 3);
		Object.Destroy(cabin.gameObject);
		Program.Frames(1);
		Assert.DoesNotContain(mainscript.s.interiorCols, c => c == null || c.name == "cabin");
	}

	[Fact]
	public void FollowersTrackTheirTargetsAndASpawnedMirrorIsRegistered()
	{
		TestGame.NewGame(42);
		Transform target = new GameObject("target").transform, anchor = new GameObject("anchor").transform;
		var follow = new GameObject("follower").AddComponent<followposrotscript>();
		follow.T = follow.transform;
		follow.pos = follow.rot = true;
		follow.TargetPos = follow.TargetRot = target;
		var leash = new GameObject("leash").AddComponent<followposrotscript>();
		leash.T = leash.transform;
		leash.clamp = true;
		leash.fclamp = 2f;
		leash.C1 = anchor;
		leash.C2 = target;
		// The follower copies the target's position and rotation. The clamped leash must sit 2
		// units from the anchor at the origin, in the direction of the target at (10, 1, 0).
		target.position = new Vector3(10f, 1f, 0f);
		target.rotation = Quaternion.Euler(0f, 90f, 0f);
		Program.Frames(1);
		Assert.Equal(target.position, follow.transform.position);
		Assert.Equal(0f, Quaternion.Angle(target.rotation, follow.transform.rotation), 2);
		Assert.Equal(2f, leash.transform.position.magnitude, 3);
		Assert.Equal(0f, Vector3.Angle(leash.transform.position, target.position), 1);

		GameObject prefab = Engine.CreatePrefab("Car");
		var tosave = prefab.AddComponent<tosaveitemscript>();
		var mirror = new GameObject("mirror").AddComponent<mirrorscript>();
		mirror.transform.SetParent(prefab.transform, false);
		mirror.M = new mainscript.mirror { R = mirror.gameObject.AddComponent<MeshRenderer>(), T = mirror.transform, C = mirror.gameObject.AddComponent<Camera>(), CT = mirror.transform };
		tosave.mirrorsStart = new List<mirrorscript> { mirror };
		mainscript.s.defMirrorTexture = new RenderTexture(256, 256, 16);
		int before = mainscript.s.Mirrors.Count;
		// Spawning registers the prefab's mirror at the end of Mirrors, with its camera rendering
		// into that mirror's rt. Destroying the car removes the entry again.
		GameObject car = mainscript.s.Spawn(prefab);
		mainscript.mirror m = car.GetComponentInChildren<mirrorscript>().M;
		Assert.Equal(before + 1, mainscript.s.Mirrors.Count);
		Assert.Same(m, mainscript.s.Mirrors.Last());
		Assert.Same(m.rt, m.C.targetTexture);
		Object.Destroy(car);
		Program.Frames(1);
		Assert.Equal(before, mainscript.s.Mirrors.Count);
	}

	static mainscript.radioCH Station(float fr, bool custom, params AudioClip[] music)
	{
		// Holds one holiday tag per music clip, all none, so that list has the same length as
		// music. The talk lists stay empty.
		return new mainscript.radioCH { FR = fr, custom = custom, music = music.ToList(), talk = new List<AudioClip>(), musicVolume = new List<float>(), talkVolume = new List<float>(),
			musicHoliday = music.Select(m => mainscript.holiday.none).ToList(), talkHoliday = new List<mainscript.holiday>(), avaiableMusic = new List<int>(), avaiableTalk = new List<int>() };
	}

	[Fact]
	public void ARadioPlaysTheStationItIsTunedToAndTheCustomStationPlaysASongOfTheFolder()
	{
		TestGame.NewGame(42);
		WalkSounds();
		settingsscript.s.S.BCustomRadio = true;
		Directory.CreateDirectory(settingsscript.s.S.SCustomRadioPath);
		// A 16-byte file in the custom folder. The custom station's clip takes the file's name
		// without the extension.
		File.WriteAllBytes(Path.Combine(settingsscript.s.S.SCustomRadioPath, "my song.ogg"), new byte[16]);
		AudioClip song = AudioClip.Create("station song", 44100 * 60, 1, 44100, false);
		// Station 0 at 100 plays the song, and station 1 at 90 is the custom one.
		mainscript.s.radioChs = new List<mainscript.radioCH> { Station(100f, false, song), Station(90f, true) };
		mainscript.s.radioChsAM = new List<mainscript.radioCH>();
		mainscript.s.FRTFM = 1f;
		radioscript radio = Radio();
		Program.Frames(5);
		Assert.Same(song, mainscript.s.radioChs[0].currentClip);
		Assert.Equal("my song", mainscript.s.radioChs[1].currentClip.name);

		radio.Bvolume.tempTunedFloat = 1f;
		// The tune knob maps 0 to 1 across 80 to 110. A value of 2/3 gives 80 + 30 × 2/3 = 100,
		// station 0, and 1/3 gives 90, the custom station.
		radio.Btune.tempTunedFloat = 2f / 3f;
		Program.Frames(5);
		Assert.True(radio.ON);
		Assert.Equal(100f, radio.FR, 2);
		Assert.Same(song, radio.SC.clip);
		Assert.Equal(1f, radio.SC.volume, 2);
		radio.Btune.tempTunedFloat = 1f / 3f;
		Program.Frames(5);
		Assert.Same(mainscript.s.radioChs[1].currentClip, radio.SC.clip);
		// A radio tuned to the custom station is recorded as that station's radio.
		Assert.Same(radio, mainscript.s.radioChs[1].radio);

		// A farther radio on the other station keeps playing it while this one holds the custom one.
		radio.transform.position = mainscript.s.player.Cam.transform.position;
		radioscript far = Radio();
		far.transform.position = radio.transform.position + new Vector3(0f, 0f, 20f);
		far.Bvolume.tempTunedFloat = 1f;
		far.Btune.tempTunedFloat = 2f / 3f;
		Program.Frames(5);
		// The far radio, 20 units away on 100, keeps playing the song while the near one stays the
		// custom station's radio.
		Assert.Same(song, far.SC.clip);
		Assert.True(far.SC.isPlaying);
		Assert.Same(radio, mainscript.s.radioChs[1].radio);
	}

	static radioscript Radio()
	{
		var radio = new GameObject("radio").AddComponent<radioscript>();
		// 80 to 110 in steps of 0.1, the range the tune knob spans.
		radio.FMmin = 80f; radio.FMmax = 110f; radio.FMStep = 0.1f;
		radio.electronics = radio.gameObject.AddComponent<electronicsscript>();
		radio.electronics.maxOutput = 1f;
		radio.Bvolume = new GameObject("volume").AddComponent<usablescript>();
		radio.Btune = new GameObject("tune").AddComponent<usablescript>();
		radio.Bvolume.tuneAble = radio.Btune.tuneAble = true;
		radio.SS = new GameObject("static").AddComponent<AudioSource>();
		radio.SC = new GameObject("channel").AddComponent<AudioSource>();
		radio.SC2 = new GameObject("channel2").AddComponent<AudioSource>();
		radio.RS = radio.gameObject.AddComponent<MeshRenderer>();
		radio.RMutato = radio.SS.gameObject.AddComponent<MeshRenderer>();
		return radio;
	}
}
