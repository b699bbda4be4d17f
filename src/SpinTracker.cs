/*
 * Counts rotation in half turns of 180 degrees for a TrickController. AddSpin accumulates degrees
 * and reports each completed half turn. LandSpin credits a nearly finished half turn, rates how
 * cleanly the rotation ended and clears the state. Static events announce each half turn and each
 * perfect or sketchy landing.
 */
using UnityEngine;
using System;

public class SpinTracker
{
    TrickController tc;
    public float currentSpin;
    float spinThreshold = 180f;
    float spinTolerance = 20f;
    float perfectTolerance = 3f;
    float sketchyTolerance = 35f;
    int spins = 0;

    public static event Action onTwistIterated;

    public static event Action onPerfectTwist;

    public static event Action onSketchyTwist;

    public SpinTracker(TrickController trickController)
    {
        tc = trickController;
    }

    public void AddSpin(float degrees)
    {
        currentSpin += degrees;
        CheckSpin();
    }

    public void LandSpin()
    {
        // A landing up to 20 degrees short of a half turn still counts: 165 degrees credits one
        // more.
        if (spinThreshold - Mathf.Abs(currentSpin) <= spinTolerance)
        {
            tc.IterateSpin(1);
        }
        CleanlinessCheck();
        spins = 0;
        currentSpin = 0f;
    }

    //handle bonus flavor text for twists that were extra clean/sketchy
    public void CleanlinessCheck()
    {
        float twistRemainder;
        // Rated only after a completed half turn or a rotation past 145 degrees. The remainder
        // within a half turn is perfect below 3 or above 177 and sketchy between 35 and 145, so
        // 178 is perfect and 90 is sketchy.
        if(Mathf.Abs(currentSpin) > spinThreshold - sketchyTolerance || spins > 0)
        {
            twistRemainder = Mathf.Abs(currentSpin) % spinThreshold;
            if(twistRemainder < perfectTolerance || twistRemainder > spinThreshold - perfectTolerance)
            {
                if (onPerfectTwist != null)
                    onPerfectTwist();
            }
            if(twistRemainder > sketchyTolerance && twistRemainder < spinThreshold - sketchyTolerance)
            {
                if (onSketchyTwist != null)
                    onSketchyTwist();
            }
        }
    }

    public void ResetSpin()
    {
        currentSpin = 0f;
    }

    private void CheckSpin()
    {
        if (Mathf.Abs(currentSpin) > spinThreshold)
        {
            tc.IterateSpin(1);
            spins++;
            if (onTwistIterated != null)
                onTwistIterated();
            // Removes one half turn but keeps the direction, so 190 leaves 10 and -200 leaves -20;
            // each AddSpin call removes at most one.
            currentSpin = Mathf.Sign(currentSpin) * (Mathf.Abs(currentSpin) - spinThreshold);
        }
    }
}
