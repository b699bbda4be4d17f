/*
 * Plays a room's environment sounds only while the player is inside its trigger: entering resumes
 * them and leaving pauses them. When the game starts or restarts, every sound is paused and then
 * resumed if playerInTrigger is still set. This way a restart keeps the room's sounds matched to
 * where the player was last detected.
 */
using UnityEngine;
using UnityEngine.Audio;

public class RoomSFXTrigger : MonoBehaviour
{
    [SerializeField]
    EnvironmentSFX[] soundsInRoom;

    bool playerInTrigger;

    /// <summary>
    /// The static events are unsubscribed in OnDisable, so a disabled trigger is no longer called.
    /// </summary>
    void OnEnable()
    {
        GameManager.onStartGame += InitAllSounds;
        GameManager.onRestartGame += InitAllSounds;
    }

    void OnDisable()
    {
        GameManager.onStartGame -= InitAllSounds;
        GameManager.onRestartGame -= InitAllSounds;
    }

    private void OnTriggerEnter(Collider other)
    {

        if (other.GetComponent<PlayerController>())
        {
            playerInTrigger = true;
            ResumeAllSounds();
        }

    } // OnTriggerEnter()

    private void OnTriggerExit(Collider other)
    {

        if (other.GetComponent<PlayerController>())
        {
            playerInTrigger = false;
            PauseAllSounds();
        }

    } // OnTriggerExit()

    private void InitAllSounds()
    {
        foreach (var sound in soundsInRoom)
        {
            sound.Pause();
        }
        UnPauseGame();
    }

    private void PauseAllSounds()
    {
        foreach (var sound in soundsInRoom)
        {
            sound.Pause();
        }
    }

    private void ResumeAllSounds()
    {
        foreach (var sound in soundsInRoom)
        {
            sound.Resume();
        }
    }

    private void UnPauseGame()
    {
        if (playerInTrigger)
        {
            ResumeAllSounds();
        }
    }
}
