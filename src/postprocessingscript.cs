/*
 * Blits each rendered frame through material M. FStart turns on the camera's depth texture only
 * when depthText and the heat haze setting are both on.
 */
using UnityEngine;

public class postprocessingscript : MonoBehaviour
{
    public Material M;
    public bool depthText;
    public Camera C;
    public void FStart()
    {
        if(C == null && GetComponent<Camera>() != null)
        {
            C = GetComponent<Camera>();
        }
        if(depthText && C != null && settingsscript.s.S.BHeatHaze)
        {
            C.depthTextureMode = DepthTextureMode.Depth;
        }
        else if (C != null)
        {
            // Otherwise depth is switched off, so calling FStart again applies changed settings.
            C.depthTextureMode = DepthTextureMode.None;
        }
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        Graphics.Blit(source, destination, M);
    }

}
