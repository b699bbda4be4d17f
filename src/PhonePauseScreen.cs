/*
 * Pause menu shown on the phone during play. Each time it becomes active it refreshes the
 * now-playing track and picks which buttons and goal list to show from the current game mode and
 * save data. It then puts controller focus on the first selected element. Its button handlers play
 * the phone click sound and then do one of two things. Some change the game state through
 * GameManager and pop this screen; others push a sub-screen over it through ScreenManager, so the
 * pause menu stays underneath to return to. The gap list and cheats buttons depend on save data
 * counts read at enable time.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PhonePauseScreen : PhoneUIScreen {

    [SerializeField]
    private TextMeshProUGUI artistLabel, trackLabel;

    [SerializeField]
    private GameObject musicDisplay;

    [SerializeField]
    private PhoneGoalsDisplay goalsList;

    [SerializeField]
    private GameObject goalsLabel;

    [SerializeField]
    private GameObject btnCheats, btnGaps, btnQuit, btnEndRun;

    /// <summary>
    /// True once the current save holds at least one gap; with an empty gaps collection the gap
    /// list button stays hidden.
    /// </summary>
    private bool gapListUnlocked {
        get {
            return (GameManager.Instance.saver.CurrentGameData.gaps.Count > 0);
        }
    }

    protected override void OnEnable() {
        UpdateTrackTitle();
        // Career and Free both offer gaps and end-run but no quit; only Career shows the goal
        // list, cleared before ShowGoals refills it so entries don't stack up across pauses.
        if (GameManager.Instance.gameMode == GameManager.GameMode.Career) {
            this.goalsList.gameObject.SetActive(true);
            this.goalsLabel.SetActive(true);
            this.goalsList.Clear();
            this.goalsList.ShowGoals();
            btnGaps.SetActive(gapListUnlocked);
            btnEndRun.SetActive(true);
            btnQuit.SetActive(false);
        } else if (GameManager.Instance.gameMode == GameManager.GameMode.Free) {
            this.goalsList.gameObject.SetActive(false);
            this.goalsLabel.SetActive(false);
            btnGaps.SetActive(gapListUnlocked);
            btnEndRun.SetActive(true);
            btnQuit.SetActive(false);
        } else if (GameManager.Instance.gameMode == GameManager.GameMode.Tutorial) {
            this.goalsList.gameObject.SetActive(false);
            this.goalsLabel.SetActive(false);
            this.goalsList.Clear();
            btnGaps.SetActive(false);
            btnEndRun.SetActive(false);
            btnQuit.SetActive(true);
        } else if (GameManager.Instance.gameMode == GameManager.GameMode.Credits) {
            this.goalsList.gameObject.SetActive(false);
            this.goalsLabel.SetActive(false);
            this.goalsList.Clear();
            btnGaps.SetActive(false);
            btnEndRun.SetActive(false);
            btnQuit.SetActive(true);
        } else {
            this.goalsList.gameObject.SetActive(false);
            this.goalsLabel.SetActive(false);
            this.goalsList.Clear();
            btnEndRun.SetActive(false);
            btnQuit.SetActive(true);
        }
        // Cheats button appears when the save's cheatsUnlocked count is above zero, so 0 hides it
        // and 1 or more shows it.
        if (GameManager.Instance.saver.CurrentGameData.cheatsUnlocked > 0) {
            btnCheats.SetActive(true);
        } else {
            btnCheats.SetActive(false);
        }
        // Select sets the EventSystem focus; OnSelect(null) is also invoked directly, with no
        // event data, so the element runs its own selection handling right away.
        firstSelected.Select();
        firstSelected.OnSelect(null);
    }

    protected override void Update() {
        base.Update();
    }

    /// <summary>
    /// Resumes play before popping, so the game is running again by the time the screen is removed.
    /// </summary>
    public void OnResumeButton() {
        GameManager.Instance.sfx.PlayPhoneButton();
        GameManager.Instance.ResumeGame();
        ScreenManager.Instance.Pop<PhonePauseScreen>();
    }

    /// <summary>
    /// Same order as resume, but RestartGame runs first.
    /// </summary>
    public void OnRetryButton() {
        GameManager.Instance.sfx.PlayPhoneButton();
        GameManager.Instance.RestartGame();
        ScreenManager.Instance.Pop<PhonePauseScreen>();
    }

    /// <summary>
    /// Options, cheats, gap list and SMS buttons push a screen on top and leave this one on the
    /// stack.
    /// </summary>
    public void OnOptionsButton() {
        GameManager.Instance.sfx.PlayPhoneButton();
        ScreenManager.Instance.Push<PauseOptionsScreen>();
    }

    public void OnCheatsButton() {
        GameManager.Instance.sfx.PlayPhoneButton();
        ScreenManager.Instance.Push<CheatListScreen>();
    }

    public void OnGapListButton() {
        GameManager.Instance.sfx.PlayPhoneButton();
        ScreenManager.Instance.Push<GapListScreen>();
    }

    /// <summary>
    /// Unlike resume and retry, the pause screen is popped before EndGame(false) is called.
    /// </summary>
    public void OnEndRunButton() {
        GameManager.Instance.sfx.PlayPhoneButton();
        ScreenManager.Instance.Pop<PhonePauseScreen>();
        GameManager.Instance.EndGame(false);
    }

    /// <summary>
    /// Returns to the menu without popping this screen itself.
    /// </summary>
    public void OnQuitButton() {
        GameManager.Instance.sfx.PlayPhoneButton();
        GameManager.Instance.ReturnToMenu();
    }

    public void OnSMSButton() {
        GameManager.Instance.sfx.PlayPhoneButton();
        ScreenManager.Instance.Push<PhoneSMSInboxScreen>();
    }

    /// <summary>
    /// Shows or hides the now-playing panel from the music mute flag, checking activeInHierarchy
    /// first so SetActive is only called on a change. While music plays, the tutorial shows a fixed
    /// title and artist, and other modes read the current track, so artist X gives the label "by
    /// X".
    /// </summary>
    void UpdateTrackTitle() {
        if (GameManager.Instance.sfx.musicMuted) {
            if (musicDisplay.activeInHierarchy) {
                musicDisplay.SetActive(false);
            }
        } else {
            if (!musicDisplay.activeInHierarchy) {
                musicDisplay.SetActive(true);
            }
            if (GameManager.Instance.gameMode == GameManager.GameMode.Tutorial) {
                trackLabel.text = "Technology";
                artistLabel.text = "by Sample Artist";
            } else {
                MusicData currentTrack = GameManager.Instance.music.GetCurrentTrack();
                trackLabel.text = currentTrack.track;
                artistLabel.text = "by " + currentTrack.artist;
            }
        }
    }
}
