/*
 * Plays the gap clip once each time GapController raises onGapValidated. It listens only while
 * enabled, and it plays for every gap, whichever one was validated.
 */
using UnityEngine;
public class GapSFX : SFX
{
    [SerializeField] AudioClip sfxGap;

    void OnEnable()
    {
        GapController.onGapValidated += PlayGap;
    }

    void OnDisable()
    {
        GapController.onGapValidated -= PlayGap;
    }

    void PlayGap(GapData gap)
    {
        PlayGapSound();
    }

    public void PlayGapSound()
    {
        source.PlayOneShot(sfxGap);
    }
}
