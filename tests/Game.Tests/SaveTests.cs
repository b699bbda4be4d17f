/*
 * Tests of the career save, mostly through the disk. Pushing StartScreen boots the save: it loads
 * the newest file or shows a popup before writing a fresh one. A round's end writes goals, gaps
 * and best score. Saved() reads the file back through a SaveDataController of its own, so
 * assertions see the disk rather than memory. Water is the live in-memory record for the "mimo"
 * rider's water level. Restart clears memory (Data is null after it), so later checks see only
 * what was written to the file or to player prefs.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SaveTests : World
{
    /// <summary>
    /// Path of the save every test here checks, deletes or overwrites.
    /// </summary>
    private string SaveFile { get { return Path.Combine(dataPath, "savedgames", "main.save"); } }

    /// <summary>
    /// Null until something loads a save, as BootLoad and the corrupted-file case assert.
    /// </summary>
    private GameSaveData Data { get { return gm.saver.CurrentGameData; } }

    // The save loaded as StartScreen does, rider A and the water level chosen.
    private void LoadAndChoose()
    {
        // Pushing StartScreen performs the boot load, as BootLoad shows, so Data is set before the
        // mode, rider and level are chosen.
        ScreenManager.Instance.Push<StartScreen>();
        gm.SetGameMode(GameManager.GameMode.Career);
        gm.SetCharacter(Resources.Load<CharacterData>("Riders/RiderA"));
        gm.selectedLevel = Resources.Load<Level>("Levels/Water");
    }

    // Ends the round as the clock does; the complete cams are skipped with UIConfirm up to the results.
    private void EndRound()
    {
        // Unlock screens can come before the results (LevelUnlocksByGoalsDone closes one and lands
        // on GameEndScreen), so any of the three counts as done. The 40 confirms are only a cap on
        // skipping goal cams.
        gm.EndGame();
        Step(2);
        for (int i = 0; i < 40 && Shown<GoalCamScreen>(); i++) Press("UIConfirm");
        Assert.True(Shown<GameEndScreen>() || Shown<LevelUnlockedScreen>() || Shown<RewardUnlockedScreen>());
    }

    /// <summary>
    /// Edits through this record reach the file only on SaveGame or at a round's end.
    /// </summary>
    private CareerLevelSaveData Water { get { return Data.riders["mimo"].levels["water"]; } }

    [Fact]
    public void BootLoad()
    {
        // With no file yet, the boot load writes main.save and moves straight on to mode select.
        ScreenManager.Instance.Push<StartScreen>();
        Step();
        Assert.True(File.Exists(SaveFile));
        Assert.True(Shown<ModeSelectScreen>() && !Shown<StartScreen>());
        Water.goalsComplete.Add("highscore");
        gm.SaveGame();
        // The newest *.save is the one loaded.
        string newer = Path.Combine(dataPath, "savedgames", "copy.save");
        // main.save is now saved with "highscore" and is copied to copy.save. The copy's write
        // time is set an hour ahead. main.save is then saved again without the goal, so the goal
        // can only come back from the copy.
        File.Copy(SaveFile, newer);
        File.SetLastWriteTime(newer, DateTime.Now.AddHours(1));
        Water.goalsComplete.Clear();
        gm.SaveGame();

        Restart();
        Assert.Null(Data);
        ScreenManager.Instance.Push<StartScreen>();
        Step();
        Assert.Contains("highscore", Water.goalsComplete);
        Assert.True(Shown<ModeSelectScreen>());
        NoErrors();
    }

    /// <summary>
    /// Either an old creation time or unreadable text gives the popup with the phone open. Only
    /// confirming it writes a new file and moves on to mode select.
    /// </summary>
    [Fact]
    public void BootLoadOfAnOutdatedOrUnreadableSaveGivesThePopup()
    {
        gm.LoadGame();
        // An old creation time is what makes this save count as out of date. The boot then deletes
        // the file before the popup is confirmed.
        File.SetCreationTime(SaveFile, new DateTime(2021, 1, 1));
        Restart();
        ScreenManager.Instance.Push<StartScreen>();
        Step();
        Assert.True(Shown<GenericPopupOne>());
        Assert.Contains("out of date", Screen<GenericPopupOne>().descriptionLabel.text);
        PhoneUI phone = ScreenManager.Instance.GetComponentInChildren<PhoneUI>(true);
        Assert.True(phone.phoneOpen);
        Assert.False(File.Exists(SaveFile));
        Assert.False(Shown<ModeSelectScreen>());
        Press("UIConfirm");
        Assert.True(File.Exists(SaveFile) && Data != null);
        Assert.True(Shown<ModeSelectScreen>() && !Shown<GenericPopupOne>());
        Assert.False(phone.phoneOpen);

        File.WriteAllText(SaveFile, "not a save");
        Restart();
        ScreenManager.Instance.Push<StartScreen>();
        Step();
        Assert.Contains("corrupted", Screen<GenericPopupOne>().descriptionLabel.text);
        // A corrupted file leaves no data in memory until the popup is confirmed.
        Assert.Null(Data);
        Press("UIConfirm");
        Assert.NotNull(Data);
        Assert.True(Shown<ModeSelectScreen>());
        Restart();
        // The file written by that confirm is a readable save again.
        Assert.True(gm.LoadGame());
        NoErrors();
    }

    [Fact]
    public void RoundEndSavesGoalsAndGaps()
    {
        StartRound(GameManager.GameMode.Career);
        gm.sc.score = 20000;
        Step(2);
        // The gap is completed in memory only. The next line checks that the file still has no
        // goals before the round ends.
        gm.playerGO.GetComponent<GapController>().CompleteGap(new Gap(Resources.Load<GapData>("Gaps/Water1"), null));
        Assert.Empty(Saved().riders["mimo"].levels["water"].goalsComplete);
        EndRound();

        GameSaveData saved = Saved();
        Assert.Contains("highscore", saved.riders["mimo"].levels["water"].goalsComplete);
        // The gap is stored under the same key in both the global table and the level's own table.
        Assert.True(saved.gaps[101].completed && saved.levels["water"].gaps[101].completed);
        Assert.Equal(1, saved.numGapsComplete);
        Restart();
        LoadAndChoose();
        Assert.True(gm.saver.IsGapCompleted(Resources.Load<GapData>("Gaps/Water1")));
        Assert.Contains("highscore", Water.goalsComplete);
        NoErrors();
    }

    // What the file on disk holds, read by a SaveDataController of its own.
    private GameSaveData Saved()
    {
        // This reader is separate from gm.saver, so the data it returns is what the file holds,
        // whatever is in memory. Only the reader's object is destroyed; the returned data is kept.
        SaveDataController reader = new GameObject("Reader").AddComponent<SaveDataController>();
        reader.InitializeSaveData();
        GameSaveData data = reader.CurrentGameData;
        UnityEngine.Object.Destroy(reader.gameObject);
        return data;
    }

    [Fact]
    public void SaveDataPage()
    {
        LoadAndChoose();
        SaveDataOptionsScreen page = ScreenManager.Instance.Push<SaveDataOptionsScreen>();
        Step();
        UnityEngine.UI.Text info = page.transform.Find("DataInfo").GetComponent<UnityEngine.UI.Text>();
        Assert.Equal("game data 'main' loaded", info.text);

        Water.goalsComplete.Add("wifi");
        // The confirm press saves, as the status text shows. The file read back then holds the
        // goal just added.
        Press("UIConfirm");
        Assert.Equal("game data 'main' saved", info.text);
        Assert.Contains("wifi", Saved().riders["mimo"].levels["water"].goalsComplete);

        Water.goalsComplete.Clear();
        // Loading restores "wifi" from disk over the cleared memory record.
        page.OnLoadButton();
        Assert.Equal("game data 'main' loaded", info.text);
        Assert.Contains("wifi", Water.goalsComplete);

        // A missing file loads as new data, not as the data already in memory.
        File.Delete(SaveFile);
        // With the file deleted, the load yields fresh data, so the earlier "wifi" is gone from
        // memory too.
        page.OnLoadButton();
        Assert.Equal("game data 'main' loaded", info.text);
        Assert.Empty(Water.goalsComplete);

        Water.goalsComplete.Add("wifi");
        gm.SaveGame();
        // Clear resets both memory and the file, even right after a save that held a goal.
        page.OnClearButton();
        Assert.Equal("game data reset", info.text);
        Assert.Empty(Water.goalsComplete);
        Assert.Empty(Saved().riders["mimo"].levels["water"].goalsComplete);

        page.OnReturnButton();
        Assert.False(Shown<SaveDataOptionsScreen>());
        NoErrors();
    }

    [Fact]
    public void CompletionPercentages()
    {
        gm.LoadGame();
        // There are 18 goals over two riders in all. The mode select shows overall progress as 5%.
        // The rider select shows mimo's 6 of 30 career goals as 20%.
        for (int i = 0; i < 12; i++) Data.riders["noli"].levels["school"].goalsComplete.Add("g" + i);
        Water.goalsComplete.AddRange(new[] { "a", "b", "c", "d", "e", "f" });
        ScreenManager.Instance.Push<MainMenuScreen>();
        ScreenManager.Instance.Push<ModeSelectScreen>();
        Step();
        Assert.Equal("5% complete", Screen<ModeSelectScreen>().transform.Find("Progress").GetComponent<TMPro.TextMeshProUGUI>().text);

        gm.SetGameMode(GameManager.GameMode.Career);
        ScreenManager.Instance.Push<RiderSelectScreen>();
        Step();
        Assert.Equal("mimo", gm.selectedCharacter.riderID);
        Assert.Contains(Screen<RiderSelectScreen>().GetComponentsInChildren<TMPro.TMP_Text>(), t => t.text == "<size=14>Goal Progress:</size>\n20%");
        NoErrors();
    }

    [Fact]
    public void LevelUnlocksByGoalsDone()
    {
        StartRound(GameManager.GameMode.Career);
        Assert.Empty(Data.riders["mimo"].GetNewUnlocks());
        // These three goals plus "highscore", which the 10000 score completes, make 4. That opens
        // Downtown at the round's end.
        Water.goalsComplete.AddRange(new[] { "a", "b", "c" });
        gm.sc.score = 10000;
        Step(2);
        EndRound();
        Assert.True(Shown<LevelUnlockedScreen>());
        Assert.Contains(Screen<LevelUnlockedScreen>().GetComponentsInChildren<TMPro.TMP_Text>(), t => t.text == "Downtown");
        Assert.Equal(4, Water.goalsComplete.Count);
        Assert.False(Data.riders["mimo"].levels["downtown"].locked);

        // 8, 13 and 24 goals open the next ones, each once.
        RiderSaveData rider = Data.riders["noli"];
        int[] counts = { 3, 4, 7, 8, 12, 13, 23, 24 };
        string[] opened = { "", "downtown", "", "heizhaus", "", "school", "", "airship" };
        for (int i = 0; i < counts.Length; i++)
        {
            while (rider.numGoalsComplete < counts[i]) rider.levels["water"].goalsComplete.Add("g" + rider.numGoalsComplete);
            // The empty entries show that each level is reported once only: the call right after
            // an unlock returns nothing until the next threshold.
            Assert.Equal(opened[i], string.Join(",", rider.GetNewUnlocks().Select(l => l.levelName)));
        }

        Screen<LevelUnlockedScreen>().OnMaybeLater();
        Assert.True(Shown<GameEndScreen>() && !Shown<LevelUnlockedScreen>());
        NoErrors();
    }

    [Fact]
    public void CareerCompleteGivesTheNextReward()
    {
        StartRound(GameManager.GameMode.Career);
        Assert.True(Data.riders["elnoza"].riderLocked);
        // The score then completes the last goal during play. Career completion, the rider unlock,
        // the SMS and the save all happen before the round ends, as the read-back on disk shows.
        AllGoalsButOne("mimo");
        gm.sc.score = 20000;
        Step(2);
        Assert.True(Data.riders["mimo"].careerComplete);
        Assert.False(Data.riders["elnoza"].riderLocked);
        Assert.True(Data.smsInbox.ContainsKey(Resources.Load<CharacterData>("Riders/RiderA").gameCompleteSMS.messageID));
        Assert.True(Saved().riders["mimo"].careerComplete);

        EndRound();
        Assert.True(Shown<RewardUnlockedScreen>());
        Assert.Contains(Screen<RewardUnlockedScreen>().GetComponentsInChildren<TMPro.TMP_Text>(), t => t.text == "Rider C");
        Screen<RewardUnlockedScreen>().OnMaybeLaterButton();
        Assert.True(Shown<GameEndScreen>());

        // A second finished career gives a cheat, and the screen shows the reward's message.
        Restart();
        // The second rider's career gives a cheat rather than a rider, and the screen names it.
        StartRound(GameManager.GameMode.Career, rider: "Riders/RiderB");
        AllGoalsButOne("noli");
        gm.sc.score = 20000;
        Step(2);
        EndRound();
        Assert.Contains(Screen<RewardUnlockedScreen>().GetComponentsInChildren<TMPro.TMP_Text>(), t => t.text == "Cheat unlocked: Big Head");
        NoErrors();
    }

    // 29 of a rider's 30 career goals done, "highscore" left.
    private void AllGoalsButOne(string rider)
    {
        // Water starts at 1, so 5 + 5 × 6 = 29 distinct ids are added. The one goal left is
        // completed by the score.
        foreach (string level in new[] { "water", "downtown", "heizhaus", "school", "airship" })
            for (int i = level == "water" ? 1 : 0; i < 6; i++) Data.riders[rider].levels[level].goalsComplete.Add(level + i);
    }

    [Fact]
    public void AGoalUnlocksARider()
    {
        LoadAndChoose();
        // The airship goal named after a rider unlocks that rider; another goal leaves it locked.
        gm.gc.LoadGoals(Resources.Load<Level>("Levels/Airship"));
        CharacterData wire = Resources.Load<CharacterData>("Riders/RiderK");
        // Completing a goal without a CharacterUnlocker leaves the rider locked. Single also
        // asserts that exactly one airship goal has an unlocker.
        gm.gc.activeGoals.First(g => g.GetComponent<CharacterUnlocker>() == null).Complete();
        Assert.True(Data.riders["wire"].riderLocked);
        Assert.False(gm.saver.IsCharacterUnlocked(wire));
        gm.gc.activeGoals.Single(g => g.GetComponent<CharacterUnlocker>() != null).Complete();
        Assert.False(Data.riders["wire"].riderLocked);
        Assert.True(gm.saver.IsCharacterUnlocked(wire));
        NoErrors();
    }

    [Fact]
    public void PlayerPrefsRoundTrip()
    {
        // These settings come back from player prefs after Restart. The volume is compared to 3
        // decimals. showScoreDisplay is never set here and is expected to be true.
        gm.vibeOn = false;
        gm.showTips = false;
        gm.showDirectionInputs = true;
        gm.showHeatMeter = false;
        gm.sfx.UpdateSFXVolume(0.25f);
        gm.SavePlayerPrefs();
        Restart();
        Assert.False(gm.vibeOn || gm.showTips || gm.showHeatMeter);
        Assert.True(gm.showDirectionInputs && gm.showScoreDisplay);
        Assert.Equal(0.25f, gm.sfx.GetSFXVolume(), 3);
        NoErrors();
    }

    [Fact]
    public void BestScoreRaisedAtTheResultsIsSaved()
    {
        StartRound(GameManager.GameMode.Career);
        // This score, raised at the results, must be on disk as the water level's best after
        // Restart.
        gm.sc.score = 150;
        EndRound();
        Restart();
        LoadAndChoose();
        Assert.Equal(150, Data.levels["water"].highScore);
        NoErrors();
    }

    [Fact]
    public void EachFinishedCareerGivesTheNextReward()
    {
        StartRound(GameManager.GameMode.Career);
        UnlockablesController unlocks = gm.GetComponent<UnlockablesController>();
        var given = new System.Collections.Generic.List<Unlockable>();
        gm.sc.score = 20000;
        // Each rider in turn: every career goal done before but the harbor high score, which the round's score completes.
        foreach (CharacterData rider in Resources.LoadAll<CharacterData>("Riders"))
        {
            // For each rider, every goal except water's "highscore" is marked done. LoadGoals
            // reloads the level's goals, and the 20000 score then finishes the career within two
            // frames.
            gm.SetCharacter(rider);
            foreach (Level level in Resources.LoadAll<Level>("Levels").Where(l => l.Goals.Length > 0))
                Data.riders[rider.riderID].levels[level.LevelID].goalsComplete.AddRange(level.Goals.Select(g => g.goalID).Where(id => level.LevelID != "water" || id != "highscore"));
            gm.gc.LoadGoals(gm.selectedLevel);
            Step(2);
            Unlockable reward = unlocks.GetUnlockedReward();
            // Each finished career must give a reward not given before, with its riders unlocked
            // and its cheats unlocked.
            Assert.DoesNotContain(reward, given);
            Assert.All(reward.riders, r => Assert.False(Data.riders[r.riderID].riderLocked));
            Assert.All(reward.cheats, c => Assert.True(gm.saver.IsCheatUnlocked(c)));
            given.Add(reward);
        }
        // Every pass of the loop adds one finished career to timesCompleted.
        Assert.Equal(12, Data.timesCompleted);
        NoErrors();
    }
}
