using System;
using UnityEngine;

/// <summary>
/// Tutorial trigger: Fire raises onTriggerFired with this trigger's ID, which TutorialGate and
/// TutorialArrow hear.
/// </summary>
public class Trigger : MonoBehaviour
{
    /// <summary>
    /// Static, so every listener hears every trigger and filters by ID itself.
    /// </summary>
    public static event Action<string> onTriggerFired;

    [SerializeField]
    string triggerID;

    public void Fire()
    {
        if (onTriggerFired != null)
        {
            onTriggerFired(triggerID);
        }
    }
}
