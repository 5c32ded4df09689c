/*
 * Drives a secondary camera whose image is shown on a set of renderers and whose depth of field
 * follows a scrollable focus distance. Start gives each instance its own render texture and
 * material copy, and OnDestroy frees them. Update switches the camera on only while the cursor is
 * locked and the V counter has run out.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using TMPro;














public class tavcsoscript : MonoBehaviour
{
    public makeinvisible makeInvisible;
    public float eyeDist;
    public PostProcessProfile tavcsoProfile;
    public float focusDistance;
    public float focusDistanceSens;
    public float minfocusDistance;
    public float maxfocusDistance;
    public float minfov;
    public float maxfov;
    public float fov;
    public Camera CamR;
    public float currentFov;
    public Material defM;
    public RenderTexture defRt;
    public Renderer[] R;
    public int V;
    public Material M;
    public RenderTexture rt;

    private DepthOfField dof;
    public Vignette vignette;
    public TextureParameter defVignette;
    public TextureParameter m3DVignette;

    /// <summary>
    /// The texture copied from defRt becomes both the main and emission texture of a material copy,
    /// which is applied to every renderer in R.
    /// </summary>
    void Start()
    {
        rt = new RenderTexture(defRt);
        CamR.targetTexture = rt;
        M = new Material(defM);
        M.mainTexture = rt;
        rt.Create();
        M.SetTexture("_EmissionMap", rt);
        foreach (Renderer r in R)
        {
            r.material = M;
        }
        tavcsoProfile.TryGetSettings(out dof);
        tavcsoProfile.TryGetSettings(out vignette);
    }
    void OnDestroy()
    {
        if(rt != null)
        {
            rt.Release();
            Destroy(rt);
        }
        if(M != null)
        {
            Destroy(M);
        }
    }

    void Update()
    {
        if (mainscript.s.crsrLocked)
        {
            // While V is above zero, the camera stays off for that many locked frames, and each of
            // those frames applies the clamped focus and the vignette mask.
            if (V > 0)
            {
                V--;
                CamR.gameObject.SetActive(false);
                if (dof != null)
                {
                    focusDistance = Mathf.Clamp(focusDistance, minfocusDistance, maxfocusDistance);
                    dof.focusDistance.value = focusDistance;
                    // Focus at maxfocusDistance gives minfov, and focus at minfocusDistance gives
                    // maxfov.
                    currentFov = Mathf.Lerp(minfov, maxfov, Mathf.InverseLerp(maxfocusDistance, minfocusDistance, focusDistance));
                }
                if (vignette != null)
                {
                    vignette.mask.value = settingsscript.s.S.IStereo3D == 2 || settingsscript.s.S.IStereo3D == 3 ? m3DVignette : defVignette;
                }
            }
            else
            {
                CamR.gameObject.SetActive(true);
            }
        }
        else
        {
            CamR.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Scroll input moves focus by focusDistanceSens per unit; clamping happens later, in Update.
    /// </summary>
    public void Focusing(float _scroll)
    {
        focusDistance += _scroll * focusDistanceSens;
    }
}
