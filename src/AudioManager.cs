using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sounds and background music: one AudioSource per sound name, clips from
/// Resources "Audio/name" (a missing clip plays nothing). Created on first use and kept across
/// scene loads. Sounds need PlayerSystem.IsAudio and not IsSoundOff, music IsAudio and not
/// IsMusicOff; both play at PlayerSystem.Volume.
/// </summary>
public class AudioManager : MonoBehaviour
{
    private readonly Dictionary<string, AudioSource> sounds = new Dictionary<string, AudioSource>();
    private AudioSource bgm;

    private static AudioManager Instance { get; set; }

    /// <summary>
    /// The one AudioManager, created on first use.
    /// </summary>
    public static AudioManager GetInstance()
    {
        if (Instance == null)
        {
            var obj = new GameObject("AudioManager");
            Instance = obj.AddComponent<AudioManager>();
            DontDestroyOnLoad(obj);
        }
        return Instance;
    }

    /// <summary>
    /// Plays the sound name from its start, looping if asked.
    /// </summary>
    public void SoundPlay(string name, bool loop = false)
    {
        if (!PlayerSystem.IsAudio || PlayerSystem.IsSoundOff)
        {
            return;
        }
        AudioSource source;
        if (!sounds.TryGetValue(name, out source))
        {
            source = gameObject.AddComponent<AudioSource>();
            sounds[name] = source;
        }
        Play(source, name, loop);
    }

    /// <summary>
    /// Stops the sound name.
    /// </summary>
    public void SoundStop(string name)
    {
        AudioSource source;
        if (sounds.TryGetValue(name, out source))
        {
            source.Stop();
        }
    }

    /// <summary>
    /// Plays the music name in a loop, replacing the music playing.
    /// </summary>
    public void BGMPlay(string name)
    {
        if (!PlayerSystem.IsAudio || PlayerSystem.IsMusicOff)
        {
            return;
        }
        if (bgm == null)
        {
            bgm = gameObject.AddComponent<AudioSource>();
        }
        Play(bgm, name, true);
    }

    /// <summary>
    /// Stops the music.
    /// </summary>
    public void BGMStop()
    {
        if (bgm != null)
        {
            bgm.Stop();
        }
    }

    private static void Play(AudioSource source, string name, bool loop)
    {
        source.clip = Resources.Load<AudioClip>("Audio/" + name);
        source.loop = loop;
        source.volume = PlayerSystem.Volume;
        if (source.clip != null)
        {
            source.Play();
        }
    }
}
