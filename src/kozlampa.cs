/*
 * Drives a light from an electronics output: the light object is shown only while the output
 * exceeds a shared turn-off threshold and two shared switch flags are both set, and its intensity
 * follows the output. FStart registers the light in a shared list, which OnDestroy undoes.
 */
using System.Collections.Generic;
using UnityEngine;

public class kozlampa : MonoBehaviour
{
    public GameObject GLight;
    public Light LLight;
    public electronicsscript electronics;

    public void FStart()
    {
        // Flattens the facing onto the horizontal plane so the lamp points level, whatever pitch
        // it was placed with.
        transform.forward = Vector3.ProjectOnPlane(transform.forward, Vector3.up);
        
        mainscript.s.lights.Add(GLight);
        GLight.SetActive(mainscript.s.kozlampakOn && mainscript.s.kozlampakSwitchedOn);
        LLight.intensity = electronics.output;

    }

    void Update()
    {
        // At or below the threshold the light is forced off regardless of the switch flags, and
        // intensity is left unchanged.
        if (electronics.output > mainscript.lightTurnOffValue)
        {
            GLight.SetActive(mainscript.s.kozlampakOn && mainscript.s.kozlampakSwitchedOn);
            LLight.intensity = electronics.output;
        }
        else
        {
            GLight.SetActive(false);
        }
    }

    private void OnDestroy()
    {
        if (mainscript.s.lights.Contains(GLight))
        {
            mainscript.s.lights.Remove(GLight);
        }
    }
}
