/*
 * Makes a light flicker by sampling Perlin noise for each dither entry and combining the results.
 * Start gives each entry random noise offsets so entries and instances differ. Update takes the
 * maximum, the minimum or the sum of the entries and eases the light intensity toward it.
 */
using System.Collections.Generic;
using UnityEngine;

public class lightdither : MonoBehaviour
{
    [System.Serializable]
    public class dither
    {
        public float speed;
        public float speed2;
        public float minThershold;
        public float maxThershold;
        public float minValue, maxValue;
        public float value;
        public float offsetX, offsetY;
    }

    public Light light;
    public bool useMultiplier;
    public float multiplier;
    public bool min;
    public bool max;
    public float lerp;
    public List<dither> dithers;

    float f, value;

    private void Start()
    {
        if (light == null)
        {
            light = GetComponent<Light>();
        }
        for (int i = 0; i < dithers.Count; i++)
        {
            // Random offsets start each entry at a different point in the noise field.
            dithers[i].offsetX = Random.Range(0f, 1f);
            dithers[i].offsetY = Random.Range(0f, 1f);
        }
    }

    private void Update()
    {
        // Nothing is sampled or smoothed while the light is off, so the smoothed value resumes
        // from where it stopped.
        if (light == null || light.enabled == false)
        {
            return;
        }
        foreach (dither d in dithers)
        {
            // Time moves the sample along x only, at speed times speed2; y stays fixed at the
            // entry's offset.
            f = Mathf.PerlinNoise(d.offsetX+(Time.time * d.speed * d.speed2), d.offsetY);
            // InverseLerp clamps to 0..1, so noise outside the thresholds saturates. With
            // thresholds 0.3–0.7, range 1–3 and noise 0.5, the value is 2.
            d.value = Mathf.Lerp(d.minValue, d.maxValue, Mathf.InverseLerp(d.minThershold, d.maxThershold, f));
        }
        // max wins when both max and min are set; with neither, entries are summed, so intensity
        // can exceed any one entry.
        if (max)
        {
            f = dithers[0].value;
            for (int i = 1; i < dithers.Count; i++)
            {
                if (dithers[i].value > f)
                {
                    f = dithers[i].value;
                }
            }
        }
        else
        if (min)
        {
            f = dithers[0].value;
            for (int i = 1; i < dithers.Count; i++)
            {
                if (dithers[i].value < f)
                {
                    f = dithers[i].value;
                }
            }
        }
        else
        {
            f = 0;
            for (int i = 0; i < dithers.Count; i++)
            {
                f += dithers[i].value;
            }
        }
        // Exponential smoothing: with lerp 5 at 60 fps, each frame covers about 8% of the
        // remaining gap.
        value = Mathf.Lerp(value, f, Time.deltaTime * lerp);
        if (useMultiplier)
        {
            light.intensity = value * multiplier;
        }
        else
        {
            light.intensity = value;
        }
    }
}
