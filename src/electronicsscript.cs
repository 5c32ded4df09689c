/*
 * Dims a device's output and its lights while it is jammed, and they recover as jamValue decays
 * each frame. Output and light intensity both scale by InverseLerp from the jam limit down to
 * zero, and overRideMaxJamValue replaces mainscript.maxJamValue as the limit when it is positive.
 */
using UnityEngine;
using static ls;
public class electronicsscript : MonoBehaviour
{
    public float output;
    public float lastoutput;
    public float maxOutput;
    public float overRideMaxJamValue;

    public float jamValue;
    public lightclass[] lights;
    public headlightscript headlight;
    public nyulscript nyul;

    public Transform TLastEmp;
    float lastRefresh;
    void Start()
    {
        foreach(lightclass li in lights)
        {
            // Each group's full intensity is taken from its first light, so every group needs at
            // least one light.
            li.maxOutput = li.lights[0].intensity;
        }
        UpdOutPut();
        lastoutput = output;
    }
    void UpdOutPut()
    {
        // For example, a limit of 10 and a jamValue of 5 give half of maxOutput; a jam at or above
        // the limit gives 0.
        if (overRideMaxJamValue > 0) { output = maxOutput * Mathf.InverseLerp(overRideMaxJamValue, 0, jamValue); return; }
        output = maxOutput * Mathf.InverseLerp(mainscript.maxJamValue, 0, jamValue);
    }
    // Update is called once per frame
    void Update()
    {
        if (jamValue > 0)
        {
            jamValue -= mainscript.jamDecrease * Time.deltaTime;
            if (jamValue < 0) { jamValue = 0; }
        }
        UpdOutPut();
        foreach (lightclass li in lights)
        {
            foreach (Light l in li.lights)
            {
                if (overRideMaxJamValue > 0) { l.intensity = li.maxOutput * Mathf.InverseLerp(overRideMaxJamValue, 0, jamValue); }
                else { l.intensity = li.maxOutput * Mathf.InverseLerp(mainscript.maxJamValue, 0, jamValue); }
                
            }
        }
        if (Time.time - lastRefresh > 1) { if (lastoutput != output) { lastRefresh = Time.time; } }
        // The headlight is refreshed every frame while output stays below maxOutput.
        if (output < maxOutput && headlight != null)
        {
            headlight.RefreshLights();
        }
        lastoutput = output;
    }
    [System.Serializable]
    public class lightclass
    {
        public Light[] lights;
        public float maxOutput;
    }

}
