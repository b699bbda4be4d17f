/*
 * Fires once when the player is grinding inside its trigger volume, raising the static onTriggered
 * event with its ID and firing any GapTrigger on the same object. GameManager's restart event
 * clears the latch so it can fire again.
 */
using UnityEngine;

public class GrindTrigger : MonoBehaviour
{
    private bool triggered;

    [SerializeField] private string triggerID;

    public static event System.Action<string> onTriggered;

    void OnEnable()
    {
        GameManager.onRestartGame += Reset;
    }

    void OnDisable()
    {
        GameManager.onRestartGame -= Reset;
    }

    /// <summary>
    /// Uses Stay rather than Enter, so a player who starts grinding while already inside the volume
    /// still sets it off.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (!triggered && other.GetComponentInParent<MovementController>() is MovementController mc)
        {
            // If the player is grinding when it hits the trigger, activate the trigger.
            if (mc.movState == MovementController.MoveStates.Grinding) Trigger();
        }
    }

    public void Trigger()
    {
        onTriggered?.Invoke(triggerID);

        if (GetComponent<GapTrigger>() is GapTrigger gapTrigger)
        {
            gapTrigger.Fire();
        }

        triggered = true;
    }

    public void Reset()
    {
        triggered = false;
    }
}
