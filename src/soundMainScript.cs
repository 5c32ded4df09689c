using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's shared sounds: the default collision clip and the sound groups (by soundenum) whose
/// clips multiplayer peers ask each other to play.
/// </summary>
public class soundMainScript : MonoBehaviour
{
    public static soundMainScript s;

    /// <summary>
    /// A clip with its volume and its pitch range, played where it happens.
    /// </summary>
    [Serializable]
    public class audioClipClass
    {
        public AudioClip clip;
        public float volume = 1f;
        public float minPitch = 1f;
        public float maxPitch = 1f;

        public void Play(Vector3 _pos)
        {
            mainscript.PlayClipAtPoint(clip, _pos, volume, UnityEngine.Random.Range(minPitch, maxPitch));
        }
    }

    [Serializable]
    public class soundGroup
    {
        public List<AudioClip> clips = new List<AudioClip>();
    }

    public AudioClip defCollisionClip;
    // Indexed by soundenum.
    public List<soundGroup> sounds = new List<soundGroup>();

    private void Awake()
    {
        s = this;
    }

    public void PlaySound(Vector3 _pos, soundenum _soundenum, int _clip, float _volume, float _pitch, int _priority)
    {
        mainscript.PlayClipAtPoint(sounds[(int)_soundenum].clips[_clip], _pos, _volume, _pitch, (byte)_priority);
    }
}
