using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The player's settings (S): loaded from the settings file at start, applied through
/// mainscript.SettingsRefreshed and saved whenever one of them changes in the settings menu.
/// </summary>
public class settingsscript : MonoBehaviour
{
    public static settingsscript s;

    [Serializable]
    public class keyClass
    {
        public KeyCode key;
        // A mouse or joystick axis ("Mouse X"); empty for a key.
        public string inputAxis = "";
    }

    /// <summary>
    /// One binding slot of the input list; inputscript.IN names the slots.
    /// </summary>
    [Serializable]
    public class inputClass
    {
        public List<keyClass> keys = new List<keyClass>();

        public float GetValue()
        {
            float v = 0f;
            foreach (keyClass k in keys)
            {
                if (k.inputAxis.Length > 0)
                {
                    float a = Input.GetAxis(k.inputAxis);
                    if (Mathf.Abs(a) > Mathf.Abs(v)) v = a;
                }
                else if (Input.GetKey(k.key)) return 1f;
            }
            return v;
        }
        public bool Get() { return GetValue() > 0.5f; }
        public bool GetDown() { foreach (keyClass k in keys) if (k.inputAxis.Length == 0 && Input.GetKeyDown(k.key)) return true; return false; }
        public bool GetUp() { foreach (keyClass k in keys) if (k.inputAxis.Length == 0 && Input.GetKeyUp(k.key)) return true; return false; }

        public string GetName()
        {
            if (keys.Count == 0) return "";
            return keys[0].inputAxis.Length > 0 ? keys[0].inputAxis : keys[0].key.ToString();
        }
    }

    [Serializable]
    public class settingsClass
    {
        public bool BAlwaysShowFood, BAlwaysShowHP, BAlwaysShowPiss, BAlwaysShowShit, BAlwaysShowWater;
        public bool BAntialiasing = true, BAutoClutch = true, BAutoRun, BAutoSave = true, BAutoShift, BAutoLoad;
        public bool BCloudShadow = true, BCrosshair = true, BOldCrosshair, BCustomRadio, BDevMode, BDisableAutoSaveInCar;
        public bool BDof = true, BEnableFpsLimit, BEnableShadows = true, BEnableSunGlassesEffects = true, BFog = true;
        public bool BGrass = true, BGrayscale, BHeatHaze = true, BHelp = true, BInvertMouseSensX, BInvertMouseSensY;
        public bool BMirrors = true, BPostProcessing = true, BReducedGibs, BReflection = true, BShowFps, BSkyObjs = true;
        public bool BVR, BVsync = true, BWalkHeadBob = true, CBShowAxesInGame;
        public float FCrosshairScale = 1f, FFPSLimit = 60f, FKeyLookSens = 2f, FMirrorDrawDistance = 300f, FSound = 1f;
        public float FMouseSensX = 1f, FMouseSensY = 1f, FMouseSensXY = 1f;
        // The draw distance slider, 0 to 1; at 0 the distant terrain is off.
        public float FDrawDistance = 0.5f;
        public int ILUT, IPhysicsLock, IRenderingPath, IStereo3D;
        public string SCustomRadioPath = pathscript.path() + "/" + pathscript.customRadioFolder;
        public List<inputClass> inputs = inputscript.DefaultInputs();
        // The player's outfit, as playermodeloutfitscript.GetData gives it; -1 until one is kept.
        public int outfitCharacter = -1;
        public bool[] outfitEnabled;
        public Color[] outfitColors;

        public bool GetDistantTerrain() { return FDrawDistance > 0f; }
        public float GetDrawDistance() { return Mathf.Lerp(500f, 2500f, FDrawDistance); }
        public float GetDrawDistanceLerp() { return FDrawDistance; }
    }

    public settingsClass S = new settingsClass();

    /// <summary>
    /// A checkbox of the settings menu bound by name to a bool of S.
    /// </summary>
    [Serializable]
    public class toggleClass
    {
        public Toggle toggle;
        public string setting;

        public void ChangeWithoutNotify(bool _value) { toggle.SetIsOnWithoutNotify(_value); }
    }

    /// <summary>
    /// A slider of the settings menu bound by name to a float of S.
    /// </summary>
    [Serializable]
    public class sliderClass
    {
        public Slider slider;
        public string setting;

        public void ChangeWithoutNotify(float _value) { slider.SetValueWithoutNotify(_value); }
    }

    /// <summary>
    /// A dropdown of the settings menu bound by name to an int (a choice) of S.
    /// </summary>
    [Serializable]
    public class dropdownClass
    {
        public Dropdown dropdown;
        public string setting;

        public void ChangeWithoutNotify(int _value) { dropdown.SetValueWithoutNotify(_value); }
    }

    [Serializable]
    public class tabClass
    {
        public List<toggleClass> toggles = new List<toggleClass>();
        public List<sliderClass> sliders = new List<sliderClass>();
        public List<dropdownClass> dropdowns = new List<dropdownClass>();
    }

    public tabClass tabMisc = new tabClass();

    /// <summary>
    /// Every model of the local player (menu model, in-game player) wears the outfit kept in S.
    /// </summary>
    [Serializable]
    public class outfitSettingsClass
    {
        public List<playermodeloutfitscript> player1 = new List<playermodeloutfitscript>();

        public void ApplyToPlayer()
        {
            settingsClass S = s.S;
            // With no outfit kept yet, the first model's own becomes the kept one.
            if (S.outfitCharacter < 0 && player1.Count > 0)
            {
                player1[0].GetData(out S.outfitCharacter, out S.outfitEnabled, out S.outfitColors);
                s.Save();
            }
            foreach (playermodeloutfitscript p in player1)
            {
                p.SetData(S.outfitCharacter, S.outfitEnabled, S.outfitColors);
                p.Refresh(false);
            }
        }
    }

    public outfitSettingsClass playerOutfitSettings = new outfitSettingsClass();

    // Set while the settings menu waits for a key to bind; Escape cancels it.
    public bool waitingForInput;

    public static string FilePath() { return pathscript.path() + "/settings.json"; }

    public void FStart()
    {
        // The settings window starts inactive, so its Awake has not run: s is set here.
        s = this;
        settingsClass loaded = pathscript.LoadJSON<settingsClass>(FilePath(), false);
        if (loaded != null)
        {
            S = loaded;
        }
        foreach (toggleClass t in tabMisc.toggles)
        {
            toggleClass tc = t;
            tc.toggle.onValueChanged.AddListener(v => SetSetting(tc.setting, v));
        }
        foreach (sliderClass sl in tabMisc.sliders)
        {
            sliderClass sc = sl;
            sc.slider.onValueChanged.AddListener(v => SetSetting(sc.setting, v));
        }
        foreach (dropdownClass d in tabMisc.dropdowns)
        {
            dropdownClass dc = d;
            dc.dropdown.onValueChanged.AddListener(v => SetSetting(dc.setting, v));
        }
        RefreshMenu();
        mainscript.s.SettingsRefreshed();
    }

    // A widget of the menu writes its setting, saves and refreshes.
    void SetSetting(string _setting, object _value)
    {
        typeof(settingsClass).GetField(_setting).SetValue(S, _value);
        Save();
        mainscript.s.SettingsRefreshed();
    }

    void RefreshMenu()
    {
        foreach (toggleClass t in tabMisc.toggles)
        {
            t.ChangeWithoutNotify((bool)typeof(settingsClass).GetField(t.setting).GetValue(S));
        }
        foreach (sliderClass sl in tabMisc.sliders)
        {
            sl.ChangeWithoutNotify((float)typeof(settingsClass).GetField(sl.setting).GetValue(S));
        }
        foreach (dropdownClass d in tabMisc.dropdowns)
        {
            d.ChangeWithoutNotify((int)typeof(settingsClass).GetField(d.setting).GetValue(S));
        }
    }

    public void Save()
    {
        pathscript.SaveJSON(FilePath(), S);
    }

    public void Open()
    {
        gameObject.SetActive(true);
        mainscript.s.settingsOpen = true;
        RefreshMenu();
    }

    /// <summary>
    /// Leaves the settings menu; with _save the settings are written and applied.
    /// </summary>
    public void PBack(bool _save)
    {
        waitingForInput = false;
        ButtonsDeselect();
        if (_save)
        {
            Save();
            mainscript.s.SettingsRefreshed();
        }
        mainscript.s.settingsOpen = false;
    }

    public void ButtonsDeselect()
    {
        if (EventSystem.current != null)
        {
            EventSystem.current.SetSelectedGameObject(null);
        }
    }
}
