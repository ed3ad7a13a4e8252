// Stand-in for the NGUI plug-in: NGUITools sound helpers (played clips are recorded).
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
    public static float soundVolume = 1f;

    /// <summary>Every clip that was played, in order.</summary>
    public static readonly List<AudioClip> PlayedSounds = new List<AudioClip>();

    private static AudioSource _source;

    public static AudioSource PlaySound(AudioClip clip)
    {
        return PlaySound(clip, 1f);
    }

    /// <summary>Plays the clip unless it is missing or the sound is muted; returns the source or null.</summary>
    public static AudioSource PlaySound(AudioClip clip, float volume)
    {
        volume *= soundVolume;
        if (clip == null || volume <= 0.01f) return null;
        if (_source == null)
        {
            GameObject go = new GameObject("NGUI Sound");
            Object.DontDestroyOnLoad(go);
            _source = go.AddComponent<AudioSource>();
        }
        PlayedSounds.Add(clip);
        _source.PlayOneShot(clip, volume);
        return _source;
    }
}
