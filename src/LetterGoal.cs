/*
 * A goal made of five letters, achieved once every slot in lettersCollected is true. A collected
 * letter whose collectID equals the goalID marks the slot given by its letterID. On restart or
 * Initialize the goal first broadcasts onGoalReset so matching letters re-arm, then clears every
 * slot. Completing it also raises onLetterGoalCompleted after the base goal events.
 */
using System;
using UnityEngine;

public class LetterGoal : Goal
{
    /// <summary>
    /// Its length sets how many letters are needed, and CollectableLetter.letterID indexes it from
    /// 0 to 4.
    /// </summary>
    public bool[] lettersCollected = new bool[5];
    public string verb = "collect";

    [SerializeField] public SMSData reward;

    public static event Action<LetterGoal> onCollected;
    public static event Action<LetterGoal> onGoalReset;
    public static event Action onLetterGoalCompleted;

    private void OnEnable()
    {
        //subscribe to onCollect event in CollectableObjects
        CollectableLetter.onLetterCollected += Collect;

        GameManager.onRestartGame += ResetGoal;
    }
    private void OnDisable()
    {
        CollectableLetter.onLetterCollected -= Collect;
        GameManager.onRestartGame -= ResetGoal;    
    }
    public override bool IsAchieved()
    {
        // An empty array returns true at once.
        for(int cnt = 0; cnt < lettersCollected.Length; cnt++)
        {
            if(!lettersCollected[cnt]) { return false; }
        }

        //all letters collected
        return true;
    }
    public override void Complete()
    {
        base.Complete();
        onLetterGoalCompleted?.Invoke();
    }
    public override void Initialize()
    {
        base.Initialize();

        // Resetting here clears the slots and re-arms matching letters whenever the goal is set
        // up.
        ResetGoal();
    }
    public void Collect(CollectableLetter collected)
    {
        if (collected.collectID == goalID)
        {
            lettersCollected[collected.letterID] = true;

            onCollected.Invoke(this);
        }
    }
    public void ResetGoal()
    {
        onGoalReset?.Invoke(this);
        for(int cnt = 0; cnt < lettersCollected.Length; cnt++)
        {
            lettersCollected[cnt] = false;
        }
    }

}
