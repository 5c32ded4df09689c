using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// The time of day. t counts game days from the start (its fraction is the time of day) and runs
/// dayLength real seconds a day, faster while sleeping (mainscript.sleepModifier). From it come the
/// evening, night and morning flags, the sun, the street lamps, the sandstorms' colours, the
/// ambience and the temperature of the biome the player is in.
/// </summary>
public class napszakvaltakozas : MonoBehaviour
{
    public static napszakvaltakozas s;

    public float dayLength = 1440f;
    // The time of day a new game starts at, 0 to 1.
    public float startTime = 0.3f;
    public float t;
    // Days still to wind the clock on; a multiplayer client is wound to the host's time this way.
    public float tekeres;
    // The hour of the day, 0 to 24.
    public float currentTime;

    public float reggeledikStart = 5f, nappalStart = 8f, esteledikStart = 18f, esteStart = 21f;
    public bool reggeledik, esteledik, este;
    // How far the morning or the evening has gone, 0 to 1.
    public float lerp;
    // 1 by day, 0 by night.
    public float daylight;

    // Temperatures per biome: the night, the day and what noon adds to the day.
    public float[] tempNights = { 10f, -10f };
    public float[] tempDays = { 25f, 0f };
    public float[] tempAddNoons = { 10f, 5f };
    public float temp;
    public int CurrentBiome;
    // Seconds a change of biome takes to blend in.
    public float biomeChangeTime = 10f;
    private float[] biomeWeights;

    public Transform sun;
    public Light sunLight;
    public float sunIntensity = 1f;
    public Transform starTransform;
    public Transform cloudTransform;
    public Renderer cloudRenderer;

    // The day and night ambience; ambience zones lower it through onlyAmbientSoundModifier.
    public AudioSource dayAmbient;
    public AudioSource nightAmbient;
    public float ambientVolume = 1f;
    public float onlyAmbientSoundModifier = 1f;

    public List<sandstormscript> sandStorms = new List<sandstormscript>();

    private static float savedT;
    public bool started;

    private void Awake()
    {
        s = this;
    }

    /// <summary>
    /// The time a loaded save starts at; FStart takes it when the game is a load.
    /// </summary>
    public static void SetStartTime(float _t)
    {
        savedT = _t;
        if (s != null)
        {
            s.t = _t;
        }
    }

    public void FStart()
    {
        t = DataFromMenuScript.s.load ? savedT : startTime;
        tekeres = 0f;
        biomeWeights = new float[tempDays.Length];
        UpdBiome();
        biomeWeights[CurrentBiome] = 1f;
        Upd(0f);
        started = true;
    }

    public void SendTime()
    {
        syncScript.s.SendTime(t);
    }

    /// <summary>
    /// The values blended by how much each biome is around the player, e.g. a colour per biome.
    /// </summary>
    public float LerpFloat(float[] _values)
    {
        float v = 0f;
        for (int a = 0; a < biomeWeights.Length && a < _values.Length; a++)
        {
            v += _values[a] * biomeWeights[a];
        }
        return v;
    }

    /// <summary>
    /// How much of the cloud layer shows, 1 normally; sleeping fades it.
    /// </summary>
    public void Felho(float _value)
    {
        Color c = cloudRenderer.material.color;
        cloudRenderer.material.color = new Color(c.r, c.g, c.b, _value);
    }

    public void SetCloudShadow(bool _on)
    {
        cloudRenderer.shadowCastingMode = _on ? ShadowCastingMode.On : ShadowCastingMode.Off;
    }

    private void UpdBiome()
    {
        mapSettingScript map = menuhandler.s.currentMainMap;
        if (map != null && map.terrainSettings != null && mainscript.s.player != null)
        {
            CurrentBiome = map.terrainSettings.GetBiomeInt(mainscript.GlobalFromUnityPos(mainscript.s.player.transform.position));
        }
    }

    private void Upd(float _dt)
    {
        t += tekeres + _dt / dayLength;
        tekeres = 0f;
        currentTime = (t - Mathf.Floor(t)) * 24f;

        bool wasEste = este;
        reggeledik = currentTime >= reggeledikStart && currentTime < nappalStart;
        esteledik = currentTime >= esteledikStart && currentTime < esteStart;
        este = currentTime >= esteStart || currentTime < reggeledikStart;
        lerp = reggeledik ? Mathf.InverseLerp(reggeledikStart, nappalStart, currentTime) : esteledik ? Mathf.InverseLerp(esteledikStart, esteStart, currentTime) : 0f;
        daylight = este ? 0f : reggeledik ? lerp : esteledik ? 1f - lerp : 1f;
        if (este != wasEste)
        {
            mainscript.s.TurnLamps(este);
        }

        UpdBiome();
        for (int a = 0; a < biomeWeights.Length; a++)
        {
            biomeWeights[a] = Mathf.MoveTowards(biomeWeights[a], a == CurrentBiome ? 1f : 0f, _dt / biomeChangeTime);
        }
        // Noon adds the most at 12 and nothing before 6 or after 18.
        float noon = Mathf.Clamp01(1f - Mathf.Abs(currentTime - 12f) / 6f);
        temp = Mathf.Lerp(LerpFloat(tempNights), LerpFloat(tempDays) + LerpFloat(tempAddNoons) * noon, daylight);

        // The sky turns once a day: the sun rises at 6, is overhead at 12 and sets at 18.
        Quaternion sky = Quaternion.Euler(currentTime / 24f * 360f - 90f, 0f, 0f);
        sun.localRotation = sky;
        starTransform.localRotation = sky;
        sunLight.intensity = sunIntensity * daylight;
        foreach (sandstormscript storm in sandStorms)
        {
            storm.SetColorLerp(1f - daylight);
        }
    }

    private void Update()
    {
        if (!started) return;
        Upd(Time.deltaTime * mainscript.s.sleepModifier);
    }

    private void FixedUpdate()
    {
        if (!started) return;
        // Zones lower the modifier during a physics step; it is used once, then let go.
        dayAmbient.volume = ambientVolume * daylight * onlyAmbientSoundModifier;
        nightAmbient.volume = ambientVolume * (1f - daylight) * onlyAmbientSoundModifier;
        onlyAmbientSoundModifier = 1f;
    }
}
