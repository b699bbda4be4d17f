/*
 * Counts Trigger events whose ID contains this gate's triggerID; when numRequired is reached it
 * toggles areas, moves the "Restart_Start" spawn point to the checkpoint and destroys itself,
 * which unsubscribes it.
 */
using System;
using UnityEngine;

public class TutorialGate : MonoBehaviour {
    [SerializeField]
    string triggerID;
    [SerializeField]
    int numRequired = 4;
    int numTriggered;
    ObjectToggler toggler;
    SpawnPoint restart;
    [SerializeField]
    Transform checkpoint;
    private void OnEnable() {
        toggler = GetComponent<ObjectToggler>();
        Trigger.onTriggerFired += TutorialTriggered;
    }
    private void OnDisable()
    {
        Trigger.onTriggerFired -= TutorialTriggered;
    }
    void TutorialTriggered(string triggerID) {
        // This is a substring match, so one triggerID can catch several trigger IDs; with
        // numRequired 4, the fourth match opens the gate.
        if (this.triggerID != null && triggerID.Contains(this.triggerID))
        {
            numTriggered++;
        }
        if (numTriggered >= numRequired) {
            if (toggler != null) {
                toggler.ToggleAreas();
            }
            restart = GameObject.Find("Restart_Start").GetComponent<SpawnPoint>();
            restart.transform.position = checkpoint.position;
            restart.transform.rotation = checkpoint.rotation;
            Destroy(gameObject);
        }
    }
}
