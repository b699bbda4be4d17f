/*
 * Trigger broadcasts triggerID on a static event for listeners to match.
 */
using System;
using UnityEngine;

public class WallplantTrigger : MonoBehaviour {
    [SerializeField]
    string triggerID;
    public static event Action<string> onTriggered;
    public void Trigger() {
        if (onTriggered != null)
        {
            onTriggered(triggerID);
        }
    }
}
