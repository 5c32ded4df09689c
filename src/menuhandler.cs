/*
 * Runs the game's menu and HUD layer and decides at scene start what world to build. FStart runs
 * once per scene: it hides the HUD, lists the maps that can be played, loads settings and saves,
 * then picks one of three paths. It can auto-continue the last save, build the main-menu backdrop,
 * or build the chosen map for a new game, a loaded save or a multiplayer session. The choice rests
 * on flags held in DataFromMenuScript.s, which the menu buttons set before reloading the scene
 * through LoadScene. Update then refreshes the mouse-drive HUD, the damage-direction arrows, the
 * FPS counter and the pause menu each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;
using System.IO;
using System;

public class menuhandler : MonoBehaviour
{
    /// <summary>
    /// Kind of a playable map. It picks how LoadMap builds the map and how MapIndexFromName matches
    /// a saved map.
    /// </summary>
    public enum mapType
    {
        def = 0,
        bsp = 1,
        image = 2
    };

    /// <summary>
    /// Map identity as stored in settings and saves. Built-in maps are matched by defmapID, the
    /// other kinds by mapName.
    /// </summary>
    [Serializable]
    public struct mapSaveClass
    {
        public mapType tip;
        public string defmapID;
        public string mapName;
    }

    /// <summary>
    /// One entry in allMaps. The two image paths are only filled by UpdMaps for image maps, once
    /// their height and color files are found.
    /// </summary>
    [Serializable]
    public class mapClass
    {
        public mapSaveClass mapSave;
        public string imageHeightPath;
        public string imageColorPath;

        /// <summary>
        /// defmapID is left unset here. UpdMaps copies it in afterwards for built-in maps.
        /// </summary>
        public mapClass(mapType _tip, string _mapName)
        {
            mapSave = new mapSaveClass();
            mapSave.tip = _tip;
            mapSave.mapName = _mapName;
        }
    }

    public TextMeshProUGUI textMapName;
    public bool skipMenuInEditor = false;

    /// <summary>
    /// Singleton instance, set in Awake. isStarted checks it before other code relies on FStart
    /// having run.
    /// </summary>
    public static menuhandler s;
    /// <summary>
    /// Rebuilt by UpdMaps in a fixed order: the built-in maps first, then bsp files, then image
    /// maps. Indices into this list are only valid until the next UpdMaps call.
    /// </summary>
    public List<mapClass> allMaps;
    public List<GameObject> defaultMaps;
    public GameObject bspMapPrefab;
    public GameObject imageMapPrefab;
    public GameObject mouseDriveHud;
    public GameObject mouseDriveHudPedal;

    public Slider mouseDriveSteer;
    public Slider mouseDriveGas;
    public Slider mouseDriveBrake;
    /// <summary>
    /// Static so the same scene name is reloaded for the main menu, new games and loads alike.
    /// </summary>
    public static string sceneName = "Scene";
    public GameObject mainMenuMap;
    public List<GameObject> menuInGame;
    public List<GameObject> menuMainMenu;

    public Image menuOverlayBG;

    public Image menuOverlayBGKeret;

    public Sprite[] menuOverlayBGs;
    public Sprite[] menuOverlayBGsKeret;

    public dropdownsetting dropDownMaps;



    [Serializable]
    public class menuWindow
    {
        public List<GameObject> objs;
    }

    public List<menuWindow> menuWindows;

    /// <summary>
    /// Index of the open window in menuWindows, or -1 when none is open. OpenMenuWindow uses it to
    /// close a window when the same window is asked for again.
    /// </summary>
    public int lastOpenedMenu;

    public GameObject newsButton;
    public GameObject newsObj;
    public TextMeshProUGUI newsText;

    public TextMeshProUGUI DistanceDriven;
    public ls language;

    public Canvas canv;
    public Transform canv2;

    public GameObject DFMSPrefab;

    public List<GameObject> DisappearWhenExit;

    public GameObject menuBackgroundObj;
    public Image menuBackGroundImage;

    public GameObject GLoadText;
    public Slider GLoadRoadBar;

    public GameObject GSteerValues;
    public Text TSteer;
    public Text TThrottle;
    public Text TBrake;
    public Text TClutch;
    public Text THandBrake;

    public GameObject GAutoSaving;
    public GameObject GItemHelp;

    public GameObject GClock;
    public TextMeshProUGUI TClock;

    public TextMeshProUGUI TVersion;
    public Text TCoord;
    public Text TStat;

    public GameObject ButtonMainMenu;
    public GameObject ButtonExit;
    public GameObject SureExit;
    public GameObject ButtonMulti;

    public GameObject GhelpText;
    public Text ThelpText;

    public GameObject GCantSleep;
    public GameObject GCanSleep;
    public Slider SSleepValue;

    public TMP_InputField IF_Seed;

    public Transform TCrossHair;

    public GameObject GCMain;
    public Image GCDef;
    public Image GCF;
    public Image GCE;
    public Image GCAdjust;
    public Image GCWeapon;
    public Image GCLMB;
    public Image GCMMB;
    public Image GCPickup;
    public Image GCCanPickup;

    public Image[] GCPickups;

    public Image GCTooHeavy;
    public Image GCDismount;

    public Sprite IAdjust;
    public Sprite IMount;
    public Sprite IFill;
    public Sprite IDrink;
    public Sprite IPush;
    public Sprite ISwitch;
    public Sprite IHose;
    public Sprite ISit;
    public Sprite ISit2;
    public Sprite ICap;
    public Sprite IRadioTune;
    public Sprite IRadioVolume;
    public Sprite ISink;
    public Sprite ISlide;
    public Sprite ISlideV;
    public Sprite IAttach;

    public Image GC;
    public Image GC2;

    public GameObject GV;
    public Text TextV;
    public GameObject GE;
    public Text TextE;
    public GameObject GPickup;
    public Text TextPickup;
    public GameObject GMount;
    public Text TextMount;
    public GameObject GPush;
    public Text TextPush;
    public GameObject GG;
    public Text TextG;
    public GameObject GMMB;
    public Text TextMMB;
    public GameObject GR;
    public Text TextR;

    public GameObject Tab;
    public Text TextTab;
    public GameObject ShiftR;
    public Text TextShiftR;
    public Text TextMoveRotateHelp;

    public Text LMB;
    public Text LMB2;
    public Text TSens;
    public Text TdefFov;
    public Text TdriveFov;
    public Text TdrawDistance;
    public Text TTargetFrameRate;

    public Text TTankCap;
    public Shadow TTankCapShadow;
    public int defTankCapTextSize;
    public int TankCapTextSize3D;
    public Vector2 defTankCapShadow;
    public Vector2 TankCapShadow3D;

    public Text TAmmo1;
    public Text TAmmo2;

    public Slider SlidThrowForce;
    public Slider SlMouseSens;

    public bool loadFinished = false;

    public Text TextFps;
    public Text TextFps2;
    public float FlastFpsTime;

    public GameObject Menu;

    /// <summary>
    /// Recent hits. Entries are dropped in Update once they are older than damageDirectionShowTime
    /// seconds.
    /// </summary>
    public List<damageDirectionClass> damageDirectionList = new List<damageDirectionClass>();

    [Serializable]
    public class damageDirectionClass
    {
        /// <summary>
        /// Hit direction in the player's local space. A zero vector lights all four indicators.
        /// </summary>
        public Vector3 ldir;
        /// <summary>
        /// Time.time when the hit was recorded, compared against Time.time in Update.
        /// </summary>
        public float time;
    }
    public float damageDirectionShowTime;
    public Image damageDirectionFront;
    public Image damageDirectionRight;
    public Image damageDirectionBack;
    public Image damageDirectionLeft;

    public Slider SPiss;
    public Slider SShit;
    public Slider SHp;
    public Slider SWater;
    public Slider SFood;
    public GameObject TDringking;

    public Image survivalSliderHP;
    public Image survivalSliderHPIcon;
    public Image survivalSliderHPBG;

    public Image survivalSliderFood;
    public Image survivalSliderFoodIcon;
    public Image survivalSliderFoodBG;

    public Image survivalSliderWater;
    public Image survivalSliderWaterIcon;
    public Image survivalSliderWaterBG;

    public Image survivalSliderPiss;
    public Image survivalSliderPissIcon;
    public Image survivalSliderPissBG;

    public Image survivalSliderShit;
    public Image survivalSliderShitIcon;
    public Image survivalSliderShitBG;

    public GameObject GInventory;

    [Serializable]
    public class InvImg
    {
        public Image B;
        public Image F;
    };

    public List<InvImg> inventory;

    public newSaveScreenScript saveScreen;

    public GameObject SettingsObject;
    public GameObject SaveLoadObject;

    public AudioListener listener;

    private void Awake()
    {
        s = this;
    }

    /// <summary>
    /// Linear search for an exact name and kind match. Returns -1 when nothing matches, which
    /// UpdMaps uses to create a new image-map entry.
    /// </summary>
    public int MapIndex(string _mapName, mapType _mapType)
    {
        for (int a = 0; a < allMaps.Count; a++)
        {
            if (allMaps[a].mapSave.tip == _mapType && allMaps[a].mapSave.mapName == _mapName) return a;
        }
        return -1;
    }

    /// <summary>
    /// Rebuilds allMaps from the default map prefabs and the files in the map folder, then clamps
    /// the selected map in the game-mode settings to an entry that exists. A failure while reading
    /// the folder is only logged, so the built-in maps stay available.
    /// </summary>
    public void UpdMaps()
    {
        allMaps = new List<mapClass>();

        for (int a = 0; a < defaultMaps.Count; a++)
        {
            // A prefab without a mapSettingScript, or with an empty name, still takes a slot and
            // shows as "-". This keeps allMaps index a in step with defaultMaps index a.
            mapSettingScript mS = defaultMaps[a].GetComponentInChildren<mapSettingScript>();
            if (mS == null || mS.mapClass.map.mapName == "")
                allMaps.Add(new mapClass(mapType.def, "-"));
            else
                allMaps.Add(new mapClass(mapType.def, mS.mapClass.map.mapName));
            if (mS != null) allMaps[allMaps.Count - 1].mapSave.defmapID = mS.mapClass.map.defmapID;
        }

        try
        {
            string path = pathscript.mapPath();

            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            // Checked again because CreateDirectory may fail silently on some platforms. A missing
            // folder then just contributes no maps.
            if (Directory.Exists(path))
            {
                foreach (string file in Directory.GetFiles(path))
                {
                    if (file.EndsWith(".bsp", StringComparison.OrdinalIgnoreCase))
                    {
                        allMaps.Add(new mapClass(mapType.bsp, Path.GetFileNameWithoutExtension(file)));
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log("Clog Error loading BSPs\n" + e.Message + "\n" + e.StackTrace);
        }

        // Second pass over the same folder, this time for image maps. One map here is made from a
        // height file and a color file sharing the same base name.
        try
        {
            string path = pathscript.mapPath();

            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            if (Directory.Exists(path))
            {
                foreach (string file in Directory.GetFiles(path))
                {
                    for (int b = 0; b < pathscript.imageMapFormats.Length; b++)
                    {
                        // A file matches when it ends with the height suffix or the color suffix
                        // followed by one of the allowed image formats, ignoring case.
                        if (file.EndsWith(pathscript.imageMapHeightName + pathscript.imageMapFormats[b], StringComparison.OrdinalIgnoreCase)
                            || file.EndsWith(pathscript.imageMapColorName + pathscript.imageMapFormats[b], StringComparison.OrdinalIgnoreCase))
                        {
                            // Only the last extension is removed here. The height or color suffix
                            // is removed next, so both files of a pair reduce to the same base
                            // name.
                            string fileName = Path.GetFileNameWithoutExtension(file);

                            int fileMode = -1;

                            if (fileName.EndsWith(pathscript.imageMapHeightName, StringComparison.OrdinalIgnoreCase))
                            {
                                fileMode = 0;
                                fileName = fileName.Substring(0, fileName.Length - (pathscript.imageMapHeightName.Length));
                            }
                            else if (fileName.EndsWith(pathscript.imageMapColorName, StringComparison.OrdinalIgnoreCase))
                            {
                                fileMode = 1;
                                fileName = fileName.Substring(0, fileName.Length - (pathscript.imageMapColorName.Length));
                            }

                            // The second file of a pair finds the entry that the first file
                            // created, so a height file and a color file with the same base name
                            // end up in one allMaps entry.
                            int mapIndex = MapIndex(fileName, mapType.image);

                            if (mapIndex == -1)
                            {
                                allMaps.Add(new mapClass(mapType.image, fileName));
                                mapIndex = allMaps.Count - 1;
                            }


                            // With both files present, one entry holds both paths. With only one
                            // file, the other path stays null.
                            if (mapIndex != -1 && fileMode != -1)
                            {
                                if (fileMode == 0) allMaps[mapIndex].imageHeightPath = Path.GetFullPath(file);
                                else if (fileMode == 1) allMaps[mapIndex].imageColorPath = Path.GetFullPath(file);
                            }
                        }
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log("Clog Error loading ImageMaps\n" + e.Message + "\n" + e.StackTrace);
        }


        // If the saved selection no longer exists, MapIndexFromName gives -1 and this falls back
        // to index 0, the first built-in map. This step assumes allMaps has at least one entry.
        int setMap = MapIndexFromName(gamemodesettingsscript.s.S.map.map);
        if (setMap >= allMaps.Count) setMap = allMaps.Count - 1;
        if (setMap < 0) setMap = 0;
        gamemodesettingsscript.s.S.map.map = allMaps[setMap].mapSave;
    }

    public void RandomImage()
    {
        // Picks one index for both arrays, so the background and its matching frame sprite always
        // belong together. Both arrays must therefore be the same length.
        int imag = UnityEngine.Random.Range(0, menuOverlayBGs.Length);
        menuOverlayBG.sprite = menuOverlayBGs[imag];
        menuOverlayBGKeret.sprite = menuOverlayBGsKeret[imag];
    }

    /// <summary>
    /// Toggles a window. Every window is hidden first, then the requested one is shown only if it
    /// differs from the last one opened. For example, with window 1 open, calling OpenMenuWindow(1)
    /// hides everything and sets lastOpenedMenu to -1.
    /// </summary>
    public void OpenMenuWindow(int _windowID)
    {
        // Window 2 also opens the game-mode settings, even when this call ends up closing it.
        if (_windowID == 2) gamemodesettingsscript.s.Open();

        foreach (menuWindow a in menuWindows)
        {
            foreach (GameObject b in a.objs)
            {
                b.SetActive(false);
            }
        }

        // An out-of-range id acts like a close: all windows stay hidden and lastOpenedMenu becomes
        // -1.
        if (_windowID != lastOpenedMenu && _windowID >= 0 && _windowID < menuWindows.Count)
        {
            foreach (GameObject b in menuWindows[_windowID].objs)
            {
                b.SetActive(true);
            }
            lastOpenedMenu = _windowID;
        }
        else
        {
            lastOpenedMenu = -1;
        }
    }

    /// <summary>
    /// Reads news.txt from the data folder into the news text. The news button appears only when
    /// the file exists, can be read and is not empty. The news panel itself starts hidden in every
    /// case.
    /// </summary>
    public void RefreshNewsText()
    {
        string txtpath = Application.dataPath + "/" + "news.txt";

        if (File.Exists(txtpath))
        {
            Debug.Log("CLOG news.txt exists, path:" + txtpath);
            try
            {
                using StreamReader reader = new StreamReader(txtpath);

                newsText.text = reader.ReadToEnd();

                if (newsText.text.Length == 0)
                {
                    newsObj.SetActive(false);
                    newsButton.SetActive(false);
                    Debug.Log("CLOG news.txt Length=0");
                }
                else
                {
                    newsButton.SetActive(true);
                    newsObj.SetActive(false);
                    Debug.Log("CLOG news.txt ready, Length: " + newsText.text.Length);
                }
            }
            catch
            {
                newsObj.SetActive(false);
                newsButton.SetActive(false);
                Debug.Log("CLOG news.txt couldn't read");
            }
        }
        else
        {
            newsObj.SetActive(false);
            newsButton.SetActive(false);
            Debug.Log("CLOG news.txt doesn't exists, path:" + txtpath);
        }
    }

    /// <summary>
    /// Puts a fixed invite string on the system clipboard. TextEditor is used because its SelectAll
    /// and Copy write to the clipboard without any visible UI.
    /// </summary>
    public void PressedCopy()
    {
        string copyURL = "https://discord.com/invite/example-invite";
        TextEditor textEditor = new TextEditor
        {
            text = copyURL
        };
        textEditor.SelectAll();
        textEditor.Copy();
    }

    public void PressedResetDist()
    {
        mainscript.DistanceReset();
        // Builds the label from the localized "distance driven" word, the stored distance with no
        // decimals, and the localized unit.
        DistanceDriven.text = string.Format(" {0:0}: {1:0}{2:0}", ls.l.g(ls.w.mdistancedriven), mainscript.DistanceRead(), ls.l.g(ls.w.mkm));
    }

    /// <summary>
    /// Turns off every crosshair, prompt, survival slider and info widget listed here, so the scene
    /// starts with no interaction hints left over.
    /// </summary>
    public void HideAllHud()
    {
        GhelpText.SetActive(false);
        ThelpText.gameObject.SetActive(false);
        GCantSleep.SetActive(false);
        GCanSleep.SetActive(false);
        SSleepValue.gameObject.SetActive(false);
        GCMain.gameObject.SetActive(false);
        GCDef.gameObject.SetActive(false);
        GCF.gameObject.SetActive(false);
        GC.gameObject.SetActive(false);
        GC2.gameObject.SetActive(false);
        GCE.gameObject.SetActive(false);
        GCAdjust.gameObject.SetActive(false);
        GCWeapon.gameObject.SetActive(false);
        GCLMB.gameObject.SetActive(false);
        GCMMB.gameObject.SetActive(false);
        GCPickup.gameObject.SetActive(false);
        GCCanPickup.gameObject.SetActive(false);
        GCTooHeavy.gameObject.SetActive(false);
        GCDismount.gameObject.SetActive(false);

        GV.SetActive(false);
        GE.SetActive(false);
        GPickup.SetActive(false);
        GMount.SetActive(false);
        GPush.SetActive(false);
        GG.SetActive(false);
        GMMB.SetActive(false);
        GR.SetActive(false);
        Tab.SetActive(false);
        ShiftR.SetActive(false);
        TextMoveRotateHelp.gameObject.SetActive(false);

        SPiss.gameObject.SetActive(false);
        SShit.gameObject.SetActive(false);
        SHp.gameObject.SetActive(false);
        SWater.gameObject.SetActive(false);
        SFood.gameObject.SetActive(false);
        TDringking.SetActive(false);

        TTankCap.gameObject.SetActive(false);

        SlidThrowForce.gameObject.SetActive(false);

        GAutoSaving.SetActive(false);
        GItemHelp.SetActive(false);
        LMB.gameObject.SetActive(false);

        TCoord.gameObject.SetActive(false);
        TStat.gameObject.SetActive(false);

        TAmmo1.gameObject.SetActive(false);

        GInventory.SetActive(false);
    }

    public void ChangeToVR()
    {

    }

    public void ChangeFromVR()
    {

    }

    void Start()
    {
        FStart();
    }

    /// <summary>
    /// Guards FStart so it runs once even if another script calls it before Unity's Start.
    /// </summary>
    public bool started = false;

    public static bool isStarted()
    {
        return s != null && s.started;
    }

    /// <summary>
    /// Scene bootstrap. The order matters: the maps must be listed by UpdMaps before any LoadMap
    /// call indexes allMaps. Settings and save data must be started before the continue checks read
    /// them. The world is built before mainscript, the networking and syncScript are started.
    /// </summary>
    public void FStart()
    {
        if (started) return;
        started = true;

        Debug.Log("CLOG menuhandler START");

        HideAllHud();

        TVersion.text = "v" + Application.version + " ";

        language.FStart();

        // On the first scene load nothing has created the cross-scene menu data yet, so the prefab
        // is created and defaults to the main menu. The lines that follow rely on the new instance
        // having set DataFromMenuScript.s.
        if (DataFromMenuScript.s == null)
        {
            Instantiate(DFMSPrefab);
            DataFromMenuScript.s.mainmenu = true;
            // Editor shortcut: skip the menu and go straight into a new game with a random seed.
            if (skipMenuInEditor && Application.isEditor)
            {
                DataFromMenuScript.s.mainmenu = false;
                DataFromMenuScript.s.newgame = true;
                DataFromMenuScript.s.seed = UnityEngine.Random.Range(Int32.MinValue, Int32.MaxValue);
            }
        }

        UpdMaps();


        gamemodesettingsscript.s.LoadSettings();

        settingsscript s1 = GetComponentInChildren<settingsscript>(true);
        s1.FStart();

        savedatascript.s.FStart();

        mainscript.s.CustomSpaceInit();

        // Editor shortcut continued: if auto-load is on and a save can be continued, load that
        // save instead of starting the new game.
        if (skipMenuInEditor && Application.isEditor && (!DataFromMenuScript.s.noAutoContinue) && DataFromMenuScript.s.newgame && s1.S.BAutoLoad && newSaveScreenScript.CanContinue())
        {
            AutoContinue();
        }
        else
        {
            if (DataFromMenuScript.s.mainmenu)
            {
                // At the main menu with auto-load on, a save is loaded directly. noAutoContinue is
                // set when returning to the menu on purpose or after a failed load, which stops a
                // loop back into the same save.
                if (s1.S.BAutoLoad && (!DataFromMenuScript.s.noAutoContinue) && newSaveScreenScript.CanContinue())
                {
                    AutoContinue();
                }
                else
                {
                    // Without auto-continue only the menu backdrop is built; LoadMap's main-menu
                    // branch ignores the map argument.
                    mainscript.s.StartCar = RandomStartCar();
                    LoadMap(gamemodesettingsscript.s.S.map);
                }
            }
            else
            {
                if (DataFromMenuScript.s.load)
                {
                    Load();
                }
                else if (DataFromMenuScript.s.multi)
                {
                    LoadMap(DataFromMenuScript.s.multiMap);
                }
                else
                {
                    LoadMap(gamemodesettingsscript.s.S.map);

                    // car01 in the menu data marks "no car chosen", so it is replaced with a
                    // time-based random pick.
                    if (DataFromMenuScript.s.startcar == itemdatabase.CarType.car01) { mainscript.s.StartCar = RandomStartCar(); }
                    else { mainscript.s.StartCar = DataFromMenuScript.s.startcar; }
                    mainscript.s.currentCar = mainscript.s.StartCar;
                }

                // A loaded save sets player.currentCar itself inside Load, so only the other paths
                // copy it here.
                if (!DataFromMenuScript.s.load)
                {
                    mainscript.s.player.currentCar = mainscript.s.currentCar;
                }
            }
        }


        RefreshNewsText();

        if (napszakvaltakozas.s != null) napszakvaltakozas.s.FStart();
        mainscript.s.FStart();

        kaposztaleves.s.FStart();


        itemPlaceRemoveScript.s.FStart();

        if (DataFromMenuScript.s.mainmenu)
        {
            // In the main menu the pause menu is opened straight away, so it acts as the main
            // menu.
            mainscript.s.PressedEscape(false, true);
            mainscript.s.UpdEmergencyCanvas();
        }

        DistanceDriven.text = string.Format(" {0:0}: {1:0}{2:0}", ls.l.g(ls.w.mdistancedriven), mainscript.DistanceRead(), ls.l.g(ls.w.mkm));

        AlletraSteamP2PBase.networkingScript.s.Init();

        syncScript.s.FStart();

        // The main menu gets a fresh random seed in the seed field each time it is shown.
        if (DataFromMenuScript.s.mainmenu)
        {
            chnewSeed();
        }

        // After setup the host sends the map and the time of day to clients. A connected client
        // instead asks the host for them.
        if (syncScript.IsHost())
        {
            syncScript.s.SendMapStuff();
            if (napszakvaltakozas.s != null) napszakvaltakozas.s.SendTime();
        }
        else
        {
            if (syncScript.IsConnected()) syncScript.s.SendAskStartStuff();
        }
    }

    /// <summary>
    /// Clears the menu flags, marks a load and points it at the last save path, then runs the
    /// normal load path.
    /// </summary>
    public void AutoContinue()
    {
        DataFromMenuScript.s.ResetStuff();

        DataFromMenuScript.s.SetLoad(true);

        DataFromMenuScript.s.savefilename = mainscript.GetLastSavePath();

        Load();
    }

    /// <summary>
    /// Loads DataFromMenuScript.s.savefilename. The seed and start car are set before LoadMap
    /// because LoadMap hands the seed to the map's FStart. SetDataFromSave runs only after the map
    /// exists.
    /// </summary>
    public void Load()
    {
        // In the editor any exception from the load is left to propagate, so it shows with its
        // full context.
        if (Application.isEditor)
        {
            savedatascript.s.saveScreen.ReadSave(DataFromMenuScript.s.savefilename);

            DataFromMenuScript.s.seed = savedatascript.s.data.properties.seed;
            mainscript.s.StartCar = (itemdatabase.CarType)savedatascript.s.data.properties.startCar;
            LoadMap(savedatascript.s.data.properties.map);
            savedatascript.s.SetDataFromSave();

            DataFromMenuScript.s.startcar = mainscript.s.player.currentCar = mainscript.s.currentCar = (itemdatabase.CarType)savedatascript.s.data.properties.currentCar;
        }
        else
        {
            try
            {
                savedatascript.s.saveScreen.ReadSave(DataFromMenuScript.s.savefilename);

                DataFromMenuScript.s.seed = savedatascript.s.data.properties.seed;
                mainscript.s.StartCar = (itemdatabase.CarType)savedatascript.s.data.properties.startCar;
                LoadMap(savedatascript.s.data.properties.map);
                savedatascript.s.SetDataFromSave();

                DataFromMenuScript.s.startcar = mainscript.s.player.currentCar = mainscript.s.currentCar = (itemdatabase.CarType)savedatascript.s.data.properties.currentCar;
            }
            catch (Exception e)
            {
                Debug.LogError("Loading a Save Error: " + e.Message + "\n" + e.StackTrace);

                LoadMainMenu(true);
            }
        }
    }

    /// <summary>
    /// Returns the allMaps index for a saved map, or -1 if none matches. Built-in maps compare
    /// defmapID, so a renamed built-in map still resolves. Other kinds compare mapName exactly,
    /// with case mattering.
    /// </summary>
    public int MapIndexFromName(mapSaveClass _map)
    {
        for (int a = 0; a < allMaps.Count; a++)
        {
            if (allMaps[a].mapSave.tip == _map.tip)
            {
                if (allMaps[a].mapSave.tip == mapType.def)
                {
                    if (allMaps[a].mapSave.defmapID == _map.defmapID) return a;
                }
                else
                {
                    if (allMaps[a].mapSave.mapName.Equals(_map.mapName)) return a;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// An index out of range leaves the map field at its default value instead of throwing.
    /// </summary>
    public gamemodesettingsscript.mapClass MapFromIndex(int _index)
    {
        Debug.Log("MapFromIndex allMaps.Count: " + allMaps.Count.ToString() + " , index: " + _index.ToString());
        gamemodesettingsscript.mapClass mC = new gamemodesettingsscript.mapClass();
        if (_index >= 0 && _index < allMaps.Count) mC.map = allMaps[_index].mapSave;
        return mC;
    }

    /// <summary>
    /// In the main menu this only builds the menu backdrop. Otherwise it resolves the map to an
    /// allMaps entry, creating the matching prefab for its kind, and starts it with the current
    /// seed and new-game flag.
    /// </summary>
    public void LoadMap(gamemodesettingsscript.mapClass _mapClass)
    {
        Debug.Log("CLOG Menuhandler.LoadMap");

        if (DataFromMenuScript.s.mainmenu)
        {
            Time.timeScale = 1f;

            GameObject menuMap = Instantiate(mainMenuMap);
            playermodeloutfitscript pmos = menuMap.GetComponentInChildren<playermodeloutfitscript>();
            // The outfit is registered and applied only once, so reloading does not add duplicates
            // to the player1 list.
            if (!settingsscript.s.playerOutfitSettings.player1.Contains(pmos))
            {
                settingsscript.s.playerOutfitSettings.player1.Add(pmos);
                settingsscript.s.playerOutfitSettings.ApplyToPlayer();
            }

            menuIkScript mIK = menuMap.GetComponentInChildren<menuIkScript>();
            mIK.FStart();
        }
        else
        {
            mapClass useMap;
            mapSettingScript loadedMS = null;

            int mapIndex = MapIndexFromName(_mapClass.map);
            // An unknown map falls back to index 0, the first built-in map, instead of failing.
            if (mapIndex < 0) mapIndex = 0;
            else if (mapIndex >= allMaps.Count) mapIndex = allMaps.Count - 1;
            useMap = allMaps[mapIndex];

            if (useMap.mapSave.tip == mapType.def)
            {
                for (int a = 0; a < defaultMaps.Count; a++)
                {
                    // Finds the built-in prefab whose defmapID matches, using the same ID that
                    // UpdMaps stored.
                    if (defaultMaps[a].GetComponentInChildren<mapSettingScript>().mapClass.map.defmapID == useMap.mapSave.defmapID)
                    {
                        loadedMS = Instantiate(defaultMaps[a]).GetComponentInChildren<mapSettingScript>();
                        break;
                    }
                }
            }
            else if (useMap.mapSave.tip == mapType.bsp)
            {
                loadedMS = Instantiate(bspMapPrefab).GetComponentInChildren<mapSettingScript>();
            }
            else if (useMap.mapSave.tip == mapType.image)
            {
                loadedMS = Instantiate(imageMapPrefab).GetComponentInChildren<mapSettingScript>();
                // Image maps get their file paths before FStart, because FStart is where the map
                // is built from them.
                loadedMS.imagePathHeight = useMap.imageHeightPath;
                loadedMS.imagePathColor = useMap.imageColorPath;
            }

            // The requested map settings are assigned even if the entry used came from the
            // fallback index.
            loadedMS.mapClass = _mapClass;

            // Kept so SyncAll can forward to the loaded map. It stays null in the main menu,
            // because that branch never sets it.
            currentMainMap = loadedMS;

            Debug.Log("mapname: " + loadedMS.mapClass.map.mapName);
            UpdMapName(loadedMS.mapClass.map.mapName);

            loadedMS.FStart(DataFromMenuScript.s.seed, DataFromMenuScript.s.newgame);

            mainscript.s.grassCam.follow = mainscript.s.player.transform;

            if (!settingsscript.s.playerOutfitSettings.player1.Contains(mainscript.s.player.outfit))
            {
                settingsscript.s.playerOutfitSettings.player1.Add(mainscript.s.player.outfit);
                settingsscript.s.playerOutfitSettings.ApplyToPlayer();
            }
        }
    }

    /// <summary>
    /// Kept separately so the label can be rebuilt later without the map argument.
    /// </summary>
    public string selectedMapName;

    public void UpdMapName(string _mapName)
    {
        selectedMapName = _mapName;
        UpdMapName();
    }

    /// <summary>
    /// Rebuilds the label from the current localized "map name" word and the stored name.
    /// </summary>
    public void UpdMapName()
    {
        textMapName.text = ls.l.g(ls.w.mapname) + ": " + selectedMapName;
    }

    public mapSettingScript currentMainMap;

    /// <summary>
    /// Does nothing when no gameplay map has been loaded, such as in the main menu.
    /// </summary>
    public void SyncAll()
    {
        if (currentMainMap != null)
        {
            currentMainMap.SyncAll();
        }
    }

    /// <summary>
    /// Relative weights for the random start car. RandomStartCar rewrites each one in place as a
    /// running total.
    /// </summary>
    float car01Chance = 100;
    float car02Chance = 75;
    float car02kChance = 65;
    float car03Chance = 65;
    float car03kChance = 55;
    float car04Chance = 55;
    float car05Chance = 55;
    float car06Chance = 55;
    float car06pChance = 55;
    float car08Chance = 55;
    float car08cChance = 55;
    float car09Chance = 30;
    float car09PChance = 30;

    float car10Chance = 55;
    float car10kChance = 55;

    float carMaxChance = 0;

    /// <summary>
    /// Size of the range the time-based value is folded into before it is scaled to the weight
    /// total.
    /// </summary>
    int stResolution = 10000;

    /// <summary>
    /// Weighted pick of a start car, seeded from the clock. With the starting weights the running
    /// totals become car01 100, car02 175, car02k 240, and so on up to car10k 860, so carMaxChance
    /// is 860. A value in [0, 860) is then matched to the first total it is below.
    /// </summary>
    public itemdatabase.CarType RandomStartCar()
    {
        carMaxChance += car01Chance;
        car01Chance = carMaxChance;

        carMaxChance += car02Chance;
        car02Chance = carMaxChance;

        carMaxChance += car02kChance;
        car02kChance = carMaxChance;

        carMaxChance += car03Chance;
        car03Chance = carMaxChance;

        carMaxChance += car03kChance;
        car03kChance = carMaxChance;

        carMaxChance += car04Chance;
        car04Chance = carMaxChance;

        carMaxChance += car05Chance;
        car05Chance = carMaxChance;

        carMaxChance += car06Chance;
        car06Chance = carMaxChance;

        carMaxChance += car06pChance;
        car06pChance = carMaxChance;

        carMaxChance += car08Chance;
        car08Chance = carMaxChance;

        carMaxChance += car08cChance;
        car08cChance = carMaxChance;

        carMaxChance += car09Chance;
        car09Chance = carMaxChance;

        carMaxChance += car09PChance;
        car09PChance = carMaxChance;

        carMaxChance += car10Chance;
        car10Chance = carMaxChance;

        carMaxChance += car10kChance;
        car10kChance = carMaxChance;

        float selectedCar = 0;

        try
        {
            // Each part of the local clock is read as a number, mixed into one integer, and folded
            // into 0 to 10000. st3 is month times day, divided by 7 with integer division.
            int st0 = int.Parse(DateTime.Now.ToString("yyyy")) % stResolution;
            int st1 = int.Parse(DateTime.Now.ToString("MM"));
            int st2 = int.Parse(DateTime.Now.ToString("dd"));
            int st3 = (st1 * st2) / 7;
            int st4 = int.Parse(DateTime.Now.ToString("HH"));
            int st5 = int.Parse(DateTime.Now.ToString("hh"));
            int st6 = int.Parse(DateTime.Now.ToString("mm"));
            int st = (st0 * -5) + (st1 * (stResolution / 12)) - st2 + ((st4 + st5) * (stResolution / 24)) + (st6 * (stResolution / 60)) + (st3 * (stResolution / 52));
            while (st > stResolution) st = st - stResolution;
            while (st < 0) st = st + stResolution;
            if (st3 % 2 == 0) st = stResolution - st;

            // 6544 maps to 0.6544 * 860 = 562.8. That is at or above car06 (525) and below car06p
            // (580), so car06p is chosen. A value of exactly 10000 gives 860, which matches no
            // band and reaches the car01 fallback at the end.
            selectedCar = Mathf.InverseLerp(0, stResolution, st) * carMaxChance;
            Debug.Log("CLOG datetime selectedCar: " + selectedCar.ToString() + " ; st: " + st.ToString() + " \\ " + stResolution.ToString());
        }
        catch
        {
            // If reading the clock throws, a plain uniform random value over the same range is
            // used.
            selectedCar = UnityEngine.Random.Range(0, carMaxChance);
            Debug.Log("CLOG random selectedCar: " + selectedCar.ToString());
        }

        if (selectedCar < car01Chance)
        {
            Debug.Log("CLOG SelectedCar: " + itemdatabase.CarType.car01.ToString());
            return itemdatabase.CarType.car01;
        }
        else if (selectedCar < car02Chance)
        {
            Debug.Log("CLOG SelectedCar: " + itemdatabase.CarType.car02.ToString());
            return itemdatabase.CarType.car02;
        }
        else if (selectedCar < car02kChance)
        {
            Debug.Log("CLOG SelectedCar: " + itemdatabase.CarType.car02k.ToString());
            return itemdatabase.CarType.car02k;
        }
        else if (selectedCar < car03Chance)
        {
            Debug.Log("CLOG SelectedCar: " + itemdatabase.CarType.car03.ToString());
            return itemdatabase.CarType.car03;
        }
        else if (selectedCar < car03kChance)
        {
            Debug.Log("CLOG SelectedCar: " + itemdatabase.CarType.car03k.ToString());
            return itemdatabase.CarType.car03k;
        }
        else if (selectedCar < car04Chance)
        {
            Debug.Log("CLOG SelectedCar: " + itemdatabase.CarType.car04.ToString());
            return itemdatabase.CarType.car04;
        }
        else if (selectedCar < car05Chance)
        {
            Debug.Log("CLOG SelectedCar: " + itemdatabase.CarType.car05.ToString());
            return itemdatabase.CarType.car05;
        }
        else if (selectedCar < car06Chance)
        {
            Debug.Log("CLOG SelectedCar: " + itemdatabase.CarType.car06.ToString());
            return itemdatabase.CarType.car06;
        }
        else if (selectedCar < car06pChance)
        {
            Debug.Log("CLOG SelectedCar: " + itemdatabase.CarType.car06p.ToString());
            return itemdatabase.CarType.car06p;
        }
        else if (selectedCar < car08Chance)
        {
            Debug.Log("CLOG SelectedCar: " + itemdatabase.CarType.car08.ToString());
            return itemdatabase.CarType.car08;
        }
        else if (selectedCar < car08cChance)
        {
            Debug.Log("CLOG SelectedCar: " + itemdatabase.CarType.car08c.ToString());
            return itemdatabase.CarType.car08c;
        }
        else if (selectedCar < car09Chance)
        {
            Debug.Log("CLOG SelectedCar: " + itemdatabase.CarType.car09.ToString());
            return itemdatabase.CarType.car09;
        }
        else if (selectedCar < car09PChance)
        {
            Debug.Log("CLOG SelectedCar: " + itemdatabase.CarType.car09P.ToString());
            return itemdatabase.CarType.car09P;
        }
        else if (selectedCar < car10Chance)
        {
            Debug.Log("CLOG SelectedCar: " + itemdatabase.CarType.car10.ToString());
            return itemdatabase.CarType.car10;
        }
        else if (selectedCar < car10kChance)
        {
            Debug.Log("CLOG SelectedCar: " + itemdatabase.CarType.car10k.ToString());
            return itemdatabase.CarType.car10k;
        }

        // Reached only when selectedCar is not below any running total, which means it equals
        // carMaxChance.
        Debug.Log("CLOG SelectedCar: " + itemdatabase.CarType.car01.ToString());

        return itemdatabase.CarType.car01;
    }

    void Update()
    {
        // Waits for FStart, because the HUD objects used below are only set up there.
        if (!started) return;

        if (mainscript.s.player != null && mainScript2.s.inp.mouseSteer)
        {
            mouseDriveHud.SetActive(mainscript.s.showcrosshair2);
            mouseDriveHudPedal.SetActive(mainscript.s.showcrosshair2 && mainScript2.s.inp.mousePedal);
            mouseDriveSteer.value = mainScript2.s.inp.steer;
            mouseDriveGas.value = mainScript2.s.inp.throttle;
            mouseDriveBrake.value = mainScript2.s.inp.brake;
        }
        else
        {
            mouseDriveHud.SetActive(false);
        }

        // Removes expired hits. Decrementing a after RemoveAt stops the next entry from being
        // skipped when the list shifts down.
        for (int a = 0; a < damageDirectionList.Count; a++)
        {
            if (Time.time - damageDirectionList[a].time > damageDirectionShowTime)
            {
                damageDirectionList.RemoveAt(a);
                a--;
            }
        }

        // All four indicators are cleared every frame and then turned back on only for hits that
        // are still live.
        damageDirectionFront.gameObject.SetActive(false);
        damageDirectionRight.gameObject.SetActive(false);
        damageDirectionBack.gameObject.SetActive(false);
        damageDirectionLeft.gameObject.SetActive(false);

        if (mainscript.s.showcrosshair2)
        {
            for (int a = 0; a < damageDirectionList.Count; a++)
            {

                if (damageDirectionList[a].ldir.Equals(Vector3.zero))
                {
                    damageDirectionFront.gameObject.SetActive(true);
                    damageDirectionRight.gameObject.SetActive(true);
                    damageDirectionBack.gameObject.SetActive(true);
                    damageDirectionLeft.gameObject.SetActive(true);
                }
                // An indicator lights when the hit direction points against that side's axis. For
                // a unit vector that means within about 53 degrees of the opposite axis. For
                // example, (0,0,-1) lights the front indicator, and (0.707,0,-0.707) lights both
                // front and left.
                if (Vector3.Dot(damageDirectionList[a].ldir, Vector3.forward) < -0.6f) damageDirectionFront.gameObject.SetActive(true);
                if (Vector3.Dot(damageDirectionList[a].ldir, Vector3.right) < -0.6f) damageDirectionRight.gameObject.SetActive(true);
                if (Vector3.Dot(damageDirectionList[a].ldir, Vector3.back) < -0.6f) damageDirectionBack.gameObject.SetActive(true);
                if (Vector3.Dot(damageDirectionList[a].ldir, Vector3.left) < -0.6f) damageDirectionLeft.gameObject.SetActive(true);
            }
        }

        ButtonMulti.SetActive(SteamManager.Initialized && !mainScript2.s.disableMultiplayer);

        // The listener is turned off while the player is dead.
        listener.enabled = !mainscript.s.died;

        GSteerValues.SetActive(settingsscript.s.S.CBShowAxesInGame);

        // Updated at most twice per unscaled second, from the length of a single frame. A 0.016 s
        // frame shows 62.
        if (settingsscript.s.S.BShowFps && Time.unscaledTime - FlastFpsTime >= 0.5f)
        {
            TextFps.text = ((int)(1f / Time.unscaledDeltaTime)).ToString();
            TextFps2.text = TextFps.text;
            FlastFpsTime = Time.unscaledTime;
        }

        if (mainscript.s.pauseMenuOpen)
        {
            // The main pause panel hides while the save/load or settings screen is on top of it.
            Menu.SetActive(!SaveLoadObject.activeSelf && !SettingsObject.activeSelf);
            foreach (GameObject a in menuInGame)
            {
                // The in-game and main-menu button sets are mutually exclusive and follow the
                // mainmenu flag.
                a.SetActive(!DataFromMenuScript.s.mainmenu);
            }
            foreach (GameObject a in menuMainMenu)
            {
                a.SetActive(DataFromMenuScript.s.mainmenu);
            }

            GClock.gameObject.SetActive(true);
            try
            {
                // The local time is shown only while the pause menu is open. A formatting failure
                // shows dashes instead.
                TClock.text = DateTime.Now.ToString("HH:mm");
            }
            catch
            {
                TClock.text = "--:--";
            }
        }
        else
        {
            GClock.gameObject.SetActive(false);
        }
    }

    public void PressedSettings()
    {
        ResetPressed();
        settingsscript.s.Open();
    }

    public void PressedMainMenuNo()
    {
        ResetPressed();
    }

    /// <summary>
    /// Resumes play and clears the remembered "can't save" message index.
    /// </summary>
    public void PressedContinue()
    {
        inputscript.i.PressedContinue();
        ResetPressed();
        mainscript.s.PressedContinue();
        saveScreen.lastRandomCantSaveText = -1;
    }

    /// <summary>
    /// Restores the pause menu to its normal state, closing the exit confirmation if it was open.
    /// </summary>
    public void ResetPressed()
    {
        foreach (GameObject a in DisappearWhenExit)
        {
            a.SetActive(true);
        }
        SureExit.SetActive(false);
        ButtonExit.SetActive(true);
        ButtonMainMenu.SetActive(true);
    }

    /// <summary>
    /// From the main menu, exit quits at once. In game it hides DisappearWhenExit and shows the
    /// confirmation first.
    /// </summary>
    public void PressedExit()
    {
        if (DataFromMenuScript.s.mainmenu)
        {
            PressedExitYes();
            return;
        }
        ResetPressed();
        foreach (GameObject a in DisappearWhenExit)
        {
            a.SetActive(false);
        }
        SureExit.SetActive(true);
    }

    public void PressedExitYes()
    {
        Debug.Log("CLOG menuhandler PressedExit");

        // Any error from disconnecting is swallowed, so the quit still happens.
        try
        {
            if (syncScript.IsConnected()) syncScript.Disconnect();
        }
        catch { }

        Application.Quit();
    }

    public void PressedExitNo()
    {
        ResetPressed();
    }

    public void PressedSaveLoad()
    {
        Debug.Log("CLOG menuhandler PressedSaveLoad");
        saveScreen.Open();
    }

    public void PressedMultiplayerInGame()
    {
        Debug.Log("CLOG menuhandler PressedMultiplayerInGame");
        AlletraSteamP2PBase.networkingScript.s.menu.APressedMulti();
    }

    public void PressedContinueMainMenu()
    {
        saveScreen.Load(mainscript.GetLastSavePath());
    }

    public int seed;

    /// <summary>
    /// Reads the seed field. Text that does not parse as an int, such as "abc" or "-99999999999",
    /// is clamped by its first character: a leading '-' gives Int32.MinValue, anything else gives
    /// Int32.MaxValue, and empty text gives 0. The field is then rewritten with the resulting
    /// number and stored for the next game.
    /// </summary>
    public void chSeed()
    {
        try
        {
            seed = int.Parse(IFseedTMP.text);
        }
        catch
        {
            if (IFseedTMP.text.Length > 0)
            {
                if (IFseedTMP.text[0] == '-') seed = Int32.MinValue;
                else seed = Int32.MaxValue;
            }
            else seed = 0;
        }
        IFseedTMP.text = seed.ToString();
        DataFromMenuScript.s.seed = seed;
    }

    public TMP_InputField IFseedTMP;

    public void chnewSeed()
    {
        // Random.Range with integers excludes the upper bound, so this never produces
        // Int32.MaxValue.
        IFseedTMP.text = UnityEngine.Random.Range(Int32.MinValue, Int32.MaxValue).ToString();
        chSeed();
    }

    public void PressedMainMenu()
    {
        Debug.Log("CLOG menuhandler PressedMainMenu");

        // As in PressedExitYes, a failed disconnect does not stop the return to the menu.
        try
        {
            if (syncScript.IsConnected()) syncScript.Disconnect();
        }
        catch { }

        LoadMainMenu(true);
    }

    /// <summary>
    /// Going back to the menu clears the session flags. The argument says whether auto-continue is
    /// blocked when the menu scene starts.
    /// </summary>
    public void LoadMainMenu(bool _noAutoContinue)
    {
        DataFromMenuScript.s.ResetStuff();
        DataFromMenuScript.s.noAutoContinue = _noAutoContinue;
        DataFromMenuScript.s.mainmenu = true;
        LoadScene();
    }

    public void LoadScene()
    {
        StartCoroutine(DoLoadScene());
    }

    /// <summary>
    /// Waits one frame so the loading text is drawn before the scene load starts.
    /// </summary>
    IEnumerator DoLoadScene()
    {
        GLoadText.SetActive(true);
        yield return null;
        SceneManager.LoadScene(sceneName);
    }

    public void PressedStart()
    {
        Debug.Log("CLOG menuhandler PressedStart");
        DataFromMenuScript.s.ResetStuff();
        DataFromMenuScript.s.newgame = true;
        LoadScene();
    }

    public void PressedRestart()
    {
        Debug.Log("CLOG menuhandler PressedRestart");
        DataFromMenuScript.s.ResetStuff();
        DataFromMenuScript.s.newgame = true;
        LoadScene();
    }

    /// <summary>
    /// Same as PressedStart, except a fresh random seed is assigned after ResetStuff.
    /// </summary>
    public void PressedNewStart()
    {
        Debug.Log("CLOG menuhandler PressedNewStart");
        DataFromMenuScript.s.ResetStuff();
        DataFromMenuScript.s.newgame = true;
        DataFromMenuScript.s.seed = UnityEngine.Random.Range(Int32.MinValue, Int32.MaxValue);
        LoadScene();
    }
}
