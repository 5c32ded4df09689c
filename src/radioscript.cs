/*
 * Simulates a tunable AM/FM radio with three sources: SS plays static, SC the nearest station and
 * SC2 the second nearest. The tune knob gives a frequency rounded to the band's step, and the
 * volume knob also switches the radio on and off. While on and powered, SetRadio finds the two
 * stations nearest FR in the band's shared list. It keeps each source's clip in step with its
 * station's cTime and crossfades static against the signal by how far off-tune FR is. A custom
 * station plays on one radio at a time, and a radio nearer the player can take it over.
 */
using System.Collections.Generic;
using UnityEngine;

public class radioscript : MonoBehaviour
{
    public tosaveitemscript tosave;
    public bool ON;
    public usablescript Bvolume;
    public usablescript Btune;
    public usablescript BChangeAMFM;
    public bool amfm;

    public float AMmin;
    public float AMmax;
    public float FMmin;
    public float FMmax;

    public float AMStep;
    public float FMStep;
    public float FR;

    public float vSpeed;

    public float turnVolume;
    public AudioSource SS; 
    public AudioSource SC;
    public AudioSource SC2;
    public AudioClip Cturned;
    public float staticVolume;
    public float channelVolume;
    public float channelVolume2;
    public Transform ST1;
    public Transform ST2;
    public Transform TMutato;
    public Material SOff;
    public Material SOn;
    public Material MutatoOff;
    public Material MutatoOn;
    public Renderer RS; 
    public Renderer RMutato; 
    public Transform DefMainObj;
    public electronicsscript electronics;

    /// <summary>
    /// Refers to a list held by mainscript, so setting a station's radio here is seen by every
    /// radio.
    /// </summary>
    List<mainscript.radioCH> currentRadioCH;

    public bool thisClosest;
    // Start is called before the first frame update
    void Start()
    {
        UpdValues();
        SS.priority = mainscript.AudioPriorities[5];
        SC.priority = mainscript.AudioPriorities[5];
    }

    public void UpdValues()
    {
        Btune.Refresh();
        Bvolume.Refresh();
        if (amfm)
        {
            // Example: FM 88 to 108 at lerp 0.33 gives 94.6, and a step of 0.5 rounds it to 94.5.
            FR = Mathf.Round(Mathf.Lerp(AMmin, AMmax, Btune.tunedLerp) / AMStep) * AMStep;
        }
        else
        {
            FR = Mathf.Round(Mathf.Lerp(FMmin, FMmax, Btune.tunedLerp) / FMStep) * FMStep;
        }
        // The volume is shown as 0 to 10 with two digits, so lerp 0.7 shows "07".
        Bvolume.tuneValue = string.Format("{0}: {1:00}",ls.l.g(ls.w.volume),Bvolume.tunedLerp*10);
        if (amfm)
        {
            Btune.tuneValue = string.Format("{0} {1:000}", ls.l.g(ls.w.am), FR);
        }
        else
        {
            Btune.tuneValue = string.Format("{0} {1:00.0}", ls.l.g(ls.w.fm), FR);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The tuned flags are cleared before recomputing, so one knob change causes one update.
        if (Bvolume.tuned || Btune.tuned)
        {
            Bvolume.TuneReset();
            Btune.TuneReset();
            UpdValues();
        }

        // A volume knob at exactly zero means off, and any positive value means on.
        if (Bvolume.tunedLerp > 0 && !ON)
        {
            TurnRadio(true);
        }
        else if (Bvolume.tunedLerp == 0 && ON)
        {
            TurnRadio(false);
        }
        if (BChangeAMFM != null && BChangeAMFM.turned)
        {
            BChangeAMFM.turned = false;
            // Turn state 1 selects AM, because amfm true picks the AM range and list.
            amfm = BChangeAMFM.currentTurnState == 1;
            mainscript.PlayClipAtPoint(Cturned, SS.transform.position, turnVolume, true, mainscript.AudioPriorities[4]);
            UpdValues();
        }

        // Power must exceed lightTurnOffValue. Without it the sources stop but ON stays true, so
        // sound returns with power and no click.
        if (ON && electronics.output > mainscript.lightTurnOffValue)
        {
            SetRadio();
            RS.material = SOn;
            RMutato.material = MutatoOn;


        }
        else
        {
            if (SS.isPlaying)
            {
                SS.Stop();
            }
            if (SC.isPlaying)
            {
                SC.Stop();
            }
            if (SC2.isPlaying)
            {
                SC2.Stop();
            }
            RS.material = SOff;
            RMutato.material = MutatoOff;
        }
    }

    public void TurnRadio(bool _on)
    {
        // Sources start silent until SetRadio sets their volumes.
        SS.volume = 0;
        SC2.volume = 0;
        SC.volume = 0;
        if (_on)
        {
            ON = true;
            SS.Play();
            SC.Play();
            SC2.Play();
        }
        else
        {
            ON = false;
            SS.Stop();
            SC.Stop();
            SC2.Stop();
        }
        mainscript.PlayClipAtPoint(Cturned, SS.transform.position, turnVolume, true, mainscript.AudioPriorities[4]);
    }

    public float DistFromPlayer()
    {
        if(mainscript.s.player != null)
        {
            return (transform.position - mainscript.s.player.Cam.transform.position).magnitude;
        }
        else
        {
            // With no player every radio reports 0, so none can take a custom station from
            // another.
            return 0;
        }
    }

    /// <summary>
    /// Called on a radio losing a custom station; it stops and clears both channel sources.
    /// </summary>
    public void NotCustomAnymore()
    {
        NotCustomAnymore(SC);
        NotCustomAnymore(SC2);
    }

    public void NotCustomAnymore(AudioSource _channel)
    {
        if (_channel.isPlaying)
        {
            _channel.Stop();
        }
        // A null clip no longer matches the station clip, so the claim check runs again next
        // frame.
        _channel.clip = null;
    }

    public void SetRadio()
    {
        // -1 means no station found. When a nearer one appears, the old best drops to second.
        // Example: with FR 94.5 and stations 94.0, 95.0 and 100.0, both ties are 0.5 away, so the
        // first is best and the second is second.
        int closest = -1;
        int closest2 = -1;
        float closestChannelDist = Mathf.Infinity;
        float closestChannelDist2 = Mathf.Infinity;
        if (amfm)
        {
            currentRadioCH = mainscript.s.radioChsAM;
        }
        else
        {
            currentRadioCH = mainscript.s.radioChs;
        }
        for (int i = 0; i < currentRadioCH.Count; i++)
        {
            float dist = Mathf.Abs(currentRadioCH[i].FR - FR);
            if (dist < closestChannelDist)
            {
                if (closest != -1)
                {
                    closestChannelDist2 = closestChannelDist;
                    closest2 = closest;
                }
                closestChannelDist = dist;
                closest = i;
            }
            else if (dist < closestChannelDist2)
            {
                closestChannelDist2 = dist;
                closest2 = i;
            }
        }

        // Needs at least one station in the band; otherwise closest stays -1.
        if (SC.clip != currentRadioCH[closest].currentClip)
        {
            if (currentRadioCH[closest].custom)
            {
                // A custom station is taken when it is free, already ours, or held by a radio
                // farther from the player.
                if (currentRadioCH[closest].radio == null || currentRadioCH[closest].radio == this || DistFromPlayer() < currentRadioCH[closest].radio.DistFromPlayer())
                {
                    if (currentRadioCH[closest].radio != null)
                    {
                        currentRadioCH[closest].radio.NotCustomAnymore();
                    }
                    currentRadioCH[closest].radio = this;
                    SC.clip = currentRadioCH[closest].currentClip;
                }
                else
                {
                    // Only the main channel loses the station; the second one plays on.
                    NotCustomAnymore(SC);
                }
            }
            else
            {
                SC.clip = currentRadioCH[closest].currentClip;
            }
            // Restarts from zero; the drift check below then jumps to the station's position.
            SC.time = 0;
        }

        // Resyncs only beyond half a second of drift. A cTime past the clip end lands 0.1 s before
        // the end.
        if (SC.clip != null && Mathf.Abs(SC.time - currentRadioCH[closest].cTime) > 0.5f)
        {
            if (currentRadioCH[closest].cTime < SC.clip.length)
            {
                SC.time = currentRadioCH[closest].cTime;
            }
            else
            {
                SC.time = SC.clip.length - 0.1f;
            }
        }

        // InverseLerp from the tuning width down to 0 gives 1 when exactly on the station and 0 at
        // or beyond the width. With width 1 and distance 0.25 that is 0.75, times power; static
        // gets the rest.
        channelVolume = Mathf.InverseLerp(amfm ? mainscript.s.FRTAM : mainscript.s.FRTFM, 0, closestChannelDist) * electronics.output;
        staticVolume = 1 - channelVolume;

        channelVolume2 = Mathf.InverseLerp(amfm ? mainscript.s.FRTAM : mainscript.s.FRTFM, 0, closestChannelDist2) * electronics.output;

        SS.volume = Mathf.Lerp(0, staticVolume, Bvolume.tunedLerp);
        if (currentRadioCH[closest].custom)
        {
            SC.volume = Mathf.Lerp(0, channelVolume, Bvolume.tunedLerp);
        }
        else
        {
            // Non-custom stations are also scaled by their own currentVolume.
            SC.volume = Mathf.Lerp(0, channelVolume, Bvolume.tunedLerp) * currentRadioCH[closest].currentVolume;
        }

        if (closest2 != -1)
        {
            if (SC2.clip != currentRadioCH[closest2].currentClip)
            {
                if (currentRadioCH[closest2].custom)
                {
                    if (currentRadioCH[closest2].radio == null || currentRadioCH[closest2].radio == this || DistFromPlayer() < currentRadioCH[closest2].radio.DistFromPlayer())
                    {
                        if (currentRadioCH[closest2].radio != null)
                        {
                            currentRadioCH[closest2].radio.NotCustomAnymore();
                        }
                        currentRadioCH[closest2].radio = this;
                        SC2.clip = currentRadioCH[closest2].currentClip;
                    }
                    else
                    {
                        // Only the second channel loses the station; the nearest one plays on.
                        NotCustomAnymore(SC2);
                    }
                }
                else
                {
                    SC2.clip = currentRadioCH[closest2].currentClip;
                }
                SC2.time = 0;
            }

            if (SC2.clip != null)
            {
                if (Mathf.Abs(SC2.time - currentRadioCH[closest2].cTime) > 0.5f)
                {
                    if (currentRadioCH[closest2].cTime < SC2.clip.length)
                    {
                        SC2.time = currentRadioCH[closest2].cTime;
                    }
                    else
                    {
                        SC2.time = SC2.clip.length - 0.1f;
                    }
                }

                if (currentRadioCH[closest2].custom)
                {
                    // A custom station heard as the second channel plays at half its signal
                    // volume.
                    SC2.volume = Mathf.Lerp(0, channelVolume2 * 0.5f, Bvolume.tunedLerp);
                }
                else
                {
                    SC2.volume = Mathf.Lerp(0, channelVolume2, Bvolume.tunedLerp);
                }
            }
            // The second source starts only once it has a clip.
            if (!SC2.isPlaying && SC2.clip != null)
            {
                SC2.Play();
            }
        }
        else
        {
            // With a single station the second source is muted but not stopped.
            SC2.volume = 0;
        }
        // Static and the main channel are restarted whenever they stop, even if SC has no clip.
        if (!SS.isPlaying)
        {
            SS.Play();
        }
        if (!SC.isPlaying)
        {
            SC.Play();
        }
    }
}
