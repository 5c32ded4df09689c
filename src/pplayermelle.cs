/*
 * Finds the PostProcessLayer on this GameObject when none is assigned and registers itself in
 * mainscript.s.pplayers. It then turns temporal antialiasing on or off according to the settings.
 * TurnOn and TurnOff can be called again later to switch modes, and OnDestroy unregisters the
 * component.
 */
using System.Collections.Generic;
using UnityEngine;

public class pplayermelle : MonoBehaviour
{
    public UnityEngine.Rendering.PostProcessing.PostProcessLayer pplayer;
    public void FStart(){
        if (pplayer == null && GetComponent<UnityEngine.Rendering.PostProcessing.PostProcessLayer> () != null) {
            pplayer = GetComponent<UnityEngine.Rendering.PostProcessing.PostProcessLayer>();
        }
        // Without a layer the object is never registered, so code going through pplayers does not
        // reach it.
        if (pplayer != null) {
            mainscript.s.pplayers.Add(this);
            if (settingsscript.s.S.BAntialiasing) {
                // All four tuning values come from mainscript, so each registered layer gets the
                // same parameters.
                TurnOn(mainscript.s.AntialiasingJitterSpread, mainscript.s.AntialiasingStationaryBlending, mainscript.s.AntialiasingMotionBlending, mainscript.s.AntialiasingSharpness);
            }
            else {
                TurnOff();
            }
        }
    }
    public void TurnOff() {
        pplayer.antialiasingMode = UnityEngine.Rendering.PostProcessing.PostProcessLayer.Antialiasing.None;
    }
    public void TurnOn(float fjitterspread, float fstationary, float fmotion, float fsharpness) {
        pplayer.antialiasingMode = UnityEngine.Rendering.PostProcessing.PostProcessLayer.Antialiasing.TemporalAntialiasing;
        pplayer.temporalAntialiasing.jitterSpread = fjitterspread;
        pplayer.temporalAntialiasing.stationaryBlending = fstationary;
        pplayer.temporalAntialiasing.motionBlending = fmotion;
        pplayer.temporalAntialiasing.sharpness = fsharpness;
    }
    void OnDestroy(){
        // Keeps pplayers free of destroyed components.
        if (mainscript.s.pplayers.Contains(this)) {
            mainscript.s.pplayers.Remove(this);
        }
    }
}
