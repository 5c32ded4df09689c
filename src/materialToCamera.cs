/*
 * Sends each rendered camera image through material M as a full-screen effect.
 */
using UnityEngine;

public class materialToCamera : MonoBehaviour
{
    public Material M;
    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        Graphics.Blit(source, destination, M);
    }
}
