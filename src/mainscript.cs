/*
 * Central scene singleton: Awake stores the instance in the static s, and the nested types, static
 * helpers and other scripts reach its tuning fields, materials, particle systems and lists through
 * mainscript.s. Update drives the per-frame loop: frame-rate caps, the coordinate and stat
 * overlays, the crosshair and hint HUD, an autosave that takes its screenshot before the save, the
 * death fade, the sleep sequence, and radio channel timing, which the host advances and clients
 * only follow. FStart resets session state and starts the DoVisszaRakas coroutine. That coroutine
 * shifts the world back toward the origin and checks for objects below the map, each about every
 * two seconds. The nested types hold their own logic: radioCH picks clips and encodes them for
 * multiplayer, fluidcontainer keeps typed fluid amounts under a cap, and mirror renders planar
 * reflections. Static helpers cover one-shot audio, global and chunk coordinates, icon capture and
 * geometry tests.
 */
#pragma warning disable 618
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Networking;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.XR.Management;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;
 
public class mainscript : MonoBehaviour
{
	public enum decals
	{
		metal,
		blood,
		plant,
		wood,
		sand,
		glass
	}

	/// <summary>
	/// GetColor and GetBurnColor look up s.fluids[(int)type], so the fluids array must list one
	/// entry per member in exactly this order.
	/// </summary>
	public enum fluidenum
	{
		gas,
		oil,
		alcohol,
		water,
		blood,
		diesel,
		milk
	}

	public enum soundHitType
	{
		metal,
		blood,
		plant,
		wood,
		sand,
		glass
	}

	/// <summary>
	/// GetWalkClip and GetWalkVolume index walkSounds with (int)_tip, so walkSounds needs an entry
	/// for each member in this order.
	/// </summary>
	public enum walkSoundType
	{
		road,
		desert,
		winter,
		grass,
		wood
	}

	/// <summary>
	/// none must stay 0, and the others must follow the order of holidayDates, because CheckHoliday
	/// reads holidayDates[(int)_h - 1]: halloween uses entry 0, christmass entry 1 and april1 entry
	/// 2.
	/// </summary>
	public enum holiday
	{
		none,
		halloween,
		christmass,
		april1
	}

	/// <summary>
	/// Has 18 members, and fallOffPowerNeeded has 18 values, so the two line up position by
	/// position; keep them in step when adding or removing members.
	/// </summary>
	public enum defFallOffChance
	{
		none,
		frontMirror,
		headlight,
		sideMirror,
		napEllenzo,
		radio,
		hubcap,
		wheel,
		gumi,
		kmh,
		coolant,
		engine,
		door,
		bumper,
		hood,
		kesztyutarto,
		seat,
		foreignfragiletank
	}

	public enum kerekagyTypes
	{
		car,
		bus,
		bike
	}

	/// <summary>
	/// Has seven members, the same count as the ammoMass and ammoVelocity arrays, so the arrays
	/// line up position by position with this enum.
	/// </summary>
	public enum ammoType
	{
		bbgun,
		magnum,
		paint,
		jizzonit,
		geppityu,
		cigi,
		shotgun
	}

	/// <summary>
	/// Particle() indexes the Particles array with (int)tipus, so that array must follow this order
	/// and have an entry for each member.
	/// </summary>
	public enum particle
	{
		spark,
		blood,
		plant,
		wood,
		sand,
		tiresmoke,
		tiresand
	}

	/// <summary>
	/// FoodParticle() indexes FoodParticles with (int)tipus, so that array must follow this order.
	/// </summary>
	public enum foodParticleType
	{
		crumbs,
		meat,
		shit,
		ash,
		csoki
	}

	[Serializable]
	public class randomPlayerColor
	{
		public randomSegmentColor[] color;
	}

	[Serializable]
	public class randomSegmentColor
	{
		public Gradient[] color;
	}

	/// <summary>
	/// Holds a month and day range with no year. CheckHoliday builds the years around today itself,
	/// so a range may end earlier in the year than it starts and still be handled.
	/// </summary>
	[Serializable]
	public class holidayDate
	{
		public int startMonth;
		public int startDay;
		public int endMonth;
		public int endDay;

		public holidayDate(int _startMonth, int _startDay, int _endMonth, int _endDay)
		{
			startMonth = _startMonth;
			startDay = _startDay;
			endMonth = _endMonth;
			endDay = _endDay;
		}
	}

	/// <summary>
	/// SetVR walks this list, drops destroyed entries and calls UpdVR on the live ones.
	/// </summary>
	public List<usablescript> vrusables = new List<usablescript>();
	/// <summary>
	/// CheckStimulNull removes destroyed entries from this list.
	/// </summary>
	public List<stimulscript> allStimuls = new List<stimulscript>();

	public delegate void ModEvent(object sender, string eventType);

	/// <summary>
	/// CallModEvent invokes each delegate here in list order with the same sender and event string.
	/// </summary>
	public static List<ModEvent> ModEvents = new List<ModEvent>();

	/// <summary>
	/// Frame cap used by Update while the pause menu is open. With a user limit enabled the lower
	/// of the two applies, so a limit of 144 gives 30 and a limit of 20 gives 20.
	/// </summary>
	public static int pauseMenuFPS = 30;

	public static float holdButtonTime = 0.25f;

	/// <summary>
	/// Overloads of PlayClipAtPoint that take no priority use the middle entry, AudioPriorities[8 /
	/// 2] = AudioPriorities[4] = 70. In Unity a lower AudioSource priority value is more important.
	/// </summary>
	public static byte[] AudioPriorities = new byte[]
	{
		10,
		25,
		40,
		55,
		70,
		80,
		85,
		100
	};

	public radioscript closestRadioToPlayer;

	public float unCraftSmoothMaxTime;

	public float craftSmoothMaxTime;

	public float craftSmoothPosSpeed;

	public float craftSmoothRotSpeed;

	public float scrollSens;

	public float scrollWheelMultiplier;

	public GameObject emergencyCanvas;
	public Color bgcolor;
	public List<AirPlaneSpawnScript> airPlaneSpawns;
	/// <summary>
	/// Offset between double-precision global coordinates and Unity positions: Unity = visszarakva
	/// + global. VisszaRakas adds each world shift to it, so UnityPosFromGlobal and
	/// GlobalFromUnityPos keep giving the same global point after objects move.
	/// </summary>
	public Vector3d visszarakva;
	public StixGames.GrassShader.CameraFollow grassCam;

	public Color[] devBaconTextColors;
	public Color devBuriedOutlineColor;
	public float devBuriedOutlineWidth;
	public Outline.Mode devBuriedOutlineMode;
	public Color devOutlineColor;
	public float devOutlineWidth;
	public Outline.Mode devOutlineMode;
	public Color devNpcOutlineColor;
	public float devNpcOutlineWidth;
	public Outline.Mode devNpcOutlineMode;
	public Color devWeaponOutlineColor;
	public float devWeaponOutlineWidth;
	public Outline.Mode devWeaponOutlineMode;
	public Material depthMaterial;
	public Material MTerrain;
	public Material MGrass;
	public Material[] MsGrassOff;
	public Material[] MsGrassOn;
	public List<Texture> paintings;
	public LayerMask floorLayerMask;
	public GameObject randomFlyerPrefab;
	public randomPlayerColor[] randomRagdolColors;
	public GameObject testRagdolPrefab;
	public float tireSmokeRate;
	public sandStormSpawnScript sandStormSpawn;
	private float survivalSliderShowLerp;
	/// <summary>
	/// Food and HP sliders stay fully opaque for the first foodStatShowTime - foodStatHideTime
	/// seconds after a show time, then fade out over the last foodStatHideTime seconds. With 5 and
	/// 1, Update gives alpha 1 up to 4 s, 0.5 at 4.5 s and 0 at 5 s.
	/// </summary>
	private float foodStatShowTime = 5f;
	private float foodStatHideTime = 1f;
	public float eatVolume;
	public float eatCrunchyVolume;
	public AudioClip[] soundEat;
	public AudioClip[] soundEatCrunchy;
	public float jouleToHp;
	public float woundHealTime;
	public bool disableSunFlare;
	public LayerMask UnderMapSensLayerMask;
 
	[Serializable]
	public class walkSound
	{
		public float volume;
		public List<AudioClip> clips;
	}
	public List<walkSound> walkSounds;
	public bool AIDisable;
	public LayerMask statLayer;
	public string[] StatStrings;
	public float gibMainChildsRandomRot;
	public float gibMainChildsRandomPos;
	public float gibMainChildsAddForce;
	public float gibMainChildsAddTorque;

	public LayerMask mountLayerMask;

	[Serializable]
	public class meleeHitSound
	{
		public AudioClip[] a;
	}
	public meleeHitSound[] meleeHitSounds;
	public static float[] ammoMass = new float[]
	{
		0.0005f,
		0.0102f,
		0f,
		0f,
		0.01f,
		0f,
		0.006f
	};
	public static float[] ammoVelocity = new float[]
	{
		300f,
		376.4f,
		0f,
		0f,
		641.3f,
		0f,
		365f
	};
	public static float[] hitVolume = new float[]
	{
		0.3f,
		0.6f,
		0.4f,
		0.4f,
		0.5f,
		0.4f
	};
	public static float engineStartChanceTime = 1f;
 
	public static float minWheelMotorTorque = 0f;
	public static float rpmChange = 2000f;
	public static float jamIncrease = 0.3f;
	public static float jamDecrease = 0.1f;
	public static float maxJamValue = 0.3f;
	public static float lightTurnOffValue = 0.2f;

	public Vector3d playerSpawnStartPos;
	public ParticleSystem ParticleShootStart;
	public ParticleSystem ParticleShootEnd;
	public ParticleSystem[] FoodParticles;
	public ParticleSystem[] Particles;
	public GameObject[] ShootDecals;

	public static float[] fallOffPowerNeeded = new float[]
	{
		-1f,
		0.2f,
		0.2f,
		0.2f,
		0.2f,
		0.2f,
		0f,
		0.6f,
		-1f,
		0.3f,
		0.6f,
		0.7f,
		0.6f,
		0.5f,
		0.3f,
		0.3f,
		0.7f,
		0.01f
	};
	private static int maxAudioCount = 32;
	/// <summary>
	/// PlayClipAtPoint removes destroyed sources before adding each new one, so the list holds the
	/// live one-shot sources plus the newest.
	/// </summary>
	private static List<AudioSource> OneShotAudios = new List<AudioSource>();
 
	public static int pickedUpLayer = 20;
	public static int sandLayer = 17;
	public static int sandLayer2 = 19;

	/// <summary>
	/// ReflectionDisableDistance compares this with a squared distance, so it admits probes within
	/// 50 units of the player, because 50 * 50 = 2500.
	/// </summary>
	public static float reflectionDistance = 2500f;
	/// <summary>
	/// At most this many of the nearest in-range reflection probes are switched on at once; the
	/// rest are switched off.
	/// </summary>
	public static int maxReflectionCount = 6;
	public static float reflectionCheckTime = 5f;

	/// <summary>
	/// Each entry is start month, start day, end month, end day, read by CheckHoliday at index
	/// (int)holiday - 1.
	/// </summary>
	public static holidayDate[] holidayDates =
	{
		new holidayDate(10, 15, 11, 15),
		new holidayDate(12, 15, 1, 15),
		new holidayDate(4, 1, 4, 1)
	};

	public bool Enabled360;
	public Camera Display360cam;
	public Camera cam;
	public GameObject Canvas360;
	public RenderTexture rtCubemap;
	public RenderTexture rtEquirect;
	public float mapCamViewMinLean;
	public float mapCamViewMaxLean;
	public float mapCamViewMinLeanSpeed;
	public float mapCamViewMaxLeanSpeed;
	public float mapCamViewMinHeight;
	public float mapCamViewMaxHeight;
	public float mapCamViewChange;
	public float mapCamViewTimeAdd;
	public float mapCamViewRotLerp;
	public float mapCamViewLookLerp;
	public float pushForce;
	public float selfNotGroundedPushForce;
	public float repairValueDecrease;
	public float repairValueIncrease;
	public Transform magneticField;
	public float autoSaveInterval;
	public float lastSaved;
	public float canAutosaveTime;
	/// <summary>
	/// Stamped by Update on every frame the autosave conditions fail, so an autosave needs
	/// canAutosaveTime seconds of continuous eligibility unless kaposztaleves.ForceAutoSave() is
	/// true.
	/// </summary>
	private float dontAutosaveTime;
	/// <summary>
	/// Set on the frame TakeScreenShot is queued for an autosave; the next eligible frame performs
	/// the save and clears it.
	/// </summary>
	public bool saveNextFrame;
	public Texture2D menuBackGroundSaveSprite;
	public bool started;
	public mainScript2 main2;
	public int nyulAlive;
	public int nyulAll;
	public PostProcessVolume PPVDOF;
	public PostProcessVolume PPVMAIN;
	public PostProcessVolume PPVSunGlasses;
	public PostProcessProfile postProcessMain;
	public PostProcessProfile postProcessC64;
	private AmbientOcclusion PPAmbientOcclusion;
	private Bloom PPBloom;
	private MotionBlur PPMotionBlur;
	private ColorGrading PPColorGrading;
	private DepthOfField PPDepthOfField;
	private AutoExposure PPEyeAdaptation;
	public float crashSpeedMinBlood;
	public float crashSpeedMaxBlood;
	public float crashSpeedMinHorn;
	public float crashSpeedMaxHorn;
	public float crashSpeedMinFallOff;
	public float crashSpeedMaxFallOff;
	public float crashSpeedMaxFallOffMax;
	public float crashHornChance;
	public int minNumFallOff;
	public int maxNumFallOff;
	public int minNumFallOff2;
	public int maxNumFallOff2;
	/// <summary>
	/// Counts world shifts made by VisszaRakas; the coordinate overlay prints it.
	/// </summary>
	private int visszarakvaCount;
	public List<LODGroup> lods;
	/// <summary>
	/// Last level passed to SetLod. Awake sets it to -1, which for LODGroup.ForceLOD means no
	/// forced level.
	/// </summary>
	public int lodsLast;
	public GameObject bugR;
 
	public bool show3Dcrosshair;
	public Material crosshair3DMaterial;
	public string ammoString;
	private bool showOldCrosshair;
	public bool noRandom;
	public GameObject Sorry;
	public float autoShiftMinTime;
	public float autoShiftStopSpeed;
	public float CarMinSpeedDif;
	public float CarMaxSpeedDif;
	public float HPtoNM;
	public float HPtoNMModifier;
	public itemdatabase.CarType currentCar;
	public float minTubeVerticalHeight;
	public float maxTubeVerticalHeight;
	public LayerMask tankLayer;
	public float defTankRadius;
	public LayerMask scanLayer;
	public float defScanRadius;
	public string[] carHelp;
	public string[] carHelpAutoClutch;
	public string[] carHelpAutoShift;
	public string[] motorHelp;
	public string[] motorHelpAutoClutch;
	public string[] motorHelpAutoShift;
	public string[] bikeHelp;
	public string[] bikeHelpAutoClutch;
	public string[] bikeHelpAutoShift;
	public string[] selectedCarHelp;
	public string[] selectedMotorHelp;
	public string[] selectedBikeHelp;
	public itemdatabase.CarType StartCar;
	public float WheelSlip1Min;
	public float WheelSlip2Min;
	public float WheelSlip1Max;
	public float WheelSlip2Max;
	public float WheelSlip1;
	public float WheelSlip2;
	[Serializable]
	public class kerekagyProperty
	{
		public float radius;
		public float mass;
		public float slip1;
		public float slip2;
	}
	public kerekagyProperty[] kerekagyProperties;
	public LayerMask sleepLayerMask;
	public float sleepCamRingMin;
	public float sleepCamRingMax;
	public float sleepCamHeightMin;
	public float sleepCamHeightMax;
	public float sleepCamDegHMin;
	public float sleepCamDegHMax;
	public float sleepCamDegVMin;
	public float sleepCamDegVMax;
	private int minHorrorNight = 1;
	private int maxHorrorNight = 5;
	private float randomhorrorsound;
	private float randomSoundTime;
	private float horrorduration;
	private int currentNight;
	/// <summary>
	/// Night number on which the next horror sound plays; RandomHorrorSound compares currentNight
	/// with it and moves it on after each one.
	/// </summary>
	private int selectedNight;
	private bool horroradded;
	private bool horrorplaying;
	public bool sleepRadioAdvanced;
	public bool canSleep;
	public bool sleeping;
	/// <summary>
	/// 1 while awake and sleepModifierDef while sleeping. pour, ChangeWithoutMix and calcTempChange
	/// multiply by it, so those processes speed up during sleep.
	/// </summary>
	public float sleepModifier;
	/// <summary>
	/// Set in FStart to sleepTimeInGame / sleepRealTime * 0.5. The 0.5 offsets the time scale of 2
	/// that Update applies while sleeping. With 480 and 10 the modifier is 24, and 24 * 2 * 10 real
	/// seconds gives 480.
	/// </summary>
	public float sleepModifierDef;
	public float minTimeBeforeSleep;
	public float sleepTimeInGame;
	public float sleepRealTime;
	public float sleepEndTime;
	public float sleepValue;
	public float sleepGain;
	private Vector3d lastPlayerPos;
	private float coordspeed;
	private float lastspeedtime;
	/// <summary>
	/// c is the player's global position in thousands of units and c2 the same position unscaled;
	/// the coordinate overlay prints both.
	/// </summary>
	private Vector3d c;
	private Vector3d c2;
	public itemPlaceRemoveScript itemPlaceRemove;
	private int reflectionDB;
	private float reflectionLastChecked;
	private bool showStats;
	private bool showStats2;
	private bool showHP;
	private bool askedStartStuff;
	private randomUsableSet ru;
	public float AntialiasingJitterSpread;
	public float AntialiasingStationaryBlending;
	public float AntialiasingMotionBlending;
	public float AntialiasingSharpness;
	public List<GameObject> Grasss;
	public List<helptextscript> helpTexts;
	private Vector3 dirvissza;
	/// <summary>
	/// Milliseconds the last VisszaRakas pass took; underTime holds the same for the below-map
	/// check.
	/// </summary>
	public float visszaTime;
	public float underTime;
	public Camera iconCaptureCamera;
	public GameObject iconCaptureLight;
	public List<Vector2> computerPos = new List<Vector2>();
	public static bool isSaving;
	public float maxCarVelocity;
	public float currentTempM;
	public float outsideTempM;
	public float minSteamTemp;
	public float coolantEvaporateRate;
	public float minCarTemp;
	public float maxCarTemp;
	public float carMinStartTemp;
	public float carMaxStartTemp;
	public float minIdealCarTemp;
	public float maxIdealCarTemp;
	public float carNoPowerTemp;
	public AudioClip[] CarCoolingSounds;
	public float minCoolSoundTemp;
	public float maxCoolSoundTemp;
	public float minCoolTimeMin;
	public float minCoolTimeMax;
	public float maxCoolTimeMin;
	public float maxCoolTimeMax;
	public float minCoolVolumeMin;
	public float minCoolVolumeMax;
	public float maxCoolVolumeMin;
	public float maxCoolVolumeMax;
	public float minCoolPitchMin;
	public float minCoolPitchMax;
	public float maxCoolPitchMin;
	public float maxCoolPitchMax;
	public float tempChangeMoveModifier;
	private float tc;
	private float returntemp;
	/// <summary>
	/// tc, returntemp and tempdifvalue are scratch values for calcTempChange, kept as fields and
	/// overwritten on each call.
	/// </summary>
	private float tempdifvalue;
	public float tempDifferenceModifier;
	/// <summary>
	/// Set by PressedEscape when the pause menu is requested; DoAfterRender clears it and opens the
	/// menu only after the end-of-frame screenshot, so the menu is not in the capture.
	/// </summary>
	public bool enterMenu;
	public bool settingsOpen;
	public GameObject Audio;
	public AudioMixerGroup defGroup;
	public AudioMixer Mixer;
	public float deathTime;
	public bool died;
	public AudioClip SdeathBell;
	public AudioClip SSkidRoad;
	public AudioClip SSkidDirt;
	public float SkidRoadVolume;
	public float SkidRoadPitchMin;
	public float SkidRoadPitchMax;
	public float SkidDirtVolume;
	public float SkidDirtPitchMin;
	public float SkidDirtPitchMax;
	public List<conditionmaterial> conditionmaterials;
	[Serializable]
	public class conditionmaterial
	{
		public string tipus;
		public bool colorOnly;
		public Material New;
		public Material Used;
		public Material Middle;
		public Material Old;
		public Material Rusty;
		public List<Color> colors;

		public conditionmaterial()
		{
		}
	}
 
	public List<ItemId> ItemIds;
	[Serializable]
	public class ItemId
	{
		public GameObject prefab;
		public int id;
	}
	public int screenshotFactor;
	public PhysicMaterial slideMaterial;
	public LayerMask interiorLayer;
	public List<Collider> interiorCols = new List<Collider>();
	public float radioTekeres;
	public float radioTekeresSpeed;
	public float FRTAM;
	public float FRTFM;
	public List<radioCH> radioChs;
	public List<radioCH> radioChsAM;
	[Serializable]
	public class radioCH
	{
		public string name;
		public float FR;
		public bool custom;
		public List<AudioClip> music;
		public List<AudioClip> talk;
		public List<float> musicVolume;
		public List<float> talkVolume;
		public List<holiday> musicHoliday;
		public List<holiday> talkHoliday;
		public AudioClip currentClip;
		public float currentVolume;
		public float startTime;
		public float cTime;
		public float cMaxTime;
		public List<int> avaiableMusic;
		public List<int> avaiableTalk;
		public radioscript radio;
		public bool Bmusic;

		/// <summary>
		/// Draws a music clip without replacement from avaiableMusic and refills the pool only when
		/// it is empty, so each allowed clip plays once before any repeats. A stored volume of 0
		/// counts as 1. startTime marks the start that RADIO measures cTime from.
		/// </summary>
		public void SelectRandomMusic()
		{
			Bmusic = true;
			startTime = Time.time;
			if (avaiableMusic.Count < 1)
			{
				ResetMusics();
			}
			// Remove takes the value, not the position, which works because the pool holds
			// distinct indices. With avaiableMusic [2, 5, 7] and a random position of 1, clip 5
			// plays and [2, 7] remain.
			int index = avaiableMusic[Random.Range(0, avaiableMusic.Count)];
			avaiableMusic.Remove(index);
			cTime = 0f;
			currentClip = music[index];
			if (index < musicVolume.Count)
			{
				currentVolume = ((musicVolume[index] == 0f) ? 1f : musicVolume[index]);
			}
			else
			{
				currentVolume = 1f;
			}
			cMaxTime = currentClip.length;
		}

		/// <summary>
		/// Same draw-without-replacement scheme as SelectRandomMusic, using the talk lists and
		/// leaving Bmusic false.
		/// </summary>
		public void SelectRandomTalk()
		{
			Bmusic = false;
			startTime = Time.time;
			if (avaiableTalk.Count < 1)
			{
				ResetTalks();
			}
			int index = avaiableTalk[Random.Range(0, avaiableTalk.Count)];
			avaiableTalk.Remove(index);
			cTime = 0f;
			currentClip = talk[index];
			if (index < talkVolume.Count)
			{
				currentVolume = ((talkVolume[index] == 0f) ? 1f : talkVolume[index]);
			}
			else
			{
				currentVolume = 1f;
			}
			cMaxTime = currentClip.length;
		}

		/// <summary>
		/// Rebuilds the music pool from the clips whose holiday tag is none or is active today.
		/// musicHoliday needs at least as many entries as music.
		/// </summary>
		public void ResetMusics()
		{
			avaiableMusic.Clear();
			for (int i = 0; i < music.Count; i++)
			{
				if (musicHoliday[i] == mainscript.holiday.none || mainscript.CheckHoliday(musicHoliday[i]))
				{
					avaiableMusic.Add(i);
				}
			}
		}

		/// <summary>
		/// Rebuilds the talk pool with the same holiday filter; talkHoliday needs at least as many
		/// entries as talk.
		/// </summary>
		public void ResetTalks()
		{
			avaiableTalk.Clear();
			for (int i = 0; i < talk.Count; i++)
			{
				if (talkHoliday[i] == mainscript.holiday.none || mainscript.CheckHoliday(talkHoliday[i]))
				{
					avaiableTalk.Add(i);
				}
			}
		}

		/// <summary>
		/// A custom channel loads through customRadio only when BCustomRadio is set, and a load
		/// failure is logged and dropped. Other channels alternate: after music they pick talk,
		/// after talk they pick music, and they fall back to the other kind when one list is empty.
		/// Bmusic is set by the Select methods.
		/// </summary>
		public void AdvanceRadio()
		{
			if (custom)
			{
				if (settingsscript.s.S.BCustomRadio)
				{
					try
					{
						mainscript.s.customRadio.LoadRandomSong();
						return;
					}
					catch
					{
						Debug.Log("CLOG can't load custom song, no idea why, path: " + settingsscript.s.S.SCustomRadioPath);
						return;
					}
				}
			}
			else
			{
				if (Bmusic)
				{
					if (talk.Count > 0)
					{
						SelectRandomTalk();
						return;
					}
					if (music.Count > 0)
					{
						SelectRandomMusic();
						return;
					}
				}
				else
				{
					if (music.Count > 0)
					{
						SelectRandomMusic();
						return;
					}
					if (talk.Count > 0)
					{
						SelectRandomTalk();
					}
				}
			}
		}
		/// <summary>
		/// Encodes the current clip as one integer shared with other peers: talk clips take 0 to
		/// talk.Count - 1 and music clips follow after them. With 3 talk clips, music clip 2 gives
		/// 5. Returns -1 when there is no clip or it is in neither list.
		/// </summary>
		public int GetCurrentIndex()
		{
			if (currentClip == null || (talk == null || (talk != null && talk.Count < 1)) && (music == null || (music != null && music.Count < 1)))
			{
				return - 1;
			}
			if (talk.Contains(currentClip))
			{
				return talk.IndexOf(currentClip);
			}
			if (music.Contains(currentClip))
			{
				return talk.Count + music.IndexOf(currentClip);
			}
			return - 1;
		}

		/// <summary>
		/// Reverses GetCurrentIndex for entry _i. Values below talk.Count select talk, and larger
		/// values have talk.Count taken off and select music. Negative values and custom channels
		/// are ignored. Setting startTime to unscaledTime - cTime makes RADIO2's cTime continue
		/// from the host's position: for a host at 12.5 s and unscaledTime 100, startTime is 87.5.
		/// </summary>
		public void UpdFromMulti(int _i, int[] _clips, float[] _times)
		{
			if (custom || _clips[_i] < 0)
			{
				return;
			}
			if (_clips[_i] < talk.Count)
			{
				currentClip = talk[_clips[_i]];
				if (_clips[_i] < talkVolume.Count)
				{
					currentVolume = ((talkVolume[_clips[_i]] == 0f) ? 1f : talkVolume[_clips[_i]]);
				}
				else
				{
					currentVolume = 1f;
				}
			}
			else
			{
				_clips[_i] -= talk.Count;
				if (_clips[_i] < music.Count)
				{
					currentClip = music[_clips[_i]];
					if (_clips[_i] < musicVolume.Count)
					{
						currentVolume = ((musicVolume[_clips[_i]] == 0f) ? 1f : musicVolume[_clips[_i]]);
					}
					else
					{
						currentVolume = 1f;
					}
				}
			}
			if (currentClip == null)
			{
				return;
			}
			cTime = _times[_i];
			startTime = Time.unscaledTime - cTime;
			cMaxTime = Time.unscaledTime + currentClip.length;
		}
	}
	public custommusicscript customRadio;
	private bool changedRadio;
	public int RHLayer;
	public float InventoryTime;
	public float refreshedTime;
	public Sprite spriteNoItem;
	public Color InvSelected;
	public Color InvUnSelected;
	public GameObject tankcaphole;
	public float playerZoomFov;
	public float FplayerZoomFovM;
	public GameObject ExplosionRed;
	public GameObject ExplosionBlue;
	public GameObject ExplosionPaint;
	public Material heatHazeMaterial;
	public List<reflectionsscript> reflections;
	public bool showcrosshair2;
	public float frsav;
	public float lastfr;
	public float frstep;
	public bool crsrLocked;
	public bool pauseMenuOpen;
	public float minFov;
	public float maxFov;
	public float minDist;
	public float maxDist;
	public float rotSens;
	public float slideSens;
	[Serializable]
	public class RBStore
	{
		public float mass;
		public float drag;
		public float angularDrag;
		public RBStore(Rigidbody rb)
		{
			mass = rb.mass;
			drag = rb.drag;
			angularDrag = rb.angularDrag;
		}
		public Rigidbody AddRB(GameObject g)
		{
			Rigidbody rb = mainscript.AddRB(g);
			rb.mass = mass;
			rb.drag = drag;
			rb.angularDrag = angularDrag;
			return rb;
		}
	}
	public bool spawnedobjs;
	public Material noMirrorMaterial;
	public Material defMirrorMaterial;
	public RenderTexture defMirrorTexture;
	[Serializable]
	public class mirror
	{
		public Renderer R;
		public Transform T;
		public Camera C;
		public Transform CT;
		public Material mat;
		public RenderTexture rt;
		public float distance;
 
		private Vector3 planeNormalDirection;
		public void Turn(bool turnOn, bool _render)
		{
			R.material = (turnOn ? mat : s.noMirrorMaterial);
			C.enabled = false;
			if (turnOn && _render)
			{
				C.Render();
			}
		}

		public void MoveReflectionCam(Camera _cam)
		{
			// Projects the camera-to-mirror offset onto the mirror normal T.up; subtracting it
			// twice puts CT at the mirror image of the viewer. The look and up directions are
			// reflected the same way.
			planeNormalDirection = Vector3.Project(_cam.transform.position - T.position, T.up);
			CT.position = _cam.transform.position - planeNormalDirection * 2f;
			CT.rotation = Quaternion.LookRotation(Vector3.Reflect(_cam.transform.forward, planeNormalDirection.normalized), Vector3.Reflect(-_cam.transform.up, planeNormalDirection.normalized));
			// side orients the plane normal to point away from the reflection camera. The oblique
			// projection then puts its near plane on the mirror surface, raised 0.04 along T.up,
			// so geometry between CT and the mirror is clipped out of the reflection.
			int side = Math.Sign(Vector3.Dot(T.up, T.position - CT.position));
			Vector3 planePos = C.worldToCameraMatrix.MultiplyPoint(T.position + T.up * 0.04f);
			Vector3 planeNormal = C.worldToCameraMatrix.MultiplyVector(T.up) * side;
			float w = -Vector3.Dot(planePos, planeNormal);
			Vector4 clipPlane = new Vector4(planeNormal.x, planeNormal.y, planeNormal.z, w);
			C.projectionMatrix = _cam.CalculateObliqueMatrix(clipPlane);
			C.Render();
		}
	}
 
	/// <summary>
	/// Re-sorted by distance to the player on each MirrorsUpdate; only the first five can render.
	/// </summary>
	public List<mirror> Mirrors;
 
	/// <summary>
	/// Instance assigned in Awake; the nested types and static helpers read fields through it, so a
	/// second instance's Awake would replace it.
	/// </summary>
	public static mainscript s;
	public List<pplayermelle> pplayers;
	public fpscontroller player;
	public carscript Car;
	/// <summary>
	/// visszarakni receive every world shift from VisszaRakas. When any entry of
	/// importantLookUnderMap reports isUnderMap, every entry of lookUnderMap gets UnderMap.
	/// </summary>
	public List<visszarako> visszarakni;
	public List<visszarako> lookUnderMap;
	public List<visszarako> importantLookUnderMap;
	public List<GameObject> eltuntet;
	public menuhandler menu;
	public List<carscript> Cars;
	public List<camscript> Cams;
	public List<GameObject> lights;
	/// <summary>
	/// kozlampakOn allows the lamps; kozlampakSwitchedOn records whether TurnLamps last activated
	/// them. ChLights(false) forces them off.
	/// </summary>
	public bool kozlampakOn;
	public bool kozlampakSwitchedOn;
	public float lastFpsTime;
	public AudioClip[] collide0;
	public AudioClip[] collide1;
	public AudioClip[] collide2;
	public AudioClip[] collide3;
	public Color defCrosshairColor;
	public Color canFCrosshairColor;
	public Color canECrosshairColor;
	public Color canMMBCrosshairColor;
	public float minPourSpeedSound;
	public float maxPourSpeedSound;
	public float pourSpeed;
	public float fluidTuneSpeed;
	public float defConsumption;
	public float defOilConsumption;
	public float slowOilModifier;
	public Color CH2O;
	public Color COIL;
	public Color CALCOHOL;
	public Color CFUEL;
	public Color CBLOOD;
	public Transform TCustomSpaceMain;
	[Serializable]
	public class fluidtype
	{
		public string name;
		public ls.w lname;
		public fluidenum type;
		public Color color;
		public Color burnColor;
	}
	public fluidtype[] fluids;
	public fluidenum[] explosivefluids = new fluidenum[]
	{
		fluidenum.gas,
		fluidenum.oil,
		fluidenum.diesel
	};
	public uint elapsedFrames;
 
	[Serializable]
	public class partstuff
	{
		public string tipus;
		public float speed;
		public bool up;
		public bool down;
	}
 
	/// <summary>
	/// List of typed fluid amounts whose total ChangeOne keeps at or below maxC. GetAmount also
	/// caches the total in all, and isExplosive reads that cache. changeSinceSync and unsynced
	/// track absolute change since the last ResetSync.
	/// </summary>
	[Serializable]
	public class fluidcontainer
	{
		public bool unsynced;
		public float changeSinceSync;
		public float maxC;
		public List<fluid> fluids = new List<fluid>();
		public float f;
		public float all;
		private int count;
		private float r;
		private float g;
		private float b;
		private float a;
		private float f2;
		private bool van;
		public void ResetSync()
		{
			unsynced = false;
			changeSinceSync = 0f;
		}
		/// <summary>
		/// Accumulates absolute change, so +2 then -2 gives 4 and leaves unsynced true although the
		/// net amount is unchanged.
		/// </summary>
		public void ChangeSync(float _amount)
		{
			changeSinceSync += Mathf.Abs(_amount);
			unsynced = (changeSinceSync != 0f);
		}
		public fluidcontainer()
		{
		}
		/// <summary>
		/// Builds new fluid objects from the source entries, so later changes to either list do not
		/// affect the other. A null source gives an empty list.
		/// </summary>
		public void Copy(List<fluid> _from)
		{
			fluids = new List<fluid>();
			if (_from != null)
			{
				for (int i = 0; i < _from.Count; i++)
				{
					fluids.Add(new fluid(_from[i]));
				}
			}
		}
		/// <summary>
		/// True when explosive types make up more than 40% of the contents and the total exceeds
		/// 0.2. all is read after GetAmount has run in the left operand of &amp;&amp;. Example: 0.3
		/// gas and 0.2 water gives 0.3 / 0.5 = 0.6 and total 0.5, so the result is true.
		/// </summary>
		public bool isExplosive()
		{
			f = 0f;
			foreach (fluid fluid in fluids)
			{
				fluidenum[] explosive = s.explosivefluids;
				for (int j = 0; j < explosive.Length; j++)
				{
					if (fluid.type == explosive[j])
					{
						f += fluid.amount;
					}
				}
			}
			return f / GetAmount() > 0.4f && all > 0.2f;
		}
		public float GetAmount()
		{
			all = 0f;
			foreach (fluid fluid in fluids)
			{
				all += fluid.amount;
			}
			return all;
		}
 
		/// <summary>
		/// Returns the share of the first entry of that type in the total, or 0 when no entry has
		/// the type.
		/// </summary>
		public float GetPercent(fluidenum type)
		{
			foreach (fluid fluid in fluids)
			{
				if (fluid.type == type)
				{
					return fluid.amount / GetAmount();
				}
			}
			return 0f;
		}

		public void pour(fluidcontainer C2, float value, bool directPour)
		{
			pour(C2, value, directPour, false, null);
		}
		/// <summary>
		/// Adds value * share of each of C2's types to this container, value first multiplied by
		/// sleepModifier. With directPour, C2 loses exactly what ChangeOne accepted after the
		/// capacity clamp. Types in toFilter are removed again right after being added. Without
		/// directPour, C2 holding 3 oil and 1 water with value 2 gives 1.5 oil and 0.5 water.
		/// </summary>
		public void pour(fluidcontainer C2, float value, bool directPour, bool filter, List<fluidenum> toFilter)
		{
			if (C2.fluids.Count == 0)
			{
				return;
			}
			value *= s.sleepModifier;
			foreach (fluid fluid in C2.fluids)
			{
				f = C2.GetPercent(fluid.type);
				if (directPour)
				{
					C2.ChangeOne(-ChangeOne(value * f, fluid.type), fluid.type);
				}
				else
				{
					ChangeOne(value * f, fluid.type);
				}
				if (filter && toFilter.Contains(fluid.type))
				{
					ChangeOne(-value * f, fluid.type);
				}
			}
		}
 
		/// <summary>
		/// The clamp's upper bound is the free space maxC minus the current total, and it has no
		/// lower bound. With maxC 10, a total of 9 and a request of +3, 1 is added and 1 returned.
		/// A new entry is created only for positive amounts, and a negative amount for a type not
		/// present returns 0. pour relies on the return value being the real change.
		/// </summary>
		public float ChangeOne(float amount, fluidenum type)
		{
			amount = Mathf.Clamp(amount, float.MinValue, maxC - GetAmount());
			ChangeSync(amount);
			foreach (fluid fluid in fluids)
			{
				if (fluid.type == type)
				{
					fluid.amount += amount;
					return amount;
				}
			}
			if (amount <= 0f)
			{
				return 0f;
			}
			fluid added = new fluid();
			fluids.Add(added);
			added.type = type;
			added.amount = amount;
			return amount;
		}
		/// <summary>
		/// Spreads amount across all fluids by their shares, so the mix ratio stays the same.
		/// useSleep true routes to the overload that also multiplies by sleepModifier.
		/// </summary>
		public void ChangeWithoutMix(float amount, bool useSleep)
		{
			if (useSleep)
			{
				ChangeWithoutMix(amount);
				return;
			}
			ChangeSync(amount);
			foreach (fluid fluid in fluids)
			{
				fluid.amount += amount * GetPercent(fluid.type);
			}
		}
		public void ChangeWithoutMix(float amount)
		{
			ChangeSync(amount);
 
			foreach (fluid fluid in fluids)
			{
				fluid.amount += amount * s.sleepModifier * GetPercent(fluid.type);
			}
		}
		/// <summary>
		/// Share-weighted average of the per-type colors from s.fluids. With 75% oil and 25% water
		/// each channel is 0.75 * oil + 0.25 * water.
		/// </summary>
		public Color GetColor()
		{
			count = fluids.Count;
			r = 0f;
			g = 0f;
			b = 0f;
			a = 0f;
			for (int i = 0; i < fluids.Count; i++)
			{
				r += s.fluids[(int)fluids[i].type].color.r * GetPercent(fluids[i].type);
				g += s.fluids[(int)fluids[i].type].color.g * GetPercent(fluids[i].type);
				b += s.fluids[(int)fluids[i].type].color.b * GetPercent(fluids[i].type);
				a += s.fluids[(int)fluids[i].type].color.a * GetPercent(fluids[i].type);
			}
			return new Color(r, g, b, a);
		}
		/// <summary>
		/// Each type's burn color counts in full once its share reaches 15%, scaled down below
		/// that. From the second entry on, the running sum is halved after each addition, so later
		/// entries weigh more. For two fluids both at 15% or more the result is their plain
		/// average.
		/// </summary>
		public Color GetBurnColor()
		{
			count = fluids.Count;
			r = 0f;
			g = 0f;
			b = 0f;
			a = 0f;
			for (int i = 0; i < fluids.Count; i++)
			{
				r += s.fluids[(int)fluids[i].type].burnColor.r * Mathf.InverseLerp(0f, 0.15f, GetPercent(fluids[i].type));
				g += s.fluids[(int)fluids[i].type].burnColor.g * Mathf.InverseLerp(0f, 0.15f, GetPercent(fluids[i].type));
				b += s.fluids[(int)fluids[i].type].burnColor.b * Mathf.InverseLerp(0f, 0.15f, GetPercent(fluids[i].type));
				a += s.fluids[(int)fluids[i].type].burnColor.a * Mathf.InverseLerp(0f, 0.15f, GetPercent(fluids[i].type));
				if (i != 0)
				{
					r *= 0.5f;
					g *= 0.5f;
					b *= 0.5f;
					a *= 0.5f;
				}
			}
			return new Color(r, g, b, a);
		}
		/// <summary>
		/// Returns the lowest own share divided by the required share over the types in
		/// consumption, capped to 0..1 by InverseLerp. The result is 0 when this container is empty
		/// or lacks a required type. Needing 80% gas and 20% oil while holding 60% gas and 40% oil
		/// gives gas 0.75 and oil 1, so 0.75.
		/// </summary>
		public float canRun(fluidcontainer consumption, float modifier)
		{
			if (fluids.Count == 0)
			{
				return 0f;
			}
			f = 1f;
			foreach (fluid fluid in consumption.fluids)
			{
				van = false;
				foreach (fluid ownFluid in fluids)
				{
					if (ownFluid.type == fluid.type)
					{
						van = true;
						f2 = Mathf.InverseLerp(0f, consumption.GetPercent(fluid.type), GetPercent(ownFluid.type));
						if (f2 < f)
						{
							f = f2;
						}
					}
				}
				if (!van)
				{
					return 0f;
				}
			}
			return f;
		}
	}
 
	[Serializable]
	public class fluid
	{
		public fluidenum type;
		public float amount;
 
		public fluid()
		{
		}
		public fluid(fluidenum _type, float _amount)
		{
			type = _type;
			amount = _amount;
		}
		public fluid(fluid _from)
		{
			type = _from.type;
			amount = _from.amount;
		}
	}
 
	/// <summary>
	/// True while a sync text input, the player's computer, a kaposztaleves input or the save-name
	/// field has focus; Update then ignores the hide-HUD key.
	/// </summary>
	public bool SomeInputSelected()
	{
		return syncScript.InputFocused() || ((player != null && player.input.usingComputer) || kaposztaleves.s.SomeInputSelected() || savedatascript.s.saveScreen.InputFieldSaveName.isFocused);
	}
 
	public bool SomeMenuOpen()
	{
		return kaposztaleves.s.isOpen || AlletraSteamP2PBase.networkingScript.MenuFocused() || pauseMenuOpen;
	}

	/// <summary>
	/// Packs four flags into bits 0 to 3: pause menu, networking menu, kaposztaleves, app not
	/// focused. Paused and unfocused gives 1 + 8 = 9. SetMenus reads the same bit order.
	/// </summary>
	public byte WhichMenusOpen()
	{
		return BoolsToByte(new bool[]{pauseMenuOpen, AlletraSteamP2PBase.networkingScript.Menu().menuOpen, kaposztaleves.s.isOpen, !Application.isFocused});
	}
	/// <summary>
	/// Menu i gets bit i of _value, and any menus past the fourth are switched off.
	/// </summary>
	public void SetMenus(byte _value, List<GameObject> _menus)
	{
		bool[] values = ByteToBools(_value, 4);
		for (int i = 0; i < _menus.Count; i++)
		{
			if (i < values.Length)
			{
				_menus[i].SetActive(values[i]);
			}
			else
			{
				_menus[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// The emergency canvas is shown only while the pause menu is open in VR.
	/// </summary>
	public void UpdEmergencyCanvas()
	{
		emergencyCanvas.SetActive(pauseMenuOpen && IsVR());
	}

	public void PressedDisableVR()
	{
		SetVR(false);
	}
	public void PressedRefreshVR()
	{
		SetVR(true);
	}
	/// <summary>
	/// Enabling first shuts XR down, so a refresh stops and then starts it again. After storing BVR
	/// and updating toggle 19 it reinitializes the hands, prunes destroyed vrusables and notifies
	/// the rest, then updates the VR canvas.
	/// </summary>
	public void SetVR(bool _enable)
	{
		Debug.Log("CLOG SetVR: " + _enable);
		if (_enable)
		{
			SetXR(false);
		}
		settingsscript.s.S.BVR = _enable;
		settingsscript.s.tabMisc.toggles[19].ChangeWithoutNotify(settingsscript.s.S.BVR);
		SetXR(_enable);
		if (vrHandsScript.s != null)
		{
			vrHandsScript.s.Init();
		}

		for (int i = 0; i < vrusables.Count; i++)
		{
			if (vrusables[i] == null)
			{
				vrusables.RemoveAt(i);
				i--;
				continue;
			}
			vrusables[i].UpdVR();
		}
		mainScript2.s.UpdVRCanv();
	}
	/// <summary>
	/// Start initializes the XR loader before its subsystems; stop reverses that order.
	/// </summary>
	public void SetXR(bool _enable)
	{
		if (_enable)
		{
			XRGeneralSettings.Instance.Manager.InitializeLoaderSync();
			XRGeneralSettings.Instance.Manager.StartSubsystems();
		}
		else
		{
			XRGeneralSettings.Instance.Manager.StopSubsystems();
			XRGeneralSettings.Instance.Manager.DeinitializeLoader();
		}
	}
	public static bool IsVR()
	{
		return settingsscript.s.S.BVR;
	}
	/// <summary>
	/// Inverse pair with GlobalFromUnityPos. With visszarakva (-4000, 0, 0), global (4100, 0, 0)
	/// maps to Unity (100, 0, 0) and back.
	/// </summary>
	public static Vector3 UnityPosFromGlobal(Vector3d _gpos)
	{
		return (Vector3)(s.visszarakva + _gpos);
	}
	public static Vector3d GlobalFromUnityPos(Vector3 _upos)
	{
		return -s.visszarakva + _upos;
	}
	/// <summary>
	/// Rounds each axis to the nearest multiple of _size, so 1234.5 with size 100 becomes 1200.
	/// </summary>
	public static Vector3d Snap(Vector3d _toSnap, float _size)
	{
		Vector3d result = _toSnap;
		result.x = Mathd.Round(result.x / _size) * _size;
		result.y = Mathd.Round(result.y / _size) * _size;
		result.z = Mathd.Round(result.z / _size) * _size;
		return result;
	}
	public static Vector3d GetChunkPos(Vector3 _uPos, float _chunkSize)
	{
		return GetChunkPos(_uPos, 0, 0, _chunkSize);
	}
	public static Vector3d GetChunkPos(Vector3 _uPos, int _cx, int _cy, float _chunkSize)
	{
		return GetChunkPos(GlobalFromUnityPos(_uPos), _cx, _cy, _chunkSize);
	}
	public static Vector3d GetChunkPos(Vector3d _cPos, float _chunkSize)
	{
		return GetChunkPos(_cPos, 0, 0, _chunkSize);
	}
	/// <summary>
	/// Snaps to the chunk grid, steps _cx chunks on x and _cy chunks on z, and zeroes y. Position
	/// (130, 7, -40) with size 100 and _cx 1 gives (200, 0, 0).
	/// </summary>
	public static Vector3d GetChunkPos(Vector3d _cPos, int _cx, int _cy, float _chunkSize)
	{
		Vector3d result = Snap(_cPos, _chunkSize) + new Vector3d((float)_cx * _chunkSize, 0f, (float)_cy * _chunkSize);
		result.y = 0.0;
		return result;
	}
	/// <summary>
	/// Integer chunk index on x and z; GetChunk turns an index back into the chunk's global corner
	/// with y 0.
	/// </summary>
	public static Vector2Int GetChunkID(Vector3d _cPos, float _chunkSize)
	{
		return new Vector2Int(Mathd.RoundToInt(_cPos.x / _chunkSize), Mathd.RoundToInt(_cPos.z / _chunkSize));
	}
	public static Vector3d GetChunk(Vector2Int _ID, float _chunkSize)
	{
		return new Vector3d((float)_ID.x * _chunkSize, 0f, (float)_ID.y * _chunkSize);
	}
	/// <summary>
	/// The i-- after RemoveAt makes the element that moved into slot i get checked too.
	/// </summary>
	public void CheckStimulNull()
	{
		for (int i = 0; i < allStimuls.Count; i++)
		{
			if (allStimuls[i] == null)
			{
				allStimuls.RemoveAt(i);
				i--;
			}
		}
	}

	/// <summary>
	/// Sets every Rigidbody in the ragdoll to the same velocity, so it keeps moving as one body.
	/// The prefab root must carry tosaveitemscript and playermodeloutfitscript.
	/// </summary>
	public void SpawnRagdol(GameObject _prefab, Vector3 _pos, Quaternion _rot, Vector3 _velocity)
	{
		GameObject ragdoll = Instantiate(_prefab, _pos, _rot);
		ragdoll.GetComponent<tosaveitemscript>().FStart();
		playermodeloutfitscript outfit = ragdoll.GetComponent<playermodeloutfitscript>();
		Rigidbody[] bodies = ragdoll.GetComponentsInChildren<Rigidbody>();
		foreach (Rigidbody rigidbody in bodies)
		{
			rigidbody.velocity = _velocity;
		}
		outfit.ReSetDistance();
		outfit.SetRandom(false);
	}
	/// <summary>
	/// none is true only when no other holiday is active. For a range such as the second entry,
	/// which ends earlier in the year than it starts, a day early in the new year fails the first
	/// test but falls between startLastYear and end. A day late in the year falls between start and
	/// endNextYear. Any date error is logged and gives false.
	/// </summary>
	public static bool CheckHoliday(holiday _h)
	{
		if (_h == holiday.none)
		{
			return !CheckHoliday(holiday.halloween) && !CheckHoliday(holiday.christmass) && !CheckHoliday(holiday.april1);
		}
		try
		{
			bool result = false;
			DateTime today = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
			DateTime startLastYear = new DateTime(today.Year - 1, holidayDates[(int)(_h - 1)].startMonth, holidayDates[(int)(_h - 1)].startDay);
			DateTime start = new DateTime(today.Year, holidayDates[(int)(_h - 1)].startMonth, holidayDates[(int)(_h - 1)].startDay);
			DateTime end = new DateTime(today.Year, holidayDates[(int)(_h - 1)].endMonth, holidayDates[(int)(_h - 1)].endDay);
			DateTime endNextYear = new DateTime(today.Year + 1, holidayDates[(int)(_h - 1)].endMonth, holidayDates[(int)(_h - 1)].endDay);
			if (DateTime.Compare(today, start) >= 0 && DateTime.Compare(today, end) <= 0)
			{
				result = true;
			}
			else if (DateTime.Compare(end, start) < 0)
			{
				if (DateTime.Compare(today, startLastYear) >= 0 && DateTime.Compare(today, end) <= 0)
				{
					result = true;
				}
				else if (DateTime.Compare(today, start) >= 0 && DateTime.Compare(today, endNextYear) <= 0)
				{
					result = true;
				}
			}
			return result;
		}
		catch
		{
			Debug.Log("CLOG Date Based Item Spawn not working");
		}
		return false;
	}
	/// <summary>
	/// Runs only once both singletons exist. The coroutine sorts interiorCols nearest first, waits
	/// one frame, then gives collider j to slot j on every sand storm's bt and st, so the nearest
	/// colliders take the lowest slots.
	/// </summary>
	public void UpdInteriorTriggers()
	{
		if (s != null && napszakvaltakozas.s != null)
		{
			StartCoroutine(DoUpdInteriorTriggers());
		}
	}
	private IEnumerator DoUpdInteriorTriggers()
	{
		if (s == null || player == null)
		{
			yield break;
		}
		interiorCols = (from x in interiorCols
		orderby (player.transform.position - x.transform.position).sqrMagnitude
		select x).ToList();
		yield return null;
		for (int i = 0; i < napszakvaltakozas.s.sandStorms.Count; i++)
		{
			for (int j = 0; j < interiorCols.Count; j++)
			{
				napszakvaltakozas.s.sandStorms[i].bt.SetCollider(j, interiorCols[j]);
				napszakvaltakozas.s.sandStorms[i].st.SetCollider(j, interiorCols[j]);
			}
		}
	}
	/// <summary>
	/// Handlers run in list order. An exception from one ends the loop and reaches the caller, and
	/// adding or removing handlers during the loop makes the List enumerator throw.
	/// </summary>
	public static void CallModEvent(object sender, string eventType)
	{
		if (ModEvents.Count > 0)
		{
			foreach (ModEvent modEvent in ModEvents)
			{
				modEvent(sender, eventType);
			}
		}
	}
	public static int GetWalkClip(walkSoundType _tip)
	{
		return Random.Range(0, s.walkSounds[(int)_tip].clips.Count);
	}
	/// <summary>
	/// An out-of-range index falls back to clip 0, so the type must have at least one clip.
	/// </summary>
	public static AudioClip GetWalkClip(walkSoundType _tip, int _index)
	{
		if (_index < 0 || _index >= s.walkSounds[(int)_tip].clips.Count)
		{
			_index = 0;
		}
		return s.walkSounds[(int)_tip].clips[_index];
	}
	public static float GetWalkVolume(walkSoundType _tip)
	{
		return s.walkSounds[(int)_tip].volume;
	}
	/// <summary>
	/// One shared particle system per type is moved and emits num particles. A zero dir keeps the
	/// previous rotation, because LookRotation needs a non-zero vector.
	/// </summary>
	public void FoodParticle(foodParticleType tipus, Vector3 pos, Vector3 dir, int num)
	{
		FoodParticles[(int)tipus].transform.position = pos;
		if (dir != Vector3.zero)
		{
			FoodParticles[(int)tipus].transform.rotation = Quaternion.LookRotation(dir.normalized, Vector3.up);
		}
		FoodParticles[(int)tipus].Emit(num);
	}
	/// <summary>
	/// Maps the collider tag to an index; untagged colliders on layer 23 give 5 and everything else
	/// gives 0.
	/// </summary>
	public static int GetDecal(Collider c)
	{
		switch (c.gameObject.tag)
		{
		case "Metal":
			return 1;
		case "Flesh":
			return 2;
		case "Wood":
			return 3;
		case "Plant":
			return 4;
		default:
		  	if (c.gameObject.layer == 23)
		  	{
		   		return 5;
		  	}
			break;
		}
		return 0;
	}
	public void Shoot(Vector3 start, Vector3 direction, Vector3 end)
	{
		ShootStart(start, direction);
		ShootEnd(end, direction);
	}

	public void ShootStart( Vector3 start, Vector3 direction)
	{
		ParticleShootStart.transform.position = start;
		ParticleShootStart.transform.rotation = Quaternion.LookRotation(direction.normalized, Vector3.up);
		ParticleShootStart.Emit(1);
	}
	/// <summary>
	/// The end effect is placed 3 units back from the hit point along the shot direction.
	/// </summary>
	public void ShootEnd(Vector3 end, Vector3 direction)
	{
		ParticleShootEnd.transform.position = end + -direction.normalized * 3f;
		ParticleShootEnd.transform.rotation = Quaternion.LookRotation(direction.normalized, Vector3.up);
		ParticleShootEnd.Emit(1);
	}
	public void Particle(particle tipus, Vector3 pos, Vector3 dir, int num)
	{
		Particles[(int)tipus].transform.position = pos;
		if (dir != Vector3.zero)
		{
			Particles[(int)tipus].transform.rotation = Quaternion.LookRotation(dir.normalized, Vector3.up);
		}
		Particles[(int)tipus].Emit(num);
	}
	/// <summary>
	/// Called each frame from Update while 360 view is on. Copies the drop camera pose, hiding its
	/// object, or else the player camera pose. Renders the cubemap with motion blur off, then
	/// converts it to equirectangular.
	/// </summary>
	public void Make360()
	{
		if (cam == null)
		{
			cam = player.saveScreenshotCam.GetComponent<Camera>();
		}
		if (player.dropCamF4Enabled)
		{
			player.dropCamF4GameObject.gameObject.SetActive(false);
			player.saveScreenshotCam.transform.position = player.dropCamF4GameObject.transform.position;
			player.saveScreenshotCam.transform.rotation = player.dropCamF4GameObject.transform.rotation;
		}
		else
		{
			player.saveScreenshotCam.transform.position = player.Cam.transform.position;
			player.saveScreenshotCam.transform.rotation = player.Cam.transform.rotation;
		}
		player.ppc.MotionBlurOff();
		cam.RenderToCubemap(rtCubemap);
		rtCubemap.ConvertToEquirect(rtEquirect, Camera.MonoOrStereoscopicEye.Mono);
		player.ppc.MotionBlurOn();
	}
	/// <summary>
	/// Sets mainScript2.s only when it is unset. StatStrings gets 27 slots, indices 0 to 26, which
	/// the stat overlay fills.
	/// </summary>
	public void Awake()
	{
		if (mainScript2.s == null)
		{
			mainScript2.s = main2;
		}
		s = this;
		lodsLast = -1;
		StatStrings = new string[27];
	}

	public static float TurnAngle(float a, float c, float minmaxangle)
	{
		return Mathf.Clamp(TurnAngle(a, c), -minmaxangle, minmaxangle);
	}
	/// <summary>
	/// Angle whose sine is a/c, in degrees. The ratio is clamped to -1..1 so Asin cannot return
	/// NaN; a = 1 and c = 2 gives 30.
	/// </summary>
	public static float TurnAngle(float a, float c)
	{
		return Mathf.Asin(Mathf.Clamp(a / c, -1F, 1F)) * 57.29578f;
	}
	public void ChUpdatePP()
	{
		postProcessMain.TryGetSettings<AmbientOcclusion>(out PPAmbientOcclusion);
		postProcessMain.TryGetSettings<Bloom>(out PPBloom);
		postProcessMain.TryGetSettings<MotionBlur>(out PPMotionBlur);
		postProcessMain.TryGetSettings<ColorGrading>(out PPColorGrading);
		postProcessMain.TryGetSettings<DepthOfField>(out PPDepthOfField);
		postProcessMain.TryGetSettings<AutoExposure>(out PPEyeAdaptation);
		PPColorGrading.enabled.value = !PPColorGrading.enabled.value;
	}
	/// <summary>
	/// ForceLOD(-1) returns the groups to automatic LOD selection.
	/// </summary>
	public void SetLod(int _i)
	{
		lodsLast = _i;
		for (int i = 0; i < lods.Count; i++)
		{
			lods[i].ForceLOD(_i);
		}
	}
	/// <summary>
	/// When the new crosshair applies, later assignments override earlier ones: GCE may be set for
	/// sit, then get out, then shown or hidden by the looked usable. GCF hides GCE, GCAdjust and
	/// GCWeapon. When any condition fails, both the 2D and 3D crosshairs are hidden.
	/// </summary>
	private void CrossHairStuff()
	{
		if (!sleeping && showcrosshair2 && settingsscript.s.S.BCrosshair && !player.otherView() && !player.Bbinoculars && !settingsscript.s.S.BOldCrosshair)
		{
			if (!show3Dcrosshair)
			{
				menu.GCMain.SetActive(true);
				player.lookObj3D.gameObject.SetActive(false);
			}
			else
			{
				CrosshairColor();
				menu.GCMain.SetActive(false);
				player.lookObj3D.gameObject.SetActive(!player.dontShow3Dcrosshair || player.kWeapon);
			}
			menu.GCAdjust.gameObject.SetActive(false);
			menu.GCE.gameObject.SetActive(false);
			menu.GCMMB.gameObject.SetActive(false);
			menu.GCF.gameObject.SetActive(false);
			if (player.BCanSit && !player.kWeapon)
			{
				menu.GCE.gameObject.SetActive(true);
				menu.GCE.sprite = menu.ISit;
			}
			if (player.canGetOut && !player.kWeapon)
			{
				menu.GCE.gameObject.SetActive(true);
				menu.GCE.sprite = menu.ISit2;
			}
			if (player.lookedUsable != null && !player.kWeapon)
			{
				menu.GCAdjust.gameObject.SetActive(true);
				if (player.lookedUsable.rotateAble || player.lookedUsable.slideAble || (player.lookedUsable.tuneAble && player.lookedUsable.img != null))
				{
					if (player.lookedUsable.rotateAble)
					{
						menu.GCAdjust.sprite = menu.IAdjust;
					}
					if (player.lookedUsable.slideAble)
					{
						if (player.lookedUsable.slideX || player.lookedUsable.slideXi)
						{
							menu.GCAdjust.sprite = menu.ISlide;
						}
						else if (player.lookedUsable.slideY || player.lookedUsable.slideYi)
						{
							menu.GCAdjust.sprite = menu.ISlideV;
						}
					}
					if (player.lookedUsable.tuneAble)
					{
						menu.GCAdjust.sprite = player.lookedUsable.img;
					}
				}
				else
				{
					menu.GCAdjust.gameObject.SetActive(false);
				}
				if (player.lookedUsable.turnable && !player.lookedUsable.noimg)
				{
					menu.GCE.gameObject.SetActive(true);
					menu.GCE.sprite = menu.ISwitch;
				}
				else
				{
					menu.GCE.gameObject.SetActive(false);
				}
			}
			if (player.lookedCap != null && !player.kWeapon && player.lookedCap.canTune)
			{
				menu.GCMMB.gameObject.SetActive(true);
				if (player.lookedCap.img == null)
				{
					menu.GCMMB.sprite = menu.ICap;
				}
				else
				{
					menu.GCMMB.sprite = player.lookedCap.img;
				}
			}
			if (player.canFill2 && !player.kWeapon)
			{
				menu.GCLMB.gameObject.SetActive(true);
				menu.GCLMB.sprite = menu.IFill;
			}
			else
			{
				menu.GCLMB.gameObject.SetActive(false);
			}
			// GCDismount is read here before it is recomputed below, so its value from the
			// previous frame takes part.
			menu.GCF.gameObject.SetActive(((player.canPush || ((player.BcanMount && player.Bpickedup))) && !player.kWeapon && !menu.GCAdjust.gameObject.activeSelf && !menu.GCDismount.gameObject.activeSelf));
			if (player.canPush && player.pickedUp == null && !player.kWeapon)
			{
				menu.GCF.sprite = menu.IPush;
			}
			if (player.BcanMount && !player.kWeapon)
			{
				menu.GCF.sprite = menu.IMount;
			}
			else if (player.BCanAttach && !player.kWeapon)
			{
				menu.GCF.gameObject.SetActive(true);
				menu.GCF.sprite = menu.IAttach;
			}
			if (player.canusetube && !player.kWeapon)
			{
				menu.GCF.gameObject.SetActive(true);
				menu.GCF.sprite = menu.IHose;
			}
			menu.GCDismount.gameObject.SetActive(false);
			if ((player.BcanDetach || player.BcanMount) && player.pickedUp == null)
			{
				menu.GCDismount.gameObject.SetActive(!menu.GCAdjust.gameObject.activeSelf);
			}
			if (player.kWeapon)
			{
				menu.GCWeapon.gameObject.SetActive(true);
				menu.GCWeapon.sprite = player.weaponIcon;
				menu.GCWeapon.color = player.weaponColor;
			}
			else
			{
				menu.GCWeapon.gameObject.SetActive(false);
			}
 
			// Below weight 0.9 the first pickup icon fades in between 0.9 and 0.5, and the second
			// between 0.5 and 0. weightM 0.7 gives alphas 0.5 and 0; weightM 0.25 gives 1 and 0.5.
			if (player.weightM < 0.9f)
			{
				menu.GCPickups[0].color = new Color(menu.GCPickups[0].color.r, menu.GCPickups[0].color.g, menu.GCPickups[0].color.b, Mathf.InverseLerp(0.9f, 0.5f, player.weightM));
				menu.GCPickups[1].color = new Color(menu.GCPickups[1].color.r, menu.GCPickups[1].color.g, menu.GCPickups[1].color.b, Mathf.InverseLerp(0.5f, 0f, player.weightM));
			}
			else
			{
				for (int i = 0; i < menu.GCPickups.Length; i++)
				{
					menu.GCPickups[i].color = new Color(menu.GCPickups[i].color.r, menu.GCPickups[i].color.g, menu.GCPickups[i].color.b, 0f);
				}
			}
			menu.GCTooHeavy.gameObject.SetActive(player.weightM2 < 0.5f);
			// The default dot shows only when no action icon, weapon or too-heavy mark is active.
			menu.GCDef.gameObject.SetActive( !menu.GCTooHeavy.gameObject.activeSelf && !menu.GCE.gameObject.activeSelf && !menu.GCF.gameObject.activeSelf 
				&& !menu.GCLMB.gameObject.activeSelf && !menu.GCMMB.gameObject.activeSelf && !player.kWeapon);
			if (menu.GCE.gameObject.activeSelf || menu.GCAdjust.gameObject.activeSelf || menu.GCTooHeavy.gameObject.activeSelf)
			{
				menu.GCWeapon.gameObject.SetActive(false);
			}
			if (menu.GCF.gameObject.activeSelf)
			{
				menu.GCE.gameObject.SetActive(false);
				menu.GCAdjust.gameObject.SetActive(false);
				menu.GCWeapon.gameObject.SetActive(false);
			}
			menu.GCPickup.gameObject.SetActive(player.pickedUp != null && !menu.GCAdjust.gameObject.activeSelf && 
				(menu.GCDef.gameObject.activeSelf || menu.GCWeapon.gameObject.activeSelf) && !menu.GCTooHeavy.gameObject.activeSelf);
			menu.GCCanPickup.gameObject.SetActive(!player.canRotate && player.BcanPickup && !player.BcanMount);
			return;
		}
		menu.GCMain.SetActive(false);
		player.lookObj3D.gameObject.SetActive(false);
	}
	/// <summary>
	/// Used only when BOldCrosshair is set. With the 3D crosshair on, it replaces both 2D marks.
	/// </summary>
	private void OldCrossHairStuff()
	{
		if (settingsscript.s.S.BOldCrosshair)
		{
			showOldCrosshair = (!sleeping && showcrosshair2 && settingsscript.s.S.BCrosshair && !player.otherView() && !player.Bbinoculars);
			if (show3Dcrosshair)
			{
				CrosshairColor();
				player.lookObj3D.gameObject.SetActive(showOldCrosshair && (!player.dontShow3Dcrosshair || player.kWeapon));
				menu.GC.gameObject.SetActive(false);
				menu.GC2.gameObject.SetActive(false);
				return;
			}
			menu.GC.gameObject.SetActive(showOldCrosshair);
			CrosshairColor();
			menu.GC2.gameObject.SetActive(showOldCrosshair && player.Bpickedup);
			return;
		}
		menu.GC.gameObject.SetActive(false);
		menu.GC2.gameObject.SetActive(false);
	}
	/// <summary>
	/// GC2 gets red = (1 - weightM) * 2 and green = weightM * 2, so weight 0.5 gives (1, 1, 0) and
	/// 0.75 gives (0.5, 1.5, 0). GC takes the first matching colour in the order E actions, F
	/// actions, tune, default, and the 3D crosshair material copies it.
	/// </summary>
	private void CrosshairColor()
	{
		menu.GC2.color = new Color((0.5f - (player.weightM - 0.5f)) * 2f, player.weightM * 2f, 0f, 0.5f);
		if (player.BcanTurn || player.canRotate || player.canDrive || player.canGetOut || player.BcanUse)
		{
			menu.GC.color = canECrosshairColor;
		}
		else if (player.canPush || player.BcanPickup || player.BCanAttach || player.canusetube || player.BcanMount)
		{
			menu.GC.color = canFCrosshairColor;
		}
		else if (player.BcanTune)
		{
			menu.GC.color = canMMBCrosshairColor;
		}
		else
		{
			menu.GC.color = defCrosshairColor;
		}
		crosshair3DMaterial.color = menu.GC.color;
	}
	/// <summary>
	/// Rebuilds nine hint arrays from ls.l.g labels and the current key names of fixed inputs
	/// entries. It runs on each RefreshHelpTexts call, so language and binding changes show up.
	/// </summary>
	private void RefreshHelpTextLanguage()
	{
		carHelp = new string[]
		{
			ls.l.g(ls.w.ignition) + ": [" + settingsscript.s.S.inputs[65].GetName() + "] ",
			ls.l.g(ls.w.swhandbrake) + ": [" + settingsscript.s.S.inputs[54].GetName() + "] ",
			ls.l.g(ls.w.reverse) + ": [" + settingsscript.s.S.inputs[53].GetName() + "]+[" + settingsscript.s.S.inputs[57].GetName() + "] ",
			ls.l.g(ls.w.neutral) + ": [" + settingsscript.s.S.inputs[53].GetName() + "]+[" + settingsscript.s.S.inputs[58].GetName() + "] ",
			ls.l.g(ls.w.shiftgear) + ": [" + settingsscript.s.S.inputs[53].GetName() + "]+[" + Szamok() + "] ",
			ls.l.g(ls.w.lean) + ": [" + settingsscript.s.S.inputs[20].GetName() + "]+[" + Mouse() + "] ",
			ls.l.g(ls.w.leanupdown) + ": [" + settingsscript.s.S.inputs[20].GetName() + "]+[" + settingsscript.s.S.inputs[35].GetName() +
			"] ",
			ls.l.g(ls.w.lights) + ": [" + settingsscript.s.S.inputs[67].GetName() + "] "
		};
		carHelpAutoClutch = new string[]
		{
			ls.l.g(ls.w.ignition) + ": [" + settingsscript.s.S.inputs[65].GetName() + "] ",
			ls.l.g(ls.w.swhandbrake) + ": [" + settingsscript.s.S.inputs[54].GetName() + "] ",
			ls.l.g(ls.w.upshift) + ": [" + settingsscript.s.S.inputs[55].GetName() + "] ",
			ls.l.g(ls.w.downshift) + ": [" + settingsscript.s.S.inputs[56].GetName() + "] ",
			ls.l.g(ls.w.lean) + ": [" + settingsscript.s.S.inputs[20].GetName() + "]+[" + Mouse() + "] ",
			ls.l.g(ls.w.leanupdown) + ": [" + settingsscript.s.S.inputs[20].GetName() + "]+[" + settingsscript.s.S.inputs[35].GetName() + "] ",
			ls.l.g(ls.w.lights) + ": [" + settingsscript.s.S.inputs[67].GetName() + "] "
		};
		carHelpAutoShift = new string[]
		{
			ls.l.g(ls.w.swhandbrake) + ": [" + settingsscript.s.S.inputs[54].GetName() + "] ",
			ls.l.g(ls.w.accelerate) + ": [" + settingsscript.s.S.inputs[49].GetName() + "] ",
			ls.l.g(ls.w.swbrake) + "/" + ls.l.g(ls.w.reverse) + ": [" + settingsscript.s.S.inputs[50].GetName() + "] ",
			ls.l.g(ls.w.swsteer) + ": [" + settingsscript.s.S.inputs[51].GetName() + "]/[" + settingsscript.s.S.inputs[52].GetName() + "] ",
			ls.l.g(ls.w.ignition) + ": [" + settingsscript.s.S.inputs[65].GetName() + "] ",
			ls.l.g(ls.w.lean) + ": [" + settingsscript.s.S.inputs[20].GetName() + "]+[" + Mouse() + "] ",
			ls.l.g(ls.w.leanupdown) + ": [" + settingsscript.s.S.inputs[20].GetName() + "]+[" + settingsscript.s.S.inputs[35].GetName() + "] ",
			ls.l.g(ls.w.lights) + ": [" + settingsscript.s.S.inputs[67].GetName() + "] "
		};
		motorHelp = new string[]
		{
			ls.l.g(ls.w.ignition) + ": [" + settingsscript.s.S.inputs[65].GetName() + "] ",
			ls.l.g(ls.w.stand) + ": [" + settingsscript.s.S.inputs[54].GetName() + "] ",
			ls.l.g(ls.w.accelerate) + ": [" + settingsscript.s.S.inputs[49].GetName() + "] ",
			ls.l.g(ls.w.swbrake) + ": [" + settingsscript.s.S.inputs[50].GetName() + "] ",
			ls.l.g(ls.w.swsteer) + ": [" + settingsscript.s.S.inputs[51].GetName() + "]/[" + settingsscript.s.S.inputs[52].GetName() + "] ",
			ls.l.g(ls.w.neutral) + ": [" + settingsscript.s.S.inputs[53].GetName() + "]+[" + settingsscript.s.S.inputs[58].GetName() + "] ",
			ls.l.g(ls.w.shiftgear) + ": [" + settingsscript.s.S.inputs[53].GetName() + "]+[" + Szamok() + "] "
		};
		motorHelpAutoClutch = new string[]
		{
			ls.l.g(ls.w.ignition) + ": [" + settingsscript.s.S.inputs[65].GetName() + "] ",
			ls.l.g(ls.w.stand) + ": [" + settingsscript.s.S.inputs[54].GetName() + "] ",
			ls.l.g(ls.w.accelerate) + ": [" + settingsscript.s.S.inputs[49].GetName() + "] ",
			ls.l.g(ls.w.swbrake) + ": [" + settingsscript.s.S.inputs[50].GetName() + "] ",
			ls.l.g(ls.w.swsteer) + ": [" + settingsscript.s.S.inputs[51].GetName() + "]/[" + settingsscript.s.S.inputs[52].GetName() + "] ",
			ls.l.g(ls.w.upshift) + ": [" + settingsscript.s.S.inputs[55].GetName() + "] ",
			ls.l.g(ls.w.downshift) + ": [" + settingsscript.s.S.inputs[56].GetName() + "] "
		};
		motorHelpAutoShift = new string[]
		{
			ls.l.g(ls.w.ignition) + ": [" + settingsscript.s.S.inputs[65].GetName() + "] ",
			ls.l.g(ls.w.stand) + ": [" + settingsscript.s.S.inputs[54].GetName() + "] ",
			ls.l.g(ls.w.accelerate) + ": [" + settingsscript.s.S.inputs[49].GetName() + "] ",
			ls.l.g(ls.w.swbrake) + ": [" + settingsscript.s.S.inputs[50].GetName() + "] ",
			ls.l.g(ls.w.swsteer) + ": [" + settingsscript.s.S.inputs[51].GetName() + "]/[" + settingsscript.s.S.inputs[52].GetName() + "] "
		};
		bikeHelp = new string[]
		{
			ls.l.g(ls.w.stand) + ": [" + settingsscript.s.S.inputs[54].GetName() + "] ",
			ls.l.g(ls.w.accelerate) + ": [" + settingsscript.s.S.inputs[49].GetName() + "] ",
			ls.l.g(ls.w.swbrake) + ": [" + settingsscript.s.S.inputs[50].GetName() + "] ",
			ls.l.g(ls.w.swsteer) + ": [" + settingsscript.s.S.inputs[51].GetName() + "]/[" + settingsscript.s.S.inputs[52].GetName() + "] ",
			ls.l.g(ls.w.shiftgear) + ": [" + settingsscript.s.S.inputs[53].GetName() + "]+[" + Szamok() + "] "
		};
		bikeHelpAutoClutch = new string[]
		{
			ls.l.g(ls.w.stand) + ": [" + settingsscript.s.S.inputs[54].GetName() + "] ",
			ls.l.g(ls.w.accelerate) + ": [" + settingsscript.s.S.inputs[49].GetName() + "] ",
			ls.l.g(ls.w.swbrake) + ": [" + settingsscript.s.S.inputs[50].GetName() + "] ",
			ls.l.g(ls.w.swsteer) + ": [" + settingsscript.s.S.inputs[51].GetName() + "]/[" + settingsscript.s.S.inputs[52].GetName() + "] ",
			ls.l.g(ls.w.upshift) + ": [" + settingsscript.s.S.inputs[55].GetName() + "] ",
			ls.l.g(ls.w.downshift) + ": [" + settingsscript.s.S.inputs[56].GetName() + "] "
		};
		bikeHelpAutoShift = new string[]
		{
			ls.l.g(ls.w.stand) + ": [" + settingsscript.s.S.inputs[54].GetName() + "] ",
			ls.l.g(ls.w.accelerate) + ": [" + settingsscript.s.S.inputs[49].GetName() + "] ",
			ls.l.g(ls.w.swbrake) + ": [" + settingsscript.s.S.inputs[50].GetName() + "] ",
			ls.l.g(ls.w.swsteer) + ": [" + settingsscript.s.S.inputs[51].GetName() + "]/[" + settingsscript.s.S.inputs[52].GetName() + "] "
		};
	}
	/// <summary>
	/// Without auto-clutch the manual sets are used. Auto-clutch with auto-shift uses the AutoShift
	/// sets, and auto-clutch alone uses the AutoClutch sets; auto-shift without auto-clutch has no
	/// effect. Hint objects with ForceAuto always get the AutoShift set for their vehicle kind.
	/// </summary>
	public void RefreshHelpTexts()
	{
		if (settingsscript.s == null)
		{
			return;
		}
		RefreshHelpTextLanguage();
		if (settingsscript.s.S.BAutoClutch)
		{
			if (settingsscript.s.S.BAutoShift)
			{
				selectedCarHelp = carHelpAutoShift;
				selectedMotorHelp = motorHelpAutoShift;
				selectedBikeHelp = bikeHelpAutoShift;
			}
			else
			{
				selectedCarHelp = carHelpAutoClutch;
				selectedMotorHelp = motorHelpAutoClutch;
				selectedBikeHelp = bikeHelpAutoClutch;
			}
		}
		else
		{
			selectedCarHelp = carHelp;
			selectedMotorHelp = motorHelp;
			selectedBikeHelp = bikeHelp;
		}
		foreach (helptextscript helptextscript in helpTexts)
		{
			if (helptextscript.isMotorcycle)
			{
				if (helptextscript.ForceAuto)
				{
					helptextscript.Text = motorHelpAutoShift;
				}
				else
				{
					helptextscript.Text = selectedMotorHelp;
				}
			}
			else if (helptextscript.isBike)
			{
				if (helptextscript.ForceAuto)
				{
					helptextscript.Text = bikeHelpAutoShift;
				}
				else
				{
					helptextscript.Text = selectedBikeHelp;
				}
			}
			else if (helptextscript.ForceAuto)
			{
				helptextscript.Text = carHelpAutoShift;
			}
			else
			{
				helptextscript.Text = selectedCarHelp;
			}
		}
	}
 
	/// <summary>
	/// Picks a random direction and a radius between sleepCamRingMin and sleepCamRingMax around the
	/// player. It casts down from 10000 above onto sleepLayerMask, lifts the hit point by a random
	/// height and aims at the player. With no hit, the camera goes 50 up and looks straight down
	/// with a random yaw.
	/// </summary>
	public void SelectCamPlace()
	{
		Vector2 ringOffset = Random.insideUnitCircle.normalized * Random.Range(sleepCamRingMin, sleepCamRingMax);
		Vector3 playerPos = player.transform.position;
		Vector3 aboveOffset = new Vector3(ringOffset.x, 10000f, ringOffset.y);
		RaycastHit hit;
		if (Physics.Raycast(playerPos + aboveOffset, Vector3.down, out hit, float.PositiveInfinity, sleepLayerMask))
		{
			player.MoveCamParent(hit.point + Vector3.up * Random.Range(sleepCamHeightMin, sleepCamHeightMax));
			player.RotateCamParent(playerPos - player.mainCam.transform.position);
			return;
		}
		player.MoveCamParent(playerPos + Vector3.up * 50f);
		player.RotateCamParent(Quaternion.Euler(90f, Random.Range(0f, 360f), 0f));
	}
	/// <summary>
	/// These getters fall back to 20 degrees, time 0 and biome 0 when napszakvaltakozas.s is
	/// missing.
	/// </summary>
	public float GetTemp()
	{
		if (napszakvaltakozas.s == null)
		{
			return 20f;
		}
		return napszakvaltakozas.s.temp;
	}
 
	public float GetCurrentTime()
	{
		if (napszakvaltakozas.s == null)
		{
			return 0f;
		}
		return napszakvaltakozas.s.currentTime;
	}
	public float GetCurrentT()
	{
		if (napszakvaltakozas.s == null)
		{
			return 0f;
		}
		return napszakvaltakozas.s.t;
	}
	public int GetCurrentBiome()
	{
		if (napszakvaltakozas.s == null)
		{
			return 0;
		}
		return napszakvaltakozas.s.CurrentBiome;
	}
	public float calcTempChange(float currentTemp, float heatTransfer)
	{
		return calcTempChange(currentTemp, 0f, heatTransfer);
	}
	/// <summary>
	/// Per-frame change toward ambient temperature. It takes a signed deltaTime, raises it by up to
	/// tempChangeMoveModifier with speed, and multiplies by heatTransfer/60, by the difference
	/// factor clamped to 1..1000 and by sleepModifier. Ambient 30, current 20, modifier 5,
	/// deltaTime 0.02, speed 0 and heatTransfer 60 give 0.02 * 2 = 0.04.
	/// </summary>
	public float calcTempChange(float currentTemp, float speed, float heatTransfer)
	{
		tempdifvalue = Mathf.Clamp(Mathf.Abs((GetTemp() - currentTemp) / tempDifferenceModifier), 1f, 1000f);
		tc = (GetTemp() > currentTemp) ? 1f : -1f;
		tc *= Time.deltaTime;
		returntemp = (tc + tc * tempChangeMoveModifier * Mathf.InverseLerp(0f, maxCarVelocity, speed)) * (heatTransfer / 60f) * tempdifvalue * sleepModifier;
		return returntemp;
	}
	public static void DistanceReset()
	{
		PlayerPrefs.SetFloat("DistanceDriven", 0f);
	}
 
	/// <summary>
	/// Adds to both the save's driven total and the PlayerPrefs running total.
	/// </summary>
	public static void DistanceWrite(float p)
	{
		savedatascript.s.data.properties.driven += p;
		PlayerPrefs.SetFloat("DistanceDriven", DistanceRead() + p);
	}
	public static float DistanceRead()
	{
		return PlayerPrefs.GetFloat("DistanceDriven");
	}
 
	/// <summary>
	/// Stores the save path with the running application version, and the save name, in
	/// PlayerPrefs.
	/// </summary>
	public static void SetLastSave(string _savedName)
	{
		SetLastSavePath(pathscript.SaveDataName(_savedName), Application.version);
		SetLastSaveName(_savedName);
	}
	public static void SetLastSavePath(string _name, string _version)
	{
		PlayerPrefs.SetString("LastSavePath", _name);
		SetLastSaveVersion(_version);
	}
	public static string GetLastSavePath()
	{
		return PlayerPrefs.GetString("LastSavePath");
	}
	public static void SetLastSaveVersion(string _version)
	{
		PlayerPrefs.SetString("LastSaveVersion", _version);
	}
	public static string GetLastSaveVersion()
	{
		return PlayerPrefs.GetString("LastSaveVersion");
	}
	public static void SetLastSaveName(string _name)
	{
		PlayerPrefs.SetString("LastSaveName", _name);
	}
	public static string GetLastSaveName()
	{
		return PlayerPrefs.GetString("LastSaveName");
	}
 
	/// <summary>
	/// Waits for the end of the frame so the capture sees the finished frame. A screenshot is
	/// skipped after death, and a pending menu opens only after the capture.
	/// </summary>
	private IEnumerator DoAfterRender(bool _screenshot)
	{
		yield return new WaitForEndOfFrame();
		if (!died & _screenshot)
		{
			ActuallyTakeScreenShot();
		}
		if (enterMenu)
		{
			enterMenu = false;
			OpenMenuWithEscape();
		}
		yield break;
	}
	/// <summary>
	/// Renders saveScreenshotCam at the player camera pose into a 320x180 target. It reads the
	/// pixels into a texture that becomes the pause menu background sprite, and turns motion blur
	/// back on after TakeScreenShot switched it off.
	/// </summary>
	public void ActuallyTakeScreenShot()
	{
		player.saveScreenshotCam.transform.position = player.Cam.transform.position;
		player.saveScreenshotCam.transform.rotation = player.Cam.transform.rotation;
		Destroy(menuBackGroundSaveSprite);
		Destroy(menu.menuBackGroundImage.sprite);
		menuBackGroundSaveSprite = new Texture2D(320, 180, TextureFormat.RGBAHalf, false);
		RenderTexture targetTexture = new RenderTexture(320, 180, 0);
		player.saveScreenshotCam.targetTexture = targetTexture;
		player.saveScreenshotCam.Render();
		player.ppc.MotionBlurOn();
		RenderTexture.active = targetTexture;
		menuBackGroundSaveSprite.ReadPixels(new Rect(0f, 0f, (float)targetTexture.width, (float)targetTexture.height), 0, 0);
		menuBackGroundSaveSprite.Apply();
		// The temporary render texture is freed at once. The last screenshot and its sprite are freed
		// above before new ones are made, the sprite also in BackFromMenu and both in OnDestroy.
		Destroy(targetTexture);
		menu.menuBackGroundImage.sprite = Sprite.Create(menuBackGroundSaveSprite, new Rect(0f, 0f, 320f, 180f), new Vector2(0.5f, 0.5f));
	}
 
	/// <summary>
	/// When alive and not in VR, it hides the gameplay cameras behind the screenshot background. VR
	/// keeps the cameras and refreshes the 3D canvas instead.
	/// </summary>
	public void OpenMenuWithEscape()
	{
		menu.IF_Seed.text = DataFromMenuScript.s.seed.ToString();
		menu.Menu.gameObject.SetActive(true);
		if (settingsOpen)
		{
			settingsscript.s.Open();
		}
		pauseMenuOpen = true;
		UpdGraphicsMenu(DataFromMenuScript.s.mainmenu, pauseMenuOpen);
		if (!died)
		{
			if (!IsVR())
			{
				menu.menuBackgroundObj.SetActive(true);
				if (player != null)
				{
					player.mainCam.gameObject.SetActive(false);
					player.skyCamera.gameObject.SetActive(false);
				}
			}
		}
		else
		{
			menu.menuBackgroundObj.SetActive(false);
		}
		if (player != null)
		{
			if (IsVR())
			{
				player.s3d.UpdCanv(true);
				return;
			}
			player.s3d.CanvReset();
		}
	}
	public void TakeScreenShot(bool _screenshot)
	{
		if (_screenshot)
		{
			player.ppc.MotionBlurOff();
		}
		StartCoroutine(DoAfterRender(_screenshot));
	}
	/// <summary>
	/// Checks in order: the sync menu closes, kaposztaleves may consume the press, then a closed
	/// pause menu opens. With the menu open, a pending key rebind is cancelled, a selected save
	/// screen or the main menu ignores the press, and otherwise play continues and settings close.
	/// </summary>
	public void PressedEscape(bool _screenshot, bool _mainMenu)
	{
		if (!_mainMenu)
		{
			if (syncScript.MenuOpen())
			{
				syncScript.Close();
				return;
			}
			if (kaposztaleves.s.isOpen && kaposztaleves.s.PressedEscape())
			{
				return;
			}
		}
		if (!pauseMenuOpen)
		{
			enterMenu = true;
			TakeScreenShot(_screenshot);
			menu.RandomImage();
			menu.OpenMenuWindow(-1);
			return;
		}
		if (settingsOpen && settingsscript.s.waitingForInput)
		{
			settingsscript.s.waitingForInput = false;
			settingsscript.s.ButtonsDeselect();
			return;
		}
		if (menu.SaveLoadObject.activeSelf && menu.saveScreen.selected)
		{
			return;
		}
		if (DataFromMenuScript.s.mainmenu)
		{
			return;
		}
		menu.PressedContinue();
		if (settingsOpen)
		{
			settingsscript.s.PBack(true);
			settingsscript.s.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Every overload funnels into the seven-parameter form. Defaults are pitch 1, group
	/// s.defGroup, spatial blend 1 and priority 70; randomPitch picks 0.85 to 1.15.
	/// </summary>
	public static GameObject PlayClipAtPoint(AudioClip clip, Vector3 position, float volume, bool randomPitch)
	{
		return PlayClipAtPoint(clip, position, volume, randomPitch, AudioPriorities[(AudioPriorities.Length / 2)]);
	}
	public static GameObject PlayClipAtPoint(AudioClip clip, Vector3 position, float volume, bool randomPitch, byte priority)
	{
		return PlayClipAtPoint(clip, position, volume, randomPitch, s.defGroup, priority);
	}
	public static GameObject PlayClipAtPoint(AudioClip clip, Vector3 position, float volume, bool randomPitch, AudioMixerGroup pGroup)
	{
		return PlayClipAtPoint(clip, position, volume, randomPitch, pGroup, AudioPriorities[(AudioPriorities.Length / 2)]);
	}
	public static GameObject PlayClipAtPoint(AudioClip clip, Vector3 position, float volume, bool randomPitch, AudioMixerGroup pGroup, byte priority)
	{
		if (randomPitch)
		{
			float pitch = Random.Range(0.85f, 1.15f);
			return PlayClipAtPoint(clip, position, volume, pitch, pGroup, 1f, priority);
		}
		return PlayClipAtPoint(clip, position, volume, 1f, pGroup, 1f, priority);
	}
	public static GameObject PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
	{
		return PlayClipAtPoint(clip, position, volume, AudioPriorities[(AudioPriorities.Length / 2)]);
	}
	public static GameObject PlayClipAtPoint(AudioClip clip, Vector3 position, float volume, float spat, bool spati)
	{
		return PlayClipAtPoint(clip, position, volume, spat, spati, AudioPriorities[(AudioPriorities.Length / 2)]);
	}
	public static GameObject PlayClipAtPoint(AudioClip clip, Vector3 position, float volume, AudioMixerGroup pGroup)
	{
		return PlayClipAtPoint(clip, position, volume, pGroup, AudioPriorities[(AudioPriorities.Length / 2)]);
	}
	public static GameObject PlayClipAtPoint(AudioClip clip, Vector3 position, float volume, float pitch)
	{
		return PlayClipAtPoint(clip, position, volume, pitch, AudioPriorities[(AudioPriorities.Length / 2)]);
	}
	public static GameObject PlayClipAtPoint(AudioClip clip, Vector3 position, float volume, float pitch, AudioMixerGroup pGroup, float spat)
	{
		return PlayClipAtPoint(clip, position, volume, pitch, pGroup, spat, AudioPriorities[(AudioPriorities.Length / 2)]);
	}
	public static GameObject PlayClipAtPoint(AudioClip clip, Vector3 position, float volume, byte priority)
	{
		return PlayClipAtPoint(clip, position, volume, 1f, s.defGroup, 1f, priority);
	}
	public static GameObject PlayClipAtPoint(AudioClip clip, Vector3 position, float volume, float spat, bool spati, byte priority)
	{
		return PlayClipAtPoint(clip, position, volume, 1f, s.defGroup, spat, priority);
	}
	public static GameObject PlayClipAtPoint(AudioClip clip, Vector3 position, float volume, AudioMixerGroup pGroup, byte priority)
	{
		return PlayClipAtPoint(clip, position, volume, 1f, pGroup, 1f, priority);
	}
	public static GameObject PlayClipAtPoint(AudioClip clip, Vector3 position, float volume, float pitch, byte priority)
	{
		return PlayClipAtPoint(clip, position, volume, pitch, s.defGroup, 1f, priority);
	}
	public static GameObject PlayClipAtPoint(AudioClip clip, Vector3 position, float volume, float pitch, AudioMixerGroup pGroup, byte priority)
	{
		return PlayClipAtPoint(clip, position, volume, pitch, pGroup, 1f, priority);
	}
	/// <summary>
	/// The s.Audio prefab must carry AudioSource and stimulscript. A volume above 1 plays at full
	/// volume and scales min and max distance by volume - 1, so 3 doubles both. The object is
	/// destroyed after the clip length, and stimulscript receives the unclamped volume.
	/// </summary>
	public static GameObject PlayClipAtPoint(AudioClip clip, Vector3 position, float volume, float pitch, AudioMixerGroup pGroup, float spat, byte priority)
	{
		AudioSource audioSource = Instantiate(s.Audio, position, Quaternion.identity).GetComponent<AudioSource>();
		audioSource.priority = priority;
		OneShotAudios.RemoveAll((AudioSource a) => a == null);
		OneShotAudios.Add(audioSource);
		audioSource.outputAudioMixerGroup = pGroup;
		audioSource.clip = clip;
		if (volume > 1f)
		{
			audioSource.volume = 1f;
			audioSource.minDistance *= volume - 1f;
			audioSource.maxDistance *= volume - 1f;
		}
		else
		{
			audioSource.volume = volume;
		}
		audioSource.pitch = pitch;
		audioSource.spatialBlend = spat;
		audioSource.Play();
		audioSource.GetComponent<stimulscript>().SetAudioValue(volume);
		Destroy(audioSource.gameObject, audioSource.clip.length);
		return audioSource.gameObject;
	}
	public static float SetVolume(float v)
	{
		// Maps 0..1 to decibels for the mixer. Input is clamped to 0.001 so 0 gives -60 dB rather
		// than minus infinity. Example: 0.5 gives about -6.0.
		return Mathf.Log10(Mathf.Clamp(v, 0.001f, 1f)) * 20f;
	}
	/// <summary>
	/// Update fades DeadV in over 14 seconds from deathTime and lowers master volume to 0. At full
	/// weight with the cursor locked it respawns when connected, otherwise it loads the main menu.
	/// </summary>
	public void Died()
	{
		sleeping = false;
		player.DeadV.weight = 0f;
		player.deathSens = 0.8f;
		deathTime = Time.time;
		died = true;
		player.DeadV.enabled = true;
		showcrosshair2 = false;
	}
	public void Revive()
	{
		died = false;
		player.DeadV.enabled = false;
		showcrosshair2 = true;
	}
	/// <summary>
	/// Each id becomes the item's list position, so reordering ItemIds changes the ids.
	/// </summary>
	public void ItemIDGive()
	{
		for (int i = 0; i < ItemIds.Count; i++)
		{
			ItemIds[i].id = i;
		}
	}
	/// <summary>
	/// Runs on host or single player. Dev F10 advances every channel. An empty channel is advanced,
	/// but only non-custom ones count as changed. A finished clip advances; otherwise cTime is
	/// refreshed from startTime. Any change triggers a broadcast.
	/// </summary>
	public void RADIO(List<radioCH> _radio)
	{
		changedRadio = false;
		if (settingsscript.s.S.BDevMode && Input.GetKeyDown( KeyCode.F10))
		{
			for (int i = 0; i < _radio.Count; i++)
			{
				_radio[i].AdvanceRadio();
			}
			changedRadio = true;
		}
		for (int j = 0; j < _radio.Count; j++)
		{
			if (_radio[j].currentClip == null)
			{
				_radio[j].AdvanceRadio();
				if (!_radio[j].custom)
				{
					changedRadio = true;
				}
			}
			else
			{
				if (_radio[j].cTime >= _radio[j].currentClip.length)
				{
					radioTekeres = 0f;
					_radio[j].AdvanceRadio();
					changedRadio = true;
				}
				else
				{
					_radio[j].cTime = Time.time - _radio[j].startTime;
					if (_radio[j].cTime >= _radio[j].currentClip.length)
					{
						radioTekeres = 0f;
						_radio[j].AdvanceRadio();
						changedRadio = true;
					}
				}
			}
		}
		if (changedRadio)
		{
			RadioChannelMultiplayerUpd();
		}
	}
	/// <summary>
	/// Clients only advance the clock of the clip the host chose.
	/// </summary>
	public void RADIO2(List<radioCH> _radio)
	{
		for (int i = 0; i < _radio.Count; i++)
		{
			_radio[i].cTime = Time.unscaledTime - _radio[i].startTime;
		}
	}
	/// <summary>
	/// Host only: sends one encoded clip index and elapsed time per FM and per AM channel.
	/// </summary>
	public void RadioChannelMultiplayerUpd()
	{
		if (syncScript.IsHost())
		{
			int[] fmClips = new int[radioChs.Count];
			float[] fmTimes = new float[radioChs.Count];
			for (int i = 0; i < fmClips.Length; i++)
			{
				fmClips[i] = radioChs[i].GetCurrentIndex();
				fmTimes[i] = radioChs[i].cTime;
			}
			int[] amClips = new int[radioChsAM.Count];
			float[] amTimes = new float[radioChsAM.Count];
			for (int j = 0; j < amClips.Length; j++)
			{
				amClips[j] = radioChsAM[j].GetCurrentIndex();
				amTimes[j] = radioChsAM[j].cTime;
			}
			syncScript.s.SendRadioChannel(fmClips, fmTimes, amClips, amTimes);
		}
	}
	/// <summary>
	/// Stops at the shorter of the local and received lengths, so differing channel counts update
	/// only the shared prefix.
	/// </summary>
	public void RadioChannelFromMultiplayerUpd(int[] _fmClips, float[] _fmTimes, int[] _amClips, float[] _amTimes)
	{
		for (int i = 0; i < radioChs.Count && i < _fmClips.Length; i++)
		{
			radioChs[i].UpdFromMulti(i, _fmClips, _fmTimes);
		}
		for (int j = 0; j < radioChsAM.Count && j < _amClips.Length; j++)
		{
			radioChsAM[j].UpdFromMulti(j, _amClips, _amTimes);
		}
	}
	/// <summary>
	/// An existing Rigidbody is returned unchanged; a new one gets ContinuousDynamic collision and
	/// the interpolation from RBI.
	/// </summary>
	public static Rigidbody AddRB(GameObject g)
	{
		Rigidbody rigidbody = g.GetComponent<Rigidbody>();
		if (rigidbody == null)
		{
			rigidbody = g.AddComponent<Rigidbody>();
			rigidbody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
			rigidbody.interpolation = RBI();
		}
		return rigidbody;
	}
	public static void RemoveRB(Rigidbody _rb)
	{
		if (_rb != null)
		{
			Destroy(_rb);
		}
	}
	public static void RemoveRB(GameObject _obj)
	{
		RemoveRB(_obj.GetComponent<Rigidbody>());
	}
	public void RefreshInventory()
	{
		refreshedTime = Time.time;
	}
	/// <summary>
	/// 0, 1 and unknown values give the red explosion, 2 blue and 3 paint.
	/// </summary>
	public GameObject GetExplosionType(int i)
	{
		switch (i)
		{
		case 0:
			return ExplosionRed;
		case 1:
			return ExplosionRed;
		case 2:
			return ExplosionBlue;
		case 3:
			return ExplosionPaint;
		default:
			return ExplosionRed;
		}
	}
	/// <summary>
	/// Root created at the origin with a visszarako component.
	/// </summary>
	public void CustomSpaceInit()
	{
		TCustomSpaceMain = new GameObject().transform;
		TCustomSpaceMain.name = "CustomSpaceMain";
		TCustomSpaceMain.position = Vector3.zero;
		TCustomSpaceMain.gameObject.AddComponent<visszarako>();
	}
 
	/// <summary>
	/// Loading freezes time and switches physics to script mode, and Update keeps that while
	/// DataFromMenuScript.s.load is true. A new game backdates sleepEndTime by minTimeBeforeSleep,
	/// so sleeping is allowed at once. refreshedTime = -InventoryTime keeps the inventory hidden
	/// from the start. selectedNight is 1 to 5 because the int Random.Range excludes its upper
	/// bound.
	/// </summary>
	public void FStart()
	{
		started = true;
		Debug.Log("CLOG VERSION: " + Application.version);
		Debug.Log("CLOG mainscript FStart");
		pauseMenuOpen = false;
		menu.Menu.gameObject.SetActive(false);
		settingsscript.s.gameObject.SetActive(false);
		airPlaneSpawns = new List<AirPlaneSpawnScript>();
		refreshedTime = -InventoryTime;
		ItemIDGive();
		if (DataFromMenuScript.s.load)
		{
			Time.timeScale = 0f;
			Physics.simulationMode = SimulationMode.Script;
		}
		else
		{
			sleepEndTime = Time.time - minTimeBeforeSleep;
		}
		lastSaved = Time.time;
		MsGrassOn = new Material[2];
		MsGrassOn[0] = MTerrain;
		MsGrassOn[1] = MGrass;
		MsGrassOff = new Material[1];
		MsGrassOff[0] = MTerrain;
		sleepModifierDef = sleepTimeInGame / sleepRealTime * 0.5f;
		selectedNight = Random.Range(minHorrorNight, maxHorrorNight + 1);
		elapsedFrames = 0U;
		askedStartStuff = false;
		Display360cam.enabled = false;
		Canvas360.SetActive(false);
		iconCaptureLight.SetActive(false);
		StartCoroutine(DoVisszaRakas());
	}
	/// <summary>
	/// pI is the format string, so SRound(3.14159f, "{0:0.00}") gives "3.14".
	/// </summary>
	public static string SRound(float pF, string pI)
	{
		return string.Format(pI, pF);
	}
 
	public void PressedContinue()
	{
		BackFromMenu();
	}
	/// <summary>
	/// Frees the screenshot sprite, restores the gameplay cameras and canvas, sends radio state and
	/// reapplies the full graphics settings.
	/// </summary>
	public void BackFromMenu()
	{
		pauseMenuOpen = false;
		menu.menuBackgroundObj.SetActive(false);
		Destroy(menu.menuBackGroundImage.sprite);
		menu.Menu.SetActive(false);
		RadioChannelMultiplayerUpd();
		if (player != null)
		{
			player.mainCam.gameObject.SetActive(true);
			player.skyCamera.gameObject.SetActive(true);
			player.s3d.UpdCanv(false);
		}
		UpdGraphicsMenu(DataFromMenuScript.s.mainmenu, pauseMenuOpen);
	}
	public List<GrassMaterialRemoveScript> GrassMaterialRemoveList = new List<GrassMaterialRemoveScript>();
	/// <summary>
	/// Loop while enabled: at end of frame run VisszaRakas when its setting is on, wait one real
	/// second, run the below-map check unless disabled or flying, and wait another. Each step's
	/// duration is stored in milliseconds.
	/// </summary>
	private IEnumerator DoVisszaRakas()
	{
		while (enabled)
		{
			yield return new WaitForEndOfFrame();
			visszaTime = Time.realtimeSinceStartup;
			if (kaposztaleves.s.settings.visszarakas)
			{
				VisszaRakas();
			}
			visszaTime = (Time.realtimeSinceStartup - visszaTime) * 1000f;
			yield return new WaitForSecondsRealtime(1f);
			underTime = Time.realtimeSinceStartup;
			if (kaposztaleves.s.settings.under && !kaposztaleves.s.settings.fly)
			{
				foreach (visszarako visszarako in importantLookUnderMap)
				{
					if (visszarako.isUnderMap())
					{
						LandDownUnder();
						break;
					}
				}
			}
			underTime = (Time.realtimeSinceStartup - underTime) * 1000f;
			yield return new WaitForSecondsRealtime(1f);
		}
		yield break;
	}
	/// <summary>
	/// Counts each evening once through horroradded. When the count reaches selectedNight it plays
	/// the sound for 5 to 15 seconds and schedules the next one 1 to 5 nights later. With
	/// selectedNight 3 the third evening plays, and the next falls on night 4 to 8.
	/// </summary>
	public void RandomHorrorSound()
	{
		if (napszakvaltakozas.s != null && napszakvaltakozas.s.este)
		{
			if (!horroradded)
			{
				horroradded = true;
				currentNight++;
				if (currentNight >= selectedNight)
				{
					selectedNight = currentNight + Random.Range(minHorrorNight, maxHorrorNight + 1);
					horrorduration = Random.Range(5f, 15f);
					horrorplaying = true;
					randomSoundTime = Time.time;
					randomhorrorsound = Random.Range(0f, 1f);
				}
			}
		}
		else
		{
			horroradded = false;
			horrorplaying = false;
		}
		if (Time.time - randomSoundTime > horrorduration)
		{
			player.Shorror.Stop();
			horrorplaying = false;
		}
		if (horrorplaying && !player.Shorror.isPlaying)
		{
			player.Shorror.Play();
		}
	}
	/// <summary>
	/// Every reflectionCheckTime seconds it re-sorts the probes by distance and turns on the
	/// nearest maxReflectionCount within range, turning off the rest.
	/// </summary>
	public void ReflectionDisableDistance()
	{
		if (Time.time - reflectionLastChecked >= reflectionCheckTime)
		{
			reflectionLastChecked = Time.time;
			reflectionDB = 0;
			reflections = (from x in reflections
			orderby (x.transform.position - player.transform.position).sqrMagnitude
			select x).ToList<reflectionsscript>();
			foreach (reflectionsscript reflectionsscript in reflections)
			{
				if (reflectionDB < maxReflectionCount && (reflectionsscript.transform.position - player.transform.position).sqrMagnitude < reflectionDistance)
				{
					reflectionsscript.Upd(true);
					reflectionDB++;
				}
				else
				{
					reflectionsscript.Upd(false);
				}
			}
		}
	}
	/// <summary>
	/// Falls back to the base path if the Screenshots folder cannot be created. It writes a
	/// time-stamped 4096 JPEG from saveScreenshotCam, with motion blur off during capture.
	/// </summary>
	public void Make360Screenshot()
	{
		string folderName = "Screenshots";
		string folder = pathscript.path() + "/" + folderName + "/";
		if (!Directory.Exists(folder))
		{
			Debug.Log("CLOG Screenshot Folder Doesn't Exists, Trying To Create");
			try
			{
				Directory.CreateDirectory(folder);
				Debug.Log("CLOG Screenshot Folder Created");
			}
			catch
			{
				folder = pathscript.path() + "/";
				Debug.Log("CLOG Failed to Create Screenshot Folder");
			}
		}
		else
		{
			Debug.Log("CLOG Screenshot Folder Exists");
		}
		Debug.Log("CLOG Screenshot Path: " + folder);
		string date = DateTime.Now.ToString("yyyy-MM-dd_HHmm_ss");
		string filePath = folder + "/TLD360scrnsht_" + date;
		player.ppc.MotionBlurOff();
		if (player.dropCamF4Enabled)
		{
			player.saveScreenshotCam.transform.position = player.dropCamF4GameObject.transform.position;
			player.saveScreenshotCam.transform.rotation = player.dropCamF4GameObject.transform.rotation;
		}
		else
		{
			player.saveScreenshotCam.transform.position = player.Cam.transform.position;
			player.saveScreenshotCam.transform.rotation = player.Cam.transform.rotation;
		}
		byte[] jpg = I360Render.Capture(4096, true, player.saveScreenshotCam, true);
		player.ppc.MotionBlurOn();
		File.WriteAllBytes(filePath + ".jpg", jpg);
	}
	private void Update()
	{
		// Computed before the player check but applied only through SetCursorVisible at the end,
		// so with no player the cursor state is not changed this frame.
		crsrLocked = !pauseMenuOpen && !DataFromMenuScript.s.mainmenu && !kaposztaleves.s.isOpen;
		if (player == null)
		{
			return;
		}
		void SetAlpha(Graphic graphic, float alpha)
		{
			graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, alpha);
		}
		var inputs = settingsscript.s.S.inputs;
		// The i-- after RemoveAt keeps the element that moved into slot i from being skipped.
		for (int i = 0; i < airPlaneSpawns.Count; i++)
		{
			if (airPlaneSpawns[i] == null)
			{
				airPlaneSpawns.RemoveAt(i);
				i--;
			}
			else
			{
				airPlaneSpawns[i].Upd();
			}
		}
		if (inputscript.i.GetKeyDown(inputscript.IN.screenshot360))
		{
			Make360Screenshot();
		}
		if (inputscript.i.GetKeyDown(inputscript.IN.camera360))
		{
			Enabled360 = !Enabled360;
			player.dropCamF4GameObject.SetActive(player.dropCamF4Enabled);
		}
		if (Enabled360 && !pauseMenuOpen)
		{
			Display360cam.enabled = true;
			Canvas360.SetActive(true);
			Make360();
		}
		else
		{
			Display360cam.enabled = false;
			Canvas360.SetActive(false);
		}
		// Paused: the lower of pauseMenuFPS and the user limit. Playing: the user limit, or -1 for
		// uncapped.
		if (pauseMenuOpen)
		{
			if (settingsscript.s.S.BEnableFpsLimit)
			{
				Application.targetFrameRate = Mathf.Min(pauseMenuFPS, (int)settingsscript.s.S.FFPSLimit);
			}
			else
			{
				Application.targetFrameRate = pauseMenuFPS;
			}
		}
		else if (settingsscript.s.S.BEnableFpsLimit)
		{
			Application.targetFrameRate = (int)settingsscript.s.S.FFPSLimit;
		}
		else
		{
			Application.targetFrameRate = -1;
		}
		if (settingsscript.s.S.BReflection)
		{
			ReflectionDisableDistance();
		}
		if (showcrosshair2)
		{
			if (kaposztaleves.s.settings.coord)
			{
				menu.TCoord.gameObject.SetActive(true);
				// Samples every 0.1 s. c is in thousands of units, so the step times 10 gives per
				// second and times 3600 gives per hour. Moving 2 units in 0.1 s gives 0.002 *
				// 36000 = 72.
				if (Time.time - lastspeedtime >= 0.1f)
				{
					c2 = GlobalFromUnityPos(player.transform.position);
					c = c2 * 0.001;
					lastspeedtime = Time.time;
					coordspeed = (float)((c - lastPlayerPos).magnitude * 10.0 * 3600.0);
					lastPlayerPos = c;
				}
				float targetDist = (player.currentTarget == null) ? -1f : (player.transform.position - player.currentTarget.transform.position).magnitude;
				menu.TCoord.text = string.Format("X {0:0}\t\t {5:0.000}\t\t {10:0.000}\nY {1:0}\t\t {6:0.000}\t\t {11:0.000}\nZ {2:0}\t\t {7:0.000}\t\t {12:0.000}\n{3:0} km\t\t {8:0.000}\n{4:0} km/h\t\t {9:0}\ntargetDist: {13:0.0}\n biome: {14:0}",
					c.x, c.y, c.z, c.magnitude, coordspeed,
					player.transform.position.x, player.transform.position.y, player.transform.position.z, player.transform.position.magnitude,
					visszarakvaCount, c2.x, c2.y, c2.z, targetDist, GetCurrentBiome());
			}
			else
			{
				menu.TCoord.gameObject.SetActive(false);
			}
			if (kaposztaleves.s.settings.stat)
			{
				menu.TStat.gameObject.SetActive(true);
				RaycastHit hit;
				// Fills the stat overlay from the object under the view ray. Slots 18 to 26 come
				// from tosaveitemscript, found directly or through pickupable. Slot 8 always holds
				// the ambient temperature, and slot 0 is always "-".
				if (Physics.Raycast(player.Cam.transform.position, player.Cam.transform.forward, out hit, player.FrayRange, statLayer))
				{
					Rigidbody rb = hit.collider.GetComponentInParent<Rigidbody>();
					massScript massS = hit.collider.GetComponentInParent<massScript>();
					enginescript engine = hit.collider.GetComponentInParent<enginescript>();
					partconditionscript condition = hit.collider.GetComponentInParent<partconditionscript>();
					randomTypeSelector typeSelector = hit.collider.GetComponentInParent<randomTypeSelector>();
					tosaveitemscript tosave = hit.collider.GetComponentInParent<tosaveitemscript>();
					if (tosave == null)
					{
						pickupable pickup = hit.collider.GetComponentInParent<pickupable>();
						if (pickup != null)
						{
							tosave = pickup.tosave;
						}
					}
					usablescript usable = hit.collider.GetComponentInParent<usablescript>();
					StatStrings[0] = "-";
					if (tosave == null)
					{
						StatStrings[1] = "-";
						for (int j = 18; j <= 26; j++)
						{
							StatStrings[j] = "-";
						}
					}
					else
					{
						StatStrings[1] = ((itemdatabase.i)tosave.id).ToString() + " (" + tosave.id.ToString() + ")";
						StatStrings[18] = tosave.mppickedup.ToString();
						StatStrings[19] = tosave.mpstored.ToString();
						StatStrings[20] = tosave.mpequipped.ToString();
						StatStrings[21] = tosave.mpweared.ToString();
						StatStrings[22] = tosave.idInSave.ToString();
						StatStrings[23] = tosave.ThisOneInCharge().ToString();
						StatStrings[24] = tosave.ThisOneInChargeCar().ToString();
						StatStrings[25] = tosave.ThisOneInChargeItem().ToString();
						StatStrings[26] = tosave.CarWhatDoing().ToString() + "(" + ((int)tosave.CarWhatDoing()).ToString() + ")";
					}
					StatStrings[2] = hit.transform.name ?? "";
					StatStrings[3] = hit.collider.name ?? "";
					StatStrings[4] = (massS != null) ? massS.OwnMass().ToString() : "-";
					StatStrings[5] = (massS != null) ? massS.Mass().ToString() : "-";
					StatStrings[6] = (rb != null) ? rb.mass.ToString() : "-";
					StatStrings[7] = (engine != null) ? engine.temp.ToString() : "-";
					StatStrings[9] = (condition != null) ? condition.state.ToString() : "-";
					StatStrings[10] = (condition != null) ? condition.state2.ToString() : "-";
					StatStrings[11] = (condition != null) ? condition.state3.ToString() : "-";
					StatStrings[12] = (typeSelector != null) ? typeSelector.rtipus.ToString() : "-";
					StatStrings[13] = (usable != null) ? usable.xRot.ToString() : "-";
					StatStrings[14] = (usable != null) ? usable.yRot.ToString() : "-";
					StatStrings[15] = (usable != null) ? usable.slideValue.ToString() : "-";
					StatStrings[16] = (usable != null) ? usable.GetValue().ToString() : "-";
					StatStrings[17] = (usable != null) ? usable.currentTurnState.ToString() : "-";
				}
				else
				{
					for (int j = 0; j < StatStrings.Length; j++)
					{
						StatStrings[j] = "-";
					}
				}
				StatStrings[8] = GetTemp().ToString();
				menu.TStat.text = "\n Category:\t" + StatStrings[0] + "\n ID:\t" + StatStrings[1] + "\n Name:\t" + StatStrings[2]
					+ "\n Collider Name:\t" + StatStrings[3] + "\n Own Mass:\t" + StatStrings[4] + "\n Mass:\t" + StatStrings[5]
					+ "\n RB.Mass:\t" + StatStrings[6] + "\n Temp:\t" + StatStrings[7] + "\n Ambient Temp:\t" + StatStrings[8]
					+ "\n State1:\t" + StatStrings[9] + "\n State2:\t" + StatStrings[10] + "\n State3:\t" + StatStrings[11]
					+ "\n Type:\t" + StatStrings[12] + "\n Door.X:\t" + StatStrings[13] + "\n Door.Y:\t" + StatStrings[14]
					+ "\n Door.Slide:\t" + StatStrings[15] + "\n Door.Value:\t" + StatStrings[16] + "\n Door.currentTurnState:\t" + StatStrings[17]
					+ "\n mppickedup:\t" + StatStrings[18] + "\n mpstored:\t" + StatStrings[19] + "\n mpequipped:\t" + StatStrings[20]
					+ "\n mpweared:\t" + StatStrings[21] + "\n mpID:\t" + StatStrings[22] + "\n ThisOneInCharge:\t" + StatStrings[23]
					+ "\n ThisOneInChargeCar:\t" + StatStrings[24] + "\n ThisOneInChargeItem:\t" + StatStrings[25]
					+ "\n CarWhatDoing:\t" + StatStrings[26] + "\n";
			}
			else
			{
				menu.TStat.gameObject.SetActive(false);
			}
		}
		else
		{
			menu.TCoord.gameObject.SetActive(false);
		}
		RandomHorrorSound();
		if (!saveNextFrame)
		{
			menu.GAutoSaving.SetActive(false);
		}
		if (napszakvaltakozas.s == null)
		{
			currentTempM = outsideTempM;
		}
		else
		{
			// Maps ambient temperature between the first night value and the first day plus noon
			// value onto 0..outsideTempM. Midway between them gives outsideTempM / 2.
			currentTempM = Mathf.Lerp(0f, outsideTempM, Mathf.InverseLerp(napszakvaltakozas.s.tempNights[0], napszakvaltakozas.s.tempDays[0] + napszakvaltakozas.s.tempAddNoons[0], napszakvaltakozas.s.temp));
		}
		Mixer.SetFloat("MasterVolume", SetVolume(settingsscript.s.S.FSound));
		if (died)
		{
			sleepModifier = 1f;
			menu.GAutoSaving.SetActive(false);
			// deathLerp runs 0 to 1 over 14 seconds. At 7 s the vignette weight is 0.5, deathSens
			// 0.4 and master volume half the setting before the decibel mapping.
			float deathLerp = Mathf.InverseLerp(0f, 14f, Time.time - deathTime);
			player.DeadV.weight = deathLerp;
			player.deathSens = Mathf.Lerp(0.8f, 0f, deathLerp);
			if (player.DeadV.weight == 1f && crsrLocked)
			{
				if (syncScript.IsConnected())
				{
					player.Respawn();
				}
				else
				{
					menuhandler.s.LoadMainMenu(false);
				}
			}
			Mixer.SetFloat("MasterVolume", SetVolume(Mathf.Lerp(settingsscript.s.S.FSound, 0f, deathLerp)));
		}
		else
		{
			Mixer.SetFloat("PlayerEar", SetVolume(player.hearing));
			if (!pauseMenuOpen)
			{
				Mixer.SetFloat("InGame", SetVolume(1f));
				// Autosave works in two stages. The first eligible frame past autoSaveInterval
				// queues a screenshot and sets saveNextFrame. A later eligible frame saves and
				// resets lastSaved. Any ineligible frame restamps dontAutosaveTime, restarting the
				// canAutosaveTime wait.
				if (kaposztaleves.ForceAutoSave() || (settingsscript.s.S.BAutoSave && (!player.Bsitting || !settingsscript.s.S.BDisableAutoSaveInCar) && player.lastGrounded && player.pickedUp == null && !inputscript.i.pickup && !inputscript.i.push && !sleeping && !player.pushgripping))
				{
					if (kaposztaleves.ForceAutoSave() || Time.time - dontAutosaveTime > canAutosaveTime)
					{
						if (saveNextFrame)
						{
							lastSaved = Time.time;
							saveNextFrame = false;
							Debug.Log("CLOG Trying to autosave");
							menu.saveScreen.AutoSave();
							Debug.Log("CLOG Autosave succesful");
							menu.GAutoSaving.SetActive(false);
						}
						if (kaposztaleves.ForceAutoSave() || Time.time - lastSaved >= autoSaveInterval)
						{
							TakeScreenShot(true);
							saveNextFrame = true;
							menu.GAutoSaving.SetActive(showcrosshair2);
						}
					}
				}
				else
				{
					dontAutosaveTime = Time.time;
				}
			}
			else
			{
				menu.GAutoSaving.SetActive(false);
				Mixer.SetFloat("InGame", SetVolume(0.001f));
			}
			if (sleeping)
			{
				sleepModifier = sleepModifierDef;
				if (Time.time >= sleepEndTime)
				{
					player.SleepCamSource.Stop();
					sleeping = false;
					if (napszakvaltakozas.s != null)
					{
						napszakvaltakozas.s.Felho(1f);
					}
				}
				else
				{
					// sleepLerp runs 0 to 1 over the sleep. Volume fades in between 0.05 and 0.4
					// and out between 0.6 and 0.95; at 0.2 the volume is about 0.43.
					float sleepLerp = Mathf.InverseLerp(sleepEndTime - sleepRealTime * 2f, sleepEndTime, Time.time);
					float fadeIn = Mathf.Lerp(0f, 1f, Mathf.InverseLerp(0.05f, 0.4f, sleepLerp));
					float fadeOut = Mathf.Lerp(1f, 0f, Mathf.InverseLerp(0.6f, 0.95f, sleepLerp));
					if (napszakvaltakozas.s != null)
					{
						napszakvaltakozas.s.Felho(sleepLerp);
					}
					player.SleepCamSource.volume = Mathf.Min(fadeIn, fadeOut);
					if (player.SleepCamSource.volume > 0.5f && !sleepRadioAdvanced)
					{
						sleepRadioAdvanced = true;
						// The bound is re-rolled on each check, so each channel advances at least
						// once and at most five times, once per sleep.
						for (int k = 0; k < Random.Range(1, 6); k++)
						{
							foreach (radioCH channel in radioChs)
							{
								channel.AdvanceRadio();
							}
						}
					}
					if (!player.SleepCamSource.isPlaying)
					{
						player.SleepCamSource.Play();
					}
				}
				menu.GCanSleep.SetActive(false);
				menu.GCantSleep.SetActive(false);
				menu.SSleepValue.gameObject.SetActive(false);
			}
			else
			{
				sleepModifier = 1f;
				// Sleep needs minTimeBeforeSleep seconds after the last sleep ended, no pause menu
				// and no camera view.
				canSleep = Time.time > sleepEndTime + minTimeBeforeSleep && !pauseMenuOpen && !player.camView;
				if (canSleep)
				{
					if (player.input.sleep)
					{
						menu.GCanSleep.SetActive(showcrosshair2);
						menu.GCantSleep.SetActive(false);
						menu.SSleepValue.gameObject.SetActive(showcrosshair2);
						// Holding sleep fills sleepValue at sleepGain per second; a gain of 0.5
						// needs 2 seconds before sleep starts.
						if (sleepValue < 1f)
						{
							sleepValue += sleepGain * Time.deltaTime;
							menu.SSleepValue.value = sleepValue;
						}
						else
						{
							SelectCamPlace();
							sleeping = true;
							sleepRadioAdvanced = false;
							sleepValue = 0f;
							// sleepRealTime * 2 scaled seconds equals sleepRealTime real seconds
							// at the time scale of 2 set below.
							sleepEndTime = Time.time + sleepRealTime * 2f;
						}
					}
					else
					{
						menu.GCanSleep.SetActive(false);
						menu.GCantSleep.SetActive(false);
						menu.SSleepValue.gameObject.SetActive(false);
						sleepValue = 0f;
					}
				}
				else if (player.input.sleep)
				{
					// Shows cooldown progress from the end of the last sleep to when sleeping is
					// allowed again.
					menu.SSleepValue.value = Mathf.InverseLerp(sleepEndTime, sleepEndTime + minTimeBeforeSleep, Time.time);
					menu.GCanSleep.SetActive(false);
					menu.GCantSleep.SetActive(showcrosshair2);
					menu.SSleepValue.gameObject.SetActive(showcrosshair2);
				}
				else
				{
					menu.GCanSleep.SetActive(false);
					menu.GCantSleep.SetActive(false);
					menu.SSleepValue.gameObject.SetActive(false);
					sleepValue = 0f;
				}
			}
		}
		RenderSettings.fog = settingsscript.s.S.BFog;
		if (syncScript.IsHostOrSingle())
		{
			RADIO(radioChs);
			RADIO(radioChsAM);
		}
		else
		{
			RADIO2(radioChs);
			RADIO2(radioChsAM);
		}
		menu.TextFps.gameObject.SetActive(showcrosshair2 && settingsscript.s.S.BShowFps);
		if (showcrosshair2 && !sleeping && !player.camView)
		{
			if (player.pickedUp != null && settingsscript.s.S.BHelp)
			{
				if (!menu.GItemHelp.activeSelf)
				{
					menu.TextV.text = " [" + inputs[26].GetName() + "]: " + ls.l.g(ls.w.sleep);
					menu.TextMoveRotateHelp.text = "[" + inputs[10].GetName() + "]: " + ls.l.g(ls.w.rotate) + " \n[" + inputs[9].GetName() + "]: " + ls.l.g(ls.w.move) + " \n[" + inputs[35].GetName() + "]: " + ls.l.g(ls.w.move) + " \n[" + inputs[9].GetName() + "]+[" + inputs[10].GetName() + "]: " + ls.l.g(ls.w.rotate) + " ";
				}
				menu.GItemHelp.SetActive(true);
			}
			else
			{
				menu.GItemHelp.SetActive(false);
			}
			if ((settingsscript.s.S.BHelp || player.showhelpTextdisabled) && player.BhelpText)
			{
				menu.GhelpText.SetActive(true);
				menu.ThelpText.text = "";
				for (int k = 0; k < player.ShelpText.Length; k++)
				{
					menu.ThelpText.text = menu.ThelpText.text + player.ShelpText[k] + " \n";
				}
			}
			else
			{
				menu.GhelpText.SetActive(false);
				menu.ThelpText.text = "";
			}
			ammoString = player.GetAmmoString();
			if (ammoString == "")
			{
				menu.TAmmo1.gameObject.SetActive(false);
			}
			else
			{
				menu.TAmmo1.gameObject.SetActive(true);
				menu.TAmmo1.text = ammoString;
				menu.TAmmo2.text = menu.TAmmo1.text;
			}
			// The inventory bar stays visible for InventoryTime seconds after RefreshInventory.
			if (Time.time - refreshedTime >= InventoryTime)
			{
				menu.GInventory.SetActive(false);
			}
			else
			{
				menu.GInventory.SetActive(true);
				for (int k = 0; k < player.inventory.Count; k++)
				{
					menu.inventory[k].F.sprite = (player.inventory[k] == null) ? spriteNoItem : player.inventory[k].invImg;
					menu.inventory[k].B.color = (player.selectedInv == k) ? InvSelected : InvUnSelected;
				}
			}
		}
		else
		{
			menu.GItemHelp.SetActive(false);
			menu.GInventory.SetActive(false);
			menu.TAmmo1.gameObject.SetActive(false);
			menu.GhelpText.SetActive(false);
			menu.ThelpText.text = "";
		}
		menu.TTankCap.gameObject.SetActive(kaposztaleves.s.settings.tanktext && showcrosshair2 && !sleeping);
		if (kaposztaleves.s.settings.tanktext && showcrosshair2 && !sleeping)
		{
			menu.TTankCap.text = player.capString;
		}
		if (player.pissing || player.drink.filling)
		{
			player.ShowStats();
		}
		showStats = Time.time - player.statsShowTime < foodStatShowTime;
		showHP = Time.time - player.hpShowTime < foodStatShowTime;
		showStats2 = showcrosshair2 && !sleeping;
		if (Time.time - player.statsShowTime < foodStatHideTime)
		{
			SetAlpha(menu.survivalSliderFood, 1f);
			SetAlpha(menu.survivalSliderWater, 1f);
			SetAlpha(menu.survivalSliderPiss, 1f);
			SetAlpha(menu.survivalSliderShit, 1f);
			SetAlpha(menu.survivalSliderFoodBG, 1f);
			SetAlpha(menu.survivalSliderWaterBG, 1f);
			SetAlpha(menu.survivalSliderPissBG, 1f);
			SetAlpha(menu.survivalSliderShitBG, 1f);
			SetAlpha(menu.survivalSliderFoodIcon, 1f);
			SetAlpha(menu.survivalSliderWaterIcon, 1f);
			SetAlpha(menu.survivalSliderPissIcon, 1f);
			SetAlpha(menu.survivalSliderShitIcon, 1f);
		}
		else if (Time.time - player.statsShowTime < foodStatShowTime)
		{
			survivalSliderShowLerp = Mathf.InverseLerp(foodStatShowTime, foodStatShowTime - foodStatHideTime, Time.time - player.statsShowTime);
			if (!settingsscript.s.S.BAlwaysShowFood)
			{
				SetAlpha(menu.survivalSliderFood, survivalSliderShowLerp);
				SetAlpha(menu.survivalSliderFoodBG, survivalSliderShowLerp);
				SetAlpha(menu.survivalSliderFoodIcon, survivalSliderShowLerp);
			}
			if (!settingsscript.s.S.BAlwaysShowWater)
			{
				SetAlpha(menu.survivalSliderWater, survivalSliderShowLerp);
				SetAlpha(menu.survivalSliderWaterBG, survivalSliderShowLerp);
				SetAlpha(menu.survivalSliderWaterIcon, survivalSliderShowLerp);
			}
			if (!settingsscript.s.S.BAlwaysShowPiss)
			{
				SetAlpha(menu.survivalSliderPiss, survivalSliderShowLerp);
				SetAlpha(menu.survivalSliderPissBG, survivalSliderShowLerp);
				SetAlpha(menu.survivalSliderPissIcon, survivalSliderShowLerp);
			}
			if (!settingsscript.s.S.BAlwaysShowShit)
			{
				SetAlpha(menu.survivalSliderShit, survivalSliderShowLerp);
				SetAlpha(menu.survivalSliderShitBG, survivalSliderShowLerp);
				SetAlpha(menu.survivalSliderShitIcon, survivalSliderShowLerp);
			}
		}
		if (Time.time - player.hpShowTime < foodStatHideTime)
		{
			SetAlpha(menu.survivalSliderHP, 1f);
			SetAlpha(menu.survivalSliderHPBG, 1f);
			SetAlpha(menu.survivalSliderHPIcon, 1f);
		}
		else if (Time.time - player.hpShowTime < foodStatShowTime)
		{
			survivalSliderShowLerp = Mathf.InverseLerp(foodStatShowTime, foodStatShowTime - foodStatHideTime, Time.time - player.hpShowTime);
			if (!settingsscript.s.S.BAlwaysShowHP)
			{
				SetAlpha(menu.survivalSliderHP, survivalSliderShowLerp);
				SetAlpha(menu.survivalSliderHPBG, survivalSliderShowLerp);
				SetAlpha(menu.survivalSliderHPIcon, survivalSliderShowLerp);
			}
		}
		menu.SPiss.gameObject.SetActive((showStats || settingsscript.s.S.BAlwaysShowPiss) && showStats2);
		menu.SHp.gameObject.SetActive((showHP || settingsscript.s.S.BAlwaysShowHP) && showStats2);
		menu.SWater.gameObject.SetActive((showStats || settingsscript.s.S.BAlwaysShowWater) && gamemodesettingsscript.s.S.survival == 2 && showStats2);
		menu.SFood.gameObject.SetActive((showStats || settingsscript.s.S.BAlwaysShowFood) && gamemodesettingsscript.s.S.survival == 2 && showStats2);
		menu.SShit.gameObject.SetActive((showStats || settingsscript.s.S.BAlwaysShowShit) && showStats2);
		menu.SPiss.value = player.piss.Tank.F.GetAmount();
		menu.SHp.value = player.survival.hp;
		menu.SWater.value = player.survival.water;
		menu.SFood.value = player.survival.food;
		menu.SShit.value = player.survival.shit;
		menu.TDringking.SetActive(player.drink.filling && showcrosshair2 && !sleeping);
		menu.GR.SetActive(showcrosshair2 && !sleeping && (player.canReload || player.canR) && settingsscript.s.S.BHelp && !player.camView);
		if (inputscript.i.hidehudDown && !player.died && !SomeInputSelected())
		{
			showcrosshair2 = !showcrosshair2;
			if (showcrosshair2)
			{
				menu.TextFps.gameObject.SetActive(settingsscript.s.S.BShowFps);
			}
		}
		if (player.throwForce >= player.minThrowForce)
		{
			menu.SlidThrowForce.gameObject.SetActive(showcrosshair2);
			menu.SlidThrowForce.value = player.throwForce;
		}
		else
		{
			menu.SlidThrowForce.gameObject.SetActive(false);
			menu.SlidThrowForce.value = 0f;
		}
		if (Input.GetButtonDown("Cancel") || (IsVR() && vrHandsScript.s.LH.button2Down))
		{
			PressedEscape(true, false);
		}
		SetCursorVisible(!crsrLocked);
		// Sleeping doubles time scale. Paused single player freezes time and switches physics to
		// script mode, while death or a connection keeps them running. The load check below
		// overrides both.
		if (!pauseMenuOpen)
		{
			menu.TVersion.gameObject.SetActive(false);
			Time.timeScale = sleeping ? 2f : 1f;
			Physics.simulationMode = SimulationMode.FixedUpdate;
		}
		else
		{
			menu.TVersion.text = "v" + Application.version + " ";
			menu.TVersion.gameObject.SetActive(true);
			if (died || syncScript.IsConnected())
			{
				Time.timeScale = 1f;
				Physics.simulationMode = SimulationMode.FixedUpdate;
			}
			else
			{
				Time.timeScale = 0f;
				Physics.simulationMode = SimulationMode.Script;
			}
		}
		if (DataFromMenuScript.s.load)
		{
			Physics.simulationMode = SimulationMode.Script;
			Time.timeScale = 0f;
		}
		show3Dcrosshair = settingsscript.s.S.IStereo3D != 0;
		CrossHairStuff();
		OldCrossHairStuff();
		// Everything after this point sets key hints, so hiding them returns early.
		if (!settingsscript.s.S.BHelp || !showcrosshair2 || sleeping || player.camView)
		{
			menu.GV.SetActive(false);
			menu.GE.SetActive(false);
			menu.GPickup.SetActive(false);
			menu.GMount.SetActive(false);
			menu.GPush.SetActive(false);
			menu.GG.SetActive(false);
			menu.GMMB.SetActive(false);
			menu.LMB.gameObject.SetActive(false);
			menu.Tab.SetActive(false);
			menu.ShiftR.SetActive(false);
			return;
		}
		menu.GV.SetActive(player.showSleepText && canSleep);
		menu.GE.SetActive(player.canDrive || player.canGetOut || player.canRotate || player.BcanTurn || player.BcanUse || player.BcanE);
		menu.GPickup.SetActive(player.BcanPickup);
		menu.GMount.SetActive(player.BCanAttach || player.canusetube || player.BcanDetach || player.BcanMount);
		menu.GPush.SetActive(player.canPush);
		menu.GG.SetActive(player.BCanAttachGlue);
		if (player.BCanAttachGlue)
		{
			menu.TextG.text = " [" + inputs[25].GetName() + "]: " + ls.l.g(ls.w.attach);
		}
		if (menu.GPush.activeSelf)
		{
			menu.TextPush.text = " [" + inputs[18].GetName() + "]: " + player.StringPush;
		}
		menu.GMMB.SetActive(player.BcanTune);
		menu.LMB.gameObject.SetActive(player.BLMB);
		// The mouse name is added to the key only when mouse input applies and the held item has
		// no weapon.
		bool mouseHint = player.Mouse && (player.inHandP == null || (player.inHandP != null && player.inHandP.weapon == null));
		menu.LMB.text = (mouseHint ? " [" + inputs[8].GetName() + "]+" + Mouse() + ": " : " [" + inputs[8].GetName() + "]: ") + player.LMB;
		if (player.canDrive)
		{
			menu.TextE.text = " [" + inputs[14].GetName() + "]: " + ls.l.g(ls.w.drive);
		}
		else if (player.canGetOut)
		{
			menu.TextE.text = " [" + inputs[14].GetName() + "]: " + ls.l.g(ls.w.getoutstand);
		}
		else
		{
			menu.TextE.text = (mouseHint ? " [" + inputs[14].GetName() + "]+" + Mouse() + ": " : " [" + inputs[14].GetName() + "]: ") + player.E;
			menu.TextPickup.text = " [" + inputs[15].GetName() + "]: " + player.StringPickup;
			menu.TextMMB.text = " [" + inputs[35].GetName() + "]: " + player.MMB;
		}
		if (menu.GMount.activeSelf)
		{
			menu.TextMount.text = " [" + inputs[17].GetName() + "]: " + player.StringMountDismount;
		}
		if (player.canReload)
		{
			menu.TextR.text = " [" + inputs[16].GetName() + "]: " + ls.l.g(ls.w.reload);
		}
		else if (player.canR)
		{
			bool rMouseHint = player.Mouse && (player.inHandP == null || player.inHandP.tapeMeasure == null) && !player.canShiftR;
			menu.TextR.text = (rMouseHint ? " [" + inputs[16].GetName() + "]+" + Mouse() + ": " : " [" + inputs[16].GetName() + "]: ") + player.R;
		}
		if (player.canusetube)
		{
			menu.TextMount.text = " [" + inputs[17].GetName() + "]: " + ls.l.g(ls.w.stickin);
		}
		menu.Tab.SetActive(player.canTab);
		if (player.canTab)
		{
			menu.TextTab.text = " [" + inputs[19].GetName() + "]: " + player.TabText;
		}
		menu.ShiftR.SetActive(player.canShiftR);
		if (player.canShiftR)
		{
			menu.TextShiftR.text = " [" + inputs[11].GetName() + "+" + inputs[16].GetName() + "]: " + player.shiftR;
		}
	}
	/// <summary>
	/// Returns the ls.l.g mouse label when the first key of inputs[7] is bound to the "Mouse X"
	/// axis, otherwise that input's own name.
	/// </summary>
	public string Mouse()
	{
		if (settingsscript.s.S.inputs[7].keys[0].inputAxis == "Mouse X")
		{
			return ls.l.g(ls.w.mouse);
		}
		return settingsscript.s.S.inputs[7].GetName();
	}
	public string Szamok()
	{
		return settingsscript.s.S.inputs[59].GetName() + "-" + settingsscript.s.S.inputs[62].GetName();
	}
	/// <summary>
	/// Turning off also switches the lamps off at once. Turning on only allows a later
	/// TurnLamps(true).
	/// </summary>
	public void ChLights(bool pB)
	{
		kozlampakOn = pB;
		if (!kozlampakOn)
		{
			TurnLamps(pB);
		}
	}
	public GameObject Spawn(GameObject g)
	{
		return Spawn(g, -1);
	}
	/// <summary>
	/// rtype -1 leaves the random type selector as it starts; any other value forces that type.
	/// </summary>
	public GameObject Spawn(GameObject g, int rtype)
	{
		GameObject spawned = SpawnInstantiate(g);
		if (rtype != -1)
		{
			randomTypeSelector typeSelector = spawned.GetComponent<randomTypeSelector>();
			if (typeSelector != null)
			{
				typeSelector.forceStart = false;
				typeSelector.rtipus = rtype;
				typeSelector.Refresh();
			}
		}
		PostSpawn(spawned);
		return spawned;
	}
	public GameObject Spawn(GameObject g, bool fullrandom, int condition)
	{
		return Spawn(g, fullrandom, condition, -1);
	}
	/// <summary>
	/// Condition randomizing needs a partconditionscript on the root or on the object in
	/// childunparent.g, and applies only to cars or attachable parts. Non-full random uses range 0
	/// to 4 with override bounds 1 and 2 before StartRandom3.
	/// </summary>
	public GameObject Spawn(GameObject g, bool fullrandom, int condition, int rtype)
	{
		GameObject spawned = SpawnInstantiate(g);
		partconditionscript partCondition = spawned.GetComponent<partconditionscript>();
		if (partCondition == null && spawned.GetComponent<childunparent>() != null)
		{
			partCondition = spawned.GetComponent<childunparent>().g.GetComponent<partconditionscript>();
		}
		if (partCondition != null)
		{
			if (rtype != -1)
			{
				randomTypeSelector typeSelector = partCondition.GetComponent<randomTypeSelector>();
				if (typeSelector != null)
				{
					typeSelector.forceStart = false;
					typeSelector.rtipus = rtype;
					typeSelector.Refresh();
				}
			}
			if (spawned.GetComponentInChildren<carscript>() != null || (spawned.GetComponentInChildren<attachablescript>() != null && spawned.GetComponentInChildren<attachablescript>().isPart))
			{
				if (fullrandom)
				{
					partCondition.StartFullRandom(0, 4);
				}
				else
				{
					partCondition.randomMin = 0;
					partCondition.randomMax = 4;
					partCondition.enableOverrideMin = true;
					partCondition.overRideMin = 1;
					partCondition.enableOverrideMax = true;
					partCondition.overRideMax = 2;
					partCondition.StartRandom3(condition);
				}
			}
		}
		PostSpawn(spawned);
		return spawned;
	}
	/// <summary>
	/// Inside this method s is the int parameter passed to StartPaint, not the static instance.
	/// Both the childunparent.g object and the root are painted. With paint set, each keeps its own
	/// alpha and is marked loaded.
	/// </summary>
	public GameObject Spawn(GameObject g, Color c, int s, int rtype, bool paint)
	{
		GameObject spawned = SpawnInstantiate(g);
		childunparent unparent = spawned.GetComponent<childunparent>();
		partconditionscript partCondition;
		if (unparent != null && unparent.g != null)
		{
			partCondition = unparent.g.GetComponent<partconditionscript>();
			if (partCondition != null)
			{
				if (paint)
				{
					c.a = partCondition.color.a;
					partCondition.loaded = true;
				}
				partCondition.StartPaint(s, c);
			}
		}
		partCondition = spawned.GetComponent<partconditionscript>();
		if (partCondition != null)
		{
			if (paint)
			{
				c.a = partCondition.color.a;
				partCondition.loaded = true;
			}
			partCondition.StartPaint(s, c);
		}
		sprayscript spray = spawned.GetComponent<sprayscript>();
		if (spray != null && paint)
		{
			spray.color.color = c;
			spray.color.set = true;
		}
		if (rtype != -1)
		{
			randomTypeSelector typeSelector = spawned.GetComponent<randomTypeSelector>();
			if (typeSelector != null)
			{
				typeSelector.forceStart = false;
				typeSelector.rtipus = rtype;
				typeSelector.Refresh();
			}
		}
		PostSpawn(spawned);
		return spawned;
	}
	/// <summary>
	/// With a player, places the object at the dev spawn point facing -BodyRot.right; without one,
	/// at the prefab's own pose.
	/// </summary>
	public GameObject SpawnInstantiate(GameObject g)
	{
		if (player != null)
		{
			return Instantiate(g, GetDevSpawnPoint(), Quaternion.FromToRotation(Vector3.forward, -player.BodyRot.right));
		}
		return Instantiate(g);
	}
	public static Vector3 GetDevSpawnPoint()
	{
		if (s == null || s.player == null)
		{
			return Vector3.zero;
		}
		return s.player.lookPoint + Vector3.up * 0.75f;
	}
	/// <summary>
	/// Starts tosaveitemscript on the root, or on the childunparent.g object, then runs every child
	/// spawner. MakeDefault is called only after the spawners have run.
	/// </summary>
	public void PostSpawn(GameObject g)
	{
		tosaveitemscript tosave = g.GetComponent<tosaveitemscript>();
		if (tosave != null)
		{
			tosave.FStart();
		}
		else
		{
			childunparent unparent = g.GetComponent<childunparent>();
			if (unparent != null && unparent.g != null)
			{
				tosave = unparent.g.GetComponent<tosaveitemscript>();
				if (tosave != null)
				{
					tosave.FStart();
				}
			}
		}
		foreach (newRandomStuffSpawnScript spawner in g.GetComponentsInChildren<newRandomStuffSpawnScript>())
		{
			spawner.Spawn();
		}
		if (tosave != null)
		{
			tosave.MakeDefault();
		}
	}
	/// <summary>
	/// Does nothing when the lamps are already in the requested state, or when switching on is not
	/// allowed.
	/// </summary>
	public void TurnLamps(bool a)
	{
		if (a == kozlampakSwitchedOn || (!kozlampakOn && a))
		{
			return;
		}
		kozlampakSwitchedOn = a;
		foreach (GameObject lamp in lights)
		{
			lamp.SetActive(a);
		}
	}
	/// <summary>
	/// Reapplies every setting. Antialiasing stays off in VR. Sky objects make both player cameras
	/// clear depth only; without them the far camera draws the skybox and the near one clears depth
	/// only when distant terrain is drawn. The near cameras end at 500 and the far camera spans 200
	/// to four times the draw distance, so 1000 gives 4000.
	/// </summary>
	public void SettingsRefreshed()
	{
		Debug.Log("CLOG mainscript SettingsRefreshed()");
		SetVR(settingsscript.s.S.BVR);
		if (settingsscript.s.S.BAntialiasing)
		{
			if (IsVR())
			{
				foreach (pplayermelle pplayermelle in pplayers)
				{
					pplayermelle.TurnOff();
				}
			}
			else
			{
				foreach (pplayermelle pplayermelle2 in pplayers)
				{
					pplayermelle2.TurnOn(AntialiasingJitterSpread, AntialiasingStationaryBlending, AntialiasingMotionBlending, AntialiasingSharpness);
				}
			}
		}
		else
		{
			foreach (pplayermelle pplayermelle3 in pplayers)
			{
				pplayermelle3.TurnOff();
			}
		}
		menu.TCrossHair.localScale = new Vector3(settingsscript.s.S.FCrosshairScale, settingsscript.s.S.FCrosshairScale, 1f);
		if (napszakvaltakozas.s != null)
		{
			napszakvaltakozas.s.SetCloudShadow(settingsscript.s.S.BCloudShadow);
		}
		foreach (camscript camscript in Cams)
		{
			if (!camscript.distantCamera)
			{
				if (camscript.mirror)
				{
					camscript.cam.farClipPlane = settingsscript.s.S.FMirrorDrawDistance;
					if (settingsscript.s.S.IRenderingPath == 0)
					{
						camscript.cam.renderingPath = RenderingPath.Forward;
					}
					else if (settingsscript.s.S.IRenderingPath == 1)
					{
						camscript.cam.renderingPath = RenderingPath.DeferredShading;
					}
				}
			}
			camscript.FUpd();
		}
		if (syncScript.IsHost())
		{
			syncScript.UpdPhysicsLockServer();
		}
		if (player != null)
		{
			if (settingsscript.s.S.BSkyObjs)
			{
				player.Cam.clearFlags = CameraClearFlags.Depth;
				player.farCamera.clearFlags = CameraClearFlags.Depth;
			}
			else
			{
				player.farCamera.clearFlags = CameraClearFlags.Skybox;
				if (settingsscript.s.S.GetDistantTerrain())
				{
					player.Cam.clearFlags = CameraClearFlags.Depth;
				}
				else
				{
					player.Cam.clearFlags = CameraClearFlags.Skybox;
				}
			}
			player.mainCam.farClipPlane = 500f;
			player.Cam.farClipPlane = 500f;
			player.farCamera.nearClipPlane = 200f;
			player.farCamera.farClipPlane = settingsscript.s.S.GetDrawDistance() * 4f;
			player.farCamera.enabled = settingsscript.s.S.GetDistantTerrain();
			if (settingsscript.s.S.IRenderingPath == 0)
			{
				player.mainCam.renderingPath = RenderingPath.Forward;
				player.Cam.renderingPath = RenderingPath.Forward;
				player.farCamera.renderingPath = RenderingPath.Forward;
			}
			else if (settingsscript.s.S.IRenderingPath == 1)
			{
				player.mainCam.renderingPath = RenderingPath.DeferredShading;
				player.Cam.renderingPath = RenderingPath.DeferredShading;
				player.farCamera.renderingPath = RenderingPath.DeferredShading;
			}
			player.s3d.tip = (S3DCamsHandlerScript.m3DType)settingsscript.s.S.IStereo3D;
			player.s3d.Upd();
		}
		SetSkyObjs(settingsscript.s.S.BSkyObjs);
		UpdGraphicsMenu(DataFromMenuScript.s.mainmenu, pauseMenuOpen);
		if (menuhandler.s != null && menuhandler.s.currentMainMap != null)
		{
			menuhandler.s.currentMainMap.UpdGrass(settingsscript.s.S.BGrass);
		}
	}
	/// <summary>
	/// Applies the user settings during play or in the main menu, and turns these features off
	/// while the in-game pause menu is open.
	/// </summary>
	public void UpdGraphicsMenu(bool _mainMenu, bool _menu)
	{
		if (!_menu | _mainMenu)
		{
			SetReflections(settingsscript.s.S.BReflection);
			SetPostProcessing(settingsscript.s.S.BPostProcessing);
			SetMirrors(settingsscript.s.S.BMirrors);
			SetVSync(settingsscript.s.S.BVsync);
			SetShadows(settingsscript.s.S.BEnableShadows);
			SetGrass(settingsscript.s.S.BGrass);
		}
		else
		{
			SetReflections(false);
			SetPostProcessing(false);
			SetMirrors(false);
			SetVSync(false);
			SetShadows(false);
			SetGrass(false);
		}
		if (player != null)
		{
			player.ShaderHeatHaze.enabled = (settingsscript.s.S.BHeatHaze && !player.mapView);
			foreach (postprocessingscript postprocessingscript in player.ShaderHeatHaze.GetComponentsInChildren<postprocessingscript>())
			{
				if (postprocessingscript.M == player.ShaderHeatHaze.M)
				{
					postprocessingscript.enabled = (settingsscript.s.S.BHeatHaze && !player.mapView);
				}
			}
		}
	}
	/// <summary>
	/// Toggling switches material and camera without rendering a frame.
	/// </summary>
	public void SetMirrors(bool _enabled)
	{
		foreach (mirror mirror in Mirrors)
		{
			mirror.Turn(_enabled, false);
		}
		reflectionMainScript.s.Turn(_enabled, _enabled);
	}
	public void SetReflections(bool _enabled)
	{
		foreach (reflectionsscript reflectionsscript in reflections)
		{
			reflectionsscript.Upd(_enabled);
		}
		QualitySettings.realtimeReflectionProbes = _enabled;
	}
	/// <summary>
	/// Each volume needs both its own flag and _enabled.
	/// </summary>
	public void SetPostProcessing(bool _enabled)
	{
		PPVDOF.enabled = (settingsscript.s.S.BDof & _enabled);
		PPVMAIN.enabled = (settingsscript.s.S.BPostProcessing & _enabled);
		PPVSunGlasses.enabled = (settingsscript.s.S.BEnableSunGlassesEffects & _enabled);
	}
	public void SetSkyObjs(bool _enabled)
	{
		if (napszakvaltakozas.s != null)
		{
			napszakvaltakozas.s.starTransform.gameObject.SetActive(_enabled);
			napszakvaltakozas.s.cloudTransform.gameObject.SetActive(_enabled);
		}
	}
 
	public void SetShadows(bool _enabled)
	{
		QualitySettings.shadows = _enabled ? ShadowQuality.All : ShadowQuality.Disable;
	}
	public void SetVSync(bool _enabled)
	{
		QualitySettings.vSyncCount = _enabled ? 1 : 0;
	}
	public void SetGrass(bool _enabled)
	{
		foreach (GameObject gameObject in Grasss)
		{
			gameObject.SetActive(_enabled);
		}
		foreach (GrassMaterialRemoveScript grassMaterialRemoveScript in GrassMaterialRemoveList)
		{
			grassMaterialRemoveScript.Upd(_enabled);
		}
		grassCam.gameObject.SetActive(_enabled);
	}
	/// <summary>
	/// Runs once the player is more than 2500 units from the origin. It shifts everything by minus
	/// the player position plus 2000 more in the same direction, so a player at (3000, 0, 0) moves
	/// to (-2000, 0, 0). visszarakva takes the same shift, so the global position stays the same.
	/// </summary>
	public void VisszaRakas()
	{
		if (player == null)
		{
			return;
		}
		if (player.transform.position.sqrMagnitude > 2500f * 2500f)
		{
			visszarakvaCount++;
			dirvissza = -player.transform.position;
			dirvissza += dirvissza.normalized * 2000f;
			visszarakva += dirvissza;
			foreach (visszarako visszarako2 in visszarakni)
			{
				visszarako2.Visszarakas(dirvissza);
			}
		}
	}
 
	public void LandDownUnder()
	{
		foreach (visszarako visszarako in lookUnderMap)
		{
			visszarako.UnderMap();
		}
	}
 
	private void OnDestroy()
	{
		if (menu.menuBackGroundImage.sprite != null)
		{
			Destroy(menu.menuBackGroundImage.sprite);
		}
		Destroy(menuBackGroundSaveSprite);
	}
 
	public void PreRender()
	{
	}
 
	/// <summary>
	/// A focused networking window also frees and shows the cursor.
	/// </summary>
	public void SetCursorVisible(bool _state)
	{
		if (_state || (AlletraSteamP2PBase.networkingScript.s != null && AlletraSteamP2PBase.networkingScript.s.menu != null && AlletraSteamP2PBase.networkingScript.s.menu.windowFocused))
		{
			Cursor.visible = true;
			Cursor.lockState = CursorLockMode.None;
			return;
		}
		Cursor.visible = false;
		Cursor.lockState = CursorLockMode.Locked;
	}
	/// <summary>
	/// True when no instance exists, so HUD elements still show.
	/// </summary>
	public static bool ShowStuff()
	{
		return s == null || (s != null && s.showcrosshair2);
	}
	public void MirrorsUpdate(Vector3 _mirrorHeadPos, Camera _cam)
	{
		MirrorsUpdate(_mirrorHeadPos, _cam, false);
	}
	/// <summary>
	/// Skipped when mirrors are off or paused. The nearest five are aimed by reflecting the
	/// head-to-mirror line. A mirror renders only within maxDist, when the reflection faces the
	/// mirror's front and its renderer is visible. Field of view and far clip grow as it gets
	/// closer.
	/// </summary>
	public void MirrorsUpdate(Vector3 _mirrorHeadPos, Camera _cam, bool _depth)
	{
		if (!settingsscript.s.S.BMirrors || pauseMenuOpen)
		{
			return;
		}
		for (int i = 0; i < Mirrors.Count; i++)
		{
			Mirrors[i].distance = Vector3.Distance(player.transform.position, Mirrors[i].T.position);
		}
		Mirrors = (from item in Mirrors
        orderby item.distance
		select item).ToList();
		for (int j = 0; j < Mirrors.Count; j++)
		{
			if (j >= 5)
			{
				Mirrors[j].Turn(false, false);
			}
			else
			{
				Mirrors[j].C.fieldOfView = Mathf.Lerp(minFov, maxFov, Mathf.InverseLerp(maxDist, minDist, Vector3.Distance(Mirrors[j].CT.position, _mirrorHeadPos)));
				Vector3 reflected = Vector3.Reflect(Mirrors[j].T.position - _mirrorHeadPos, Mirrors[j].T.up);
				Mirrors[j].CT.LookAt(Mirrors[j].T.position + reflected, Mirrors[j].T.forward);
				float nearness = Mathf.InverseLerp(maxDist, minDist, Mirrors[j].distance);
				if (nearness > 0f && Vector3.Angle(Mirrors[j].T.up, reflected) < 90f && Mirrors[j].R.isVisible)
				{
					Mirrors[j].Turn(true, true);
					Mirrors[j].C.farClipPlane = settingsscript.s.S.FMirrorDrawDistance * nearness;
				}
				else
				{
					Mirrors[j].Turn(false, false);
				}
			}
		}
		reflectionMainScript.SeeUpd(_cam, _mirrorHeadPos);
	}
	/// <summary>
	/// Unweighted average of renderer bounds centers; zero when there are none.
	/// </summary>
	public static Vector3 GetCenter(Transform obj)
	{
		Vector3 center = Vector3.zero;
		int count = 0;
		foreach (Renderer renderer in obj.GetComponentsInChildren<Renderer>())
		{
			count++;
			center += renderer.bounds.center;
		}
		if (count != 0)
		{
			center /= count;
		}
		return center;
	}
	/// <summary>
	/// Moves a world position by the difference between the transform pose and the Rigidbody's own
	/// position and rotation.
	/// </summary>
	public static Vector3 TPosToRBPos(Vector3 _pos, Rigidbody _rb)
	{
		Vector3 offset = _pos - _rb.transform.position;
		Quaternion rotation = _rb.rotation * Quaternion.Inverse(_rb.transform.rotation);
		return _rb.position + rotation * offset;
	}
	public static Vector3 TDirToRBDir(Vector3 _dir, Rigidbody _rb)
	{
		return _rb.rotation * Quaternion.Inverse(_rb.transform.rotation) * _dir;
	}
	public static RigidbodyInterpolation RBI()
	{
		return RigidbodyInterpolation.None;
	}
	/// <summary>
	/// Instantiates the prefab 2000 units below the origin and disables its scripts, mounts and
	/// particles. It forces renderers active when none are live and frames the camera, or else uses
	/// the s.player.Th pose. It renders once with the capture light on, and the caller owns the
	/// returned texture.
	/// </summary>
	public static Texture2D CaptureIconTexture(GameObject _prefab, bool _instantiate, int _width, int _height)
	{
		GameObject preview = null;
		if (_instantiate)
		{
			Vector3 position = Vector3.down * 2000f;
			preview = Instantiate(_prefab, position, Quaternion.Euler(0f, -40f, 0f), s.transform);
			tosaveitemscript tosave = preview.GetComponentInChildren<tosaveitemscript>();
			if (tosave.car == null && (tosave.meter != null || tosave.GetComponentInChildren<forgoszamlap>() != null))
			{
				preview.transform.Rotate(0f, 180f, 0f);
			}
			MonoBehaviour[] scripts = preview.GetComponentsInChildren<MonoBehaviour>();
			for (int i = 0; i < scripts.Length; i++)
			{
				scripts[i].enabled = false;
			}
			objSlideOnColliderScript[] slides = preview.GetComponentsInChildren<objSlideOnColliderScript>();
			for (int j = 0; j < slides.Length; j++)
			{
				if (slides[j].model != null)
				{
					slides[j].model.gameObject.SetActive(true);
				}
			}
			mountStuff[] mounts = preview.GetComponentsInChildren<mountStuff>();
			for (int j = 0; j < mounts.Length; j++)
			{
				mounts[j].gameObject.SetActive(false);
			}
			ParticleSystem[] particles = preview.GetComponentsInChildren<ParticleSystem>();
			for (int j = 0; j < particles.Length; j++)
			{
				particles[j].gameObject.SetActive(false);
			}
			Renderer[] renderers = preview.GetComponentsInChildren<Renderer>();
			if (renderers.Length == 0)
			{
				renderers = preview.GetComponentsInChildren<Renderer>(true);
				for (int j = 0; j < renderers.Length; j++)
				{
					renderers[j].enabled = true;
					if (!renderers[j].gameObject.activeInHierarchy)
					{
						Transform node = renderers[j].transform;
						int levels = 0;
						// Climbs at most 100 parents when activating a renderer's hierarchy.
						while (!renderers[j].gameObject.activeInHierarchy && node != null && levels < 100)
						{
							node.gameObject.SetActive(true);
							node = node.parent;
							levels++;
						}
					}
				}
			}
			AdjustCameraDistance(s.iconCaptureCamera, preview);
		}
		else if (s.player != null)
		{
			s.iconCaptureCamera.transform.position = s.player.Th.position + s.player.Th.forward * 0.2f;
			s.iconCaptureCamera.transform.rotation = s.player.Th.rotation;
		}
		RenderTexture renderTexture = new RenderTexture(_width, _height, 24);
		s.iconCaptureCamera.targetTexture = renderTexture;
		s.iconCaptureLight.SetActive(true);
		s.iconCaptureCamera.Render();
		s.iconCaptureLight.SetActive(false);
		Texture2D texture2D = new Texture2D(_width, _height, TextureFormat.RGB24, false);
		RenderTexture.active = renderTexture;
		texture2D.ReadPixels(new Rect(0f, 0f, (float)_width, (float)_height), 0, 0);
		texture2D.Apply();
		s.iconCaptureCamera.targetTexture = null;
		RenderTexture.active = null;
		Destroy(renderTexture);
		if (preview != null)
		{
			DestroyImmediate(preview);
		}
		return texture2D;
	}

	public static Sprite CaptureIconSprite(GameObject _prefab, bool _instantiate, int _width, int _height)
	{
		Texture2D texture2D = CaptureIconTexture(_prefab, _instantiate, _width, _height);
		return Sprite.Create(texture2D, new Rect(0f, 0f, (float)texture2D.width, (float)texture2D.height), new Vector2(0.5f, 0.5f));
	}

	/// <summary>
	/// Fits the largest weighted bounds extent into the field of view, then backs off 1.5 times
	/// along +Z and rises 20% of that. With fov 60 and a largest term of 1 the distance is about
	/// 1.3.
	/// </summary>
	public static void AdjustCameraDistance(Camera _cam, GameObject _obj)
	{
		if (_cam == null || _obj == null)
		{
			return;
		}
		Renderer[] renderers = _obj.GetComponentsInChildren<Renderer>();
		if (renderers.Length == 0)
		{
			return;
		}
		Bounds bounds = renderers[0].bounds;
		foreach (Renderer renderer in renderers)
		{
			bounds.Encapsulate(renderer.bounds);
		}
		Vector3 size = bounds.size;
		float fieldOfView = _cam.fieldOfView;
		float distance = Mathf.Max(new float[]
		{
			size.x * 0.7f,
			size.y * 1.1f,
			size.z * 0.85f
		}) / (2f * Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f));
		distance *= 1.5f;
		Vector3 position = bounds.center + Vector3.forward * distance;
		position += Vector3.up * distance * 0.2f;
		_cam.transform.position = position;
		_cam.transform.LookAt(bounds.center);
	}
 
	/// <summary>
	/// Turns a linear 0..1 into a smooth ease curve: 0 gives 0, 0.25 about 0.146, 0.5 gives 0.5 and
	/// 1 gives 1.
	/// </summary>
	public static double Sine01FromLinear01(double v)
	{
		return Mathd.Sin(1.5707964849472046 * (v * 2.0 - 1.0)) * 0.5 + 0.5;
	}
	/// <summary>
	/// Sets bit i for each true entry, so [true, false, true] gives 5. Only the first 8 entries can
	/// land inside a byte.
	/// </summary>
	public static byte BoolsToByte(bool[] bools)
	{
		byte result = 0;
		for (int i = 0; i < bools.Length; i++)
		{
			if (bools[i])
			{
				result |= (byte)(1 << i);
			}
		}

		return result;
	}
 
	/// <summary>
	/// boolCount is clamped to 1..8.
	/// </summary>
	public static bool[] ByteToBools(byte value, int boolCount)
	{
		boolCount = Mathf.Clamp(boolCount, 1, 8);
		bool[] bools = new bool[boolCount];
		for (int i = 0; i < boolCount; i++)
		{
			bools[i] = ((value & (1 << i)) != 0);
		}
		return bools;
	}
	/// <summary>
	/// Compares distances on x and z only and returns the chosen element with its own y; a null
	/// array returns the point.
	/// </summary>
	public static Vector3d ClosestNoY(Vector3d point, Vector3d[] r)
	{
		Vector3d result = point;
		if (r != null)
		{
			double closestDist = double.MaxValue;
			for (int i = 0; i < r.Length; i++)
			{
				Vector3d v = point - r[i];
				v.y = 0.0;
				double magnitude = v.magnitude;
				if (magnitude < closestDist)
				{
					closestDist = magnitude;
					result = r[i];
				}
			}
		}
		return result;
	}

	/// <summary>
	/// An empty array divides by zero and yields NaN components.
	/// </summary>
	public static Vector3d Center(Vector3d[] _v)
	{
		Vector3d sum = Vector3d.zero;
		for (int i = 0; i < _v.Length; i++)
		{
			sum += _v[i];
		}
		sum /= (double)_v.Length;
		return sum;
	}
	public static Vector3d Center(Vector3d v1, Vector3d v2, Vector3d v3)
	{
		return (v1 + v2 + v3) / 3.0;
	}
	/// <summary>
	/// Returns the distinct vertices sharing a triangle with the selected one, in the order first
	/// seen: [0,1,2, 2,1,3] with vertex 1 gives [0, 2, 3].
	/// </summary>
	public static List<int> GetConnectedVertices(int[] triangles, int selectedVertexIndex)
	{
		List<int> list = new List<int>();
		for (int i = 0; i < triangles.Length; i += 3)
		{
			if (triangles[i] == selectedVertexIndex || triangles[i + 1] == selectedVertexIndex || triangles[i + 2] == selectedVertexIndex)
			{
				if (triangles[i] != selectedVertexIndex && !list.Contains(triangles[i]))
				{
					list.Add(triangles[i]);
				}
				if (triangles[i + 1] != selectedVertexIndex && !list.Contains(triangles[i + 1]))
				{
					list.Add(triangles[i + 1]);
				}
				if (triangles[i + 2] != selectedVertexIndex && !list.Contains(triangles[i + 2]))
				{
					list.Add(triangles[i + 2]);
				}
			}
		}
		return list;
	}
	public static bool IsPointInRectangle(Vector3d point, Vector3d[] r)
	{
		return IsPointInRectangle(point, r[0], r[1], r[2], r[3]);
	}
	/// <summary>
	/// Works on x and z only. Corners must be in order around the shape, and each edge is tested
	/// against a third corner. Points on an edge count as inside.
	/// </summary>
	public static bool IsPointInRectangle(Vector3d point, Vector3d p1, Vector3d p2, Vector3d p3, Vector3d p4)
	{
		Vector2d p = new Vector2d(point.x, point.z);
		Vector2d c1 = new Vector2d(p1.x, p1.z);
		Vector2d c2 = new Vector2d(p2.x, p2.z);
		Vector2d c3 = new Vector2d(p3.x, p3.z);
		Vector2d c4 = new Vector2d(p4.x, p4.z);
		bool inside1 = IsPointOnSameSide(p, c1, c2, c3);
		bool inside2 = IsPointOnSameSide(p, c2, c3, c4);
		bool inside3 = IsPointOnSameSide(p, c3, c4, c1);
		bool inside4 = IsPointOnSameSide(p, c4, c1, c2);
		return inside1 && inside2 && inside3 && inside4;
	}
	/// <summary>
	/// Compares the signs of two 2D cross products; a zero product counts as the same side.
	/// </summary>
	public static bool IsPointOnSameSide(Vector2d p, Vector2d p1, Vector2d p2, Vector2d refPoint)
	{
		Vector2d edge = p2 - p1;
		Vector2d toPoint = p - p1;
		Vector2d toRef = refPoint - p1;
		double sidePoint = edge.x * toPoint.y - edge.y * toPoint.x;
		double sideRef = edge.x * toRef.y - edge.y * toRef.x;
		return sidePoint * sideRef >= 0.0;
	}
	/// <summary>
	/// Position and rotation relative to the parent transform; SetFromLocalPosRot reverses it.
	/// </summary>
	public static void GetLocalPosRot(Transform _transform, Transform _parentTransform, out Vector3 lpos, out Quaternion lrot)
	{
		lpos = _parentTransform.InverseTransformPoint(_transform.position);
		lrot = Quaternion.Inverse(_parentTransform.rotation) * _transform.rotation;
	}
	public static void GetLocalPosRot(Transform _transform, Transform _parentTransform, out Vector3 lpos, out Vector3 lrot)
	{
		Quaternion rot;
		GetLocalPosRot(_transform, _parentTransform, out lpos, out rot);
		lrot = rot.eulerAngles;
	}
	public static void SetFromLocalPosRot(Transform _transform, Transform _parentTransform, Vector3 lpos, Quaternion lrot)
	{
		_transform.SetPositionAndRotation(_parentTransform.TransformPoint(lpos), _parentTransform.rotation * lrot);
	}
	/// <summary>
	/// A null or empty list returns _pos.
	/// </summary>
	public static Vector3 ClosestPointOnColliders(List<Collider> _cols, Vector3 _pos)
	{
		float closestDist = float.MaxValue;
		float dist;
		Vector3 result = _pos;
		if (_cols != null)
		{
			for (int i = 0; i < _cols.Count; i++)
			{
				Vector3 point = _cols[i].ClosestPoint(_pos);
				dist = (_pos - point).magnitude;
				if (dist < closestDist)
				{
					closestDist = dist;
					result = point;
				}
			}
		}
		return result;
	}
	/// <summary>
	/// A point on the axis through _center projects to zero, and normalizing gives zero, so the
	/// center itself is returned.
	/// </summary>
	public static Vector3 ClosestPointOnCircle(Vector3 _center, Vector3 _normal, float _radius, Vector3 _point)
	{
		return _center + Vector3.ProjectOnPlane(_point - _center, _normal).normalized * _radius;
	}
}
