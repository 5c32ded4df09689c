using UnityEngine;

/// <summary>
/// A cigarette's glowing tip: Up makes it glow fully, after which it fades; End puts it out.
/// </summary>
public class emberScript : MonoBehaviour
{
    public Light L;
    public float maxIntensity = 1f;
    public float fadeSpeed = 1f;
    public float glow;

    public void Up()
    {
        glow = 1f;
        Apply();
    }

    public void End()
    {
        glow = 0f;
        Apply();
        gameObject.SetActive(false);
    }

    private void Update()
    {
        if (glow > 0f)
        {
            glow = Mathf.Max(0f, glow - Time.deltaTime * fadeSpeed);
            Apply();
        }
    }

    private void Apply()
    {
        if (L != null)
            L.intensity = glow * maxIntensity;
    }
}
