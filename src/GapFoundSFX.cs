/*
 * Plays the gap clip as a one-shot. The overload that takes GapData ignores its argument and
 * forwards to PlayGapFoundSound.
 */
using UnityEngine;
public class GapFoundSFX : SFX
{
    [SerializeField] AudioClip sfxGap;

    void PlayGapFound(GapData gap)
    {
        PlayGapFoundSound();
    }

    public void PlayGapFoundSound()
    {
        source.PlayOneShot(sfxGap);
    }
}
