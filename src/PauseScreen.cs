/*
 * Root pause menu. On enable, it shows the current track unless music is muted. It then sets which
 * buttons appear by game mode: career shows goals and end-run, free hides goals but keeps end-run,
 * and any other mode clears the goals and shows quit instead. The cheats button is shown when the
 * save has any cheats unlocked, and focus goes to firstSelected. Resume and retry act on
 * GameManager before popping, while end-run pops first and then ends the game.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PauseScreen : PhoneUIScreen
{
    [SerializeField] private TextMeshProUGUI artistLabel;
    [SerializeField] private TextMeshProUGUI trackLabel;
    [SerializeField] private GameObject musicDisplay;
    [SerializeField] private GoalsDisplay goalsList;
    [SerializeField] private GameObject btnCheats;
    [SerializeField] private GameObject btnQuit;
    [SerializeField] private GameObject btnEndRun;

    //-------------------------------------------------------
    protected override void OnEnable() {
        UpdateTrackTitle();

        if (GameManager.Instance.gameMode == GameManager.GameMode.Career)
        {
            goalsList.gameObject.SetActive(true);
            goalsList.ShowGoals();
            btnEndRun.SetActive(true);
            btnQuit.SetActive(false);
        } else if (GameManager.Instance.gameMode == GameManager.GameMode.Free)
        {
            goalsList.gameObject.SetActive(false);
            btnEndRun.SetActive(true);
            btnQuit.SetActive(false);
        } else
        {
            goalsList.gameObject.SetActive(false);
            goalsList.Clear();
            btnEndRun.SetActive(false);
            btnQuit.SetActive(true);
        }

        // enable cheats button if player has cheats unlocked
        if (GameManager.Instance.saver.CurrentGameData.cheatsUnlocked > 0)
        {
            btnCheats.SetActive(true);
        }
        else
        {
            btnCheats.SetActive(false);
        }

        firstSelected.Select();
        // OnSelect is also called directly with a null event, so the selectable's select handling
        // runs at once alongside Select.
        firstSelected.OnSelect(null);
    }

    //-------------------------------------------------------
    public void OnResumeButton()
    {
        GameManager.Instance.sfx.PlayMenuConfirm();
        GameManager.Instance.ResumeGame();
        // A typed pop names this screen explicitly instead of removing whatever is on top.
        ScreenManager.Instance.Pop<PauseScreen>();
    }

    //-------------------------------------------------------
    public void OnRetryButton()
    {
        GameManager.Instance.sfx.PlayMenuConfirm();
        GameManager.Instance.RestartGame();
        ScreenManager.Instance.Pop<PauseScreen>();
    }

    //-------------------------------------------------------
    public void OnOptionsButton()
    {
        GameManager.Instance.sfx.PlayMenuConfirm();
        ScreenManager.Instance.Push<PauseOptionsScreen>();
    }

    //-------------------------------------------------------
    public void OnCheatsButton()
    {
        GameManager.Instance.sfx.PlayMenuConfirm();
        ScreenManager.Instance.Push<CheatListScreen>();
    }

    //-------------------------------------------------------
    public void OnGapListButton()
    {
        GameManager.Instance.sfx.PlayMenuConfirm();
        ScreenManager.Instance.Push<GapListScreen>();
    }

    //-------------------------------------------------------
    public void OnEndRunButton()
    {
        // This handler pops before acting, the reverse of resume and retry, so the pause screen is
        // gone before EndGame(false) runs.
        ScreenManager.Instance.Pop<PauseScreen>();
        GameManager.Instance.sfx.PlayMenuBack();
        GameManager.Instance.EndGame(false);
    }

    //-------------------------------------------------------
    public void OnQuitButton()
    {
        GameManager.Instance.sfx.PlayMenuBack();
        GameManager.Instance.ReturnToMenu();
    }

    //-------------------------------------------------------
    private void UpdateTrackTitle()
    {
        // When music is muted, the display is hidden and the method returns before any track is
        // looked up.
        if (GameManager.Instance.sfx.musicMuted)
        {
            if (musicDisplay.activeInHierarchy)
            {
                musicDisplay.SetActive(false);
            }
            return;
        }
        else
        {
            if (!musicDisplay.activeInHierarchy)
            {
                musicDisplay.SetActive(true);
            }
        }

        MusicData currentTrack = GameManager.Instance.music.GetCurrentTrack();
        trackLabel.text = currentTrack.track;
        // The artist name gets a "by " prefix. For example, artist X shows as "by X".
        artistLabel.text = "by " + currentTrack.artist;
    }
}
