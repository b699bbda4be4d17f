using UnityEngine;

/// <summary>
/// Enters only through CheckpointGrinded; physics triggers are suppressed.
/// </summary>
public class GrindableGapCheckpoint : GapCheckpoint
{
    public void CheckpointGrinded()
    {
        CheckpointEntered();
    }

    /// <summary>
    /// The empty override stops base trigger entry from counting this checkpoint.
    /// </summary>
    protected override void OnTriggerEnter(Collider other)
    {
        //do not respond to OnTrigger, respond the OnGrind.
    }
    private void OnDrawGizmos()
    {
       
    }
}
