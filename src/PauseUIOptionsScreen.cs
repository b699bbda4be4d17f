using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On-screen display options: each toggle flips one GameManager flag, updates its widget and saves
/// immediately.
/// </summary>
public class PauseUIOptionsScreen : PhoneUIScreen
{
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
        // Each widget is set from its flag on enable so the page matches the current settings.
        base.OnEnable();
        directionToggle.ToggleOptionDisplay(Singleton<GameManager>.Instance.showDirectionInputs);
        scoreToggle.ToggleOptionDisplay(Singleton<GameManager>.Instance.showScoreDisplay);
        comboScoreToggle.ToggleOptionDisplay(Singleton<GameManager>.Instance.showComboScore);
        comboTricksToggle.ToggleOptionDisplay(Singleton<GameManager>.Instance.showComboTricks);
        heatMeterToggle.ToggleOptionDisplay(Singleton<GameManager>.Instance.showHeatMeter);
        bailMessageToggle.ToggleOptionDisplay(Singleton<GameManager>.Instance.showBailMessage);
        grindBalanceToggle.ToggleOptionDisplay(Singleton<GameManager>.Instance.showGrindBalance);
        coastBalanceToggle.ToggleOptionDisplay(Singleton<GameManager>.Instance.showCoastBalance);
    }

    //-------------------------------------------------------
    protected override void Update()
    {
        base.Update();
        if (Singleton<GameManager>.Instance.player.GetButtonDown("UICancel"))
        {
            OnReturnButton();
        }
    }

    //-------------------------------------------------------
    public void OnReturnButton()
    {
        // No save on exit; every toggle has already saved.
        Singleton<ScreenManager>.Instance.Pop();
    }

    //-------------------------------------------------------
    public void OnToggleDirectionDisplay()
    {
        Singleton<GameManager>.Instance.sfx.PlayMenuLevelNext();
        // Flip the flag before updating the widget so it shows the new value, then save.
        Singleton<GameManager>.Instance.showDirectionInputs = !Singleton<GameManager>.Instance.showDirectionInputs;
        directionToggle.ToggleOptionDisplay(Singleton<GameManager>.Instance.showDirectionInputs);
        Singleton<GameManager>.Instance.SavePlayerPrefs();
    }

    //-------------------------------------------------------
    public void OnToggleScoreDisplay()
    {
        Singleton<GameManager>.Instance.sfx.PlayMenuLevelNext();
        Singleton<GameManager>.Instance.showScoreDisplay = !Singleton<GameManager>.Instance.showScoreDisplay;
        scoreToggle.ToggleOptionDisplay(Singleton<GameManager>.Instance.showScoreDisplay);
        Singleton<GameManager>.Instance.SavePlayerPrefs();
    }

    //-------------------------------------------------------
    public void OnToggleComboScore()
    {
        Singleton<GameManager>.Instance.sfx.PlayMenuLevelNext();
        Singleton<GameManager>.Instance.showComboScore = !Singleton<GameManager>.Instance.showComboScore;
        comboScoreToggle.ToggleOptionDisplay(Singleton<GameManager>.Instance.showComboScore);
        Singleton<GameManager>.Instance.SavePlayerPrefs();
    }

    //-------------------------------------------------------
    public void OnToggleComboTricks()
    {
        Singleton<GameManager>.Instance.sfx.PlayMenuLevelNext();
        Singleton<GameManager>.Instance.showComboTricks = !Singleton<GameManager>.Instance.showComboTricks;
        comboTricksToggle.ToggleOptionDisplay(Singleton<GameManager>.Instance.showComboTricks);
        Singleton<GameManager>.Instance.SavePlayerPrefs();
    }


    //-------------------------------------------------------
    public void OnToggleHeatMeter()
    {
        Singleton<GameManager>.Instance.sfx.PlayMenuLevelNext();
        Singleton<GameManager>.Instance.showHeatMeter = !Singleton<GameManager>.Instance.showHeatMeter;
        heatMeterToggle.ToggleOptionDisplay(Singleton<GameManager>.Instance.showHeatMeter);
        Singleton<GameManager>.Instance.SavePlayerPrefs();
    }

    //-------------------------------------------------------
    public void OnToggleBailMessage()
    {
        Singleton<GameManager>.Instance.sfx.PlayMenuLevelNext();
        Singleton<GameManager>.Instance.showBailMessage = !Singleton<GameManager>.Instance.showBailMessage;
        bailMessageToggle.ToggleOptionDisplay(Singleton<GameManager>.Instance.showBailMessage);
        Singleton<GameManager>.Instance.SavePlayerPrefs();
    }

    //-------------------------------------------------------
    public void OnToggleCoastBalance()
    {
        Singleton<GameManager>.Instance.sfx.PlayMenuLevelNext();
        // Coast and grind balance toggles follow the same flip, show and save order as the others.
        Singleton<GameManager>.Instance.showCoastBalance = !Singleton<GameManager>.Instance.showCoastBalance;
        coastBalanceToggle.ToggleOptionDisplay(Singleton<GameManager>.Instance.showCoastBalance);
        Singleton<GameManager>.Instance.SavePlayerPrefs();
    }

    //-------------------------------------------------------
    public void OnToggleGrindBalance()
    {
        Singleton<GameManager>.Instance.sfx.PlayMenuLevelNext();
        Singleton<GameManager>.Instance.showGrindBalance = !Singleton<GameManager>.Instance.showGrindBalance;
        grindBalanceToggle.ToggleOptionDisplay(Singleton<GameManager>.Instance.showGrindBalance);
        Singleton<GameManager>.Instance.SavePlayerPrefs();
    }
}
