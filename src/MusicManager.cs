using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Plays music on a dedicated audiosource that exists outside the scene, apart from the SFX one.
/// </summary>
public static class MusicManager
{
    /// <summary>
    /// One lazily created object hosts the single AudioSource for music.
    /// </summary>
    private static GameObject playbackObject;

    public static AudioSource GetPlaybackSource()
    {
        // Unity's null check is also true once the object has been destroyed, so it is rebuilt on
        // demand.
        if (playbackObject == null)
        {
            playbackObject = new GameObject("Music Playback");
            playbackObject.AddComponent<AudioSource>();
            GameObject.DontDestroyOnLoad(playbackObject);
        }

        return playbackObject.GetComponent<AudioSource>();
    }

    public static void PlayMusicClip(AudioClip musicClip, float volume, bool looping, AudioMixerGroup mixerGroup)
    {
        AudioSource source = GetPlaybackSource();

        // The volume argument is in decibels, as in SFXManager.
        source.volume = AudioConversionUtilities.dbtoLinear(volume);
        source.outputAudioMixerGroup = mixerGroup;
        source.loop = looping;

        // A new track always starts from the beginning.
        source.clip = musicClip;
        source.Stop();
        source.Play();
    }

    public static void StopMusic()
    {
        GetPlaybackSource().Stop();
    }

    public static void PauseMusic()
    {
        GetPlaybackSource().Pause();
    }

    public static void ResumeMusic()
    {
        GetPlaybackSource().UnPause();
    }
}
