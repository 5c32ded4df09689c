/*
 * Plays a footstep sound matched to the surface below the object, either when Step is called
 * directly or when any foot sensor switches from not sensed to sensed. Step casts a ray downward
 * and takes the sound type from an otherStepSoundScript on the hit collider if it has one.
 * Otherwise it decides by layer or tag, and sand sounds also depend on the current biome. It then
 * picks a clip index, plays the clip locally and, when sync is on and connected, sends the same
 * type and index to other players.
 */
using System.Collections.Generic;
using UnityEngine;

public class stepSoundScript : MonoBehaviour
{
	public bool sync;

	public float syncMultiplier;

	public float stepSound;

	public float rayDist;

	private AudioClip StepSoundClip;

	private float StepSoundVolume;

	private bool updEnabled;

	private RaycastHit hit;

	private otherStepSoundScript otherStep;

	public List<sens> feetSens;

	private List<bool> lastS;

	private mainscript.walkSoundType currentType;

	public int currentClipIndex;

	private void Start()
	{
		if (feetSens != null && feetSens.Count > 0)
		{
			lastS = new List<bool>();
			for (int i = 0; i < feetSens.Count; i++)
			{
				// Seeded true so that a foot already touching the ground at start does not count
				// as a new step on the first frame.
				lastS.Add(true);
			}
			updEnabled = true;
		}
	}

	public void Step()
	{
		Step(1f);
	}

	private void Update()
	{
		if (updEnabled)
		{
			for (int i = 0; i < feetSens.Count; i++)
			{
				// Only the rising edge plays a sound, so a foot resting on the ground stays silent
				// after its first frame.
				if (feetSens[i].sensed && !lastS[i])
				{
					Step();
				}
				lastS[i] = feetSens[i].sensed;
			}
		}
	}

	public void Step(float _modifier)
	{
		// Nothing plays and nothing is sent when the ray hits no floor within rayDist.
		if (Physics.Raycast(base.transform.position, -base.transform.up, out hit, rayDist, mainscript.s.floorLayerMask))
		{
			otherStep = hit.collider.GetComponent<otherStepSoundScript>();
			if (otherStep != null)
			{
				currentType = otherStep.tip;
			}
			else
			{
				if (hit.collider.gameObject.layer == mainscript.sandLayer || hit.collider.gameObject.layer == mainscript.sandLayer2 || hit.collider.CompareTag("Sand"))
				{
					switch (mainscript.s.GetCurrentBiome())
					{
					case 1:
						currentType = mainscript.walkSoundType.winter;
						break;
					case 2:
						currentType = mainscript.walkSoundType.grass;
						break;
					default:
						currentType = mainscript.walkSoundType.desert;
						break;
					}
				}
				else if (hit.collider.CompareTag("Wood"))
				{
					currentType = mainscript.walkSoundType.wood;
				}
				else
				{
					currentType = mainscript.walkSoundType.road;
				}
			}
			// The index is chosen separately from the clip so that the same index can be sent over
			// sync and the other side can play the same variant.
			currentClipIndex = mainscript.GetWalkClip(currentType);
			StepSoundClip = mainscript.GetWalkClip(currentType, currentClipIndex);
			StepSoundVolume = mainscript.GetWalkVolume(currentType);
			mainscript.PlayClipAtPoint(StepSoundClip, base.transform.position, StepSoundVolume * _modifier * stepSound, randomPitch: true, mainscript.AudioPriorities[3]);
			if (sync && syncScript.IsConnected())
			{
				// The synced volume carries the extra syncMultiplier factor that the local
				// playback does not use.
				syncScript.s.SendStepSound(mainscript.GlobalFromUnityPos(base.transform.position), currentType, currentClipIndex, StepSoundVolume * _modifier * stepSound * syncMultiplier);
			}
		}
	}
}
