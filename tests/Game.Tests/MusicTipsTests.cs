/*
 * Checks which clip the music manager's playback source holds, and whether it plays, loops, pauses
 * or fades, across menus, pre-round, rounds, round ends and the tutorial. It also checks the tips
 * shown during a round. The static Music, TipText and TipShown properties read that state straight
 * from the scene on each access, so they always reflect the current frame. Time advances through
 * Run and Step, and rounds start through StartRound. One test subscribes to the static
 * MusicController.onPlayNext event and removes the handler in finally, so later tests don't keep
 * appending to its list.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

// Music (menu, tutorial, round, playlist, pause, fade) and the tips shown in a round.
public class MusicTipsTests : World
{
    /// <summary>
    /// All clip, time, volume and loop checks go through this source.
    /// </summary>
    private static AudioSource Music
    {
        get { return MusicManager.GetPlaybackSource(); }
    }

    private static AudioClip Clip(string path)
    {
        return Resources.Load<AudioClip>(path);
    }

    private static string TipText
    {
        get { return TipsDisplay.Instance.transform.Find("tipText").GetComponent<TMP_Text>().text; }
    }

    private static bool TipShown
    {
        // True only while the tips animator's base layer is in the tips-slide-in state, so any
        // other state of that layer counts as no tip shown.
        get { return TipsDisplay.Instance.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("tips-slide-in"); }
    }

    [Fact]
    public void MenuPreRoundAndPostRoundMusic()
    {
        ToMainMenu();
        Assert.Same(Clip("Audio/MenuMusic"), Music.clip);
        Assert.True(Music.isPlaying && Music.loop);

        StartRound(GameManager.GameMode.Career, LoadingScreen.ScreenToLoad.GoalCamScreen);
        Assert.Same(Clip("Audio/PreRoundMusic"), Music.clip);
        // At most eight confirms are pressed to get past the goal cams. If the round never reaches
        // Playing, the assertion after Run(1) fails instead of the loop running forever.
        for (int i = 0; i < 8 && gm.gameState != GameManager.GameState.Playing; i++) Press("UIConfirm");
        Run(1);
        Assert.Equal(GameManager.GameState.Playing, gm.gameState);
        // Round music is the controller's current playlist track and, unlike the menu music, does
        // not loop.
        Assert.Same(gm.music.GetCurrentTrack().audio, Music.clip);
        Assert.False(Music.loop);

        // A round that completed a goal ends on the career jingle.
        LetterGoal letters = gm.gc.activeGoals.OfType<LetterGoal>().Single();
        // Marking every letter collected completes the letter goal, so the round that ends next
        // has completed a goal.
        for (int i = 0; i < letters.lettersCollected.Length; i++) letters.lettersCollected[i] = true;
        Step(2);
        gm.EndGame(false);
        Assert.Same(Clip("Audio/PostRoundCareerMusic"), Music.clip);
        Assert.True(Music.isPlaying);
        NoErrors();
    }

    [Fact]
    public void FreeRoundPlaysThePlaylistTrackAfterTrack()
    {
        List<MusicData> announced = new List<MusicData>();
        System.Action<MusicData> listen = t => announced.Add(t);
        MusicController.onPlayNext += listen;
        try
        {
            StartRound(GameManager.GameMode.Free);
            MusicData first = gm.music.GetCurrentTrack();
            // One track started, announced once, and the banner shows it.
            Assert.Equal(new[] { first }, announced);
            Assert.Same(first.audio, Music.clip);
            MusicDisplay banner = Screen<GameScreen>().GetComponentInChildren<MusicDisplay>();
            Assert.Equal(first.track, banner.transform.Find("track").GetComponent<TMP_Text>().text);
            Assert.Equal("by " + first.artist, banner.transform.Find("artist").GetComponent<TMP_Text>().text);

            // Played to its end, then the next in the list.
            Run(first.audio.length - Music.time - 1);
            Assert.Same(first.audio, Music.clip);
            Assert.True(Music.isPlaying);
            Run(2);
            // The next track wraps with the modulo. With 5 tracks and the first at index 4, (4 +
            // 1) % 5 gives index 0.
            MusicData second = gm.music.playlist[(System.Array.IndexOf(gm.music.playlist, first) + 1) % gm.music.playlist.Length];
            Assert.Equal(new[] { first, second }, announced);
            Assert.Same(second.audio, Music.clip);
            Assert.Equal(second.track, banner.transform.Find("track").GetComponent<TMP_Text>().text);
        }
        finally
        {
            MusicController.onPlayNext -= listen;
        }
        NoErrors();
    }

    [Fact]
    public void PauseResumeAndFadeTheMusic()
    {
        StartRound(GameManager.GameMode.Career);
        Run(3);
        float at = Music.time;
        Press("Pause");
        Assert.False(Music.isPlaying);
        Run(1);
        Assert.False(Music.isPlaying);
        // Playback time must not move during the pause, within one decimal place.
        Assert.Equal(at, Music.time, 1);
        // The test both resumes the game and pops the pause screen, and music plays again after
        // one step.
        gm.ResumeGame();
        ScreenManager.Instance.Pop<PhonePauseScreen>();
        Step();
        Assert.True(Music.isPlaying);

        float volume = Music.volume;
        gm.music.FadeOutMusic(1f);
        Run(0.5f);
        // Halfway through the 1 s fade, the volume lies strictly between 0 and its starting value.
        Assert.True(Music.volume < volume && Music.volume > 0);
        Run(1);
        Assert.False(Music.isPlaying);
        // Once the fade ends, the source is stopped and its volume is restored to the pre-fade
        // level, within three decimals.
        Assert.Equal(volume, Music.volume, 3);
        NoErrors();
    }

    [Fact]
    public void MusicStartsAfterARunningFade()
    {
        StartRound(GameManager.GameMode.Career);
        gm.music.FadeOutMusic(1f);
        // Going back to the menu in the middle of a fade still leads to menu music playing at full
        // volume 1 after 2 s.
        gm.ReturnToMenu();
        Run(2);
        Assert.True(Shown<MainMenuScreen>());
        Assert.Same(Clip("Audio/MenuMusic"), Music.clip);
        Assert.True(Music.isPlaying);
        Assert.Equal(1f, Music.volume, 3);

        // The round's end music waits for the fade at the end of the timer too.
        StartRound(GameManager.GameMode.Free);
        gm.music.FadeOutMusic(1f);
        gm.EndGame(false);
        Run(2);
        Assert.Same(Clip("Audio/PostRoundFreeMusic"), Music.clip);
        Assert.True(Music.isPlaying);
        NoErrors();
    }

    [Fact]
    public void PlaylistScreenListsTheTracks()
    {
        StartRound(GameManager.GameMode.Free);
        MusicPlaylistScreen screen = ScreenManager.Instance.Push<MusicPlaylistScreen>();
        Step();
        // Names are read in child order under Content and compared element by element with the
        // playlist's order.
        string[] names = screen.transform.Find("Menu/View/Content").GetComponentsInChildren<MusicPlaylistItem>().Select(i => i.transform.Find("Name").GetComponent<TMP_Text>().text).ToArray();
        Assert.Equal(gm.music.playlist.Select(t => t.track), names);
        Press("UICancel");
        Assert.False(Shown<MusicPlaylistScreen>());
        NoErrors();
    }

    [Fact]
    public void TipsShowInTurnAndCloseOnTheirConditionTimeoutOrRoundEnd()
    {
        StartRound(GameManager.GameMode.Career);
        Assert.True(TipShown);
        TipData[] tips = Resources.LoadAll<TipData>("Tips");
        // Tips come in the order Resources.LoadAll returns. The shown text ends with the tip's
        // content and also contains COOL TIP.
        Assert.EndsWith(tips[0].content, TipText);
        Assert.Contains("COOL TIP", TipText);

        // A move trigger is the first tip's condition.
        GameObject trigger = new GameObject("TipMove", typeof(BoxCollider), typeof(TipMoveTrigger));
        trigger.GetComponent<BoxCollider>().isTrigger = true;
        // A 10-unit trigger box centred on gm.mc's position puts the rider inside it at once.
        trigger.GetComponent<BoxCollider>().size = new Vector3(10, 10, 10);
        trigger.transform.position = gm.mc.transform.position;
        Step(2);
        Assert.False(TipShown);
        // After closing, no tip shows for the next 4 s, and the next tip is up 5.5 s after the
        // close.
        Run(4);
        Assert.False(TipShown);
        Run(1.5f);
        Assert.True(TipShown);
        Assert.EndsWith(tips[1].content, TipText);

        // Not done: it closes after 40 s, and the next follows while more than 40 s remain.
        Run(39);
        Assert.True(TipShown);
        Run(2);
        Assert.False(TipShown);
        Run(5.5f);
        Assert.True(TipShown);
        Assert.EndsWith(tips[2].content, TipText);

        gm.EndGame(false);
        Step();
        Assert.False(TipShown);
        NoErrors();
    }

    [Fact]
    public void AfterTheLastTipTipsAreSavedOff()
    {
        StartRound(GameManager.GameMode.Career);
        // FromJsonOverwrite replaces the display's tips list with a single path, so the first tip
        // shown is also the last.
        JsonUtility.FromJsonOverwrite("{\"tips\": [\"Tips/01Move\"]}", TipsDisplay.Instance);
        Assert.True(gm.showTips);
        Run(41);
        Assert.False(TipShown);
        Run(6);
        Assert.False(gm.showTips);
        // The default of 1 passed to GetInt means a 0 here can only come from the key having been
        // written as 0.
        Assert.Equal(0, PlayerPrefs.GetInt("showTips", 1));
        NoErrors();
    }

    [Fact]
    public void TutorialPlaysItsMusicAndShowsNoTips()
    {
        gm.LoadGame();
        gm.StartTutorial();
        Run(2);
        Assert.Same(Clip("Audio/TutorialMusic"), Music.clip);
        Assert.True(Music.isPlaying);
        Assert.False(TipShown);
    }
}
