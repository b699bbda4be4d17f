using UnityEngine;
using System;

/// <summary>
/// Fires its ID once when a coasting player stays inside it, then waits for a game restart.
/// </summary>
public class CoastTrigger : MonoBehaviour
{
    public static event Action<string> onTriggered;

    bool triggered;
    [SerializeField]
    string triggerID;

    private void OnEnable()
    {
        GameManager.onRestartGame += Reset;
    }

    private void OnDisable()
    {
        GameManager.onRestartGame -= Reset;
    }

    private void OnTriggerStay(Collider other)
    {
        // return if we already triggered this session
        if (triggered) return;

        // Searches parents so a collider on any child of the player counts.
        MovementController mc = other.GetComponentInParent<MovementController>();
        if (mc != null && mc.movState == MovementController.MoveStates.Coasting)
        {
            Trigger();
        }
    }

    /// <summary>
    /// Called when the player performs an action that's allows them to progress.
    /// </summary>
    public void Trigger()
    {
        if (onTriggered != null)
        {
            onTriggered(triggerID);
        }

        // Set after the event, so listeners that read this trigger during the event still see it
        // untriggered.
        triggered = true;
    }

    public void Reset()
    {
        triggered = false;
    }
}
