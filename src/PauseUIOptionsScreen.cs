/*
 * HUD visibility options. Eight ToggleableOption rows each mirror one show flag on GameManager.
 * OnEnable pushes every flag into its row so the display matches current settings. Each toggle
 * handler plays a sound, flips its own flag, updates only its own row and then saves player prefs,
 * so returning or cancelling only pops the screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseUIOptionsScreen : PhoneUIScreen
{
    /// <summary>
    /// Each row is paired with one GameManager flag in two places: OnEnable and its own handler. A
    /// new option needs a field, a line in OnEnable and a handler that flips the same flag.
    /// </summary>
    [SerializeField] ToggleableOption directionToggle;
    [SerializeField] ToggleableOption scoreToggle;
    [SerializeField] ToggleableOption comboScoreToggle;
    [SerializeField] ToggleableOption comboTricksToggle;
    [SerializeField] ToggleableOption heatMeterToggle;
    [SerializeField] ToggleableOption bailMessageToggle;
    [SerializeField] ToggleableOption grindBalanceToggle;
    [SerializeField] ToggleableOption coastBalanceToggle;

    //-------------------------------------------------------
    protected override void OnEnable() {
        base.OnEnable();
        // Rows are set from the flags on every enable, so they match any changes made elsewhere
        // since the last visit.
        directionToggle.ToggleOptionDisplay(GameManager.Instance.showDirectionInputs);
        scoreToggle.ToggleOptionDisplay(GameManager.Instance.showScoreDisplay);
        comboScoreToggle.ToggleOptionDisplay(GameManager.Instance.showComboScore);
        comboTricksToggle.ToggleOptionDisplay(GameManager.Instance.showComboTricks);
        heatMeterToggle.ToggleOptionDisplay(GameManager.Instance.showHeatMeter);
        bailMessageToggle.ToggleOptionDisplay(GameManager.Instance.showBailMessage);
        grindBalanceToggle.ToggleOptionDisplay(GameManager.Instance.showGrindBalance);
        coastBalanceToggle.ToggleOptionDisplay(GameManager.Instance.showCoastBalance);
    }

    //-------------------------------------------------------
    protected override void Update()
    {
        base.Update();
        if (GameManager.Instance.player.GetButtonDown("UICancel"))
        {
            OnReturnButton();
        }
    }

    //-------------------------------------------------------
    public void OnReturnButton()
    {
        // No save is needed here because every handler saves as soon as its flag changes.
        ScreenManager.Instance.Pop();
    }

    //-------------------------------------------------------
    public void OnToggleDirectionDisplay()
    {
        GameManager.Instance.sfx.PlayMenuLevelNext();
        // The flag is flipped first, then read back to draw the row, so the row always shows the
        // stored value.
        GameManager.Instance.showDirectionInputs = !GameManager.Instance.showDirectionInputs;
        directionToggle.ToggleOptionDisplay(GameManager.Instance.showDirectionInputs);
        // Saving on every toggle means that changing all eight options writes prefs eight times.
        GameManager.Instance.SavePlayerPrefs();
    }

    //-------------------------------------------------------
    public void OnToggleScoreDisplay()
    {
        GameManager.Instance.sfx.PlayMenuLevelNext();
        // Same flip, redraw and save order as the direction handler, for the score display flag.
        GameManager.Instance.showScoreDisplay = !GameManager.Instance.showScoreDisplay;
        scoreToggle.ToggleOptionDisplay(GameManager.Instance.showScoreDisplay);
        GameManager.Instance.SavePlayerPrefs();
    }

    //-------------------------------------------------------
    public void OnToggleComboScore()
    {
        GameManager.Instance.sfx.PlayMenuLevelNext();
        // Flips the combo score flag, and only the combo score row is redrawn.
        GameManager.Instance.showComboScore = !GameManager.Instance.showComboScore;
        comboScoreToggle.ToggleOptionDisplay(GameManager.Instance.showComboScore);
        GameManager.Instance.SavePlayerPrefs();
    }

    //-------------------------------------------------------
    public void OnToggleComboTricks()
    {
        GameManager.Instance.sfx.PlayMenuLevelNext();
        // Flips the combo tricks flag, which is separate from the combo score flag above.
        GameManager.Instance.showComboTricks = !GameManager.Instance.showComboTricks;
        comboTricksToggle.ToggleOptionDisplay(GameManager.Instance.showComboTricks);
        GameManager.Instance.SavePlayerPrefs();
    }


    //-------------------------------------------------------
    public void OnToggleHeatMeter()
    {
        GameManager.Instance.sfx.PlayMenuLevelNext();
        // Flips the heat meter flag and redraws its row.
        GameManager.Instance.showHeatMeter = !GameManager.Instance.showHeatMeter;
        heatMeterToggle.ToggleOptionDisplay(GameManager.Instance.showHeatMeter);
        GameManager.Instance.SavePlayerPrefs();
    }

    //-------------------------------------------------------
    public void OnToggleBailMessage()
    {
        GameManager.Instance.sfx.PlayMenuLevelNext();
        // Flips the bail message flag and redraws its row.
        GameManager.Instance.showBailMessage = !GameManager.Instance.showBailMessage;
        bailMessageToggle.ToggleOptionDisplay(GameManager.Instance.showBailMessage);
        GameManager.Instance.SavePlayerPrefs();
    }

    //-------------------------------------------------------
    public void OnToggleCoastBalance()
    {
        GameManager.Instance.sfx.PlayMenuLevelNext();
        // Coast and grind handlers appear in the reverse order of their fields. Each one still
        // reads and writes only its own flag and row.
        GameManager.Instance.showCoastBalance = !GameManager.Instance.showCoastBalance;
        coastBalanceToggle.ToggleOptionDisplay(GameManager.Instance.showCoastBalance);
        GameManager.Instance.SavePlayerPrefs();
    }

    //-------------------------------------------------------
    public void OnToggleGrindBalance()
    {
        GameManager.Instance.sfx.PlayMenuLevelNext();
        // Flips the grind balance flag, and the grindBalanceToggle row shows the result.
        GameManager.Instance.showGrindBalance = !GameManager.Instance.showGrindBalance;
        grindBalanceToggle.ToggleOptionDisplay(GameManager.Instance.showGrindBalance);
        GameManager.Instance.SavePlayerPrefs();
    }
}
