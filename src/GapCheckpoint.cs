using UnityEngine;

//the checkpoint class hold specific data
//as well as position.
//and is a trigger for the gap to update (from the latest checkpoint...)
public class GapCheckpoint : MonoBehaviour
{
    //the gap that the checkpoint belongs to
    [SerializeField]
    public GapData gap;
    //checkpoint unique number
    [SerializeField]
    public int checkpointID;

    //a startpoint of a gap (requirements are set in the GapData)
    //but for instance, in Bots vs humans, you need to start the gap off a rim at a gap
    [SerializeField]
    public bool isStartPoint;
    //the end of the gap, the final checkpoint (required)
    [SerializeField]
    public bool isEndPoint;


    /// <summary>
    /// Static, so one handler hears every checkpoint and gets the gap and the checkpoint from each
    /// event.
    /// </summary>
    public static event System.Action<GapData, GapCheckpoint> onGapCheckpointEntered;
    /// <summary>
    /// Exit sends only the rider's movement state, not which checkpoint was left.
    /// </summary>
    public static event System.Action<MovementController.MoveStates> onGapCheckpointExited;
    protected void CheckpointEntered()
    {
        if (onGapCheckpointEntered != null)
        {
            onGapCheckpointEntered(gap, this);
        }
    }

    protected virtual void OnTriggerEnter(Collider other)
    {
        // Only objects that carry a MovementController fire the event, so other colliders pass
        // through.
        if (other.GetComponent<MovementController>() != null)
        {
            if (onGapCheckpointEntered != null)
            {
                onGapCheckpointEntered(gap, this);
            }
        }
    }

    protected virtual void OnTriggerExit(Collider other)
    {
        MovementController mc = other.GetComponent<MovementController>();
        if (mc!=null)
        {
            if (onGapCheckpointExited != null)
            {
                onGapCheckpointExited(mc.movState);
            }
        }
    }

    //checkpoint gizmos
    void OnDrawGizmos()
    {
        // Reads the icon from the project's Gizmos folder. It is drawn a quarter unit up so it
        // does not sit inside the floor.
        Gizmos.DrawIcon(transform.position + Vector3.up * 0.25f,"GapCheckpoint Gizmo.png",true);
    }
}
