/*
 * Lights a row of LEDs by comparing one value against each LED's range, swapping each renderer
 * between its on and off materials. Upd does the whole update, so the value must be set before it
 * is called.
 */
using System.Collections.Generic;
using UnityEngine;

public class ledkijelzoscript : MonoBehaviour
{
    [System.Serializable]
    public class led
    {
        public Renderer r;
        public Material on;
        public Material off;
        public float minValue, maxValue;
        public bool stayOnAfterMaximum;
    }
    public List<led> leds;
    public string vname;
    public float multiplier;
    public float value;
    public float debouncegainlerp;
    public float minValue, maxValue;
    public bool clamp;

    public void Upd()
    {
        if (clamp)
        {
            value = Mathf.Clamp(value, minValue, maxValue);
            // Mathf.Clamp passes NaN through unchanged; it fails this range check and becomes 0.
            if (!(value >= minValue && value <= maxValue))
            {
                value = 0;
            }
        }
        foreach (led l in leds)
        {
            // Below the range is always off; inside it, bounds included, is on. Above it, the LED
            // stays lit only with stayOnAfterMaximum, giving a bar-graph fill.
            if (value < l.minValue)
            {
                l.r.material = l.off;
            }
            else if (value > l.maxValue)
            {
                if (l.stayOnAfterMaximum)
                {
                    l.r.material = l.on;
                }
                else
                {
                    l.r.material = l.off;
                }
            }
            else
            {
                l.r.material = l.on;
            }
        }
    }

}
