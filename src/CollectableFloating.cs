/*
 * A pickup that spins and bobs its optional view object each frame, collects itself when a
 * collider tagged Player enters its trigger, and hides the view once collected. It also listens
 * for two broadcasts. A collectable goal reset re-arms it, but only when the goal's ID matches and
 * the save data does not mark that goal completed for the selected level. A goal load marks it
 * collected and hidden when no loaded goal has its collectID, or when the game is in Free mode.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollectableFloating : CollectableObject
{
    /// <summary>
    /// Passed to Rotate as degrees each frame with no deltaTime, so the spin rate follows the frame
    /// rate.
    /// </summary>
    private float rotationSpeed = 1;

    [SerializeField] protected GameObject view;
    [SerializeField] private float bobSpeed;
    [SerializeField] private float bobStrength;

    /// <summary>
    /// Captured in Start, so the bob swings around the view's starting world position.
    /// </summary>
    private Vector3 initialViewPos;
    private void Start()
    {
        if(view != null) 
        { 
            initialViewPos = view.transform.position;
        }
    }
    protected virtual void OnEnable()
    {
        CollectableGoal.onGoalReset += Initialize;
        GoalController.onLoadGoals += GoalsLoaded;
    }
    protected virtual void OnDisable()
    {
        CollectableGoal.onGoalReset -= Initialize;
        GoalController.onLoadGoals -= GoalsLoaded;
    }

    private void Update()
    {
        if(view != null)
        {
            Float();
        }
    }
    private void Float()
    {
        //the view object is only passed through the float if it exists (used for the hidden stats that have no model)
        view.transform.Rotate(Vector3.up, rotationSpeed);
        // The sine gives -1 to 1, scaled by bobStrength; for example, bobStrength 0.5 keeps the
        // view within half a unit above or below its start.
        view.transform.position = initialViewPos + new Vector3(0, Mathf.Sin(Time.time * bobSpeed) * bobStrength, 0);
    }

    private void OnTriggerEnter(Collider other)
    {
        // The collected check stops a second trigger entry from counting the same pickup again.
        if (!collected && (other.tag == "Player"))
        {
            Collect();
        }
    }

    protected override void Collect()
    {
        base.Collect();
        if (view != null)
        {
            view.SetActive(false);
        }
    }
    protected virtual void Initialize(CollectableGoal goal)
    {
        if (goal.goalID == collectID && !GameManager.Instance.saver.IsGoalCompleted(goal, GameManager.Instance.selectedLevel.LevelID))
        {
            collected = false;
            if (view != null)
            {
                view.SetActive(true);
            }
        }
    }
    private void GoalsLoaded(List<Goal> goals)
    {
        bool hasGoal = false;
        foreach(Goal goal in goals)
        {
            if(goal.goalID == collectID) 
            {
                hasGoal = true;
            }
        }

        // Free mode hides every floating pickup whatever goals were loaded.
        if(!hasGoal || GameManager.Instance.gameMode == GameManager.GameMode.Free)
        {
            collected = true;
            if (view != null)
            {
                view.SetActive(false);
            }
        }
    }
}
