/*
 * Drives post-processing every frame from settings, time of day and the viewer h. Start caches
 * effect settings from the profiles. Update applies the chosen LUT and grayscale to both
 * colorGrading and colorGradingTavcso. It focuses depth of field with a forward raycast from h,
 * and narrows focus and sets saturation by night and by evening or morning blends. It also scales
 * the motion blur shutter angle with the speed of h's root rigidbody. A coroutine started on
 * enable sets color temperature once a second. Update reads the cached settings without null
 * checks, so each profile must contain its effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class postprocesscontrol : MonoBehaviour
{
    public LayerMask LM;
    public Transform h;
    public PostProcessProfile PMain;
    public PostProcessProfile P;
    public PostProcessProfile PDOF;
    public PostProcessProfile PTAVCSO;
    public float focusDistance;
    public float minFocusDistance;
    public float maxFocusDistance;
    public float nightFocusDistance;
    public float focusLerp;
    public float minFocusDistanceRay;
    public float maxFocusDistanceRay;
    public float daySaturation;
    public float nightSaturation;
    public float saturation;
    /// <summary>
    /// Smoothed focus distance that is actually written to the depth of field each frame.
    /// </summary>
    public float outcucc;
    public float shutter;
    public float minShutter;
    public float maxShutter;
    public float minSpeed;
    public float maxSpeed;
    public float shutterLerp;
    DepthOfField dof;
    MotionBlur mblur;
    ColorGrading colorGrading;
    ColorGrading colorGradingTavcso;
    AmbientOcclusion ao;

    public Texture LutC64;
    public Texture LutSepia;

    /// <summary>
    /// Sampled by the time-of-day object's LerpFloat to get the current color temperature.
    /// </summary>
    public float[] TemperatureValues;

    public void MotionBlurOff()
    {
        mblur.enabled.value = false;
    }
    public void MotionBlurOn()
    {
        mblur.enabled.value = true;
    }

    private void Start()
    {
        // Depth of field comes from PDOF, and motion blur, color grading and ambient occlusion
        // from PMain. The shutter angle Update changes is read from P instead.
        PDOF.TryGetSettings(out dof);
        PMain.TryGetSettings(out mblur);
        PMain.TryGetSettings(out colorGrading);
        PTAVCSO.TryGetSettings(out colorGradingTavcso);
        PMain.TryGetSettings(out ao);
    }

    private void OnEnable()
    {
        // The coroutine starts only if the time-of-day object already exists when the component is
        // enabled.
        if(napszakvaltakozas.s != null)
        {
            StartCoroutine(SetWinter());
        }
    }

    IEnumerator SetWinter()
    {
        yield return new WaitForSeconds(1);

        // The loop ends once the component is found disabled at one of its one-second checks.
        while (enabled)
        {
            if (mainscript.s != null)
            {
                colorGrading.temperature.value = napszakvaltakozas.s.LerpFloat(TemperatureValues);
            }

            yield return new WaitForSeconds(1);
        }

        yield break;
    }

    // Update is called once per frame
    void Update()
    {
        // ILUT 0 uses built-in low definition grading, while 1 and 2 switch to an external LUT
        // texture. Any other value leaves the previous mode in place.
        if (settingsscript.s.S.ILUT == 0)
        {
            colorGrading.gradingMode.value = GradingMode.LowDefinitionRange;
            colorGradingTavcso.gradingMode.value = GradingMode.LowDefinitionRange;
        }
        else if (settingsscript.s.S.ILUT == 1)
        {
            colorGrading.gradingMode.value = GradingMode.External;
            colorGrading.ldrLut.value = LutC64;
            colorGradingTavcso.gradingMode.value = GradingMode.External;
            colorGradingTavcso.ldrLut.value = LutC64;
        }
        else if (settingsscript.s.S.ILUT == 2)
        {
            colorGrading.gradingMode.value = GradingMode.External;
            colorGrading.ldrLut.value = LutSepia;
            colorGradingTavcso.gradingMode.value = GradingMode.External;
            colorGradingTavcso.ldrLut.value = LutSepia;
        }

        if (settingsscript.s.S.BGrayscale)
        {

            // -100 is the lowest saturation the color grading effect allows, which gives a
            // grayscale image.
            colorGrading.saturation.value = -100;
            colorGradingTavcso.saturation.value = -100;
        }
        else
        {
            colorGrading.saturation.value = saturation;
            colorGradingTavcso.saturation.value = saturation;
        }

        if (mainscript.IsVR())
        {
            ao.enabled.value = false;
        }
        else
        {
            ao.enabled.value = true;
        }
        RaycastHit rh;
        if (h != null && Physics.Raycast(h.position, h.forward, out rh, maxFocusDistanceRay, LM))
        {
            // Example: with ray limits 2 and 20 and a hit at 11, InverseLerp gives 0.5, so focus
            // lands halfway between the min and max focus. Misses focus at the max.
            focusDistance = Mathf.Lerp(minFocusDistance, maxFocusDistance, Mathf.InverseLerp(minFocusDistanceRay, maxFocusDistanceRay, rh.distance));
        }
        else
        {
            focusDistance = maxFocusDistance;
        }
        // Without the main or time-of-day objects, day saturation is used and focus stays
        // unlimited.
        if(mainscript.s == null || napszakvaltakozas.s == null)
        {
            saturation = daySaturation;
        }
        else if(napszakvaltakozas.s.este)
        {
            focusDistance = Mathf.Clamp(focusDistance, minFocusDistance, nightFocusDistance);
            saturation = nightSaturation;
        }
        else if(napszakvaltakozas.s.esteledik)
        {
            // During evening the focus ceiling slides from max toward night focus as lerp rises.
            // With max 100, night 20 and lerp 0.25, the ceiling is 80. Morning runs the same blend
            // in reverse.
            focusDistance = Mathf.Clamp(focusDistance, minFocusDistance, Mathf.Lerp(maxFocusDistance, nightFocusDistance, napszakvaltakozas.s.lerp));
            saturation = Mathf.Lerp(daySaturation, nightSaturation, napszakvaltakozas.s.lerp);
        }
        else if (napszakvaltakozas.s.reggeledik)
        {
            focusDistance = Mathf.Clamp(focusDistance, minFocusDistance, Mathf.Lerp(nightFocusDistance, maxFocusDistance, napszakvaltakozas.s.lerp));
            saturation = Mathf.Lerp(nightSaturation, daySaturation, napszakvaltakozas.s.lerp);
        }
        else
        {
            saturation = daySaturation;
        }
        // Moves part of the gap each frame: focusLerp 2 at 60 fps closes about 3.3% of it. The
        // previous value is read back from the profile.
        outcucc = Mathf.Lerp(dof.focusDistance.value, focusDistance, focusLerp * Time.deltaTime);
        dof.enabled.value = settingsscript.s.S.BDof;
        dof.focusDistance.value = outcucc;
        MotionBlur motionBlur;
        P.TryGetSettings(out motionBlur);
        if (h != null && h.root.GetComponent<Rigidbody>() != null)
        {
            // Velocity in m/s times 3.6 is km/h, so minSpeed and maxSpeed are in km/h.
            shutter = Mathf.Lerp(minShutter, maxShutter, Mathf.InverseLerp(minSpeed, maxSpeed, h.root.GetComponent<Rigidbody>().velocity.magnitude * 3.6f));
        }
        else
        {
            shutter = minShutter;
        }
        // Smoothed toward the target the same way as focus, starting from the angle stored in
        // profile P.
        shutter = Mathf.Lerp(motionBlur.shutterAngle.value, shutter, shutterLerp * Time.deltaTime);
        motionBlur.shutterAngle.value = shutter;
    }
}
