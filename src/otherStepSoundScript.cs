using UnityEngine;

/// <summary>
/// A surface whose footsteps sound as tip, whatever its layer, tag or biome.
/// </summary>
public class otherStepSoundScript : MonoBehaviour
{
    public mainscript.walkSoundType tip;
}
