using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the current level's goal instances, completes them as they are achieved, and records which
/// ones were completed during the round.
/// </summary>
public class GoalController : MonoBehaviour
{
    /// <summary>
    /// Not used anywhere in this class.
    /// </summary>
    public readonly int totalRiderGoals = 30;
    public readonly int totalCareerGoals = 360;

    public static event Action<List<Goal>> onLoadGoals;

    public List<Goal> activeGoals;
    /// <summary>
    /// Never created in Awake, so it must be assigned in the inspector or adding a completed goal
    /// throws.
    /// </summary>
    public List<Goal> roundCompletedGoals;

    public int lastCollectedClip = -1;

    public GoalSFX sfx;

    private void OnEnable()
    {
        CollectableLetter.onLetterCollected += PlayCollectSound;
        WifiGoal.onWifiCollected += WifiCollected;
        GameManager.onStartGame += ClearCompletedGoals;
    }
    private void OnDisable()
    {
        CollectableLetter.onLetterCollected -= PlayCollectSound;
        WifiGoal.onWifiCollected -= WifiCollected;
        GameManager.onStartGame -= ClearCompletedGoals;
    }
    private void WifiCollected(int clipID)
    {
        sfx.PlayWifiCollect();

        lastCollectedClip = clipID;
        ScreenManager.Instance.Push<PhoneScreen>().SetClip(clipID);
    }
    private void Awake()
    {
        activeGoals = new List<Goal>();
        sfx = GetComponent<GoalSFX>();
    }
    private void Update()
    {
        if (activeGoals.Count != 0)
        {
            foreach (Goal goal in activeGoals)
            {
                if (goal.IsAchieved())
                {
                    goal.Complete();
                    sfx.PlayGoalComplete();
                    roundCompletedGoals.Add(goal);
                    // Breaking right after Remove keeps the list intact during enumeration, so at
                    // most one goal completes per frame.
                    activeGoals.Remove(goal);

                    //break so as to not modify the list while in the foreach
                    break;
                }
            }
        }
    }
    //load all level goals
    public void LoadGoals(Level lvl)
    {
        //clear all goals first to make sure old goals dont get loaded
        ClearGoals();

        if (lvl != null)
        {
            //add all new goal game objects to active goal
            if (lvl.Goals != null && lvl.Goals.Length != 0)
            {
                foreach (Goal g in lvl.Goals)
                {
                    //don't add the goal if you already have it completed
                    if (!GameManager.Instance.saver.IsGoalCompleted(g, lvl.LevelID))
                    {
                        // The instance is stored and initialized, so LetterGoal resets the
                        // instance's array.
                        activeGoals.Add(Instantiate(g));
                        activeGoals[activeGoals.Count - 1].Initialize();
                    }
                }
            }
        }

        // Raised even when the level is null or has no goals, so collectables can hide themselves.
        onLoadGoals?.Invoke(activeGoals);
    }

    public bool IsGoalActive(string goalIDtoCheck)
    {
        foreach (Goal goal in activeGoals)
        {
            if (goal.goalID == goalIDtoCheck) { return true; }
        }
        return false;
    }

    public void ClearGoals()
    {
        //clear all loaded goals (used for restart level once levels are full 3d scenes)
        foreach (Goal goal in activeGoals)
        {
            // Unity's overloaded null check skips goals that have already been destroyed.
            if (goal != null && goal.gameObject != null) { Destroy(goal.gameObject); }
        }

        activeGoals.Clear();
    }

    private void ClearCompletedGoals()
    {
        //clear all loaded goals on restart
        foreach (Goal goal in roundCompletedGoals)
        {
            if (goal != null && goal.gameObject != null) { Destroy(goal.gameObject); }
        }

        roundCompletedGoals.Clear();
    }
    public void CompleteActiveGoals()
    {

        foreach (Goal goal in activeGoals)
        {
            // Force-completes only the goals not yet achieved; goals already achieved are left to
            // Update.
            if (goal != null && goal.gameObject != null && !goal.IsAchieved()) { goal.Complete(); }
        }

    }
    public void PlayCollectSound(CollectableLetter letter)
    {
        sfx.PlayGoalCollect();
    }
}
