/*
 * Runs the end-of-run screen. On push it queues a reward or rider-unlock screen. On enable it
 * shows the score, raises and saves the level's best score, shows career goals, and in demo mode
 * starts a countdown. The countdown coroutine shows a message in its final seconds and goes to the
 * main menu when it reaches zero. The retry, main menu, level select and rider select buttons stop
 * it first through StopDemoRoutine, then play a sound and hand navigation to the game or screen
 * manager.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.Collections;

public class GameEndScreen : PhoneUIScreen
{
    /// <summary>
    /// The countdown length in seconds; each run of DoDemoReset copies it, so every enable restarts
    /// the full count.
    /// </summary>
    private float demoTimer = 30f;
    
    [SerializeField] TextMeshProUGUI scoreDisplay;
    [SerializeField] TextMeshProUGUI highScoreDisplay;
    [SerializeField] PhoneGoalsDisplay goalsList;
    [SerializeField] GameObject goalsLabel;
    [SerializeField] bool demoMode;

    /// <summary>
    /// Handle used by StopDemoRoutine to cancel; it stays null until demo mode starts the routine
    /// and is not cleared after stopping.
    /// </summary>
    Coroutine DemoResetRoutine = null;

    [SerializeField] UnityEngine.UI.Text demoResetText;
    
    public override void OnPush()
    {
        base.OnPush();

        // Check for new rider unlocks
        CareerLevelSaveData[] newlyUnlockedRiders = GameManager.Instance.saver.CurrentRiderData.GetNewUnlocks();

        // Check for newly unlocked item
        Unlockable newlyUnlockedItem = GameManager.Instance.rewards.GetUnlockedReward();

        // newly unlocked item takes precedence
        if (newlyUnlockedItem != null)
        {
            // Only one follow-up screen is pushed, so new riders are not shown on this path when
            // an item also unlocked.
            ScreenManager.Instance.Push<RewardUnlockedScreen>().Initialize(newlyUnlockedItem);
        }
        else if(newlyUnlockedRiders != null && newlyUnlockedRiders.Length > 0)
        {
            ScreenManager.Instance.Push<LevelUnlockedScreen>().Initialize(newlyUnlockedRiders);
        }
    }

    public override void OnPop()
    {
        base.OnPop();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // The "#,#" format groups thousands, so 12345 shows as "12,345", while a score of 0 gives
        // an empty string because "#" digits are optional.
        scoreDisplay.text = GameManager.Instance.sc.score.ToString("#,#");

        // Display highscore
        GeneralLevelSaveData levelData;
        // TryGetValue leaves levelData null when the level has no saved entry; the high score text
        // then keeps its previous value.
        GameManager.Instance.saver.CurrentGameData.levels.TryGetValue(GameManager.Instance.selectedLevel.LevelID, out levelData);

        if (levelData != null)
        {
            if (GameManager.Instance.sc.score > levelData.highScore)
            {
                // The best score is only raised, never lowered; saved again, as EndGame saved before
                // it was raised.
                levelData.highScore = GameManager.Instance.sc.score;
                GameManager.Instance.SaveGame();
            }

            highScoreDisplay.text = levelData.highScore.ToString("#,#");
        }

        if(demoMode)
        {
            // Started on every enable in demo mode.
            DemoResetRoutine = StartCoroutine(DoDemoReset());
        }

        // Only display goal status in career mode
        if (GameManager.Instance.gameMode == GameManager.GameMode.Career)
        {
            goalsList.ShowGoals();
            goalsLabel.SetActive(true);
        }
        else
        {
            goalsLabel.SetActive(false);
            goalsList.Clear();
        }
    }

    public void OnRetryButton()
    {
        // Stopped before restarting so the countdown cannot call ReturnToMenu during the new run.
        StopDemoRoutine();

        GameManager.Instance.sfx.PlayMenuConfirm();
        // Clears the screens above the game screen before the restart.
        ScreenManager.Instance.PopAllAbove<GameScreen>(false);
        GameManager.Instance.RestartGame();
    }

    public void OnSMSButton()
    {
        GameManager.Instance.sfx.PlayPhoneButton();
        ScreenManager.Instance.Push<PhoneSMSInboxScreen>();
    }

    public void OnMainMenuButton()
    {
        StopDemoRoutine();

        GameManager.Instance.sfx.PlayMenuBack();
        GameManager.Instance.ReturnToMenu();
    }

    public void OnLevelSelectButton()
    {
        StopDemoRoutine();

        GameManager.Instance.sfx.PlayMenuBack();
        GameManager.Instance.ReturnToLevelSelect();
    }

    public void OnRiderSelectButton()
    {
        StopDemoRoutine();

        GameManager.Instance.sfx.PlayMenuBack();
        GameManager.Instance.ReturnToRiderSelect();
    }

    public void StopDemoRoutine()
    {
        if (DemoResetRoutine != null)
        {
            StopCoroutine(DemoResetRoutine);

            // The text is hidden only when a routine was started.
            demoResetText.gameObject.SetActive(false);
        }
    }

    void UpdateDemoResetText(float time)
    {
        // The cast truncates, so 20.7 seconds shows as "20".
        demoResetText.text = "demo resetting in " + ((int)time).ToString() + " seconds";
    }

    public IEnumerator DoDemoReset()
    {
        float curTimer = demoTimer;

        while (curTimer > 0)
        {
            curTimer -= Time.deltaTime;

            // The message appears once under 21 seconds, so the first value shown is "20"; with
            // the 30-second default, the first nine or so seconds pass without it.
            if (curTimer < 21f)
            {
                if (!demoResetText.gameObject.activeInHierarchy)
                {
                    demoResetText.gameObject.SetActive(true);
                }

                UpdateDemoResetText(curTimer);
            }
            
            yield return null;
        }
        
        // When the loop ends, the timer is always at or below zero, so this branch runs and hides
        // the text before going to the main menu.
        if (curTimer <= 0)
        {
            demoResetText.gameObject.SetActive(false);
            OnMainMenuButton();
            yield return null;
        }

        yield return null;
    }
}
