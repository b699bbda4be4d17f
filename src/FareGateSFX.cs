/*
 * Open and Close each pick one clip at random from their array and play it as a one-shot on the
 * shared source. Because these are one-shots, rapid calls overlap instead of cutting each other
 * off.
 */
using System;
using UnityEngine;
public class FareGateSFX : SFX
{
    [SerializeField] AudioClip[] sfxGateOpens;
    [SerializeField] AudioClip[] sfxGateCloses;

    AudioClip sfxGateOpen {get { return sfxGateOpens[UnityEngine.Random.Range(0,sfxGateOpens.Length)]; } }
    AudioClip sfxGateClose {get { return sfxGateCloses[UnityEngine.Random.Range(0,sfxGateCloses.Length)]; } }

    public void Open()
    {
        source.PlayOneShot(sfxGateOpen);
    }

    public void Close()
    {
        source.PlayOneShot(sfxGateClose);
    }
}
