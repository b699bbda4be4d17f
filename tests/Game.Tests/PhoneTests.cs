/*
 * Drives the phone screens and the text message system through input presses, direct calls and
 * frame steps. It then checks two things side by side: the entries kept in
 * gm.saver.CurrentGameData.smsInbox, and the label text on the screens that ScreenManager shows.
 * The three static helpers read one label by child path, gather every active label under a screen,
 * and load message assets by name from the SMS resource folder. Each test builds on the World base
 * class set-up and ends with NoErrors.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

// The pause phone, text messages, the inbox and the message reader.
public class PhoneTests : World
{
    /// <summary>
    /// Find returns null for a missing path, so a renamed child fails the test with a null
    /// reference rather than an assertion message.
    /// </summary>
    private static string Text(Component root, string path)
    {
        return root.transform.Find(path).GetComponent<TMP_Text>().text;
    }

    /// <summary>
    /// GetComponentsInChildren without includeInactive skips inactive objects, so Assert.Contains
    /// on this array passes only for labels that are actually shown.
    /// </summary>
    private static string[] Texts(Component root)
    {
        return root.GetComponentsInChildren<TMP_Text>().Select(t => t.text).ToArray();
    }

    /// <summary>
    /// Resources.Load gives null for an unknown name, which then fails at the first member access
    /// such as messageID.
    /// </summary>
    private static SMSData Sms(string name)
    {
        return Resources.Load<SMSData>("SMS/" + name);
    }

    [Fact]
    public void MessagesButtonInARoundShowsTheInboxWithTheFirstRideMessage()
    {
        StartRound(GameManager.GameMode.Free);
        // Starting a Free round already puts the first-ride message in the saved inbox and fills
        // the notifier before any phone screen opens.
        Assert.True(gm.saver.CurrentGameData.smsInbox.ContainsKey(Sms("FirstRideRiderA").messageID));
        SMSNotifier notifier = ScreenManager.Instance.GetComponentInChildren<SMSNotifier>();
        Assert.Equal("First ride", Text(notifier, "subjectLabel"));
        Assert.Equal("Rider A", Text(notifier, "senderLabel"));

        Press("Messages");
        Assert.Equal(GameManager.GameState.Paused, gm.gameState);
        Assert.True(Shown<PhoneSMSInboxScreen>());
        Assert.False(Shown<PhonePauseScreen>());
        Assert.True(ScreenManager.Instance.GetComponentInChildren<PhoneUI>().phoneOpen);
        PhoneSMSInboxScreen inbox = Screen<PhoneSMSInboxScreen>();
        // One unread message gives the singular form of the count label.
        Assert.Contains("1 NEW MESSAGE", Texts(inbox));
        SMSInboxItem item = Assert.Single(inbox.GetComponentsInChildren<SMSInboxItem>());
        Assert.Equal("First ride", Text(item, "Subject"));
        Assert.Equal("Rider A", Text(item, "Sender"));
        Assert.True(item.transform.Find("UnreadIcon").gameObject.activeSelf);

        // Confirm on the selected item opens the reader, which marks the message read.
        Press("UIConfirm");
        Assert.True(Shown<PhoneSMSMessageScreen>());
        PhoneSMSMessageScreen reader = Screen<PhoneSMSMessageScreen>();
        Assert.Contains("First ride", Texts(reader));
        Assert.Contains(Sms("FirstRideRiderA").message, Texts(reader));
        Assert.Contains("just now", Texts(reader));
        Assert.Contains("Rider A", Texts(reader));
        Assert.Contains("Harbor", Texts(reader));
        // Opening the reader is what flips IsRead in the save data; no separate call marks it.
        Assert.True(gm.saver.CurrentGameData.smsInbox[Sms("FirstRideRiderA").messageID].IsRead);

        Press("UICancel");
        Assert.True(Shown<PhoneSMSInboxScreen>());
        // With the only message read, the count label falls back to its empty wording and the item
        // swaps its unread icon for the read one.
        Assert.Contains("NO NEW MESSAGES", Texts(inbox));
        Assert.True(inbox.GetComponentInChildren<SMSInboxItem>().transform.Find("ReadIcon").gameObject.activeSelf);
        NoErrors();
    }

    [Fact]
    public void SendSMSMessageDeliversEachMessageOnce()
    {
        StartRound(GameManager.GameMode.Free);
        SMSData letters = Sms("Letters3");
        CheatData cheat = Resources.Load<CheatData>("Cheats/LowGravity");
        int sent = 0;
        // The handler counts raised events; onSMSMessageSent is static, so the handler is removed
        // in finally to keep it from counting sends in later tests.
        Action<SMSData> count = s => sent++;
        SMSNetworkController.onSMSMessageSent += count;
        try
        {
            // A null message is refused with false rather than throwing.
            Assert.False(gm.sms.SendSMSMessage(null));
            Assert.False(gm.saver.IsCheatUnlocked(cheat));
            // Sending Letters3 also unlocks the LowGravity cheat, which is why the cheat is
            // checked as locked just before.
            Assert.True(gm.sms.SendSMSMessage(letters));
            SMSSaveData saved = gm.saver.CurrentGameData.smsInbox[letters.messageID];
            Assert.Equal("Harbor", saved.SentFrom);
            Assert.False(saved.IsRead);
            Assert.True((DateTime.Now - saved.TimeStamp).TotalMinutes < 1);
            Assert.True(gm.saver.IsCheatUnlocked(cheat));
            Assert.Equal(1, sent);

            // Marking the saved entry read first makes a second delivery detectable: if the resend
            // replaced the entry, IsRead would come back false and the event count would rise to
            // 2.
            saved.IsRead = true;
            Assert.False(gm.sms.SendSMSMessage(letters));
            Assert.True(gm.saver.CurrentGameData.smsInbox[letters.messageID].IsRead);
            Assert.Equal(1, sent);
        }
        finally
        {
            SMSNetworkController.onSMSMessageSent -= count;
        }
        NoErrors();
    }

    [Fact]
    public void TutorialSendsNoFirstRideMessageAndItsPhoneShowsTheFixedTrack()
    {
        // The tutorial starts from a freshly loaded save instead of StartRound; two seconds of
        // running let it create gm.mc, and unlike a normal round its inbox stays empty.
        gm.LoadGame();
        gm.StartTutorial();
        Run(2);
        Assert.NotNull(gm.mc);
        Assert.Empty(gm.saver.CurrentGameData.smsInbox);

        Press("Pause");
        PhonePauseScreen pause = Screen<PhonePauseScreen>();
        // The tutorial pause phone names a fixed track and artist and offers Quit in place of
        // EndRun.
        Assert.Contains("Technology", Texts(pause));
        Assert.Contains("by Sample Artist", Texts(pause));
        Assert.True(pause.transform.Find("Buttons/Quit").gameObject.activeSelf);
        Assert.False(pause.transform.Find("Buttons/EndRun").gameObject.activeSelf);
        Assert.False(pause.transform.Find("Buttons/Gaps").gameObject.activeSelf);
        NoErrors();
    }

    [Fact]
    public void LetterGoalsSendTheTrickMessagesInTurn()
    {
        StartRound(GameManager.GameMode.Career);
        // A SendSMSOnGoal in the level for the letters goal sends its own message as well.
        GameObject relay = new GameObject("SmsOnGoal");
        // The object stays inactive while JsonUtility fills the component's fields, so Unity
        // defers Awake and OnEnable until SetActive(true), when smsToSend and unlockID are already
        // set.
        relay.SetActive(false);
        JsonUtility.FromJsonOverwrite("{\"smsToSend\": \"SMS/Letters4\", \"unlockID\": \"letters\"}", relay.AddComponent<SendSMSOnGoal>());
        relay.SetActive(true);
        LetterGoal letters = gm.gc.activeGoals.OfType<LetterGoal>().Single();
        // Setting every entry of lettersCollected completes the goal without riding. Step(2) lets
        // the goal check run, after which the first trick message, the relay's Letters4 and a
        // trick count of 1 are expected.
        for (int i = 0; i < letters.lettersCollected.Length; i++) letters.lettersCollected[i] = true;
        Step(2);
        Assert.True(gm.saver.CurrentGameData.smsInbox.ContainsKey(Sms("Letters1").messageID));
        Assert.True(gm.saver.CurrentGameData.smsInbox.ContainsKey(Sms("Letters4").messageID));
        Assert.Equal(1, gm.saver.CurrentGameData.numTrickGoalsComplete);

        // Each call sends the next trick message in turn, here Letters2.
        gm.sms.SendNewTrickMessage();
        Assert.True(gm.saver.CurrentGameData.smsInbox.ContainsKey(Sms("Letters2").messageID));
        // Past the last trick message nothing more is sent.
        gm.saver.CurrentGameData.numTrickGoalsComplete = 5;
        int before = gm.saver.CurrentGameData.smsInbox.Count;
        gm.sms.SendNewTrickMessage();
        Assert.Equal(before, gm.saver.CurrentGameData.smsInbox.Count);
        NoErrors();
    }

    [Fact]
    public void SendSMSOnEnterOpensItsMessageTheFirstTime()
    {
        StartRound(GameManager.GameMode.Free);
        // A 6-unit trigger box placed on the rider's position puts the rider inside it on the next
        // physics step.
        GameObject zone = new GameObject("SmsZone", typeof(BoxCollider));
        zone.GetComponent<BoxCollider>().isTrigger = true;
        zone.GetComponent<BoxCollider>().size = new Vector3(6, 6, 6);
        // openSMSMenu makes the first entry pause the game and open the reader on the sent
        // message.
        JsonUtility.FromJsonOverwrite("{\"openSMSMenu\": true, \"messageToSend\": \"SMS/Letters5\"}", zone.AddComponent<SendSMSOnEnter>());
        zone.transform.position = gm.mc.transform.position;
        Step(2);
        Assert.True(gm.saver.CurrentGameData.smsInbox.ContainsKey(Sms("Letters5").messageID));
        Assert.Equal(GameManager.GameState.Paused, gm.gameState);
        Assert.True(Shown<PhoneSMSMessageScreen>());
        Assert.Contains(Sms("Letters5").subjectLine, Texts(Screen<PhoneSMSMessageScreen>()));

        // Back to riding; entering again opens nothing.
        ScreenManager.Instance.GetComponentInChildren<PhoneSMSMessageScreen>().OnResumeButton();
        Step(2);
        Assert.Equal(GameManager.GameState.Playing, gm.gameState);
        Assert.False(ScreenManager.Instance.GetComponentInChildren<PhoneUI>().phoneOpen);
        // Moving the zone far off and back makes the rider leave and enter it again; the second
        // entry neither pauses nor opens a screen.
        zone.transform.position = new Vector3(0, 0, 500);
        Step(2);
        zone.transform.position = gm.mc.transform.position;
        Step(2);
        Assert.Equal(GameManager.GameState.Playing, gm.gameState);
        Assert.False(Shown<PhoneSMSInboxScreen>());
        NoErrors();
    }

    [Fact]
    public void InboxListsNewestFirstAndKeepsTheLevelAfterARestart()
    {
        StartRound(GameManager.GameMode.Free);
        gm.sms.SendSMSMessage(Sms("Letters1"));
        gm.sms.SendSMSMessage(Sms("Letters3"));
        // Backdating gives three distinct times: Letters1 now, Letters3 two days ago, and the
        // first-ride message three days ago. Newest first is therefore Letters 1, Letters 3, First
        // ride.
        gm.saver.CurrentGameData.smsInbox[Sms("FirstRideRiderA").messageID].TimeStamp = DateTime.Now.AddDays(-3);
        gm.saver.CurrentGameData.smsInbox[Sms("Letters3").messageID].TimeStamp = DateTime.Now.AddDays(-2);
        // Saving, restarting and loading checks the order, the unread flags and SentFrom after a
        // round trip through the save, not just in memory.
        gm.SaveGame();

        // The program starts again and loads the save.
        Restart();
        gm.LoadGame();
        // The inbox is pushed directly because no round runs after the restart; Step lets it build
        // its items, all three still unread.
        PhoneSMSInboxScreen inbox = ScreenManager.Instance.Push<PhoneSMSInboxScreen>();
        Step();
        SMSInboxItem[] items = inbox.GetComponentsInChildren<SMSInboxItem>();
        Assert.Equal(new[] { "Letters 1", "Letters 3", "First ride" }, items.Select(i => Text(i, "Subject")));
        Assert.Contains("3 NEW MESSAGES", Texts(inbox));
        Assert.True(items[1].transform.Find("AttachmentIcon").gameObject.activeSelf);
        Assert.False(items[0].transform.Find("AttachmentIcon").gameObject.activeSelf);

        // Tilting down moves the selection from the first item to the second, Letters 3; reading
        // it drops the unread count from 3 to 2.
        Tilt("UIVertical", -1);
        Press("UIConfirm");
        PhoneSMSMessageScreen reader = Screen<PhoneSMSMessageScreen>();
        Assert.True(Shown<PhoneSMSMessageScreen>());
        Assert.Contains("Letters 3", Texts(reader));
        Assert.Contains("Harbor", Texts(reader));
        Press("UICancel");
        Assert.Contains("2 NEW MESSAGES", Texts(inbox));
        NoErrors();
    }

    [Fact]
    public void PausePhoneShowsGoalsTrackAndButtonsByMode()
    {
        StartRound(GameManager.GameMode.Career);
        // Marking the letters goal complete in the career data before pausing makes the phone draw
        // it grey and struck through, while unfinished goals stay black.
        gm.saver.CurrentCareerLevelData.goalsComplete.Add("letters");
        Press("Pause");
        Assert.True(Shown<PhonePauseScreen>());
        Assert.True(ScreenManager.Instance.GetComponentInChildren<PhoneUI>().phoneOpen);
        PhonePauseScreen pause = Screen<PhonePauseScreen>();
        string[] goals = pause.GetComponentsInChildren<PhoneGoal>().Select(g => g.GetComponentInChildren<TMP_Text>().text).ToArray();
        Assert.Equal(gm.selectedLevel.Goals.Length, goals.Length);
        Assert.Contains("<color=#777777FF><s>Collect the letters R-I-D-E-S</color></s>", goals);
        Assert.Contains("<color=#000000FF>" + gm.selectedLevel.Goals[0].description + "</color>", goals);
        MusicData track = gm.music.GetCurrentTrack();
        Assert.Contains(track.track, Texts(pause));
        Assert.Contains("by " + track.artist, Texts(pause));
        // In Career mode the phone shows EndRun and hides Quit, Gaps and Cheats; the Free mode
        // test below shows Gaps and Cheats instead.
        Assert.True(pause.transform.Find("Buttons/EndRun").gameObject.activeSelf);
        Assert.False(pause.transform.Find("Buttons/Quit").gameObject.activeSelf);
        Assert.False(pause.transform.Find("Buttons/Gaps").gameObject.activeSelf);
        Assert.False(pause.transform.Find("Buttons/Cheats").gameObject.activeSelf);

        // Confirm on the default selection closes the phone and resumes play.
        Press("UIConfirm");
        Assert.False(Shown<PhonePauseScreen>());
        Assert.False(ScreenManager.Instance.GetComponentInChildren<PhoneUI>().phoneOpen);
        Assert.Equal(GameManager.GameState.Playing, gm.gameState);
        NoErrors();
    }

    [Fact]
    public void GapAndCheatListsShowTheSavedProgress()
    {
        StartRound(GameManager.GameMode.Free);
        // Completing the level's first gap directly and unlocking one cheat gives the phone saved
        // progress to list; in Free mode the goals panel is hidden.
        gm.mc.GetComponent<GapController>().CompleteGap(new Gap(gm.selectedLevel.Gaps[0], null));
        gm.saver.SetCheatUnlocked(Resources.Load<CheatData>("Cheats/BigHead"));
        Press("Pause");
        PhonePauseScreen pause = Screen<PhonePauseScreen>();
        Assert.True(pause.transform.Find("Buttons/Gaps").gameObject.activeSelf);
        Assert.True(pause.transform.Find("Buttons/Cheats").gameObject.activeSelf);
        Assert.False(pause.transform.Find("Goals").gameObject.activeSelf);

        // The button handler is called directly rather than reached by navigation; Step lets the
        // new screen build.
        pause.OnGapListButton();
        Step();
        GapListScreen gapList = Screen<GapListScreen>();
        Assert.True(Shown<GapListScreen>());
        // One of the level's three gaps done gives 1/3; the done gap shows its name and a score of
        // 200, and the others mask their scores as ???.
        Assert.Contains("1/3", Texts(gapList));
        GapListItem[] gaps = gapList.transform.Find("Menu/View/Content").GetComponentsInChildren<GapListItem>();
        Assert.Equal(new[] { "Harbor Rail Hop", "200" }, new[] { Text(gaps[0], "Name"), Text(gaps[0], "Score") });
        Assert.Equal(new[] { "???", "???" }, gaps.Skip(1).Select(g => Text(g, "Score")));
        Press("UICancel");
        Assert.True(Shown<PhonePauseScreen>());

        pause.OnCheatsButton();
        Step();
        CheatListScreen cheats = Screen<CheatListScreen>();
        // With only BigHead unlocked, the list holds a single row carrying its display name.
        CheatListItem item = Assert.Single(cheats.transform.Find("Menu/View/Content").GetComponentsInChildren<CheatListItem>());
        Assert.Equal(Resources.Load<CheatData>("Cheats/BigHead").DisplayName, Text(item, "Name"));
        NoErrors();
    }
}
