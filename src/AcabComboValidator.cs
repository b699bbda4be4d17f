/*
 * Tracks whether two configured gaps were both cleared within one combo, and unlocks an
 * achievement when that combo lands. Gap validations set the flags and a bail clears them. A
 * landing either unlocks the achievement and destroys this object, or clears the flags, so both
 * gaps must fall between the same pair of combo events.
 */
using UnityEngine;

public class AcabComboValidator : MonoBehaviour
{
    [SerializeField]
    GapData acabGap;
    [SerializeField]
    GapData ftpGap;

    bool acabDone;
    bool ftpDone;

    private void OnEnable()
    {
        GapController.onGapValidated += ValidateGap;
        ComboController.onComboLanded += ValidateAchievement;
        ComboController.onComboBailed += ResetValidator;
    }

    private void OnDisable()
    {
        GapController.onGapValidated -= ValidateGap;
        ComboController.onComboLanded -= ValidateAchievement;
        ComboController.onComboBailed -= ResetValidator;
    }

    void ResetValidator()
    {
        acabDone = false;
        ftpDone = false;
    }

    void ValidateGap(GapData gap)
    {
        // This returns early, so if both fields hold the same asset, only acabDone is ever set.
        if (gap == acabGap)
          {
            acabDone = true;
            return;
          }
          if (gap == ftpGap)
          {
            ftpDone = true;
          }
    }

    void ValidateAchievement()
    {
        if (acabDone && ftpDone)
        {
          GameManager.Instance.steam.UnlockAchievement(SteamAchievements.Achievement.ACH_ACAB);
          GameObject.Destroy(gameObject);
        } else
        {
          ResetValidator();
        }
    }
}
