// Stand-in for the I360Render 360-degree screenshot plugin (a renderer part, plain): what a camera
// renders is blank, so Capture encodes a blank equirectangular image of the asked width.
using UnityEngine;

public static class I360Render
{
    public static byte[] Capture(int width = 1024, bool encodeAsJPEG = true, Camera renderCam = null, bool faceCameraDirection = true)
    {
        // An equirectangular panorama is half as high as it is wide.
        Texture2D image = new Texture2D(width, width / 2);
        return encodeAsJPEG ? image.EncodeToJPG() : image.EncodeToPNG();
    }
}
