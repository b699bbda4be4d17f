using UnityEngine;
using System;

/// <summary>
/// The base for level goals; GoalController checks IsAchieved every frame and calls Complete once.
/// </summary>
public abstract class Goal : MonoBehaviour
{
    public static event Action<Goal> onComplete;
    public static event Action onGoalCompleted;
    public bool secret;
    public string description;
    public string goalID;
    public GoalCam cam;
    public abstract bool IsAchieved();
    public virtual void Complete()
    {
        onComplete?.Invoke(this);

        //needed to message saver (Since I don't have references to the completed goals. This is saved in completed goals instead of the saver since we need to wait until round completion to save.)
        onGoalCompleted?.Invoke();
    }
    /// <summary>
    /// Called by GoalController on the instance it creates.
    /// </summary>
    public virtual void Initialize()
    {
        
    }
}
