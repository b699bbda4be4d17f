using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The menu jobs: main menu, mode select, rider select, level select, loading.
public class MenuTests : World
{
    private static string Text<T>(string name) where T : UIScreen
    {
        return Screen<T>().transform.Find(name).GetComponent<TMP_Text>().text;
    }

    private static bool Picked(string polaroid)
    {
        return Screen<ModeSelectScreen>().transform.Find("Polaroids/" + polaroid).GetComponent<SelectablePolaroid>().selected;
    }

    [Fact]
    public void MainMenuOptionsAndPowerOff()
    {
        ToMainMenu();
        Tilt("UIVertical", -1);
        Press("UIConfirm");
        Assert.True(Shown<MainOptionsScreen>());
        Press("UICancel");
        Assert.True(Shown<MainMenuScreen>());
        // Back on Let's Ride; Power off is the fourth button.
        Tilt("UIVertical", -1);
        Tilt("UIVertical", -1);
        Tilt("UIVertical", -1);
        Press("UIConfirm");
        Assert.True(Shown<PowerOffScreen>());
        Assert.False(Application.quitRequested);
        SendAnim(Screen<PowerOffScreen>(), "OnAnimOver");
        Assert.True(Application.quitRequested);
        NoErrors();
    }

    [Fact]
    public void ModeSelectBrowsesThePolaroidsAndPicksAMode()
    {
        ToMainMenu();
        Press("UIConfirm");
        // A save without the tutorial done starts on the tutorial; the stick wraps and a held stick moves once.
        Assert.True(Picked("Tutorial"));
        Tilt("UIHorizontal", -1);
        Assert.True(Picked("Exit"));
        Assert.False(Picked("Tutorial"));
        input.SetAxis("UIHorizontal", 1);
        Step(10);
        input.SetAxis("UIHorizontal", 0);
        Step();
        Assert.True(Picked("Tutorial"));
        Tilt("UIHorizontal", 1);
        Tilt("UIHorizontal", 1);
        Press("UIConfirm");
        Assert.True(Shown<RiderSelectScreen>());
        Assert.Equal(GameManager.GameMode.Free, gm.gameMode);
        Assert.False(Screen<RiderSelectScreen>().transform.Find("progressPanel").gameObject.activeSelf);

        // With the tutorial done, mode select starts on Career, and Free, picked last time, is picked no more.
        Press("UICancel");
        Press("UICancel");
        gm.saver.CurrentGameData.tutorialComplete = true;
        Press("UIConfirm");
        Assert.True(Picked("Career"));
        Assert.False(Picked("Free"));
        Tilt("UIHorizontal", -1);
        Press("UIConfirm");
        Assert.Equal(GameManager.GameMode.Tutorial, gm.gameMode);
        Assert.True(Shown<LoadingScreen>());
        NoErrors();
    }

    [Fact]
    public void RiderSelectBrowsesUnlockedRidersAndConfirms()
    {
        ToRiderSelect();
        CharacterData a = Resources.Load<CharacterData>("Riders/RiderA");
        CharacterData b = Resources.Load<CharacterData>("Riders/RiderB");
        RiderSelectScreen screen = Screen<RiderSelectScreen>();
        Assert.Equal(a.riderName, Text<RiderSelectScreen>("charName"));
        Assert.Equal(a.stats.jump, screen.transform.Find("statJump").childCount);
        Assert.Equal(a.stats.grind, screen.transform.Find("statGrind").childCount);
        Assert.EndsWith("\n0%", Text<RiderSelectScreen>("progressPanel/progress"));
        // Six riders are unlocked in a new save: six headshots, and the stick moves one rider a push either way.
        Assert.Equal(6, screen.transform.Find("charactersBar").childCount);
        Tilt("UIHorizontal", 1);
        Assert.Equal(b.riderName, Text<RiderSelectScreen>("charName"));
        Tilt("UIHorizontal", -1);
        Assert.Same(a, gm.selectedCharacter);
        Tilt("UIHorizontal", 1);
        Assert.Same(b, gm.selectedCharacter);
        Assert.Equal(b.stats.jump, screen.transform.Find("statJump").childCount);
        Press("UIConfirm");
        Assert.True(Shown<LevelSelectScreen>());
        Assert.Same(b, gm.selectedCharacter);
        NoErrors();
    }

    [Fact]
    public void LevelSelectLocksByGoalsAndListsThem()
    {
        ToRiderSelect();
        Level water = Resources.Load<Level>("Levels/Water");
        gm.saver.CurrentRiderData.levels["water"].goalsComplete.Add(water.Goals[0].goalID);
        Press("UIConfirm");
        Assert.Equal(water.LevelName, Text<LevelSelectScreen>("levelName"));
        string goals = Text<LevelSelectScreen>("goalsList");
        Assert.Contains("<sprite name=checkbox-checked>" + water.Goals[0].description, goals);
        Assert.Contains("<sprite name=checkbox-unchecked>" + water.Goals[1].description, goals);

        // Downtown opens at 4 goals: locked with one done, and confirm does nothing.
        Tilt("UIHorizontal", 1);
        Assert.Equal("downtown", gm.selectedLevel.LevelID);
        Assert.Equal("complete 3 more goals to unlock", Text<LevelSelectScreen>("unlockReqsText"));
        Assert.True(Screen<LevelSelectScreen>().transform.Find("lockedOverlay").gameObject.activeSelf);
        Press("UIConfirm");
        Assert.True(Shown<LevelSelectScreen>());

        Tilt("UIHorizontal", -1);
        Assert.False(Screen<LevelSelectScreen>().transform.Find("lockedOverlay").gameObject.activeSelf);
        Press("UIConfirm");
        Assert.True(Shown<LoadingScreen>());
        Assert.Same(water, gm.selectedLevel);
        NoErrors();
    }

    [Fact]
    public void LoadingSwapsTheSceneAndGoesBackToTheMenus()
    {
        ToRiderSelect();
        Press("UIConfirm");
        Press("UIConfirm");
        string before = SceneManager.GetActiveScene().name;
        Run(1);
        // A career round: the level scene replaces the old one and the goal cams come next.
        Assert.Equal("water", SceneManager.GetActiveScene().name);
        Assert.False(SceneManager.GetSceneByName(before).isLoaded);
        Assert.True(Shown<GoalCamScreen>());
        Assert.NotNull(GameObject.Find("Ground"));

        ScreenManager.Instance.Push<LoadingScreen>().LoadAsync("main-menu", LoadingScreen.ScreenToLoad.LevelSelectScreen);
        Run(1);
        Assert.Equal("main-menu", SceneManager.GetActiveScene().name);
        Assert.Null(GameObject.Find("Ground"));
        Assert.True(Shown<LevelSelectScreen>());
        Press("UICancel");
        Assert.True(Shown<RiderSelectScreen>());
        NoErrors();
    }

    [Fact]
    public void UnlockScreensLeaveByEachOfTheirButtons()
    {
        // A level opened by goals: ride it now, or later; a career reward: change rider, cheats, or later.
        for (int i = 0; i < 5; i++)
        {
            PlayerLoop.Reset();
            gm = Boot.Build();
            Step();
            StartRound(GameManager.GameMode.Career);
            if (i < 2) gm.saver.CurrentRiderData.levels["water"].goalsComplete.AddRange(new[] { "a", "b", "c", "d" });
            else gm.rewards.newlyUnlocked.Enqueue(Resources.Load<Unlockable>("Unlockables/CareerReward1"));
            gm.EndGame(false);
            Step(2);
            for (int cams = 0; cams < 20 && Shown<GoalCamScreen>(); cams++) Press("UIConfirm");
            Assert.True(i < 2 ? Shown<LevelUnlockedScreen>() : Shown<RewardUnlockedScreen>());
            for (int down = i < 2 ? i : i - 2; down > 0; down--) Tilt("UIVertical", -1);
            Press("UIConfirm");
            Run(1);
            Assert.False(Shown<LevelUnlockedScreen>() || Shown<RewardUnlockedScreen>());
            Assert.True(new[] { Shown<GoalCamScreen>(), Shown<GameEndScreen>(), Shown<RiderSelectScreen>(), Shown<CheatListScreen>(), Shown<GameEndScreen>() }[i]);
            NoErrors();
        }
    }

    [Fact]
    public void RiderSelectListsEveryUnlockedRider()
    {
        ToRiderSelect();
        Transform bar = Screen<RiderSelectScreen>().transform.Find("charactersBar");
        // From the first rider of a new save the stick wraps to the last one unlocked.
        Tilt("UIHorizontal", -1);
        Assert.Equal("roos", gm.selectedCharacter.riderID);

        // The others come with the career rewards, the message attachments and the airship goal that names a rider.
        Press("UICancel");
        System.Reflection.FieldInfo rewards = typeof(UnlockablesController).GetField("unlockables", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        foreach (Unlockable reward in (Unlockable[])rewards.GetValue(gm.GetComponent<UnlockablesController>())) reward.Unlock();
        gm.selectedLevel = Resources.Load<Level>("Levels/Airship");
        foreach (SMSData message in gm.sms.allMessages.Values) gm.sms.SendSMSMessage(message);
        gm.gc.LoadGoals(gm.selectedLevel);
        foreach (Goal goal in gm.gc.activeGoals) if (goal.GetComponent<CharacterUnlocker>() != null) goal.Complete();
        Press("UIConfirm");
        Assert.True(Shown<RiderSelectScreen>());
        Assert.Equal(12, bar.childCount);
        NoErrors();
    }

    [Fact]
    public void PauseMenuButtonEasesToItsSelectedSizeAndBack()
    {
        RectTransform rect = new GameObject("Button", typeof(RectTransform), typeof(PauseMenuButton)).GetComponent<RectTransform>();
        Button other = new GameObject("Other", typeof(Button)).GetComponent<Button>();
        // Left alone until first selected, then eased to 100 while selected and back to 64 once left.
        rect.sizeDelta = new Vector2(64, 64);
        Run(1);
        Assert.Equal(64f, rect.sizeDelta.x);
        rect.GetComponent<PauseMenuButton>().Select();
        Run(2);
        Assert.Equal(100f, rect.sizeDelta.x, 2);
        Assert.Equal(100f, rect.sizeDelta.y, 2);
        other.Select();
        Run(2);
        Assert.Equal(64f, rect.sizeDelta.x, 2);
        NoErrors();
    }
}
