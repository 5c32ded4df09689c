using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The words of the game in the current language. FStart reads them from the language file
/// (pathscript.languagePath() + language + ".txt", one "word=text" a line) and rewrites the
/// registered labels.
/// </summary>
public class ls : MonoBehaviour
{
    public enum w
    {
        accelerate, am, andsit, andsleep, attach, cantSave, detach, dismount, dontsit, dontsleep, downshift,
        drive, fm, getoutstand, ignition, inventory, keeptrying, lean, leanupdown, lights, m3dscreenshot, makeSnowBall,
        makeSnowWall, mapname, mcount, mdate, mdistancedriven, mdriven, mkm, mmeter, mname, mount, mouse, move,
        mpage, mseed, mversion, neutral, OrSittingHere, OrSleeping, pickup, push, pushadnsteer, reload, reverse,
        rotate, shiftgear, sit, sleep, stand, stickin, swbrake, swhandbrake, swsteer, takeone, turnoff, turnon,
        unitcmcentimeter, unitfeet, unload, upshift, use, volume, whileSitting, whileSleeping
    }

    public static ls l;
    public string language = "English";
    public List<languagetext> texts = new List<languagetext>();
    public List<languagetext> tmps = new List<languagetext>();
    private Dictionary<w, string> words = new Dictionary<w, string>();

    private void Awake()
    {
        l = this;
    }

    public void FStart()
    {
        words.Clear();
        string path = pathscript.languagePath() + language + ".txt";
        if (File.Exists(path))
        {
            foreach (string line in File.ReadAllLines(path))
            {
                int eq = line.IndexOf('=');
                if (eq > 0 && Enum.TryParse(line.Substring(0, eq).Trim(), out w word))
                {
                    words[word] = line.Substring(eq + 1);
                }
            }
        }
        foreach (languagetext t in texts.ToArray()) t.FStart();
        foreach (languagetext t in tmps.ToArray()) t.FStart();
    }

    /// <summary>
    /// The word in the current language; a word the file lacks shows its name.
    /// </summary>
    public string g(w _w)
    {
        return words.TryGetValue(_w, out string text) ? text : _w.ToString();
    }
}
