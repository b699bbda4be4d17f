/*
 * Plays its sound when the game ends, when a basketball is scored, or when the completed gap
 * equals scoreboardGap. It subscribes to those events only while enabled.
 */
using UnityEngine;

public class ScoreboardSFX : SingleSFX
{
    [SerializeField] private GapData scoreboardGap;

    private void OnEnable() {
        GameManager.onEndGame += PlaySound;
        GapController.onGapCompleted += PlayOnGrind;
        HoopTrigger.OnBasketballScored += PlaySound;
    }

    private void OnDisable() {
        GameManager.onEndGame -= PlaySound;
        GapController.onGapCompleted -= PlayOnGrind;
        HoopTrigger.OnBasketballScored -= PlaySound;
    }

    private void PlayOnGrind(GapData gap) {
        if (gap == scoreboardGap) {
            PlaySound();
        }
    }
}
