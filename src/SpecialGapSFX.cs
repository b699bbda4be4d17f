/*
 * Adds a filter to RandomSFX so that it plays a random clip only when the gap validated by
 * GapController is the one assigned in the inspector. It listens only while enabled.
 */
using UnityEngine;
public class SpecialGapSFX : RandomSFX
{
    [SerializeField] GapData gap;

    void OnEnable()
    {
        GapController.onGapValidated += PlayGap;
    }

    void OnDisable()
    {
        GapController.onGapValidated -= PlayGap;
    }

    void PlayGap(GapData validatedGap)
    {
        // Compares by reference, so only that exact GapData asset matches.
        if(validatedGap==gap)
        {
            PlaySFX();
        }
    }
}
