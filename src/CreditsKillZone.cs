using UnityEngine;

public class CreditsKillZone : MonoBehaviour
{
	//you die if you hit the handical barrier
	private void OnTriggerEnter(Collider other)
	{
		// Only the player, identified by a MovementController, ends the game and returns to the
		// menu.
		if(other.GetComponent<MovementController>() != null) {
			GameManager.Instance.EndGame(false);
			GameManager.Instance.DoVibration(0, 0.5f, 0.3f);
			GameManager.Instance.ReturnToMenu();
		}
	}
}
