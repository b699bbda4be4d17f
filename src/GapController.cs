using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tracks gaps the player has started, keyed by gap id, and advances each one checkpoint at a time
/// until an end point validates it.
/// </summary>
public class GapController : MonoBehaviour
{
    private Dictionary<int, Gap> activeGaps;

    private List<Gap> ValidatedGaps;

    [SerializeField] private SMSData firstGapSMS;

    //start gap events here
    public static event Action<GapData> onGapCompleted;
    public static event Action<GapData> onGapValidated;


    private void Awake()
    {
        activeGaps = new Dictionary<int, Gap>();
    }
    private void OnEnable()
    {
        GapCheckpoint.onGapCheckpointEntered += HandleCheckpointEntry;
        GapCheckpoint.onGapCheckpointExited += HandleCheckpointExit;
        MovementController.onMoveStateChanged += HandleStateChange;
        GapTrigger.onGapTriggerFired += HandleGapTriggered;
    }
    private void OnDisable()
    {
        GapCheckpoint.onGapCheckpointEntered -= HandleCheckpointEntry;
        GapCheckpoint.onGapCheckpointExited -= HandleCheckpointExit;
        MovementController.onMoveStateChanged -= HandleStateChange;
        GapTrigger.onGapTriggerFired -= HandleGapTriggered;
    }
    /// <summary>
    /// A gap only advances when the new checkpoint's ID is exactly one step along its direction
    /// from its current checkpoint, so checkpoints hit out of order are ignored.
    /// </summary>
    private void ValidateGap(Gap activeGap, GapCheckpoint newCheckpoint)
    {
        //if they've hit the right checkpoint for that gap, move the gap's reference to their current checkpoint
        if (activeGap.currentCheckpoint.checkpointID == newCheckpoint.checkpointID - activeGap.gapDirection)
        {

            //if they hit an end point, remove the gap
            if (newCheckpoint.isEndPoint)
            {
                //run gap validated event
                onGapValidated?.Invoke(activeGap.data);

                //remove validated gaps
                activeGaps.Remove(activeGap.data.id);
                // Returning right after Remove keeps the gap from having its checkpoint updated
                // after it has left the dictionary.
                return;
            }
            else
                activeGap.currentCheckpoint = newCheckpoint;
        }
    }
    /// <summary>
    /// Raises onGapCompleted with no null check, so this throws if nothing is subscribed.
    /// </summary>
    public void CompleteGap(Gap gap)
    {
        //run gap completed event
        onGapCompleted(gap.data);
        //send out gap related SMS messages if conditions are met
        if (GameManager.Instance.saver.CurrentGeneralLevelData.gaps.Count == GameManager.Instance.selectedLevel.Gaps.Length)
        {
            // Fires when the level's saved gap count equals the number of gaps the level defines.
            GameManager.Instance.sms.SendSMSMessage(GameManager.Instance.selectedLevel.AllGapsSMS);
        }
        //are you my type of gap? SMS (if this is the first completed gap)
        if (GameManager.Instance.saver.CurrentGameData.gaps.Count == 1)
        {
            // A saved gap count of exactly one across the whole game is taken to mean this is the
            // player's first completed gap.
            GameManager.Instance.sms.SendSMSMessage(firstGapSMS);
        }
        
    }
    /// <summary>
    /// A checkpoint that is not a start point and has no active gap for its id is ignored.
    /// </summary>
    private void HandleCheckpointEntry(GapData gapData, GapCheckpoint checkpoint)
    {
        //if the player has hit an active gap and it's the next checkpoint, call validate gap
        if (activeGaps.TryGetValue(gapData.id, out var activeGap))
        {
            ValidateGap(activeGap, checkpoint);
        }
        //otherwise, add it to the active gap list and assign it (the opposite to whichever checkpoint they hit)
        else if (checkpoint.isStartPoint)
        {
            // Starting from checkpoint 0 walks the IDs upward (+1); starting from any other start
            // point walks them downward (-1).
            int gapDir = checkpoint.checkpointID == 0 ? 1 : -1;
            activeGaps.Add(gapData.id, new Gap(gapData, checkpoint, gapDir));
        }
    }
    private void HandleCheckpointExit(MovementController.MoveStates newState)
    {
        if (activeGaps.Count > 0)
        {
            //run through all active gaps, check to see if the player has one of this gap's cancel states
            foreach(KeyValuePair<int, Gap> checkedGap in activeGaps)
            {
                //return if the exit cancels a gap
                if (checkedGap.Value.data.cancelStates.Contains(newState))
                {
                    //remove canceled gaps
                    activeGaps.Remove(checkedGap.Key);
                    // Returning straight after Remove avoids changing the dictionary while it is
                    // being enumerated, so only the first matching gap is cancelled per event.
                    return;
                }
            }
        }
    }
    private void HandleStateChange(MovementController.MoveStates newState)
    {
        if (activeGaps.Count > 0)
        {
            //run through all active gaps, check to see if the player has one of this gap's cancel states
            foreach(KeyValuePair<int, Gap> checkedGap in activeGaps)
            {
                //return if the exit cancels a gap
                if (checkedGap.Value.data.cancelStates.Contains(newState))
                {
                    //remove canceled gaps
                    activeGaps.Remove(checkedGap.Key);
                    // Same rule as for checkpoint exits: one cancelled gap per state change, then
                    // return before enumeration continues.
                    return;
                }
            }
        }
    }
    /// <summary>
    /// Triggers skip the checkpoint sequence and validate their gap straight away.
    /// </summary>
    private void HandleGapTriggered(GapData gap)
    {
        onGapValidated?.Invoke(gap);
    }
}
