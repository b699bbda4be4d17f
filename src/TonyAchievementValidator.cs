/*
 * Unlocks the Tony achievement when a combo that included a committed Tony spin lands. The spin
 * event sets the flag, and a bail clears it.
 */
using UnityEngine;

public class TonyAchievementValidator : MonoBehaviour
{
    private bool tonySpun;

    private void OnEnable()
    {
        ComboController.onTonySpinCommitted += MarkTonySpun;
        ComboController.onComboLanded += ValidateTonyAchievement;
        ComboController.onComboBailed += ResetValidator;
    }

    private void OnDisable()
    {
        ComboController.onTonySpinCommitted -= MarkTonySpun;
        ComboController.onComboLanded -= ValidateTonyAchievement;
        ComboController.onComboBailed -= ResetValidator;
    }

    private void MarkTonySpun()
    {
        tonySpun = true;
    }

    private void ResetValidator()
    {
        tonySpun = false;
    }

    /// <summary>
    /// tonySpun is not cleared after a landing, so once set it stays true until a bail.
    /// </summary>
    private void ValidateTonyAchievement()
    {
        if(tonySpun)
        {
            GameManager.Instance.steam.UnlockAchievement(SteamAchievements.Achievement.ACH_TONY);
        }
    }
}
