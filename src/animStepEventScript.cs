/*
 * Forwards an animation event named Step to the linked stepSoundScript.
 */
using UnityEngine;

public class animStepEventScript : MonoBehaviour
{
    public stepSoundScript stepscript;

    public void Step()
    {
        stepscript.Step();
    }
}
