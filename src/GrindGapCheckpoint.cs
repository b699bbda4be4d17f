using UnityEngine;

/// <summary>
/// A grind-only checkpoint: it counts when CheckpointGrinded is called, never on collider overlap.
/// </summary>
public class GrindGapCheckpoint : GapCheckpoint
{
    public void CheckpointGrinded()
    {
            CheckpointEntered();
    }

    /// <summary>
    /// Left empty so that riding through the collider without grinding does not enter the
    /// checkpoint.
    /// </summary>
    protected override void OnTriggerEnter(Collider other)
    {
        //do not respond to OnTrigger, respond the OnGrind.
    }
    private void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position + Vector3.up * 1.0f, "GrindGapCheckpoint Gizmo.png", true);
    }
}
