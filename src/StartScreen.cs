using UnityEngine;

/// <summary>
/// "Let's Ride" in the full game: loads the save, then moves on to mode select as the demo does
/// after the fidelity screen.
/// </summary>
public class StartScreen : FrontendMenuScreen
{
    private bool waitingForSave;

    public override void OnPush()
    {
        base.OnPush();
        // Loaded once; later visits keep the data already in memory.
        if (!GameManager.Instance.saver.dataInitialized)
        {
            GameManager.Instance.LoadGame();
        }
        waitingForSave = true;
        TryMoveOn();
    }

    protected override void Update()
    {
        base.Update();
        if (waitingForSave)
        {
            TryMoveOn();
        }
    }

    /// <summary>
    /// A save popup leaves the data empty until its button has run the callback, so this waits
    /// for it.
    /// </summary>
    private void TryMoveOn()
    {
        if (GameManager.Instance.saver.CurrentGameData == null)
        {
            return;
        }
        waitingForSave = false;
        // Popped before the push so this screen leaves the stack rather than sitting under mode
        // select.
        ScreenManager.Instance.Pop<StartScreen>();
        ScreenManager.Instance.Push<ModeSelectScreen>();
    }
}
