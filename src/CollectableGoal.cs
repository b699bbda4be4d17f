/*
 * A goal that counts pickups whose collectID equals its goalID, and is achieved once that count
 * reaches totalCollectables. It listens for every CollectableObject collection and for game
 * restarts. On restart it first broadcasts onGoalReset so matching pickups re-arm, then zeroes the
 * count.
 */
using System;
using UnityEngine;

public class CollectableGoal : Goal
{
    public int totalCollectables;
    public int numCollected;
    public string verb = "collect";


    public static event Action<CollectableGoal> onCollected;
    public static event Action<CollectableGoal> onGoalReset;

    private void OnEnable()
    {
        //subscribe to onCollect event in CollectableObjects
        CollectableObject.onCollected += Collect;

        //reset all orbs on round restart
        GameManager.onRestartGame += ResetGoal;
    }
    private void OnDisable()
    {
        CollectableObject.onCollected -= Collect;

        GameManager.onRestartGame -= ResetGoal;
    }
    public override bool IsAchieved()
    {
        // With totalCollectables at 0, the goal counts as achieved at once.
        return numCollected >= totalCollectables;
    }
    public override void Complete()
    {
        base.Complete();
    }
    public void Collect(CollectableObject collected)
    {
        if(collected.collectID == goalID)
        {
            numCollected++;
            onCollected.Invoke(this);
        }
    }
    public void ResetGoal()
    {
        // Raised before the count is cleared, so handlers still see the old numCollected.
        onGoalReset?.Invoke(this);
        numCollected = 0;
    }
}
