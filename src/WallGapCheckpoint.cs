using UnityEngine;

/// <summary>
/// A wall-tap checkpoint that counts only when CheckpointTapped is called.
/// </summary>
public class WallGapCheckpoint : GapCheckpoint
{
    public void CheckpointTapped()
    {
        CheckpointEntered();
    }

    /// <summary>
    /// Left empty so that passing through the collider without a tap does not enter the checkpoint.
    /// </summary>
    protected override void OnTriggerEnter(Collider other)
    {
        //do not respond to OnTrigger, respond the OnTapped.
    }
    private void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position + Vector3.up * 0.25f, "GapCheckpoint Gizmo.png", true);
    }
}
