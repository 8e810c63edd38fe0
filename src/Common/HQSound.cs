/*
 * Plays named clips through one lazily created object that persists across scene loads. Every
 * public call goes through FindSource, which creates the root on first use. Play adds and
 * remembers an AudioSource the first time a clip name is played. The mute flag is kept in a static
 * field, so sources added later start muted as well.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One AudioSource per clip name on a single persistent object, so each named audio keeps its own
/// volume, loop and play state. Clips load from Resources "Audio/&lt;name&gt;".
/// </summary>
public static class HQSound
{
    private const string AudioRoot = "Audio/";

    private static GameObject _root;
    /// <summary>
    /// Keyed by clip name, so playing the same name again reuses its source rather than stacking a
    /// second one.
    /// </summary>
    private static readonly Dictionary<string, AudioSource> _sources = new Dictionary<string, AudioSource>();
    private static bool _mute;

    public static void PlayMusic(string clip, float volume = 1f, bool loop = false)
    {
        Play(clip, volume, loop);
    }

    public static void PlaySound(string clip, bool loop = false)
    {
        Play(clip, 1f, loop);
    }

    public static void StopAudio(string clip)
    {
        var source = FindSource(clip);
        if (source != null)
        {
            source.Stop();
        }
    }

    public static void SetSingleAudioVolume(string clip, float volume)
    {
        var source = FindSource(clip);
        if (source != null)
        {
            source.volume = volume;
        }
    }

    public static void setMute(bool mute)
    {
        // Stored so that Play applies it to sources created after this call.
        _mute = mute;
        foreach (var source in _sources.Values)
        {
            if (source != null)
            {
                source.mute = mute;
            }
        }
    }

    private static void Play(string clip, float volume, bool loop)
    {
        var source = FindSource(clip);
        if (source == null)
        {
            // Also reached when the earlier source was destroyed; the new one replaces its entry.
            source = _root.AddComponent<AudioSource>();
            source.clip = Resources.Load<AudioClip>(AudioRoot + clip);
            _sources[clip] = source;
        }
        source.volume = volume;
        source.loop = loop;
        source.mute = _mute;
        // Play restarts a source that is already playing from the beginning.
        source.Play();
    }

    private static AudioSource FindSource(string clip)
    {
        if (_root == null)
        {
            _root = new GameObject("HQSound");
            Object.DontDestroyOnLoad(_root);
            // Entries from an earlier root point at sources that went with it, so they are
            // dropped.
            _sources.Clear();
        }
        AudioSource source;
        return _sources.TryGetValue(clip, out source) && source != null ? source : null;
    }
}
