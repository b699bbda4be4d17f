/*
 * Wraps Steamworks achievements. It keeps a table of Achievement_t entries indexed by the
 * Achievement enum. Unlocking sets an achievement in Steam under the enum member's name and then
 * stores stats. Update pumps SteamAPI.RunCallbacks, which is what delivers the store confirmation
 * to OnAchievementStored for logging. Every entry point returns early when SteamManager is not
 * initialized, so each call does nothing in that case.
 */
using UnityEngine;
using Steamworks;

public class SteamAchievements : MonoBehaviour
{
    public enum Achievement : int
    {
        ACH_ACAB,
        ACH_BASKETBALL,
        ACH_FEEDDUCKS,
        ACH_CHEATER,
        ACH_OVERTIME,
        ACH_ALLRIDERS,
        ACH_BALLSOFF,
        ACH_COMBO,
        ACH_TONY,
        ACH_NICE,
    };

    /// <summary>
    /// Entries follow the enum's order because UnlockAchievement indexes this array by the enum's
    /// int value; reordering either one mismatches the lookup.
    /// </summary>
    private Achievement_t[] m_Achievements = new Achievement_t[] {
        new Achievement_t(Achievement.ACH_ACAB, "ACAB", "Land an anti-cop combo"),
        new Achievement_t(Achievement.ACH_BASKETBALL, "Basket Baller", "Score a basket"),
        new Achievement_t(Achievement.ACH_FEEDDUCKS, "Feed the Ducks", "Feed the hungry ducks some tasty pastries"),
        new Achievement_t(Achievement.ACH_CHEATER, "CHEATER!!", "Enter a cheat code"),
        new Achievement_t(Achievement.ACH_OVERTIME, "Once Over", "Keep a combo going for more than one minute overtime"),
        new Achievement_t(Achievement.ACH_ALLRIDERS, "That's all the folks!", "Unlock every playable rider"),
        new Achievement_t(Achievement.ACH_BALLSOFF, "Balls Off", "Get every ball down from the school roof"),
        new Achievement_t(Achievement.ACH_COMBO, "Combo Millionaire", "Land a 1 million point combo"),
        new Achievement_t(Achievement.ACH_TONY, "Just Like Tony", "Land a 900 degree twist"),
        new Achievement_t(Achievement.ACH_NICE, "Nice", "Bail 69 times")
    };

    /// <summary>
    /// Built in OnEnable from the running app ID and compared with incoming callbacks, so only
    /// results for this game are logged.
    /// </summary>
    private CGameID m_GameID;

    protected Callback<UserAchievementStored_t> m_UserAchievementStored;

    private int numBails;

    public class Achievement_t
    {
        public Achievement m_eAchievementID;
        public string m_strName;
        public string m_strDescription;
        public bool m_bAchieved;

        public Achievement_t(Achievement achievementID, string name, string desc)
        {
            m_eAchievementID = achievementID;
            m_strName = name;
            m_strDescription = desc;
            m_bAchieved = false;
        }
    }

    private void OnEnable()
    {
        if (!SteamManager.Initialized)
        {
            return;
        }

        m_GameID = new CGameID(SteamUtils.GetAppID());

        m_UserAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);
    }

    private void Update()
    {
        if (!SteamManager.Initialized)
        {
            return;
        }

        SteamAPI.RunCallbacks();
    }

    public void UnlockAchievement(Achievement achievementID)
    {
        if (!SteamManager.Initialized)
        {
            return;
        }

        // The enum value must be a valid index into m_Achievements; the null check below only
        // covers an empty slot.
        Achievement_t achievement = m_Achievements[(int)achievementID];

        if (achievement == null)
            return;

        UnlockAchievement(achievement);
    }

    public void UnlockAchievement(Achievement_t achievement)
    {
        if (!SteamManager.Initialized)
        {
            return;
        }

        achievement.m_bAchieved = true;

        // The enum member's name, for example "ACH_TONY", is the API name sent to Steam, so the
        // names must match the achievement IDs set up for the app.
        SteamUserStats.SetAchievement(achievement.m_eAchievementID.ToString());
        // StoreStats uploads the change, and the result arrives later as a UserAchievementStored_t
        // callback.
        SteamUserStats.StoreStats();
    }

    private void OnAchievementStored(UserAchievementStored_t pCallback)
    {
        if (!SteamManager.Initialized)
        {
            return;
        }

        if ((ulong)m_GameID == pCallback.m_nGameID)
        {
            // A max progress of zero means a full unlock rather than a progress update.
            if (pCallback.m_nMaxProgress == 0)
            {
                Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
            }
            else
            {
                Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" + pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
            }
        }
    }
}
