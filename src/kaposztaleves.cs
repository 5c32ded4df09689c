using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;

/// <summary>
/// The in-game console. Its key opens and closes it; a line typed in it names one of the flags of
/// settings and toggles it, and the game's errors are written to it.
/// </summary>
public class kaposztaleves : MonoBehaviour
{
    public static kaposztaleves s;

    [Serializable]
    public class settingsClass
    {
        public bool savejson;           // saves are written as JSON instead of binary
        public bool bacon;              // debug drawing of the generators, item outlines
        public bool coord;              // coordinates on the HUD
        public bool stat;               // the stats panel on the HUD
        public bool tanktext;           // the contents of the looked-at tank
        public bool fly;                // flying: nothing is put back from under the map
        public bool under = true;       // things fallen under the map are put back
        public bool visszarakas = true; // the world is recentred around the player
        public bool autosave;           // autosave at every chance, whatever the player does
    }

    public settingsClass settings = new settingsClass();

    public GameObject window;
    public TMP_InputField input;
    public TextMeshProUGUI output;
    public bool isOpen;

    // Static, so lines written before the console exists are shown once it does.
    private static List<string> lines = new List<string>();

    private void Awake()
    {
        s = this;
    }

    public void FStart()
    {
        window.SetActive(false);
        isOpen = false;
        input.onSubmit.AddListener(Command);
        Refresh();
    }

    public static void WriteToConsole(string _text)
    {
        lines.Add(_text);
        if (s != null)
        {
            s.Refresh();
        }
    }

    public static bool ForceAutoSave()
    {
        return s != null && s.settings.autosave;
    }

    private void Refresh()
    {
        output.text = string.Join("\n", lines);
    }

    public bool SomeInputSelected()
    {
        return isOpen && input.isFocused;
    }

    /// <summary>
    /// Escape closes an open console; true when it did, so the pause menu does not open too.
    /// </summary>
    public bool PressedEscape()
    {
        if (!isOpen)
        {
            return false;
        }
        Open(false);
        return true;
    }

    private void Open(bool _open)
    {
        isOpen = _open;
        window.SetActive(_open);
        if (_open)
        {
            input.text = "";
            input.ActivateInputField();
        }
        else
        {
            input.DeactivateInputField();
        }
    }

    private void Update()
    {
        if (inputscript.i.GetKeyDown(inputscript.IN.console))
        {
            Open(!isOpen);
        }
    }

    private void Command(string _line)
    {
        string cmd = _line.Trim();
        input.text = "";
        input.ActivateInputField();
        if (cmd.Length == 0)
        {
            return;
        }
        WriteToConsole("> " + cmd);
        FieldInfo flag = typeof(settingsClass).GetField(cmd);
        if (flag != null)
        {
            flag.SetValue(settings, !(bool)flag.GetValue(settings));
            WriteToConsole(cmd + ": " + flag.GetValue(settings));
        }
        else
        {
            WriteToConsole("Unknown command: " + cmd);
        }
    }
}
