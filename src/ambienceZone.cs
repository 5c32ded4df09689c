/*
 * Every fixed step, fades an ambient AudioSource by the player's distance from this object,
 * starting it on entry and stopping it once fully out of range.
 */
using UnityEngine;

public class ambienceZone : MonoBehaviour
{
    public AudioSource Source;

    public float minDist;
    public float maxDist;
    public float volume;

    public float currentLerp;

    void FixedUpdate()
    {
        Upd();
    }

    public void Upd()
    {
        // The reversed bounds give 1 at or inside minDist and 0 at or beyond maxDist; with min 10,
        // max 30 and distance 20 the result is 0.5.
        currentLerp = Mathf.InverseLerp(maxDist, minDist, (mainscript.s.player.transform.position - transform.position).magnitude);

        if (Source.isPlaying)
        {
            Source.volume = volume * currentLerp;
            // Keeps the lowest 1 - currentLerp among the zones that write to the shared modifier.
            napszakvaltakozas.s.onlyAmbientSoundModifier = Mathf.Min(napszakvaltakozas.s.onlyAmbientSoundModifier, 1f - currentLerp);

            if (currentLerp == 0f)
                Source.Stop();
        }
        else
        {
            if (currentLerp > 0f)
                Source.Play();
        }
    }
}
