/*
 * Counts bails in a Steam stat. Each bailed combo reads the count, adds one, writes it back and
 * stores it; nothing happens if Steam did not initialize.
 */
using Steamworks;
using UnityEngine;

public class BailAchievementValidator : MonoBehaviour
{
    private void OnEnable()
    {
        ComboController.onComboBailed += IterateBailStat;
    }

    private void OnDisable()
    {
        ComboController.onComboBailed -= IterateBailStat;
    }

    public void IterateBailStat()
    {
        if (!SteamManager.Initialized) return;

        int bails;
        SteamUserStats.GetStat("STAT_BAILS", out bails);
		  bails++;
        SteamUserStats.SetStat("STAT_BAILS", bails);
        SteamUserStats.StoreStats();
    }
}
