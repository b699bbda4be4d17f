/*
 * Drives fire audio on one AudioSource. The heat loop and the on-fire loop each take over the
 * source's clip, so starting one stops whichever clip was playing. Ignite and fizzle play a random
 * clip as a one-shot, and only when their array is non-empty. While enabled, the component pauses
 * and unpauses the source with the game's pause events.
 */
using System;
using UnityEngine;
public class FireSFX : SFX
{
    [SerializeField] AudioClip[] sfxIgnite;
    [SerializeField] AudioClip[] sfxFizzle;
    [SerializeField] AudioClip sfxOnFireLoop;
    [SerializeField] AudioClip sfxHeatLoop;

    void OnEnable()
    {
        GameManager.onPauseGame += PauseFireSFX;
        GameManager.onUnpauseGame += UnPauseFireSFX;
    }

    void OnDisable()
    {
        GameManager.onPauseGame -= PauseFireSFX;
        GameManager.onUnpauseGame -= UnPauseFireSFX;
    }

    public void PlayHeatLoop()
    {
        // Stops the current clip before swapping it, so that Play restarts from the beginning with
        // the heat loop.
        if (source.isPlaying)
            source.Stop();

        source.clip = sfxHeatLoop;
        source.Play();
    }

    public void StopHeatLoop()
    {
        source.Stop();
    }

    public void PlayIgnite()
    {
        if (sfxIgnite.Length > 0)
        {
            int i = UnityEngine.Random.Range(0,sfxIgnite.Length);
            source.PlayOneShot(sfxIgnite[i]);
        }
    }

    public void PlayFireLoop()
    {
        if(source.isPlaying)
            source.Stop();

        // Playing this clip replaces the heat loop if it was on the source.
        source.clip = sfxOnFireLoop;
        source.Play();
    }

    public void StopFireLoop()
    {
        source.Stop();
    }

    public void PlayFizzle()
    {
        if (sfxFizzle.Length > 0)
        {
            int i = UnityEngine.Random.Range(0,sfxFizzle.Length);
            source.PlayOneShot(sfxFizzle[i]);
        }
    }

    void PauseFireSFX()
    {
        // Pauses only a source that is sounding.
        if (source.isPlaying)
            source.Pause();
    }

    void UnPauseFireSFX()
    {
        source.UnPause();
    }
}
