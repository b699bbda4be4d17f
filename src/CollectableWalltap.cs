/*
 * A pickup collected not by touch but when a WallplantTrigger fires with an ID equal to walltapID,
 * and only while it is not yet collected. A collectable goal reset with a matching goalID re-arms
 * it, unless the save data marks that goal completed for the selected level. It has no view to
 * show or hide.
 */
using UnityEngine;

public class CollectableWalltap : CollectableObject
{
    [SerializeField] private string walltapID;

    protected void OnEnable()
    {
        CollectableGoal.onGoalReset += Initialize;
        WallplantTrigger.onTriggered += ValidateGoalCollect;
    }
    protected void OnDisable()
    {
        CollectableGoal.onGoalReset -= Initialize;
        WallplantTrigger.onTriggered -= ValidateGoalCollect;
    }

    private void ValidateGoalCollect(string triggerID)
    {
        if (triggerID == walltapID && !collected)
        {
            Collect();
        }
    }

    protected override void Collect()
    {
        base.Collect();
    }
    protected void Initialize(CollectableGoal goal)
    {
        if (goal.goalID == collectID && !GameManager.Instance.saver.IsGoalCompleted(goal, GameManager.Instance.selectedLevel.LevelID))
        {
            collected = false;
        }
    }
}
