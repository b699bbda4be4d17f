/*
 * Drives the trick and combo system through a rider in a running round. Each test starts a round,
 * hops, feeds stick directions and buttons, and sends the animation events the model would send.
 * It then checks the combo text, the score, the animator parameters and the saved data.
 * ComboController's static landed and bailed events are counted per test instance. Chaining a
 * trick waits on TrickDone, and a landing moves the combo into the round score.
 */
using Steamworks;
using UnityEngine;
using Xunit;
using State = MovementController.MoveStates;

public class TrickComboTests : RiderWorld
{
    /// <summary>
    /// Unit stick directions (up, down, left, right) that are passed with a trick button to pick
    /// the trick.
    /// </summary>
    private static readonly Vector2 U = new Vector2(0, 1), D = new Vector2(0, -1), L = new Vector2(-1, 0), R = new Vector2(1, 0);

    private int landed, bailed;

    /// <summary>
    /// xUnit builds a new instance for each test, and the events are static. The handlers are
    /// removed in Dispose so that counts from an earlier test never add to a later one.
    /// </summary>
    public TrickComboTests()
    {
        ComboController.onComboLanded += OnLanded;
        ComboController.onComboBailed += OnBailed;
    }

    public override void Dispose()
    {
        ComboController.onComboLanded -= OnLanded;
        ComboController.onComboBailed -= OnBailed;
        base.Dispose();
    }

    private void OnLanded() { landed++; }
    private void OnBailed() { bailed++; }

    // The trick animation ends and the air state lets the next trick in.
    private void TrickDone()
    {
        SendAnim(model, "TrickDone");
        anim.EnterState<SetCanTrick>();
    }

    // The combo's running score, as the HUD shows it ("1,250 x 3").
    private int ComboScore()
    {
        // Keeps the text before the first space and drops the thousands separators: "1,250 x 3"
        // becomes "1,250", then 1250. An empty string, with no combo running, reads as 0.
        string s = combo.scoreString.Split(' ')[0].Replace(",", "");
        return s == "" ? 0 : int.Parse(s);
    }

    [Fact]
    public void AirTrickFromFlipOrGrabPlusTheLastDirectionsMatchesTrickData()
    {
        StartRound();
        Hop(1f, 0.6f);
        Trick("Flip", L);
        Assert.Equal("Kickflip", combo.comboString);
        Assert.Equal(2, anim.GetInteger("trick-id"));
        TrickDone();
        // Two directions, down and then left, select a different flip than left alone does.
        Trick("Flip", D, L);
        Assert.Equal("Kickflip + Varial Flip", combo.comboString);
        // The running score times the multiplier is what the landing commits: 450 × 2 = 900, as
        // asserted below.
        Assert.Equal("450 x 2", combo.scoreString);
        TrickDone();
        Assert.True(Landed());
        Assert.Equal(900, gm.sc.score);
        // A single landing raises onComboLanded once.
        Assert.Equal(1, landed);

        // No direction: the plain button trick.
        Hop(0.5f, 0.6f);
        Trick("Flip");
        Assert.Equal("Hop", combo.comboString);
        TrickDone();
        Trick("Grab", R);
        Assert.Equal("Hop + Seat Grab", combo.comboString);
        NoErrors();
    }

    [Fact]
    public void GrabsScoreWhileHeldAndIterate()
    {
        StartRound();
        Hop(1f, 0.6f);
        Trick("Grab", U);
        Assert.Equal("Nose Grab", combo.comboString);
        Assert.True(combo.grabbing);
        int start = ComboScore();
        Run(0.4f);
        int held = ComboScore();
        // Holding for 0.4 s adds 30 to 70 points, which is about 75 to 175 per second while
        // grabbing.
        Assert.InRange(held - start, 30, 70);
        SendAnim(model, "IterateTrick");
        Assert.Equal("double Nose Grab", combo.comboString);
        Assert.True(ComboScore() >= held + 100);
        SendAnim(model, "GrabDone");
        Assert.False(combo.grabbing);
        int done = ComboScore();
        // After GrabDone the score stops growing, so it is the same 0.2 s later.
        Run(0.2f);
        Assert.Equal(done, ComboScore());
        Assert.True(Landed());
        Assert.Equal(done, gm.sc.score);
        NoErrors();
    }

    [Fact]
    public void InterruptsWhileAllowedElseTheTrickWaits()
    {
        StartRound();
        Hop(1f, 0.6f);
        Trick("Flip", L);
        // A second flip while the first is still playing replaces it with a combined trick and
        // raises the interrupt flag, which the SetInterrupt state then clears.
        Trick("Flip", R);
        Assert.Equal("Kickflip Heel Catch", combo.comboString);
        Assert.True(anim.GetBool("interrupt"));
        anim.EnterState<SetInterrupt>();
        Assert.False(anim.GetBool("interrupt"));
        TrickDone();
        Trick("Flip", L);
        anim.EnterState<SetTrickNotInterruptable>();
        // The trick can't be interrupted now, so this flip waits. It joins the combo only after
        // TrickDone and one more frame.
        Trick("Flip", R);
        Assert.Equal("Kickflip Heel Catch + Kickflip", combo.comboString);
        TrickDone();
        Step();
        Assert.Equal("Kickflip Heel Catch + Kickflip + Heelflip", combo.comboString);
        TrickDone();
        Assert.True(Landed());
        NoErrors();
    }

    [Fact]
    public void GrindAndCoastTricksFollowTheStick()
    {
        StartRound();
        // A rail at x = -0.4 and height 0.5 that runs from z = 3.5 to z = 9. The rider drives
        // forward 1.5 s to reach it before Grind Left is held.
        Rail(new Vector3(-0.4f, 0.5f, 3.5f), new Vector3(-0.4f, 0.5f, 9));
        input.SetAxis("Move Vertical", 1);
        Run(1.5f);
        input.SetAxis("Move Vertical", 0);
        Step();
        input.SetButton("Grind Left", true);
        Assert.True(Until(() => mc.movState == State.Grinding));
        input.SetButton("Grind Left", false);
        Assert.Equal("Left Grind", combo.comboString);
        Assert.True(Until(() => mc.movState == State.Airborne));
        Assert.True(Landed());

        input.SetAxis("Move Vertical", 1);
        Run(0.5f);
        Press("Coast");
        Assert.Equal("Long Coast", combo.comboString);
        Assert.Equal(32, anim.GetInteger("coast-id"));
        NoErrors();
    }

    [Fact]
    public void ComboMultiplierStaleTricksSpinsLandingAndBail()
    {
        StartRound();
        Hop(1f, 0.6f);
        Trick("Flip", L);
        TrickDone();
        Trick("Flip", L);
        // Repeating the same trick adds less the second time (150 alone, 262 in total here).
        // Twisting then adds a spin to the last trick.
        Assert.Equal("262 x 2", combo.scoreString);
        input.SetAxis("Twist Right", 1);
        Assert.True(Until(() => combo.comboString == "Kickflip + 180 Kickflip", 0.5f));
        input.SetAxis("Twist Right", 0);
        Assert.Equal("362 x 2", combo.scoreString);
        TrickDone();
        Assert.True(Landed());
        Assert.Equal(725, gm.sc.score);
        Assert.Equal(725, gm.saver.CurrentGeneralLevelData.highCombo);

        // A free round forgets stale tricks on landing; a bail drops the combo and counts.
        Hop(0.5f, 0.6f);
        Trick("Flip", L);
        // A lone trick shows no multiplier.
        Assert.Equal("150", combo.scoreString);
        Assert.True(Until(() => mc.movState == State.Bailing));
        Step();
        Assert.Equal(1, bailed);
        // The bail leaves the round score, the high combo and the bail counter's other data as
        // they were, and increments numBails by one.
        Assert.Equal(725, gm.sc.score);
        Assert.Equal(1, gm.saver.CurrentGameData.numBails);
        Assert.Equal(725, gm.saver.CurrentGeneralLevelData.highCombo);
        NoErrors();
    }

    [Fact]
    public void HalfTurnBeforeAGrindCountsOnce()
    {
        StartRound();
        // A unit direction turned 15° off +Z. The rail runs from 3 units behind p to 4 units ahead
        // of it, so the hop meets it at an angle.
        Vector3 d = new Vector3(-Mathf.Sin(15 * Mathf.Deg2Rad), 0, Mathf.Cos(15 * Mathf.Deg2Rad));
        Vector3 p = new Vector3(0, 0.8f, 6.5f);
        Rail(p - d * 3, p + d * 4);
        Hop(1.5f, 0.6f);
        input.SetAxis("Twist Right", 1);
        // The result is not asserted. The test only needs the spin to reach about 158°, which the
        // combo counts as a 180 twist.
        Until(() => tc.spinTracker.currentSpin >= 158, 1);
        input.SetAxis("Twist Right", 0);
        input.SetButton("Grind Left", true);
        Assert.True(Until(() => mc.movState == State.Grinding, 1));
        input.SetButton("Grind Left", false);
        Assert.StartsWith("180 Twist + ", combo.comboString);
        Assert.True(Until(() => mc.movState == State.Airborne));
        Assert.True(Landed());
        Assert.StartsWith("180 Twist + ", combo.comboString);
        Assert.EndsWith("Grind", combo.comboString);
        NoErrors();
    }

    [Fact]
    public void ComboPointsBuildHeatLandingCommitsItAndPastTheMarkTheRiderIsOnFire()
    {
        StartRound();
        SpecialController special = gm.special;
        Hop(1f);
        // The jump speed before the rider is on fire, which is compared with the jump at the end
        // of the test.
        float tap = mc.velocity.y;
        Trick("Flip", L);
        // The potential is the combo points over 50 and then over 64: 150 / 50 / 64 ≈ 0.047. Heat
        // stays at 0 until the landing.
        Assert.Equal(150f / 50 / 64, special.normalizedPotential, 3);
        Assert.Equal(0f, special.normalizedHeat);
        TrickDone();
        Assert.True(Landed());
        Assert.InRange(special.normalizedHeat, 0.02f, 150f / 50 / 64);

        // A bail takes the combo's heat off the meter.
        Hop(0.5f);
        Trick("Flip", R);
        Assert.True(Until(() => mc.movState == State.Bailing));
        Step();
        Assert.Equal(0f, special.normalizedHeat);
        SendAnim(model, "BailDone");
        SendAnim(model, "RecoveryDone");

        // Past the mark: on fire, with the fire sound and a higher jump.
        special.AddHeat(3300);
        Hop(0.5f);
        Trick("Flip", L);
        TrickDone();
        Assert.True(Landed());
        Assert.True(special.OnFire);
        Step();
        AudioSource fire = mc.GetComponentInChildren<FireSFX>().GetComponent<AudioSource>();
        Assert.True(fire.isPlaying);
        Hop(0.5f);
        Assert.True(mc.velocity.y > tap + 0.1f, tap + " vs " + mc.velocity.y);
        NoErrors();
    }
}
