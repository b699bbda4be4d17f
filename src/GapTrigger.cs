/*
 * Fire broadcasts the assigned GapData so a gap can be validated directly, and an editor gizmo
 * icon is drawn 1.5 units above the object.
 */
using System;
using UnityEngine;

public class GapTrigger : MonoBehaviour
{
    [SerializeField] public GapData gap;

    public static event Action<GapData> onGapTriggerFired;

    public void Fire()
    {
        onGapTriggerFired?.Invoke(gap);
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position + Vector3.up * 1.5f, "GapCheckpoint Gizmo.png", true);
    }
}
