/*
 * After each reward unlock, scans every rider in the current save. It unlocks the all-riders
 * achievement only if none is still locked, and the first locked rider ends the check early.
 */
using System.Collections.Generic;
using UnityEngine;

public class FolksAchievementValidator : MonoBehaviour
{
    private void OnEnable()
    {
        UnlockablesController.onRewardUnlocked += CheckLockedCharacters;
    }

    private void OnDisable()
    {
        UnlockablesController.onRewardUnlocked -= CheckLockedCharacters;
    }

    public void CheckLockedCharacters()
    {
        foreach (KeyValuePair<string, RiderSaveData> rider in GameManager.Instance.saver.CurrentGameData.riders)
        {
            if(rider.Value.riderLocked) return;
        }
        Debug.Log("All riders unlocked");
        GameManager.Instance.steam.UnlockAchievement(SteamAchievements.Achievement.ACH_ALLRIDERS);

    }
}
