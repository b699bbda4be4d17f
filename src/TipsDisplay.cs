/*
 * Shows gameplay tips one at a time, in array order. ShowTip slides the current tip in and starts
 * StartTipTimeout. The tip leaves through StopTip, either after tipTimeoutTime seconds or when the
 * player performs the action its condition names, which arrives through the subscribed gameplay
 * events. StopTip moves to the next index and, once the game timer is past tipTimeoutTime, starts
 * ShowNextTipTimer, which calls ShowTip after tipOffTime seconds. When the list runs out, tips are
 * switched off and the setting is saved.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Rewired;

public class TipsDisplay : Singleton<TipsDisplay>
{
    private Animator anim;

    [SerializeField] private TipData[] tips;
    private int currentTipID;

    [SerializeField] private TextMeshProUGUI tipText;
    private string tipContent;
    /// <summary>
    /// Put in front of every tip; the rich-text tags style the heading line.
    /// </summary>
    private string tipHeader = "<size=13><color=#ff0a00><b>- COOL TIP -</b></color></size>\n";

    private bool showingTip;
    /// <summary>
    /// Seconds a tip stays up if its condition is never met; StopTip also compares the game timer
    /// against this value.
    /// </summary>
    private float tipTimeoutTime = 40f;
    /// <summary>
    /// Seconds between one tip leaving and the next one appearing.
    /// </summary>
    private float tipOffTime = 5f;
    private Coroutine showTipRoutine = null;

    private void OnEnable()
    {
        TipMoveTrigger.onTipMoveTrigger += HandleMoveCondition;
        MovementController.onRiderJumped += HandleJumpCondition;
        SpinTracker.onTwistIterated += HandleTwistCondition;
        TrickController.onAerialTrick += HandleTrickCondition;
        MovementController.onStartGrinding += HandleGrindCondition;
        MovementController.onStartCoasting += HandleCoastCondition;
        ComboController.onComboLanded += HandleComboCondition;
        Goal.onGoalCompleted += HandleGoalCondition;
        MovementController.onDoFootplant += HandleFootplantCondition;
        MovementController.onDoWallplant += HandleWallplantCondition;
    }

    private void OnDisable()
    {
        TipMoveTrigger.onTipMoveTrigger -= HandleMoveCondition;
        MovementController.onRiderJumped -= HandleJumpCondition;
        SpinTracker.onTwistIterated -= HandleTwistCondition;
        TrickController.onAerialTrick -= HandleTrickCondition;
        MovementController.onStartGrinding -= HandleGrindCondition;
        MovementController.onStartCoasting -= HandleCoastCondition;
        ComboController.onComboLanded -= HandleComboCondition;
        Goal.onGoalCompleted -= HandleGoalCondition;
        MovementController.onDoFootplant -= HandleFootplantCondition;
        MovementController.onDoWallplant -= HandleWallplantCondition;
    }

    private void Awake()
    {
        anim = GetComponent<Animator>();
    }

    public void ShowTip()
    {
        if (!GameManager.Instance.showTips) { return; }
        if(GameManager.Instance.gameMode == GameManager.GameMode.Tutorial || GameManager.Instance.gameMode == GameManager.GameMode.Credits) { return; }

        // Past the last tip the index goes back to 0 and showTips is turned off and saved, so no
        // more tips show until showTips is set again.
        if(tips.Length > 0 && currentTipID < tips.Length)
        {
            tipContent = tips[currentTipID].content;
            // The sprite asset follows the current input device, so button glyphs in the tip text
            // match it.
            tipText.spriteAsset = GameManager.Instance.gamepad.currentInputGylphs;
            tipText.text = tipHeader + tipContent;
            anim.Play("tips-slide-in");

            showingTip = true;
            // The handle is kept so StopTip can cancel the timeout when a condition ends the tip
            // early.
            showTipRoutine = StartCoroutine(StartTipTimeout());
        }
        else
        {
            currentTipID = 0;
            GameManager.Instance.showTips = false;
            GameManager.Instance.SavePlayerPrefs();
        }
    }

    public IEnumerator StartTipTimeout()
    {
        float currentTipTime = 0f;
        // Ends early once showingTip turns false; otherwise it counts Time.deltaTime up to
        // tipTimeoutTime.
        while(showingTip && currentTipTime < tipTimeoutTime)
        {
            if(GameManager.Instance.gameState == GameManager.GameState.Paused)
            {
                yield return null;
            }

            currentTipTime += Time.deltaTime;
            yield return null;
        }

        StopTip();
    }

    public IEnumerator ShowNextTipTimer()
    {
        float currentOffTime = 0f;
        // Counts Time.deltaTime up to tipOffTime, which is 5 seconds by default, before asking for
        // the next tip.
        while(!showingTip && currentOffTime < tipOffTime)
        {
            if (GameManager.Instance.gameState == GameManager.GameState.Paused)
            {
                yield return null;
            }

            currentOffTime += Time.deltaTime;
            yield return null;
        }

        ShowTip();
    }

    public void StopTip()
    {
        // The guard makes repeated calls harmless: only the first one moves currentTipID on.
        if (showingTip)
        {
            anim.Play("tips-slide-out");
            currentTipID++;
            showingTip = false;

            if(showTipRoutine != null)
            {
                StopCoroutine(showTipRoutine);
            }

            // Follow-up tips are scheduled only once gameTimer is above tipTimeoutTime (40);
            // before that, the next tip waits for another ShowTip call.
            if(GameManager.Instance.gameTimer > tipTimeoutTime)
            {
                StartCoroutine(ShowNextTipTimer());
            }
        }
    }

    /// <summary>
    /// Each handler maps one gameplay event to a tip condition; the trick handler ignores which
    /// trick was done.
    /// </summary>
    private void HandleMoveCondition()
    {
        TipConditionCompleted(TipData.Condition.Move);
    }

    private void HandleJumpCondition()
    {
        TipConditionCompleted(TipData.Condition.Jump);
    }

    private void HandleTwistCondition()
    {
        TipConditionCompleted(TipData.Condition.Twist);
    }

    private void HandleTrickCondition(Trick trick)
    {
        TipConditionCompleted(TipData.Condition.Trick);
    }

    private void HandleGrindCondition()
    {
        TipConditionCompleted(TipData.Condition.Grind);
    }

    private void HandleCoastCondition()
    {
        TipConditionCompleted(TipData.Condition.Coast);
    }
    
    private void HandleComboCondition()
    {
        TipConditionCompleted(TipData.Condition.Combo);
    }

    private void HandleGoalCondition()
    {
        TipConditionCompleted(TipData.Condition.Goals);
    }

    private void HandleWallplantCondition()
    {
        TipConditionCompleted(TipData.Condition.Wallplant);
    }

    private void HandleFootplantCondition()
    {
        TipConditionCompleted(TipData.Condition.Footplant);
    }

    private void TipConditionCompleted(TipData.Condition condition)
    {
        if(GameManager.Instance.showTips == false) { return; }

        // showingTip is set only after ShowTip checked that currentTipID is in range, so the index
        // is valid here. Only the tip on screen can be cleared, and only by its own condition, so
        // actions done between tips do not skip ahead.
        if(showingTip == true)
        {
            if(condition == tips[currentTipID].condition)
            {
                StopTip();
            }
        }
    }
}
