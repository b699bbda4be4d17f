/*
 * When a collider carrying BallScoreTrigger enters the hoop, raises OnBasketballScored for any
 * listeners and unlocks the basketball achievement.
 */
using UnityEngine;

public class HoopTrigger : MonoBehaviour
{
	public static event System.Action OnBasketballScored;

	private void OnTriggerEnter(Collider other)
	{
		if(other.GetComponent<BallScoreTrigger>())
		{
			if(OnBasketballScored!=null) OnBasketballScored();
            GameManager.Instance.steam.UnlockAchievement(SteamAchievements.Achievement.ACH_BASKETBALL);
        }
	}
}
