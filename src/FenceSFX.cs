/*
 * Plays one fence-break clip, picked at random from the array, as a one-shot on the shared source.
 */
using System;
using UnityEngine;
public class FenceSFX : SFX
{
    [SerializeField] AudioClip[] sfxFenceBreaks;

    AudioClip sfxFenceBreak { get { return sfxFenceBreaks[UnityEngine.Random.Range(0,sfxFenceBreaks.Length)]; } }

    public void PlayFenceBreak()
    {
        source.PlayOneShot(sfxFenceBreak);
    }
}
