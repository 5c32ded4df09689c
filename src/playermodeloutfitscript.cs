using System;
using System.Collections.Generic;
using Steamworks;
using UnityEngine;

/// <summary>
/// Dresses a player model: one of several characters, each with outfit segments that are shown or
/// hidden and coloured.
/// </summary>
public class playermodeloutfitscript : MonoBehaviour
{
    [Serializable]
    public class segment
    {
        public bool BEnabled;
        public Color Ccolor = Color.white;
        public List<GameObject> objs = new List<GameObject>();
        public List<Renderer> renderers = new List<Renderer>();
    }

    [Serializable]
    public class outfit
    {
        public segment[] segments = new segment[0];
    }

    [Serializable]
    public class character
    {
        public GameObject model;
        public outfit ch = new outfit();
    }

    public List<character> characters = new List<character>();
    public int selectedCharacter;
    public bool isMultiplayer;
    public CSteamID steamID;

    public void GetData(out int _character, out bool[] _enabled, out Color[] _colors)
    {
        segment[] s = characters[selectedCharacter].ch.segments;
        _character = selectedCharacter;
        _enabled = new bool[s.Length];
        _colors = new Color[s.Length];
        for (int i = 0; i < s.Length; i++)
        {
            _enabled[i] = s[i].BEnabled;
            _colors[i] = s[i].Ccolor;
        }
    }

    public void SetData(int _character, bool[] _enabled, Color[] _colors)
    {
        selectedCharacter = _character;
        segment[] s = characters[selectedCharacter].ch.segments;
        for (int i = 0; i < s.Length; i++)
        {
            s[i].BEnabled = _enabled[i];
            s[i].Ccolor = _colors[i];
        }
    }

    /// <summary>
    /// Shows the selected character with its segments. A change made here on the local player's
    /// own model (not _fromMulti) goes to the peers.
    /// </summary>
    public void Refresh(bool _fromMulti)
    {
        for (int i = 0; i < characters.Count; i++)
        {
            characters[i].model.SetActive(i == selectedCharacter);
        }
        foreach (segment s in characters[selectedCharacter].ch.segments)
        {
            foreach (GameObject g in s.objs)
                g.SetActive(s.BEnabled);
            foreach (Renderer r in s.renderers)
                r.material.color = s.Ccolor;
        }
        if (!_fromMulti && !isMultiplayer && GetComponent<tosaveitemscript>() == null)
            SendForMulti();
    }

    public void SendForMulti()
    {
        if (syncScript.IsConnected())
            syncScript.s.SendPlayerOutfit(this);
    }

    /// <summary>
    /// A random character with random segments and colours; with _send it goes to the peers.
    /// </summary>
    public void SetRandom(bool _send)
    {
        selectedCharacter = UnityEngine.Random.Range(0, characters.Count);
        foreach (segment s in characters[selectedCharacter].ch.segments)
        {
            s.BEnabled = UnityEngine.Random.value > 0.5f;
            s.Ccolor = new Color(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value, 1f);
        }
        Refresh(true);
        if (_send)
        {
            tosaveitemscript tosave = GetComponent<tosaveitemscript>();
            if (tosave != null && syncScript.IsConnected())
                syncScript.s.SendOutfit(tosave.idInSave, this);
        }
    }

    /// <summary>
    /// Turns every renderer of the model back on, so a copy of a model hidden by distance shows.
    /// </summary>
    public void ReSetDistance()
    {
        foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
            r.enabled = true;
    }
}
