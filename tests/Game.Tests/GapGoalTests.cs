using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// A career round on the blank level with Rider A (goals loaded); gap checkpoints and props are built in the tests
// as a level scene would hold them.
public abstract class CareerWorld : RiderWorld
{
    protected CareerWorld()
    {
        StartRound(GameManager.GameMode.Career);
        mc = gm.mc;
    }

    // Puts the rider at a place (inside a trigger) and lets the physics send its messages.
    protected void Visit(Component at)
    {
        mc.transform.position = at.transform.position;
        Step(2);
    }

    // Sets a serialized field as the scene file would.
    protected static T Set<T>(T c, string field, object value) where T : Component
    {
        for (System.Type t = c.GetType(); t != null; t = t.BaseType)
        {
            System.Reflection.FieldInfo f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
                | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
            if (f != null) { f.SetValue(c, value); return c; }
        }
        throw new System.ArgumentException(field);
    }

    // A trigger box (under a parent, if given) holding the given components, added in order after it is placed, so
    // each Awake finds its place and the ones before it.
    protected static GameObject TriggerBox(string name, Vector3 at, Transform parent, params System.Type[] components)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = at;
        foreach (System.Type t in components) go.AddComponent(t);
        go.AddComponent<BoxCollider>().isTrigger = true;
        return go;
    }
}

public class GapGoalTests : CareerWorld
{
    private readonly List<GapData> validated = new List<GapData>();
    private int routes;

    public GapGoalTests()
    {
        GapController.onGapValidated += validated.Add;
    }

    // Drops the rider from the air so the combo lands.
    private void Land()
    {
        mc.transform.position = new Vector3(0, 3, -20);
        Run(1.5f);
    }

    public override void Dispose()
    {
        GapController.onGapValidated -= validated.Add;
        base.Dispose();
    }

    // A gap's checkpoints along x as a level places them: ids 0..n-1, the first a start, the last an end.
    private GapCheckpoint[] Route(string gap, float y, params System.Type[] kinds)
    {
        routes++;
        GapCheckpoint[] route = new GapCheckpoint[kinds.Length];
        for (int i = 0; i < kinds.Length; i++)
        {
            GameObject go = new GameObject(gap + "/" + i, typeof(BoxCollider));
            go.GetComponent<BoxCollider>().isTrigger = true;
            go.transform.position = new Vector3(20 + 10 * i, y, 10 * routes);
            route[i] = (GapCheckpoint)go.AddComponent(kinds[i]);
            route[i].gap = Resources.Load<GapData>(gap);
            route[i].checkpointID = i;
            route[i].isStartPoint = i == 0;
            route[i].isEndPoint = i == kinds.Length - 1;
        }
        return route;
    }

    private static System.Type[] Plain(int n)
    {
        return Enumerable.Repeat(typeof(GapCheckpoint), n).ToArray();
    }

    [Fact]
    public void LetterGoalCompletes()
    {
        LetterGoal goal = gm.gc.activeGoals.OfType<LetterGoal>().Single();
        GameScreen hud = Screen<GameScreen>();
        TMP_Text[] shown = hud.letterDisplay.GetComponentsInChildren<TMP_Text>();
        CollectableLetter[] letters = Object.FindObjectsOfType<CollectableLetter>().OrderBy(l => l.letterID).ToArray();
        Assert.Equal("RIDES", string.Concat(shown.Select(t => t.text)));

        Visit(letters[2]);
        Assert.True(letters[2].collected && goal.lettersCollected[2]);
        Assert.Equal(new[] { false, false, true, false, false }, shown.Select(t => t.color == Color.white));
        foreach (CollectableLetter l in letters) Visit(l);
        Assert.True(shown.All(t => t.color == Color.white));

        // Complete: saved for the rider and level, shown on the HUD, counted, and the first letters message sent.
        Assert.DoesNotContain(goal, gm.gc.activeGoals);
        Assert.Contains(goal, gm.gc.roundCompletedGoals);
        Assert.True(gm.saver.IsGoalCompleted(goal, "water"));
        Assert.Equal(1, gm.saver.CurrentRiderData.numGoalsComplete);
        Assert.Equal(goal.description + "\nCompleted!!", hud.completeUI.txt.text);
        Assert.True(gm.saver.CurrentGameData.smsInbox.ContainsKey(Resources.Load<SMSData>("SMS/Letters1").messageID));

        // A completed goal is not loaded again.
        gm.gc.LoadGoals(gm.selectedLevel);
        Assert.DoesNotContain(gm.gc.activeGoals, g => g.goalID == goal.goalID);
        Assert.Equal(5, gm.gc.activeGoals.Count);
        NoErrors();
    }

    [Fact]
    public void LoadedLetterGoalStartsWithNoLetters()
    {
        // The level's letter goal saved with a letter set: the goal loaded for the round is reset.
        gm.selectedLevel.Goals.OfType<LetterGoal>().Single().lettersCollected[0] = true;
        gm.gc.LoadGoals(gm.selectedLevel);
        Assert.DoesNotContain(true, gm.gc.activeGoals.OfType<LetterGoal>().Single().lettersCollected);
        NoErrors();
    }

    [Fact]
    public void ScoreCollectableAndWifiGoalsComplete()
    {
        GameScreen hud = Screen<GameScreen>();
        Goal Active(string id) => gm.gc.activeGoals.Single(g => g.goalID == id);

        // Score goals complete when the round's score reaches them, one goal a frame.
        Goal high = Active("highscore"), pro = Active("proscore");
        gm.sc.score = 20000;
        Step(2);
        Assert.True(gm.saver.IsGoalCompleted(high, "water") && gm.saver.IsGoalCompleted(pro, "water"));
        Assert.True(gm.gc.IsGoalActive("sickscore"));

        // Collectables count toward the goal their collectID names, with the count on the HUD; a wall tap
        // collectable counts once when its wall is tapped.
        CollectableGoal items = (CollectableGoal)Active("items");
        CollectableFloating[] floating = Object.FindObjectsOfType<CollectableFloating>().Where(c => c.collectID == "items").OrderBy(c => c.name).ToArray();
        Visit(floating[0]);
        Assert.Equal("items 1 of 5 collected!", hud.collectUI.txt.text);
        Visit(floating[0]);
        CollectableWalltap tap = Set(new GameObject("Tap").AddComponent<CollectableWalltap>(), "walltapID", "tap");
        tap.collectID = "items";
        WallplantTrigger wall = Set(new GameObject("Wall").AddComponent<WallplantTrigger>(), "triggerID", "tap");
        wall.Trigger();
        wall.Trigger();
        Assert.Equal(2, items.numCollected);
        // A restart loads the level's goals afresh, and a collectable outside them counts again.
        gm.RestartGame();
        Step();
        Assert.False(tap.collected);
        items = (CollectableGoal)Active("items");
        Assert.Equal(0, items.numCollected);
        foreach (CollectableFloating c in Object.FindObjectsOfType<CollectableFloating>().Where(c => c.collectID == "items")) Visit(c);
        Assert.True(gm.saver.IsGoalCompleted(items, "water"));
        Assert.Equal(items.description + "\nCompleted!!", hud.completeUI.txt.text);

        // The wifi spot completes its goal and hands its clip to the goal controller.
        Assert.Equal(-1, gm.gc.lastCollectedClip);
        Visit(Object.FindObjectOfType<CollectableWifi>());
        Assert.False(gm.gc.IsGoalActive("wifi"));
        Assert.Equal(0, gm.gc.lastCollectedClip);
        Assert.Equal(4, gm.saver.CurrentRiderData.numGoalsComplete);
        NoErrors();
    }

    // A hidden stat collectable has no view to show or hide: it counts, and a restart and the goal loading
    // reset it as any other.
    [Fact]
    public void HiddenCollectableWithNoViewCounts()
    {
        CollectableStat stat = TriggerBox("Stat", new Vector3(-20, 1, 0), null, typeof(CollectableStat)).GetComponent<CollectableStat>();
        stat.collectID = "items";
        CollectableStat stray = TriggerBox("Stray", new Vector3(-30, 1, 0), null, typeof(CollectableStat)).GetComponent<CollectableStat>();
        stray.collectID = "none";
        Visit(stat);
        Assert.Equal(1, ((CollectableGoal)gm.gc.activeGoals.Single(g => g.goalID == "items")).numCollected);
        gm.RestartGame();
        Step();
        Assert.False(stat.collected);
        Assert.True(stray.collected);
        NoErrors();
    }

    [Fact]
    public void GapCompletes()
    {
        GapData rail = Resources.Load<GapData>("Gaps/Water1");
        foreach (GapCheckpoint c in Route("Gaps/Water1", 1, Plain(3))) Visit(c);
        Assert.Equal(new[] { rail }, validated);
        Assert.Equal(0, gm.sc.score);

        Land();
        Assert.Equal(rail.score, gm.sc.score);
        Assert.True(gm.saver.IsGapCompleted(rail));
        GameScreen hud = Screen<GameScreen>();
        TMP_Text banner = hud.gapsDisplay.GetComponentInChildren<TMP_Text>();
        Assert.Equal(rail.displayName, banner.text);
        SendAnim(hud.gapsDisplay, "DoneShowingGap");
        Assert.True(gm.saver.CurrentGameData.smsInbox.ContainsKey(Resources.Load<SMSData>("SMS/FirstGap").messageID));
        Assert.False(gm.saver.CurrentGameData.smsInbox.ContainsKey(gm.selectedLevel.AllGapsSMS.messageID));

        // Two more gaps in one combo: the banner queues the second until the first is done showing, and
        // the level's last gap sends the all-gaps message.
        foreach (string gap in new[] { "Gaps/Water2", "Gaps/Water3" })
            new GameObject(gap, typeof(GapTrigger)).GetComponent<GapTrigger>().gap = Resources.Load<GapData>(gap);
        foreach (GapTrigger t in Object.FindObjectsOfType<GapTrigger>().OrderBy(t => t.name)) t.Fire();
        Land();
        Assert.True(gm.selectedLevel.Gaps.All(gm.saver.IsGapCompleted));
        Assert.True(gm.saver.CurrentGameData.smsInbox.ContainsKey(gm.selectedLevel.AllGapsSMS.messageID));
        Assert.Equal("Harbor Long Grind", banner.text);
        SendAnim(hud.gapsDisplay, "DoneShowingGap");
        Assert.Equal("Harbor Big Drop", banner.text);
        NoErrors();
    }

    [Fact]
    public void GapCheckpointRules()
    {
        GapData rail = Resources.Load<GapData>("Gaps/Water1"), grind = Resources.Load<GapData>("Gaps/Water2"), drop = Resources.Load<GapData>("Gaps/Water3");

        // Checkpoints count one step at a time: a skipped one is ignored, the gap goes on from where it was.
        GapCheckpoint[] a = Route("Gaps/Water1", 1, Plain(3));
        Visit(a[0]); Visit(a[2]);
        Assert.Empty(validated);
        Visit(a[1]); Visit(a[2]);
        Assert.Equal(new[] { rail }, validated);

        // Started from its other end, a gap walks the ids down.
        GapCheckpoint[] b = Route("Gaps/Water3", 1, Plain(3));
        b[0].isEndPoint = true;
        b[2].isStartPoint = true;
        Visit(b[2]); Visit(b[1]); Visit(b[0]);
        Assert.Equal(new[] { rail, drop }, validated);

        // Water2 is cancelled by riding: leaving a checkpoint on the ground ends it, and so does landing.
        GapCheckpoint[] c = Route("Gaps/Water2", 0, Plain(3));
        Visit(c[0]); Visit(c[1]); Visit(c[2]);
        GapCheckpoint[] e = Route("Gaps/Water2", 1, Plain(3));
        Visit(e[0]); Land(); Visit(e[1]); Visit(e[2]);
        Assert.Equal(2, validated.Count);

        // Grind and wall checkpoints count only when grinded or tapped, not when passed through.
        GapCheckpoint[] d = Route("Gaps/Water2", 1, typeof(GapCheckpoint), typeof(GrindGapCheckpoint), typeof(WallGapCheckpoint));
        Visit(d[0]); Visit(d[1]); Visit(d[2]);
        Assert.Equal(2, validated.Count);
        Visit(d[0]);
        ((GrindGapCheckpoint)d[1]).CheckpointGrinded();
        ((WallGapCheckpoint)d[2]).CheckpointTapped();
        Assert.Equal(new[] { rail, drop, grind }, validated);

        // A grind trigger fires the gap trigger beside it: the gap is validated with no checkpoints.
        GameObject rail2 = new GameObject("GrindTrigger", typeof(GapTrigger), typeof(GrindTrigger));
        rail2.GetComponent<GapTrigger>().gap = rail;
        rail2.GetComponent<GrindTrigger>().Trigger();
        Assert.Equal(rail, validated.Last());
        NoErrors();
    }

    [Fact]
    public void WifiClipShowsOnThePhoneAndTheRoundGoesOn()
    {
        // A landed combo is counting up on the HUD when the wifi spot is collected.
        GameScreen hud = Screen<GameScreen>();
        new GameObject("Gap", typeof(GapTrigger)).GetComponent<GapTrigger>().gap = Resources.Load<GapData>("Gaps/Water1");
        Object.FindObjectOfType<GapTrigger>().Fire();
        Land();
        Assert.NotEqual(gm.sc.score.ToString("#,#"), hud.scoreDisplay.text);
        Visit(Object.FindObjectOfType<CollectableWifi>());

        // The rider's clip slides up over the HUD; its end plays the video and marks the clip shown.
        PhoneScreen phone = Screen<PhoneScreen>();
        PhoneClip clip = gm.selectedCharacter.clips[0];
        Assert.True(Shown<PhoneScreen>() && Shown<GameScreen>());
        Assert.Equal("@Rider A", phone.transform.Find("riderName").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal(clip.caption, phone.transform.Find("postCaption").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Same(clip.rider.headshot, phone.transform.Find("riderAvatar").GetComponent<UnityEngine.UI.Image>().sprite);
        UnityEngine.Video.VideoPlayer video = phone.GetComponentInChildren<UnityEngine.Video.VideoPlayer>();
        Assert.Same(clip.clip, video.clip);
        SendAnim(phone, "PlayClip");
        Assert.True(video.isPlaying);
        Assert.Equal(-1, gm.gc.lastCollectedClip);

        // Cancel closes it; the round and the HUD's count-up went on.
        Press("UICancel");
        Run(3);
        Assert.False(Shown<PhoneScreen>() || video.isPlaying);
        Assert.Equal(GameManager.GameState.Playing, gm.gameState);
        Assert.Equal(gm.sc.score.ToString("#,#"), hud.scoreDisplay.text);
        NoErrors();
    }
}
