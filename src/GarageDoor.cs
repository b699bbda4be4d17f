/*
 * A door that toggles open and shut each time a WallplantTrigger fires with its doorID, setting an
 * Animator bool and playing an open or close sound. When an associated goal ID is set, a game
 * restart closes the door if it is open and that goal is still active. That restart also fires the
 * animator's reset trigger and stops the door sound.
 */
using UnityEngine;

public class GarageDoor : MonoBehaviour
{
    private Animator anim;

    [SerializeField] private string doorID;
    /// <summary>
    /// Serialized starting state that ToggleDoor flips, so a door placed open closes on its first
    /// trigger.
    /// </summary>
    [SerializeField] private bool open;

    private DoorSFX doorSFX;
    private EnvironmentSFX doorRainSFX;

    //reference to goal so we can close door when we leave
    //yeah i know it's a goal
    //i named it improperly :(
    [SerializeField] private string associatedGoalID;
    private void Awake()
    {
        anim = GetComponent<Animator>();

        doorSFX = GetComponentInChildren<DoorSFX>();
        doorRainSFX = GetComponentInChildren<EnvironmentSFX>();
    }
    private void OnEnable()
    {
        WallplantTrigger.onTriggered += TriggerDoor;
        if(associatedGoalID != null)
        {
            GameManager.onRestartGame += OnRoundRestart;
        }
    }
    private void OnDisable()
    {
        WallplantTrigger.onTriggered -= TriggerDoor;
        if(associatedGoalID != null)
        {
            GameManager.onRestartGame -= OnRoundRestart;
        }
    }
    private void TriggerDoor(string triggerID)
    {
        if(triggerID == doorID)
        {
            ToggleDoor();
        }
    }
    /// <summary>
    /// Only ever closes the door; a door that is already shut, or whose goal is completed or not
    /// loaded, stays as it is.
    /// </summary>
    private void OnRoundRestart()
    {
        if(associatedGoalID != null)
        {
            //close if goal is open and active
            if(open && GameManager.Instance.gc.IsGoalActive(associatedGoalID))
            {
                open = false;
                anim.SetBool("open", open);

                anim.SetTrigger("reset");

                doorSFX.StopSound();
            }
        }
    }
    private void ToggleDoor()
    {
        // State flips before the sound is chosen, so the sound matches the new state.
        open = !open;
        if (anim != null)
        {
            anim.SetBool("open", open);
        }

        if (open)
        {
            doorSFX.PlayDoorOpen();
        }
        else
        {
            doorSFX.PlayDoorClose();
        }
    }
}
