/*
 * Collected when a GrindTrigger fires with an ID equal to goalID, at most once until reset. A
 * resetting CollectableGoal makes it collectable again only if that goal's ID equals collectID and
 * the save data doesn't mark the goal completed in the selected level.
 */
using UnityEngine;

public class CollectableGrind : CollectableObject
{
    [SerializeField]
    private string goalID;

    protected void OnEnable()
    {
        CollectableGoal.onGoalReset += Initialize;
        GrindTrigger.onTriggered += ValidateGoalCollect;
    }

    protected void OnDisable()
    {
        CollectableGoal.onGoalReset -= Initialize;
        GrindTrigger.onTriggered -= ValidateGoalCollect;
    }

    void ValidateGoalCollect(string triggerID)
    {
        if (triggerID == goalID && collected == false)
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
        if (goal.goalID == collectID && GameManager.Instance.saver.IsGoalCompleted(goal, GameManager.Instance.selectedLevel.LevelID) == false)
        {
            collected = false;
        }
    }
}
