using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using State = MovementController.MoveStates;

// A free round on the blank level with Rider A, driven by input and the animation events Unity's clips would send;
// rails, walls and kill zones are built here as a level scene would hold them.
public abstract class RiderWorld : World
{
    protected MovementController mc;
    protected TrickController tc;
    protected ComboController combo;
    protected AnimController model;
    protected Animator anim;

    protected void StartRound()
    {
        StartRound(GameManager.GameMode.Free);
        mc = gm.mc;
        tc = mc.GetComponent<TrickController>();
        combo = mc.GetComponent<ComboController>();
        model = mc.GetComponentInChildren<AnimController>();
        anim = model.GetComponent<Animator>();
        Assert.Equal(State.Riding, mc.movState);
    }

    // Runs frames until the condition holds (at most the given seconds); true when it held.
    protected static bool Until(Func<bool> done, float seconds = 3f)
    {
        for (float t = 0; t < seconds && !done(); t += PlayerLoop.FrameTime) Step();
        return done();
    }

    // Rides forward for a while, then jumps (held for a charged jump); the air clip allows tricks.
    protected void Hop(float ride = 0.5f, float charge = 0f)
    {
        input.SetAxis("Move Vertical", 1);
        Run(ride);
        input.SetButton("Jump", true);
        Run(charge + 0.05f);
        input.SetButton("Jump", false);
        input.SetAxis("Move Vertical", 0);
        Assert.True(Until(() => mc.movState == State.Airborne, 0.5f));
        anim.EnterState<SetCanTrick>();
    }

    // Presses a trick button after pushing the stick in the given directions one after another.
    protected void Trick(string button, params Vector2[] stick)
    {
        foreach (Vector2 s in stick)
        {
            input.SetAxis("Move Horizontal", s.x);
            input.SetAxis("Move Vertical", s.y);
            Step(2);
            input.SetAxis("Move Horizontal", 0);
            input.SetAxis("Move Vertical", 0);
            Step();
        }
        Press(button);
    }

    // Down with jump held in the air plants a foot; letting go of jump just after the impact bounces.
    protected void Footplant()
    {
        input.SetAxis("Move Vertical", -1);
        input.SetButton("Jump", true);
        Assert.True(Until(() => mc.movState == State.Footplanting, 0.2f));
        Assert.True(Until(() => anim.GetBool("impact"), 1));
        SendAnim(anim, "FootplantImpactOver");
        Run(0.1f);
        input.SetButton("Jump", false);
        input.SetAxis("Move Vertical", 0);
        Step(2);
    }

    // Rides ahead for a while, lets go of the stick and starts a coast.
    protected void Coast(float ride)
    {
        input.SetAxis("Move Vertical", 1);
        Run(ride);
        input.SetAxis("Move Vertical", 0);
        Step();
        Press("Coast");
        Assert.Equal(State.Coasting, mc.movState);
    }

    // Hops onto a rail ahead with both grind buttons held: a rail ride.
    protected void RailRide()
    {
        Rail(new Vector3(0, 0.3f, 1.5f), new Vector3(0, 0.3f, 9));
        input.SetButton("Grind Left", true);
        input.SetButton("Grind Right", true);
        Hop(1.2f);
        Assert.True(Until(() => mc.movState == State.RailRiding, 1));
        input.SetButton("Grind Left", false);
        input.SetButton("Grind Right", false);
    }

    protected bool Landed()
    {
        return Until(() => mc.movState != State.Airborne) && mc.movState == State.Riding;
    }

    protected static GameObject Box(string name, string layer, Vector3 center, Vector3 size)
    {
        GameObject go = new GameObject(name, typeof(BoxCollider));
        go.layer = LayerMask.NameToLayer(layer);
        go.transform.position = center;
        go.GetComponent<BoxCollider>().size = size;
        return go;
    }

    // A one-segment grind rail ridden from a to b: nodes in child order (front first), the segment on the "Grind" layer.
    protected static Grindable Rail(Vector3 a, Vector3 b)
    {
        Grindable rail = new GameObject("Rail").AddComponent<Grindable>();
        foreach (Vector3 p in new[] { b, a })
        {
            GrindNode node = new GameObject("Node").AddComponent<GrindNode>();
            node.transform.SetParent(rail.transform, false);
            node.transform.position = p;
        }
        GameObject seg = Box("Segment", "Grind", (a + b) / 2, new Vector3(0.1f, 0.1f, (b - a).magnitude));
        seg.transform.rotation = Quaternion.LookRotation(b - a);
        seg.AddComponent<GrindSegment>().owner = rail;
        return rail;
    }
}

public class RidingTests : RiderWorld
{
    [Fact]
    public void RideSteerChargeJumpAndLand()
    {
        StartRound();
        input.SetAxis("Move Vertical", 1);
        Run(1);
        Assert.True(mc.transform.position.z > 0.5f && mc.speed > 1f);
        input.SetAxis("Move Horizontal", 1);
        Run(0.5f);
        Assert.InRange(mc.transform.eulerAngles.y, 55f, 75f);
        input.SetAxis("Move Horizontal", 0);

        float Jump(float charge)
        {
            float top = 0;
            Hop(0.1f, charge);
            while (mc.movState == State.Airborne) { Step(); top = Mathf.Max(top, mc.transform.position.y); }
            Assert.Equal(State.Riding, mc.movState);
            return top;
        }
        float tap = Jump(0), charged = Jump(0.6f);
        Assert.True(charged > tap * 2, tap + " vs " + charged);
        Assert.Equal(0, gm.sc.score);
        NoErrors();
    }

    [Fact]
    public void CoastHoldsByBalanceAndBailsWhenItTips()
    {
        StartRound();
        Coast(1);
        Assert.True(combo.coasting);
        Assert.Equal("Coast", combo.comboString);
        // Leaning against the tilt keeps the rider up; letting go tips it over.
        for (int i = 0; i < 120; i++) { input.SetAxis("Move Vertical", mc.coastBal > 0 ? -1 : 1); Step(); }
        Assert.Equal(State.Coasting, mc.movState);
        input.SetAxis("Move Vertical", 0);
        Assert.True(Until(() => mc.movState == State.Bailing));
        Step();
        Assert.False(combo.coasting);
        Assert.Equal(1, gm.saver.CurrentGameData.numBails);
        Assert.Equal(0, gm.sc.score);
        NoErrors();
    }

    [Fact]
    public void GrindASegmentWithBalance()
    {
        StartRound();
        // Riding up to a rail with a grind button held mounts it; leaning on it bumps off (to the grind side) or bails.
        // (The rider won't remount the rail it last left from the ground, so each run gets a new one.)
        bool Grind(float lean)
        {
            mc.Respawn(FindSpawn(), true);
            Rail(new Vector3(-0.4f, 0.5f, 2), new Vector3(-0.4f, 0.5f, 9));
            input.SetButton("Grind Left", true);
            Step();
            input.SetAxis("Move Vertical", 1);
            bool on = Until(() => mc.movState == State.Grinding);
            input.SetButton("Grind Left", false);
            input.SetAxis("Move Vertical", 0);
            Run(0.2f);
            input.SetAxis("Move Horizontal", lean);
            Until(() => mc.movState != State.Grinding);
            input.SetAxis("Move Horizontal", 0);
            return on;
        }
        Assert.True(Grind(0));
        Assert.False(combo.grinding);
        Assert.Equal("Front Grind", combo.comboString);
        Assert.Equal(State.Airborne, mc.movState);
        Assert.True(mc.transform.position.z > 8.5f);
        Assert.True(Landed());
        Assert.True(gm.sc.score > 100, "score " + gm.sc.score);

        Assert.True(Grind(1));
        Assert.Equal(State.Airborne, mc.movState);
        Assert.True(mc.transform.position.z < 8f);
        Assert.True(anim.GetBool("bump"));
        SendAnim(model, "BumpDone");
        Assert.False(anim.GetBool("bump"));
        Assert.True(Landed());

        Assert.True(Grind(-1));
        Assert.Equal(State.Bailing, mc.movState);
        NoErrors();
    }

    [Fact]
    public void RailRideWithBothGrindButtons()
    {
        StartRound();
        RailRide();
        Assert.Equal("Rail Ride", combo.comboString);
        float z = mc.transform.position.z;
        Run(0.3f);
        Assert.True(mc.transform.position.z > z && Mathf.Abs(mc.transform.position.x) < 0.05f);
        Press("Jump");
        Assert.Equal(State.Airborne, mc.movState);
        Assert.False(combo.grinding);
        Assert.True(Landed());
        Assert.True(gm.sc.score > 0);
        NoErrors();
    }

    [Fact]
    public void RespawnEndsARailRideAndLandsRightAfterAGrindHop()
    {
        StartRound();
        PlayerSFX sfx = mc.GetComponent<PlayerSFX>();
        RailRide();
        Run(0.3f);
        // The pedal loop stops with the ride.
        Assert.True(sfx.isPlaying);
        mc.Respawn(FindSpawn());
        Assert.False(sfx.isPlaying);
        Assert.True(Landed());

        // Respawned within the short dismount window after a grind hop, the rider lands on the ground, not in it.
        Rail(new Vector3(-0.4f, 0.5f, 2), new Vector3(-0.4f, 0.5f, 9));
        input.SetButton("Grind Left", true);
        input.SetAxis("Move Vertical", 1);
        Assert.True(Until(() => mc.movState == State.Grinding));
        input.SetButton("Grind Left", false);
        input.SetAxis("Move Vertical", 0);
        Run(0.2f);
        Press("Jump");
        Assert.Equal(State.Airborne, mc.movState);
        mc.Respawn(FindSpawn());
        Assert.True(Until(() => mc.movState != State.Airborne));
        Assert.True(mc.transform.position.y > -0.1f, "landed at " + mc.transform.position.y);
        NoErrors();
    }

    [Fact]
    public void WallTapWithADoubleTapTowardTheWall()
    {
        StartRound();
        Box("Wall", "Wall", new Vector3(0.85f, 2, 5), new Vector3(1, 4, 20));
        Hop(1f, 0.6f);
        Step(3);
        Press("Grind Right");
        Press("Grind Right");
        Assert.True(Until(() => combo.comboString == "Wallplant" && mc.movState == State.Airborne, 0.5f));
        Assert.True(mc.velocity.x < 0 && mc.transform.position.x < 0.35f);
        Assert.True(Landed());
        Assert.Equal(150, gm.sc.score);
        NoErrors();
    }

    [Fact]
    public void FootplantAndFastplantBounceAndAHeldPlantBails()
    {
        StartRound();
        void Plant(float wait)
        {
            Run(wait);
            Footplant();
        }
        Hop(1f, 0.6f);
        Plant(0);
        Assert.Equal(State.Airborne, mc.movState);
        Assert.Equal("Fastplant", combo.comboString);
        Plant(0.4f);
        Assert.Equal("Fastplant + Footplant", combo.comboString);
        SendAnim(model, "FootplantDone");
        Assert.True(Landed());
        Assert.Equal((150 + 100) * 2, gm.sc.score);

        // Held past the bounce window, the plant bails.
        Hop(0.2f, 0.6f);
        input.SetAxis("Move Vertical", -1);
        input.SetButton("Jump", true);
        Assert.True(Until(() => mc.movState == State.Bailing));
        NoErrors();
    }

    [Fact]
    public void TwistInTheAirCountsHalfTurns()
    {
        StartRound();
        Hop(1f, 0.6f);
        input.SetAxis("Twist Right", 1);
        Assert.True(Until(() => combo.comboString == "360 Twist", 1));
        input.SetAxis("Twist Right", 0);
        Assert.True(Landed());
        Assert.False(mc.backwards);
        Assert.Equal(100 + 2 * 100, gm.sc.score);
        NoErrors();
    }

    [Fact]
    public void BailRecoverAndRideOn()
    {
        StartRound();
        // Landing while a trick still plays is a bail.
        Hop(1f);
        Trick("Flip");
        Assert.Equal("Hop", combo.comboString);
        Assert.True(Until(() => mc.movState == State.Bailing));
        Step();
        Assert.Equal(0, gm.sc.score);
        Assert.Equal(1, gm.saver.CurrentGameData.numBails);
        SendAnim(model, "BailImpact");
        Assert.True(mc.bailBlood.isPlaying);
        SendAnim(model, "FallToGround");
        SendAnim(model, "BailDone");
        Assert.Equal(State.Recovering, mc.movState);
        Press("Jump");
        Assert.True(anim.GetFloat("recovery-speed") > 1.75f);
        SendAnim(model, "StandUpright");
        Step(2);
        SendAnim(model, "RecoveryDone");
        Assert.Equal(State.Riding, mc.movState);
        float z = mc.transform.position.z;
        input.SetAxis("Move Vertical", 1);
        Run(0.5f);
        Assert.True(mc.transform.position.z > z + 0.1f);
        NoErrors();
    }

    [Fact]
    public void KillZoneRespawnsAtTheSpawnAndEndsTheCoast()
    {
        StartRound();
        KillZone zone = Box("Water", "Water", new Vector3(0, 0, 5), new Vector3(20, 2, 3)).AddComponent<KillZone>();
        zone.GetComponent<BoxCollider>().isTrigger = true;
        zone.spawn = FindSpawn();
        JsonUtility.FromJsonOverwrite("{\"killMessages\": [\"Splash!\"]}", zone);
        string message = null;
        KillZone.onKillPlayer += m => message = m;
        Coast(1.5f);
        Assert.True(Until(() => message != null, 1.5f));
        Assert.Equal("Splash!", message);
        Assert.Equal(Vector3.zero, mc.transform.position);
        Assert.Equal(1, gm.saver.CurrentGameData.numBails);
        // After the respawn the coast no longer scores: a kickflip alone lands 150.
        Assert.True(Until(() => mc.movState == State.Riding, 1));
        Assert.False(combo.coasting);
        Hop(1f);
        Trick("Flip", new Vector2(-1, 0));
        SendAnim(model, "TrickDone");
        Assert.True(Landed());
        Assert.Equal(150, gm.sc.score);
        NoErrors();
    }

    private static SpawnPoint FindSpawn()
    {
        return GameObject.Find("Restart_Start").GetComponent<SpawnPoint>();
    }
}
