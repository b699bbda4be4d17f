/*
 * Drives the in-game heads-up display: every frame Update reads the movement, combo and heat state
 * cached by StartGame and refreshes the balance meters, heat bar, combo text, career timer and
 * score. OnEnable hooks handlers to game, combo, goal, kill-zone, letter and music events, and
 * OnDisable removes the same set, so the screen reacts to start, restart, pause and goals only
 * while enabled. The shown total lives in scoreToShow and is animated by CountDownScore and
 * DoBailComboUI, which are stopped when a combo resumes or a game starts or restarts. Update does
 * nothing beyond the F4 toggle until StartGame has set mc.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameScreen : UIScreen {
    /// <summary>
    /// Vertical anchored-position range of both balance indicators; a balance of -1 maps to -62.4,
    /// 0 to the centre and +1 to 62.4.
    /// </summary>
    private float minBalPos = -62.4f;
    private float maxBalPos = 62.4f;
    /// <summary>
    /// Not serialized, so it stays false unless code sets it; while false, Update and StartGame
    /// keep the FPS text blank.
    /// </summary>
    bool debug = false;
    public GameObject coastBal;
    public Image coastBalMeter;
    public Image coastBalIndicator;
    public GameObject grindBal;
    public Image grindBalMeter;
    public Image grindBalIndicator;
    public Image heatBar;
    public Image heatPotential;
    public TextMeshProUGUI trickScoreDisplay;
    public TextMeshProUGUI timer;
    public TextMeshProUGUI scoreDisplay;
    public TextMeshProUGUI scoreLabel;
    public GameObject overtimeDisplay;
    public TextMeshProUGUI overtimeLabel;
    public TextMeshProUGUI overtimer;
    bool overtime;
    /// <summary>
    /// Serialized starting state for the dev/demo banner, applied in Start and flipped at runtime
    /// by F4 through ToggleDevMessage.
    /// </summary>
    [SerializeField] private bool devMessageVisible = true;
    [SerializeField] TextMeshProUGUI devMessage;
    [SerializeField] TextMeshProUGUI demoMessage;
    public PulsingText comboUI;
    public PulsingText collectUI;
    public PulsingText completeUI;
    public PulsingText killZoneUI;
    public LetterDisplay letterDisplay;
    public MusicDisplay musicDisplay;
    public TipsDisplay tipsDisplay;
    public GapFoundDisplay gapsDisplay;
    // Debug Info
    public Text moveStateDisplay;
    public Text speedDisplay;
    public Text backDisplay;
    public Text fpsDisplay;



    MovementController mc;
    ComboController combo;
    SpecialController special;



    //Timer and hidden score variables
    private float scoreToShow;
    /// <summary>
    /// Captured in Start so the trick score can be returned to its normal colour after a bail has
    /// turned it red.
    /// </summary>
    private Color trickScoreColor;
    /// <summary>
    /// Handles are kept so a new combo, a game start or a restart can stop the animation part-way
    /// through.
    /// </summary>
    private Coroutine countDownCoroutine;
    private Coroutine bailCoroutine;
    /// <summary>
    /// True while CountDownScore runs; it stops UpdateScoreDisplay from starting a second countdown
    /// and from blanking the trick score.
    /// </summary>
    bool countingDownScore = false;
    /// <summary>
    /// True while the red bail flash owns the trick score text, so UpdateScoreDisplay leaves that
    /// text alone.
    /// </summary>
    bool bailing = false;
    /// <summary>
    /// Latched by Update when the career timer hits zero mid-combo with overtime on, and cleared
    /// once GameManager's overtime flag goes false.
    /// </summary>
    bool doingOvertime = false;
    /// <summary>
    /// During the last 3 seconds of overTimer the overtime clock and label fade out toward
    /// transparent.
    /// </summary>
    float otFadeTime = 3f;
    Color otColor;
    Color otHidden;

    void Start() {
        // The overtime colour is read once, and otHidden is the same colour with zero alpha,
        // giving the two ends of the fade.
        otColor = overtimer.color;
        otHidden = otColor;
        otHidden.a = 0f;
        //Guarantee no one sees the completeUI pop up again.
        collectUI.txt.text = "";
        completeUI.txt.text = "";
        killZoneUI.txt.text = "";
        trickScoreColor = trickScoreDisplay.color;
        // At most one banner is shown: demo builds get demoMessage, others get devMessage, and
        // both are hidden when the flag is off.
        if (devMessageVisible) {
            if (GameManager.Instance.version.demo) {
                devMessage.gameObject.SetActive(false);
                demoMessage.gameObject.SetActive(true);
            }
            else {
                devMessage.gameObject.SetActive(true);
                demoMessage.gameObject.SetActive(false);
            }
        }
        else {
            devMessage.gameObject.SetActive(false);
            demoMessage.gameObject.SetActive(false);
        }
    }
    protected override void OnEnable() {
        base.OnEnable();
        //Subscribe to events to turn off/on updates
        GameManager.onRestartGame += ResetComboUI;
        GameManager.onRestartGame += ResetKillUI;
        GameManager.onRestartGame += ResetOvertimeUI;
        GameManager.onRestartGame += UnpauseShowUI;
        GameManager.onRestartGame += UpdateScoreDisplayImmediate;

        // The letter and music displays are subscribed directly, so their own methods receive
        // those events without passing through this screen.
        ComboController.onTrickAdded += UpdateComboUI;
        ComboController.onComboBailed += BailComboUI;
        Goal.onComplete += UpdateCompleteUI;
        CollectableGoal.onCollected += UpdateCollectUI;
        KillZone.onKillPlayer += UpdateKillZoneUI;
        LetterGoal.onCollected += letterDisplay.UpdateUI;
        MusicController.onPlayNext += musicDisplay.ShowNowPlaying;
        GameManager.onStartGame += ResetComboUI;
        GameManager.onStartGame += ResetKillUI;
        GameManager.onStartGame += ResetOvertimeUI;
        GameManager.onStartGame += tipsDisplay.ShowTip;
        GameManager.onStartGame += UnpauseShowUI;
        GameManager.onStartGame += UpdateScoreDisplayImmediate;
        GameManager.onEndGame += tipsDisplay.StopTip;
        GameManager.onEndGame += UpdateScoreDisplayImmediate;
        GameManager.onPauseGame += PauseHideUI;
        GameManager.onUnpauseGame += UnpauseShowUI;

        // Delegates run in subscription order, so on start and restart UpdateUIVisibility applies
        // the display settings again after UnpauseShowUI has already done so.
        GameManager.onStartGame += UpdateUIVisibility;
        GameManager.onRestartGame += UpdateUIVisibility;
    }
    protected override void OnDisable() {
        // These events are reached through type names, so they are static; each handler added in
        // OnEnable is removed here so a disabled screen is no longer called.
        base.OnDisable();
        GameManager.onRestartGame -= ResetComboUI;
        GameManager.onRestartGame -= ResetKillUI;
        GameManager.onRestartGame -= ResetOvertimeUI;
        GameManager.onRestartGame -= UnpauseShowUI;
        GameManager.onRestartGame -= UpdateScoreDisplayImmediate;

        ComboController.onTrickAdded -= UpdateComboUI;
        ComboController.onComboBailed -= BailComboUI;
        Goal.onComplete -= UpdateCompleteUI;
        CollectableGoal.onCollected -= UpdateCollectUI;
        KillZone.onKillPlayer -= UpdateKillZoneUI;
        LetterGoal.onCollected -= letterDisplay.UpdateUI;
        MusicController.onPlayNext -= musicDisplay.ShowNowPlaying;
        GameManager.onStartGame -= ResetComboUI;
        GameManager.onStartGame -= ResetKillUI;
        GameManager.onStartGame -= ResetOvertimeUI;
        GameManager.onStartGame -= tipsDisplay.ShowTip;
        GameManager.onStartGame -= UnpauseShowUI;
        GameManager.onStartGame -= UpdateScoreDisplayImmediate;
        GameManager.onEndGame -= tipsDisplay.StopTip;
        GameManager.onEndGame -= UpdateScoreDisplayImmediate;
        GameManager.onPauseGame -= PauseHideUI;
        GameManager.onUnpauseGame -= UnpauseShowUI;
        GameManager.onStartGame -= UpdateUIVisibility;
        GameManager.onRestartGame -= UpdateUIVisibility;
    }
    public override void OnLeave(UIScreen toScreen) {
        base.OnLeave(toScreen);
    }

    public override void OnReturn(UIScreen fromScreen) {
        base.OnReturn(fromScreen);
    }

    /// <summary>
    /// Flips devMessageVisible and applies it with the same demo-or-dev choice that Start uses.
    /// </summary>
    void ToggleDevMessage() {
        if (!devMessageVisible) {
            if (GameManager.Instance.version.demo) {
                devMessage.gameObject.SetActive(false);
                demoMessage.gameObject.SetActive(true);
            }
            else {
                devMessage.gameObject.SetActive(true);
                demoMessage.gameObject.SetActive(false);
            }
            devMessageVisible = true;
        }
        else {
            devMessage.gameObject.SetActive(false);
            demoMessage.gameObject.SetActive(false);
            devMessageVisible = false;
        }
    }

    protected override void Update() {
        // Checked before the mc test so the banner can be toggled even before a game has started.
        if (Input.GetKeyDown(KeyCode.F4)) {
            ToggleDevMessage();
        }
        // mc, combo and special are assigned only in StartGame; until then the meters, combo and
        // score are not touched.
        if (mc == null) { return; }
        // The heat meter: the committed heat, the combo's uncommitted potential and the heat colour.
        heatBar.fillAmount = special.normalizedHeat;
        heatPotential.fillAmount = special.normalizedPotential;
        heatBar.color = special.GetHeatColor();
        // The activeInHierarchy checks keep SetActive from being called every frame; the coast
        // meter shows only while coasting.
        if (mc.movState == MovementController.MoveStates.Coasting) {
            if (!coastBal.activeInHierarchy) {
                coastBal.SetActive(true);
            }
            UpdateCoastBalanceIndicator();
        }
        else if (coastBal.activeInHierarchy) {
            coastBal.SetActive(false);
        }
        // One grind meter serves both grinding and rail riding.
        if (mc.movState == MovementController.MoveStates.Grinding || mc.movState == MovementController.MoveStates.RailRiding) {
            if (!grindBal.activeInHierarchy) {
                grindBal.SetActive(true);
            }
            UpdateGrindBalanceIndicator();
        }
        else if (grindBal.activeInHierarchy) {
            grindBal.SetActive(false);
        }
        if (debug) {
            fpsDisplay.text = GetFPSString();
        }
        else {
            fpsDisplay.text = "";
        }
        // The combo text and the trick score are shown and hidden together, keyed on whether a
        // combo object exists.
        if (combo.activeCombo != null) {
            if (!comboUI.isActiveAndEnabled) {
                comboUI.gameObject.SetActive(true);
                trickScoreDisplay.gameObject.SetActive(true);
            }
            comboUI.txt.text = combo.comboString;

        }
        else if (comboUI.isActiveAndEnabled) {
            comboUI.gameObject.SetActive(false);
            trickScoreDisplay.gameObject.SetActive(false);
        }

        if (GameManager.Instance.gameMode == GameManager.GameMode.Career) {
            UpdateTimerDisplay();
            // Example: the timer reaches 0 while a combo is going and overtime is on, so
            // doingOvertime latches; the overtime panel then stays up until overtime ends, but its
            // clock only refreshes while the timer is 0 and the combo continues.
            if (GameManager.Instance.gameTimer == 0 && combo.comboing && GameManager.Instance.overtime && !doingOvertime) {
                doingOvertime = true;
            }
            if (doingOvertime) {
                if (!overtimeDisplay.activeInHierarchy) {
                    overtimeDisplay.SetActive(true);
                }
                if (GameManager.Instance.overtime) {
                    if (GameManager.Instance.gameTimer == 0 && combo.comboing) {
                        UpdateOvertimeDisplay();
                    }
                }
                else {
                    doingOvertime = false;
                }
            }
            else if (overtimeDisplay.activeInHierarchy) {
                overtimeDisplay.SetActive(false);
            }
        }
        // Runs in every mode, so score animation is driven from here each frame.
        UpdateScoreDisplay();
    }

    /// <summary>
    /// Coroutine form of the overtime handling in Update: loops once per frame while overtime is
    /// on, refreshes the clock only at timer zero mid-combo, then hides the panel and clears
    /// doingOvertime.
    /// </summary>
    IEnumerator DoOvertime() {
        if (!overtimeDisplay.activeInHierarchy) {
            overtimeDisplay.SetActive(true);
        }
        while (GameManager.Instance.overtime) {
            if (GameManager.Instance.gameTimer == 0 && combo.comboing) {
                UpdateOvertimeDisplay();
            }
            yield return null;
        }
        if (overtimeDisplay.activeInHierarchy) {
            overtimeDisplay.SetActive(false);
        }
        doingOvertime = false;
        yield return null;
    }

    /// <summary>
    /// Derived from a single frame's delta, so it jumps frame to frame; a delta of 0.02 s gives
    /// "20.0 ms (50 fps)".
    /// </summary>
    string GetFPSString() {
        float msec = Time.deltaTime * 1000f;
        float fps = 1f / Time.deltaTime;
        return string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
    }

    /// <summary>
    /// Example: a gameTimer of 75.4 gives minutes 01 and seconds 15, shown as "01:15".
    /// </summary>
    void UpdateTimerDisplay() {
        string minutes = Mathf.Floor(GameManager.Instance.gameTimer / 60).ToString("00");
        string seconds = Mathf.Floor(GameManager.Instance.gameTimer % 60).ToString("00");
        string currentGameTime = string.Format("{0}:{1}", minutes, seconds);
        // Comparing with the current text makes the beep fire once per displayed second; with the
        // 1–11 window it sounds as the clock changes to 00:10 and each second down to 00:01, but
        // not at 00:00.
        if (currentGameTime != timer.text && GameManager.Instance.gameTimer < 11f && GameManager.Instance.gameTimer > 1f) {
            GameManager.Instance.sfx.PlayTimerBeep();
        }
        timer.text = currentGameTime;
    }

    /// <summary>
    /// Same minutes:seconds formatting as the main timer, taken from overTimer.
    /// </summary>
    void UpdateOvertimeDisplay() {
        string minutes = Mathf.Floor(GameManager.Instance.overTimer / 60).ToString("00");
        string seconds = Mathf.Floor(GameManager.Instance.overTimer % 60).ToString("00");
        string currentGameTime = string.Format("{0}:{1}", minutes, seconds);
        // Example: with overTimer at 1.5 and otFadeTime at 3 the lerp factor is 0.5, so clock and
        // label are at half their alpha.
        if (GameManager.Instance.overTimer < otFadeTime) {
            overtimer.color = Color.Lerp(otHidden, otColor, GameManager.Instance.overTimer / otFadeTime);
            overtimeLabel.color = Color.Lerp(otHidden, otColor, GameManager.Instance.overTimer / otFadeTime);
        }
        overtimer.text = currentGameTime;
    }

    void StopOvertime() {
        overtimeDisplay.SetActive(false);
    }

    /// <summary>
    /// Called every frame from Update; it hands the trick score and total to whichever of the live
    /// combo, the countdown or the bail flash owns them.
    /// </summary>
    public void UpdateScoreDisplay() {
        if (!(countingDownScore || bailing)) {
            trickScoreDisplay.text = "";
        }
        // A combo starting again cuts off both animations; an interrupted countdown snaps the
        // total to the real score first.
        if (combo.comboing) {
            if (bailCoroutine != null) {
                StopCoroutine(bailCoroutine);
            }
            if (countDownCoroutine != null) {
                scoreDisplay.text = GameManager.Instance.sc.score.ToString("#,#");
                countingDownScore = false;
                StopCoroutine(countDownCoroutine);
            }
            trickScoreDisplay.text = combo.scoreString;
            // Keeping scoreToShow equal to the score during a combo means that when the combo ends
            // and the score changes, the mismatch below starts exactly one countdown, guarded by
            // countingDownScore.
            scoreToShow = GameManager.Instance.sc.score;
        }
        else {
            if (scoreToShow != GameManager.Instance.sc.score && !countingDownScore) {
                countDownCoroutine = StartCoroutine(CountDownScore());
            }
        }
    }
    /// <summary>
    /// Stops both animations and shows the real score at once. With the "#,#" format 12345 shows as
    /// 12,345 and a score of 0 shows as an empty string.
    /// </summary>
    public void UpdateScoreDisplayImmediate() {
        if (countDownCoroutine != null) {
            StopCoroutine(countDownCoroutine);
        }
        if (bailCoroutine != null) {
            StopCoroutine(bailCoroutine);
        }
        scoreToShow = GameManager.Instance.sc.score;
        scoreDisplay.text = scoreToShow.ToString("#,#");
    }

    /// <summary>
    /// Moves the finished combo's points into the total: the total rises from score minus combo
    /// points to the score while the trick score falls to zero over the same time.
    /// </summary>
    public IEnumerator CountDownScore() {
        countingDownScore = true;
        float comboScore = combo.points;
        float targetScore = GameManager.Instance.sc.score;
        float initialScore = GameManager.Instance.sc.score - comboScore;
        float curLerp = 0;
        // Duration scales with combo size between 0.75 and 3 seconds: 2,000 points clamp to 0.25 ×
        // 3 = 0.75 s, 20,000 give 0.5 × 3 = 1.5 s, and 40,000 or more give the full 3 s.
        float lerpTime = Mathf.Max(0.25f, Mathf.Min(combo.points, maxScoreValue) / maxScoreValue) * maxScoreIncreaseTime;
        trickScoreDisplay.text = combo.points.ToString("#,#");
        // The combo's points stay on screen for half a second before counting starts.
        yield return new WaitForSeconds(0.5f);
        while (curLerp < lerpTime) {
            curLerp += Time.deltaTime;
            // Clamping makes the last step land exactly on the target total and a trick score of
            // zero.
            if (curLerp > lerpTime) { curLerp = lerpTime; }
            float lerp = curLerp / lerpTime;
            scoreToShow = Mathf.Lerp(initialScore, targetScore, lerp);
            float tempCombo = Mathf.Lerp(comboScore, 0, lerp);
            if (tempCombo != 0) {
                trickScoreDisplay.text = Mathf.FloorToInt(tempCombo).ToString("#,#");
            }
            else {
                trickScoreDisplay.text = "";
            }
            scoreDisplay.text = Mathf.FloorToInt(scoreToShow).ToString("#,#");
            yield return null;
        }
        // Clearing the flag lets the next combo end start a new countdown.
        countingDownScore = false;
        yield return null;
    }

    /// <summary>
    /// Shows the lost combo points in red for 2 seconds, then blanks them and restores the colour;
    /// if stopped early by a new combo, UpdateComboUI restores the colour instead.
    /// </summary>
    public IEnumerator DoBailComboUI() {
        bailing = true;
        trickScoreDisplay.text = combo.points.ToString("#,#");
        trickScoreDisplay.color = Color.red;
        yield return new WaitForSeconds(2f);
        trickScoreDisplay.text = "";
        trickScoreDisplay.color = trickScoreColor;
        bailing = false;
        yield return null;
    }

    public IEnumerator DelayScoreInit() {
        //Wait one frame to initialize to 0 due to slow canvas GameObject deactivation.
        yield return null;
        scoreToShow = 0;
        scoreDisplay.text = Mathf.FloorToInt(scoreToShow).ToString("#,#");
        yield return null;
    }

    public void PrepareGame() {
        GameManager.Instance.PrepareGame();
    }

    /// <summary>
    /// The controllers are read from GameManager after its StartGame runs; special comes from the
    /// movement controller's GameObject.
    /// </summary>
    public void StartGame() {
        GameManager.Instance.StartGame();
        mc = GameManager.Instance.mc;
        combo = GameManager.Instance.combo;
        special = mc.GetComponent<SpecialController>();
        if (countDownCoroutine != null) {
            StopCoroutine(countDownCoroutine);
        }
        if (bailCoroutine != null) {
            StopCoroutine(bailCoroutine);
        }
        if (!debug) {
            fpsDisplay.text = "";
        }
        // Career shows the timer and score, Tutorial and Credits hide both, and Free hides the
        // timer; in Free the two score checks run in turn, so the score and its label end up
        // enabled either way.
        if (GameManager.Instance.gameMode == GameManager.GameMode.Free) {
            if (timer.isActiveAndEnabled) {
                timer.enabled = false;
            }
            if (scoreDisplay.isActiveAndEnabled) {
                scoreDisplay.enabled = false;
                scoreLabel.enabled = false;
            }
            if (!scoreDisplay.isActiveAndEnabled) {
                scoreDisplay.enabled = true;
                scoreLabel.enabled = true;
            }
        }
        else if (GameManager.Instance.gameMode == GameManager.GameMode.Career) {
            if (!timer.isActiveAndEnabled) {
                timer.enabled = true;
            }
            if (!scoreDisplay.isActiveAndEnabled) {
                scoreDisplay.enabled = true;
                scoreLabel.enabled = true;
            }
        }
        else if (GameManager.Instance.gameMode == GameManager.GameMode.Tutorial) {
            if (timer.isActiveAndEnabled) {
                timer.enabled = false;
            }
            if (scoreDisplay.isActiveAndEnabled) {
                scoreDisplay.enabled = false;
                scoreLabel.enabled = false;
            }
        }
        else if (GameManager.Instance.gameMode == GameManager.GameMode.Credits) {
            if (timer.isActiveAndEnabled) {
                timer.enabled = false;
            }
            if (scoreDisplay.isActiveAndEnabled) {
                scoreDisplay.enabled = false;
                scoreLabel.enabled = false;
            }
        }
    }
    /// <summary>
    /// Used by CountDownScore: combos worth maxScoreValue points or more get the full
    /// maxScoreIncreaseTime.
    /// </summary>
    private float maxScoreIncreaseTime = 3f;
    private float maxScoreValue = 40000f;
    void UpdateCoastBalanceIndicator() {
        Vector2 balPos = coastBalIndicator.rectTransform.anchoredPosition;
        // Maps a balance in -1..1 onto the indicator's range; 0.5 gives a factor of 0.75 and a y
        // of 31.2. Mathf.Lerp clamps its factor, so values outside -1..1 pin the indicator at an
        // end.
        balPos.y = Mathf.Lerp(minBalPos, maxBalPos, (mc.coastBal + 1f) * 0.5f);

        coastBalIndicator.rectTransform.anchoredPosition = balPos;
    }

    void UpdateGrindBalanceIndicator() {
        Vector2 balPos = grindBalIndicator.rectTransform.anchoredPosition;
        // Same mapping as the coast meter, fed from the grind balance.
        balPos.y = Mathf.Lerp(minBalPos, maxBalPos, (mc.grindBal + 1f) * 0.5f);

        grindBalIndicator.rectTransform.anchoredPosition = balPos;
    }

    /// <summary>
    /// Runs on each added trick and undoes a bail's red colouring on both the combo text and the
    /// trick score before pulsing.
    /// </summary>
    void UpdateComboUI() {
        if (comboUI.txt.color != Color.white) {
            comboUI.txt.color = Color.white;
        }
        if (trickScoreDisplay.color != trickScoreColor) {
            trickScoreDisplay.color = trickScoreColor;
        }
        comboUI.txt.text = combo.comboString;
        comboUI.StartPulseEffect();
    }

    /// <summary>
    /// Stops both animations and clears the combo text; the total is zeroed a frame later, so on
    /// start and restart it overwrites the value that UpdateScoreDisplayImmediate set in the same
    /// event.
    /// </summary>
    void ResetComboUI() {
        if (bailCoroutine != null) {
            StopCoroutine(bailCoroutine);
        }
        if (countDownCoroutine != null) {
            StopCoroutine(countDownCoroutine);
        }
        comboUI.txt.text = "";
        trickScoreDisplay.text = "";
        StartCoroutine(DelayScoreInit());
    }

    void ResetKillUI() {
        killZoneUI.txt.text = "";
    }

    /// <summary>
    /// Only hides the panel; doingOvertime is handled by Update.
    /// </summary>
    void ResetOvertimeUI() {
        overtime = false;
        overtimeDisplay.SetActive(false);
    }

    /// <summary>
    /// The red colour works as a guard: further bail events while the text is already red are
    /// ignored until UpdateComboUI turns it white again.
    /// </summary>
    void BailComboUI() {
        if (comboUI.txt.color != Color.red) {
            comboUI.txt.color = Color.red;
            if (bailCoroutine != null) {
                StopCoroutine(bailCoroutine);
            }
            bailCoroutine = StartCoroutine(DoBailComboUI());
        }
    }

    /// <summary>
    /// Secret goals produce no completion message.
    /// </summary>
    void UpdateCompleteUI(Goal goal) {
        if (goal.secret) {
            // Not doing stuff with secret goals
            return;
        }
        completeUI.txt.text = goal.description + "\nCompleted!!";
        completeUI.StartPulseEffect();
    }

    void UpdateKillZoneUI(string killMessage) {
        killZoneUI.txt.text = killMessage;
        killZoneUI.StartPulseEffect();
    }
    /// <summary>
    /// Already-achieved goals show nothing, and secret ones show only a placeholder.
    /// </summary>
    void UpdateCollectUI(Goal goal) {
        if (goal.IsAchieved()) {
            //Not displaying if it's acheived already
            return;
        }
        if (goal.secret) {
            //don't reveal the goal yet
            collectUI.txt.text = "? ? ?";
            collectUI.StartPulseEffect();
            return;
        }
        // The event comes from CollectableGoal, so the cast matches; with 3 of 5 collected and a
        // verb of "collect" the text ends "3 of 5 collected!".
        CollectableGoal colGoal = (CollectableGoal)goal;
        collectUI.txt.text = $"{goal.goalID} {colGoal.numCollected} of {colGoal.totalCollectables} {colGoal.verb}ed!";
        collectUI.StartPulseEffect();
    }


    /// <summary>
    /// Groups faded to zero on pause and back to one on unpause.
    /// </summary>
    [SerializeField] private CanvasGroup[] hideOnPause;
    /// <summary>
    /// Each group below is faded by its own GameManager show setting in UpdateUIVisibility.
    /// </summary>
    [SerializeField] private CanvasGroup directionBufferDisplay;
    [SerializeField] private CanvasGroup mainScoreDisplay;
    [SerializeField] private CanvasGroup comboScoreDisplay;
    [SerializeField] private CanvasGroup comboTricksDisplay;
    [SerializeField] private CanvasGroup heatMeterDisplay;
    [SerializeField] private CanvasGroup bailMessageDisplay;
    [SerializeField] private CanvasGroup grindBalanceDisplay;
    [SerializeField] private CanvasGroup coastBalanceDisplay;


    private void PauseHideUI() {
        for (int i = 0; i < hideOnPause.Length; i++) {
            hideOnPause[i].alpha = 0;
        }
    }

    /// <summary>
    /// Settings are reapplied after the pause groups are restored, so an element turned off in the
    /// settings stays at zero alpha even if it also appears in hideOnPause.
    /// </summary>
    private void UnpauseShowUI() {
        for (int i = 0; i < hideOnPause.Length; i++) {
            hideOnPause[i].alpha = 1;
        }
        UpdateUIVisibility();
    }

    /// <summary>
    /// Only alpha changes; the elements stay active and keep running.
    /// </summary>
    private void UpdateUIVisibility() {
        directionBufferDisplay.alpha = GameManager.Instance.showDirectionInputs ? 1 : 0;
        mainScoreDisplay.alpha = GameManager.Instance.showScoreDisplay ? 1 : 0;
        comboScoreDisplay.alpha = GameManager.Instance.showComboScore ? 1 : 0;
        comboTricksDisplay.alpha = GameManager.Instance.showComboTricks ? 1 : 0;
        heatMeterDisplay.alpha = GameManager.Instance.showHeatMeter ? 1 : 0;
        bailMessageDisplay.alpha = GameManager.Instance.showBailMessage ? 1 : 0;
        grindBalanceDisplay.alpha = GameManager.Instance.showGrindBalance ? 1 : 0;
        coastBalanceDisplay.alpha = GameManager.Instance.showCoastBalance ? 1 : 0;
    }
}
