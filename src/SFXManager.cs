using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;

/// <summary>
/// Plays a single sfx on a dedicated audiosource that exists outside the scene
/// </summary>
public static class SFXManager
{
    /// <summary>
    /// One lazily created object hosts the single AudioSource that every caller shares.
    /// </summary>
    private static GameObject playbackObject;

    private static AudioSource GetPlaybackSource()
    {
        // Unity's null check is also true once the object has been destroyed, so it is rebuilt on
        // demand.
        if(playbackObject == null){
            playbackObject = new GameObject("SFX Playback");
            playbackObject.AddComponent<AudioSource>();
            GameObject.DontDestroyOnLoad(playbackObject);
        }

        return playbackObject.GetComponent<AudioSource>();
    }

    public static void PlaySFXClip(AudioClip sfxClip, float volume, bool looping, bool oneShot, AudioMixerGroup mixerGroup){
        AudioSource source = GetPlaybackSource();

        // A one-shot over a playing loop keeps the loop's volume, routing and loop flag.
        if(!oneShot || !(source.loop && source.isPlaying)){
            // The volume argument is in decibels. For example, 0 dB gives a linear volume of 1.
            source.volume = AudioConversionUtilities.dbtoLinear(volume);
            source.outputAudioMixerGroup = mixerGroup;
            source.loop = looping;
        }

        // One-shots leave the assigned clip untouched, so they can play over a looping clip.
        if(oneShot){
            source.PlayOneShot(sfxClip);
            return;
        }
        
        if(source.clip != sfxClip){
            source.clip = sfxClip;
        }
        // Stop before Play restarts the clip from the beginning, even when the same clip is
        // already playing.
        source.Stop();
        source.Play();
    }

    public static void StopSFX(){
        AudioSource source = GetPlaybackSource();
        source.Stop();
    }
}
