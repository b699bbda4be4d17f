/*
 * Unlocks the configured Steam achievement each time a collider carrying a MovementController
 * enters this trigger, including repeat entries.
 */
using UnityEngine;

public class AchievementTrigger : MonoBehaviour
{
    [SerializeField]
    SteamAchievements.Achievement achievementToUnlock;

    void UnlockAchievement()
    {
        GameManager.Instance.steam.UnlockAchievement(achievementToUnlock);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<MovementController>() != null)
        {
            UnlockAchievement();
        }
    }
}
