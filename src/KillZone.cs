/*
 * When a collider carrying a MovementController enters, respawns the player at spawn, plays the
 * kill sound, calls DoVibration and raises onKillPlayer with a random message. Random.Range with
 * int bounds excludes the top, so three messages give an index from 0 to 2.
 */
using UnityEngine;

public class KillZone : MonoBehaviour
{
    public SpawnPoint spawn;

    [SerializeField] private string[] killMessages;

    public static event System.Action<string> onKillPlayer;

    void OnTriggerEnter(Collider other)
    {
        MovementController movController = other.GetComponent<MovementController>();

        if (movController != null)
        {
            movController.Respawn(spawn, false);
            GameManager.Instance.sfx.PlayKillMessage();
            GameManager.Instance.DoVibration(0, 0.5f, 0.3f);
            
            // An empty array has no message to show.
            if (killMessages != null && killMessages.Length > 0)
                onKillPlayer?.Invoke(killMessages[Random.Range(0, killMessages.Length)]);
        }
    }
}
