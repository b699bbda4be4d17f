/*
 * Plays one shatter clip, chosen at random from the array, as a one-shot on the shared source.
 */
using System;
using UnityEngine;
public class GlassSFX : SFX
{

    [SerializeField] AudioClip[] sfxGlassShatters;

    AudioClip sfxGlassShatter { get { return sfxGlassShatters[UnityEngine.Random.Range(0,sfxGlassShatters.Length)]; } }
    public void PlayGlassShatter()
    {
        source.PlayOneShot(sfxGlassShatter);
    }
}
