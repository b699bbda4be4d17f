/*
 * Runs the mode-select menu. Horizontal stick input moves a polaroid carousel one card per push
 * and plays a sound; cancel pops the screen and confirm is passed to the carousel. On push, the
 * starting card depends on the save's tutorial flag, and on return from a child screen the
 * carousel is reinitialized with -1. The career and free handlers set the game mode on GameManager
 * before pushing the rider select screen and initializing its character selection.
 */
using UnityEngine;
using TMPro;

public class ModeSelectScreen : FrontendMenuScreen
{
    [SerializeField] PolaroidSelector polaroidSelector;
    [SerializeField] CareerProgress progressLabel;
    [SerializeField] RandomSFX sfx;

    /// <summary>
    /// Latch that turns a held stick into a single step. It is set on the first frame the axis
    /// leaves the 0.1 dead zone and cleared only when the axis comes back inside it.
    /// </summary>
    private bool axisInUse = false;

    //-------------------------------------------------------
    protected override void Update() 
    {
        base.Update();
        float hori = GameManager.Instance.player.GetAxis("UIHorizontal");
        // Dead zone check. A reading of 0.05 counts as neutral and clears the latch, while 0.3
        // counts as a push.
        if (Mathf.Abs(hori) > 0.1f)
        {
            if (!axisInUse)
            {
                axisInUse = true;
                // The magnitude is already above 0.1, so exactly one of these two branches runs
                // and the sign picks the direction.
                if (hori > 0.0f)
                {
                    polaroidSelector.NextSelection();
                    sfx.PlaySFX();
                }
                else if ( hori < 0.0f )
                {
                    polaroidSelector.PreviousSelection();
                    sfx.PlaySFX();
                }
            }
        }
        else
        {
            axisInUse = false;
        }
        // Cancel is checked before confirm, so if both arrive in the same frame the pop happens
        // and the confirm is dropped.
        if (GameManager.Instance.player.GetButtonDown("UICancel"))
        {
            ScreenManager.Instance.Pop();
        }
        else if (GameManager.Instance.player.GetButtonDown("UIConfirm"))
        {
            polaroidSelector.ConfirmSelection();
        }
    }

    //-------------------------------------------------------
    protected override void OnEnable()
    {
        base.OnEnable();
    }

    //-------------------------------------------------------
    protected override void OnDisable()
    {
        base.OnDisable();
    }

    //-------------------------------------------------------
    public override void OnPush()
    {
        base.OnPush();
        progressLabel.UpdateProgressLabel();
        // Starts on card 0 until the save records the tutorial as complete, then starts on card 1.
        if (!GameManager.Instance.saver.CurrentGameData.tutorialComplete)
        {
            polaroidSelector.InitializeSelection(0);
        }
        else
        {
            polaroidSelector.InitializeSelection(1);
        }
    }

    //-------------------------------------------------------
    public override void OnReturn(UIScreen fromScreen)
    {
        base.OnReturn(fromScreen);
        progressLabel.UpdateProgressLabel();
        // No fixed card is chosen on return; -1 is handed to the selector instead.
        polaroidSelector.InitializeSelection(-1);
    }

    //-------------------------------------------------------
    public void OnCareerButton()
    {
        GameManager.Instance.sfx.PlayMenuConfirm();
        // The mode is set before the rider select screen is pushed and initialized.
        GameManager.Instance.SetGameMode(GameManager.GameMode.Career);
        RiderSelectScreen sel = ScreenManager.Instance.Push<RiderSelectScreen>();
        // Push returns the screen instance, and its character selection is initialized only after
        // it is on the stack.
        sel.InitCharacterSelection();
    }

    //-------------------------------------------------------
    public void OnFreeButton()
    {
        GameManager.Instance.sfx.PlayMenuConfirm();
        GameManager.Instance.SetGameMode(GameManager.GameMode.Free);
        RiderSelectScreen sel = ScreenManager.Instance.Push<RiderSelectScreen>();
        sel.InitCharacterSelection();
    }

    //-------------------------------------------------------
    public void OnTutorialButton()
    {
        GameManager.Instance.StartTutorial();
    }

    //-------------------------------------------------------
    public void OnQuitButton()
    {

    }

    //-------------------------------------------------------
    public void OnConfirmExit()
    {
        // The back sound is started before quitting. Application.Quit does nothing when running
        // inside the Unity editor.
        GameManager.Instance.sfx.PlayMenuBack();
        Application.Quit();
    }

    //-------------------------------------------------------
    private void OnCancelExit()
    {

    }
}
