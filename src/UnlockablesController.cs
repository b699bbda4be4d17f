using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Once every rider goal is complete, it unlocks the next reward, sends the character's completion
/// SMS, marks the career complete and saves.
/// </summary>
public class UnlockablesController : MonoBehaviour {
    [SerializeField]
    Unlockable[] unlockables;
    public Queue<Unlockable> newlyUnlocked;
    /// <summary>
    /// Fired when all of the games goals are done; the game is 100%ed
    /// </summary>
    public static event Action onCareerCompleted;
    /// <summary>
    /// Fired when a cash reward is given for accomplishments
    /// </summary>
    public static event Action onRewardUnlocked;

    private void Awake()
    {
        newlyUnlocked = new Queue<Unlockable>();
    }
    void OnEnable() {
        Goal.onGoalCompleted += ProgressChanged;
    }
    private void OnDisable()
    {
        Goal.onGoalCompleted -= ProgressChanged;
    }
    void Update() {
    }
    void ProgressChanged() {
        //If all of them are complete, reward the player
        if (GameManager.Instance.saver.CurrentRiderData.numGoalsComplete == GameManager.Instance.gc.totalRiderGoals) {
            if (unlockables != null && unlockables.Length > 0) //Check that there are any tokens listed
            {
                //Set the current unlocked token to be collected
                newlyUnlocked.Enqueue(unlockables[GameManager.Instance.saver.CurrentGameData.timesCompleted]);

                //Unlock the token
                unlockables[GameManager.Instance.saver.CurrentGameData.timesCompleted].Unlock();

                // Raised after the token is queued and unlocked, so listeners can take it with
                // GetUnlockedReward.
                if(onRewardUnlocked != null)
                {
                    onRewardUnlocked();
                }
            }
            if (GameManager.Instance.selectedCharacter.gameCompleteSMS != null)
            {
                GameManager.Instance.sms.SendSMSMessage(GameManager.Instance.selectedCharacter.gameCompleteSMS);
            }
            // Set before onCareerCompleted and SaveGame, so listeners see the flag and it gets
            // saved.
            GameManager.Instance.saver.CurrentRiderData.careerComplete = true;
            if(onCareerCompleted != null)
            {
                onCareerCompleted();
            }
            GameManager.Instance.SaveGame();
        }
    }
    /// <summary>
    /// Hands out queued rewards oldest first. Returns null when none are waiting.
    /// </summary>
    public Unlockable GetUnlockedReward()
    {
        if(newlyUnlocked.Count > 0)
        {
            return newlyUnlocked.Dequeue();
        }
        return null;
    }
}
