/*
 * A floating pickup that stands for one of five letters. Collecting it also raises
 * onLetterCollected with itself, and a LetterGoal reset with a matching goalID re-arms it and
 * shows its view.
 */
using System;
using UnityEngine;

public class CollectableLetter : CollectableFloating
{
    /// <summary>
    /// Indexes LetterGoal.lettersCollected, which has five slots, hence the 0 to 4 range.
    /// </summary>
    [Range(0, 4)]public int letterID;

    public static event Action<CollectableLetter> onLetterCollected;
    protected override void OnEnable()
    {
        // Keeps the base subscriptions to collectable goal resets and goal loads alongside the
        // letter reset.
        base.OnEnable();

        LetterGoal.onGoalReset += InitializeLetter;
    }
    protected override void OnDisable()
    {
        base.OnDisable();

        LetterGoal.onGoalReset -= InitializeLetter;
    }
    protected override void Collect()
    {
        base.Collect();
        onLetterCollected.Invoke(this);
    }
    protected void InitializeLetter(LetterGoal goal)
    {
        if (goal.goalID == collectID)
        {
            collected = false;
            view.SetActive(true);
        }
    }
}
