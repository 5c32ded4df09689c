using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// While make is set, the renderers below this object (what the player wears) only cast shadows,
/// so they do not block the first-person view.
/// </summary>
public class makeinvisible : MonoBehaviour
{
    public bool make;

    private void LateUpdate()
    {
        foreach (Renderer r in GetComponentsInChildren<Renderer>())
        {
            r.shadowCastingMode = make ? ShadowCastingMode.ShadowsOnly : ShadowCastingMode.On;
        }
    }
}
