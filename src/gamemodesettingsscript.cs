using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game mode and the chosen map (S): loaded at start, shown in the game mode window and saved
/// whenever the player changes them there.
/// </summary>
public class gamemodesettingsscript : MonoBehaviour
{
    public static gamemodesettingsscript s;

    /// <summary>
    /// A map choice with the options of an image map. Like the menu's dropdowns, the on/off options
    /// use 2 for on and 1 for off.
    /// </summary>
    [Serializable]
    public class mapClass
    {
        public menuhandler.mapSaveClass map;
        public int imageMapRepeat = 1;
        public int imageMapHasScale = 1;
        public int imageMapInvertHeight = 1;
        public int imageMapScaleColumn;
        public float imageMapPixelSize = 1f;
        public float imageMapTerrainHeight = 100f;
        public int imageMapWidth = 1024;
        public int imageMapHeight = 1024;
        public int imageMapXOffset;
        public int imageMapYOffset;
    }

    [Serializable]
    public class settingsClass
    {
        public mapClass map = new mapClass();
        // 2 is full survival (food and water count), 1 is without them.
        public int survival = 2;
    }

    public settingsClass S = new settingsClass();

    public Dropdown dropdownMap;
    public Dropdown dropdownSurvival;

    private void Awake()
    {
        s = this;
    }

    public static string FilePath() { return pathscript.path() + "/gamemodesettings.json"; }

    public void LoadSettings()
    {
        settingsClass loaded = pathscript.LoadJSON<settingsClass>(FilePath(), false);
        if (loaded != null)
        {
            S = loaded;
        }
        dropdownMap.onValueChanged.AddListener(ChangeMap);
        dropdownSurvival.onValueChanged.AddListener(ChangeSurvival);
    }

    public void SaveSettings()
    {
        pathscript.SaveJSON(FilePath(), S);
    }

    /// <summary>
    /// Lists the maps again (new map files may have been added) and shows the current choices.
    /// </summary>
    public void Open()
    {
        menuhandler.s.UpdMaps();
        List<string> names = new List<string>();
        foreach (menuhandler.mapClass m in menuhandler.s.allMaps)
        {
            names.Add(m.mapSave.mapName);
        }
        dropdownMap.ClearOptions();
        dropdownMap.AddOptions(names);
        dropdownMap.SetValueWithoutNotify(menuhandler.s.MapIndexFromName(S.map.map));
        dropdownSurvival.SetValueWithoutNotify(S.survival - 1);
    }

    void ChangeMap(int _index)
    {
        S.map.map = menuhandler.s.allMaps[_index].mapSave;
        SaveSettings();
    }

    void ChangeSurvival(int _index)
    {
        S.survival = _index + 1;
        SaveSettings();
    }
}
