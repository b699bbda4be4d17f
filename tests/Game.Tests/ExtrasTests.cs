/*
 * Runs the real game boot, screens and rounds under xunit, stepping frames and setting input axes
 * and buttons, and checks what the player would get from the extras: screens shown, Steam
 * achievement flags and stats, files written, vibration calls, glyph sprite assets, ProBuilder
 * face colours and tutorial gates. ExtrasTests builds on RiderWorld and its rider helpers (Hop,
 * Trick, Landed), and reaches the tutorial through the mode-select button. DemoTests builds on
 * World, builds the boot itself and marks the version checker as a demo before the first frame.
 * For the version check it serves records from a local HttpListener on a background task. Every
 * test ends with NoErrors.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using Rewired;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using State = MovementController.MoveStates;

// Tutorial, credits, achievements, version check, demo build, screenshot, vibration, glyphs and the ProBuilder demo.
public class ExtrasTests : RiderWorld
{
    // ModeSelect's Tutorial button after the save is loaded (as StartScreen does); the round starts from the loading screen.
    private void StartTutorial()
    {
        // The save is loaded before the button is pressed, in the same order StartScreen uses, so
        // the tutorial round starts from loaded game data.
        gm.LoadGame();
        ScreenManager.Instance.Push<ModeSelectScreen>().OnTutorialButton();
        // Two seconds let the loading screen bring up the tutorial round; the cached rider, trick,
        // combo and animator references are then read again from gm.mc so the helpers below drive
        // this round's rider.
        Run(2);
        mc = gm.mc;
        tc = mc.GetComponent<TrickController>();
        combo = mc.GetComponent<ComboController>();
        anim = mc.GetComponentInChildren<AnimController>().GetComponent<Animator>();
    }

    /// <summary>
    /// GameObject.Find sees only active objects and returns null for a missing name, so a missing
    /// or inactive object fails here with a NullReferenceException.
    /// </summary>
    private static T Find<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    [Fact]
    public void CreditsSpawnALineChunkEachAndTheKillZoneReturnsToTheMenu()
    {
        ToMainMenu();
        Screen<MainMenuScreen>().OnCreditsButton();
        // Two seconds let the credits round load; the asserts then expect credits mode and the
        // CreditsRider asset as the selected character.
        Run(2);
        Assert.True(Shown<GameScreen>());
        Assert.Equal(GameManager.GameMode.Credits, gm.gameMode);
        Assert.Same(Resources.Load<CharacterData>("Riders/CreditsRider"), gm.selectedCharacter);

        // One blank chunk, then one per line of the credits text, each a chunkOffset further on.
        CreditsChunk[] chunks = Object.FindObjectsOfType<CreditsChunk>().OrderBy(c => c.transform.position.z).ToArray();
        // Nine chunks in all: the blank one plus eight credit lines, sorted by z so the index
        // follows the ride.
        Assert.Equal(9, chunks.Length);
        Assert.Equal("", chunks[0].text.text);
        Assert.Equal("THANKS FOR RIDING", chunks[1].text.text);
        Assert.Equal("See you at the spots", chunks[8].text.text);
        // With chunk 0 at z = -54 and a chunkOffset of 6, the eighth line sits 6 * 8 further on,
        // at z = -54 + 48 = -6.
        Assert.Equal(new Vector3(0, 0, -54 + 6 * 8), chunks[8].transform.position);

        // Riding straight on passes every line and reaches the kill zone, which ends the run and loads the menu.
        Assert.True(gm.mc.transform.position.z < chunks[1].transform.position.z);
        Assert.True(chunks[8].transform.position.z < GameObject.Find("KillZone").transform.position.z);
        // Full forward input with no steering; Until waits up to 20 s for the main menu, and once
        // it shows, the player object must already be gone.
        input.SetAxis("Move Vertical", 1);
        Assert.True(Until(() => Shown<MainMenuScreen>(), 20));
        Assert.True(gm.playerGO == null);
        NoErrors();
    }

    // Scene objects a level would hold, built from prefab nodes under an inactive root, then turned on.
    private static Transform Props(string json)
    {
        // The root stays inactive while Prefabs.Apply builds the children, so no component's Awake
        // or OnEnable runs until every node and its fields are in place; activating the root then
        // wakes them all together.
        GameObject root = new GameObject("Props");
        root.SetActive(false);
        using (JsonDocument doc = JsonDocument.Parse(json)) Prefabs.Apply(root.transform, doc.RootElement);
        root.SetActive(true);
        // One frame lets the new components run Start and puts their colliders into the physics
        // scene before the caller moves anything.
        Step();
        return root.transform;
    }

    /// <summary>
    /// Reads the achieved flag for an achievement's API name; the call's own return value is
    /// ignored.
    /// </summary>
    private static bool Achieved(string name)
    {
        SteamUserStats.GetAchievement(name, out bool done);
        return done;
    }

    [Fact]
    public void AchievementsAndTheBailsStat()
    {
        StartRound();
        var stored = new System.Collections.Generic.List<string>();
        // Collects the name from each achievement-stored callback; the end of the test compares
        // this list with every achievement unlocked here.
        Callback<UserAchievementStored_t>.Create(r => stored.Add(r.m_rgchAchievementName));

        // One landed combo with both gaps: ACAB; a million points: COMBO; five twists: TONY.
        GapTrigger acab = new GameObject("AcabGap").AddComponent<GapTrigger>();
        acab.gap = Resources.Load<GapData>("Gaps/Downtown1");
        GapTrigger ftp = new GameObject("FtpGap").AddComponent<GapTrigger>();
        ftp.gap = Resources.Load<GapData>("Gaps/Downtown2");
        // The first combo fires only the Downtown1 gap, so landing it must not award ACH_ACAB:
        // both gaps are needed in the same combo.
        Hop(0.5f, 0.3f);
        Trick("Flip", Vector2.left);
        SendAnim(anim, "TrickDone");
        acab.Fire();
        Assert.True(Landed());
        Assert.False(Achieved("ACH_ACAB"));
        // The second combo holds both gaps, 2,000,000 points (over the million) and five spins, so
        // a single landing awards ACAB, COMBO and TONY together.
        Hop(0.5f, 0.3f);
        Trick("Flip", Vector2.left);
        SendAnim(anim, "TrickDone");
        acab.Fire();
        ftp.Fire();
        combo.AddScore(2000000);
        combo.IterateSpin(5);
        Assert.True(Landed());
        Assert.True(Achieved("ACH_ACAB") && Achieved("ACH_COMBO") && Achieved("ACH_TONY"));
        Step();
        // One frame later no AcabComboValidator may be left under the game manager, while the
        // manager itself still exists.
        Assert.True(gm != null && gm.GetComponentInChildren<AcabComboValidator>() == null);

        // A ball through the hoop, the last roof ball knocked off, the rider in an achievement trigger.
        Transform props = Props(@"{""children"": [
            {""name"": ""Hoop"", ""position"": [0, 5, 50], ""components"": [{""type"": ""HoopTrigger""}, {""type"": ""BoxCollider"", ""isTrigger"": true}]},
            {""name"": ""Basketball"", ""position"": [0, 5, 45], ""components"": [{""type"": ""BallScoreTrigger""}, {""type"": ""SphereCollider""}]},
            {""name"": ""Roof"", ""position"": [20, 10, 0], ""components"": [{""type"": ""BallTracker"", ""roofBalls"": [""@Ball1"", ""@Ball2""]}, {""type"": ""BallTrigger"", ""tracker"": ""@Roof""}, {""type"": ""BoxCollider"", ""isTrigger"": true, ""size"": [10, 2, 10]}]},
            {""name"": ""Ball1"", ""position"": [20, 10, 0], ""components"": [{""type"": ""Ball""}, {""type"": ""SphereCollider""}]},
            {""name"": ""Ball2"", ""position"": [21, 10, 0], ""components"": [{""type"": ""Ball""}, {""type"": ""SphereCollider""}]},
            {""name"": ""Ducks"", ""position"": [-20, 0, 0], ""components"": [{""type"": ""AchievementTrigger"", ""achievementToUnlock"": ""ACH_FEEDDUCKS""}, {""type"": ""BoxCollider"", ""isTrigger"": true, ""size"": [4, 4, 4]}]}]}");
        // Moving the ball onto the hoop puts it inside the hoop's trigger box; two physics frames
        // let the trigger messages arrive.
        props.Find("Basketball").position = props.Find("Hoop").position;
        // At y 30, Ball1 is outside the roof box, which spans y 9 to 11 (size 2 at y 10); one of
        // two roof balls is off, so BALLSOFF must wait for Ball2.
        props.Find("Ball1").position = new Vector3(20, 30, 0);
        Step(2);
        Assert.True(Achieved("ACH_BASKETBALL"));
        Assert.False(Achieved("ACH_BALLSOFF"));
        props.Find("Ball2").position = new Vector3(21, 30, 0);
        Step(2);
        Assert.True(Achieved("ACH_BALLSOFF"));
        Assert.False(Achieved("ACH_FEEDDUCKS"));
        // Placing the rider at the ducks' position puts it inside their 4 by 4 by 4 trigger box.
        mc.transform.position = props.Find("Ducks").position;
        Step(2);
        Assert.True(Achieved("ACH_FEEDDUCKS"));

        // Each bail adds one to STAT_BAILS.
        combo.Bail();
        combo.Bail();
        SteamUserStats.GetStat("STAT_BAILS", out int bails);
        Assert.Equal(2, bails);

        // All riders: only once none is locked.
        FolksAchievementValidator folks = gm.GetComponent<FolksAchievementValidator>();
        // The first check runs while the saved riders are still locked; after every rider in the
        // save data is unlocked, the second check must award ACH_ALLRIDERS.
        folks.CheckLockedCharacters();
        Assert.False(Achieved("ACH_ALLRIDERS"));
        foreach (RiderSaveData rider in gm.saver.CurrentGameData.riders.Values) rider.riderLocked = false;
        folks.CheckLockedCharacters();
        Assert.True(Achieved("ACH_ALLRIDERS"));

        // Overtime: a combo still running a minute after a career timer ran out.
        gm.SetGameMode(GameManager.GameMode.Career);
        // Setting comboing by hand keeps the combo open while 30 s run past the career timer,
        // which must put the game into overtime.
        combo.comboing = true;
        Run(30);
        Assert.True(gm.overtime);
        // A phone button's one-shot over the overtime loop leaves it looping.
        gm.sfx.PlayPhoneButton();
        // The playback source's loop flag is read right after the one-shot, so a one-shot that
        // replaced the overtime loop would show false here.
        Assert.True(GameObject.Find("SFX Playback").GetComponent<AudioSource>().loop);
        Assert.False(Achieved("ACH_OVERTIME"));
        // Another 31 s, 61 s in all since comboing was set; ACH_OVERTIME was checked false just
        // before, so this wait is what awards it.
        Run(31);
        Assert.True(Achieved("ACH_OVERTIME"));

        // Every unlock came back through SteamAPI.RunCallbacks (SteamAchievements.Update).
        Step();
        foreach (string ach in new[] { "ACH_BASKETBALL", "ACH_BALLSOFF", "ACH_FEEDDUCKS", "ACH_ACAB", "ACH_COMBO", "ACH_TONY", "ACH_ALLRIDERS", "ACH_OVERTIME" })
            Assert.Contains(ach, stored);
        // Equal counts before and after Distinct mean no achievement was reported stored twice.
        Assert.Equal(stored.Count, stored.Distinct().Count());
        NoErrors();
    }

    [Fact]
    public void ScreenshotActionsWriteAPng()
    {
        // The screenshot actions write into the working directory, so the test switches it to
        // dataPath, and the finally block puts it back even when an assert fails.
        string cwd = Directory.GetCurrentDirectory();
        Directory.CreateDirectory(dataPath);
        Directory.SetCurrentDirectory(dataPath);
        try
        {
            Press("Screenshot");
            Press("UIScreenshot");
            // The two actions leave exactly two PNGs, numbered 0 and 1, compared in sorted order.
            Assert.Equal(new[] { "sux-screen-0.png", "sux-screen-1.png" }, Directory.GetFiles(dataPath, "*.png").Select(f => Path.GetFileName(f)).OrderBy(f => f));
        }
        finally
        {
            Directory.SetCurrentDirectory(cwd);
        }
        NoErrors();
    }

    [Fact]
    public void VibrationOnlyOnAJoystickAndOnlyWhenOn()
    {
        // No joystick is active yet, so nothing is sent and the count stays 0.
        gm.DoVibration(0, 0.5f, 0.3f);
        Assert.Equal(0, input.vibrationCount);
        input.controllers.SetActiveController(ControllerType.Joystick);
        // With a joystick active, the level and duration pass through unchanged.
        gm.DoVibration(0, 0.5f, 0.3f);
        Assert.Equal(1, input.vibrationCount);
        Assert.Equal(0.5f, input.lastVibrationLevel);
        Assert.Equal(0.3f, input.lastVibrationDuration);
        // Without a duration the recorded duration is 0 and motor 1 is passed on; this call raises
        // the count to 2.
        gm.DoVibration(1, 0.2f);
        Assert.Equal(1, input.lastVibrationMotor);
        Assert.Equal(0f, input.lastVibrationDuration);
        gm.vibeOn = false;
        // With vibeOn false this call is dropped, and the count stays at the 2 from the calls
        // before.
        gm.DoVibration(0, 1f, 1f);
        Assert.Equal(2, input.vibrationCount);
        NoErrors();
    }

    [Fact]
    public void GlyphsFollowTheActiveController()
    {
        // Ending the brought-by animation moves on to the insert-disc screen, whose PressConfirm
        // prompt carries the glyph sprite asset.
        SendAnim(Screen<BroughtByScreen>(), "OnAnimOver");
        TMP_Text prompt = Screen<InsertDiscScreen>().transform.Find("PressConfirm").GetComponent<TMP_Text>();
        // One frame lets the prompt pick its glyphs while the keyboard is the active controller.
        Step();
        Assert.Same(Resources.Load<TMP_SpriteAsset>("Glyphs/Keyboard"), prompt.spriteAsset);

        // An unknown pad shows xbox glyphs; a known one its own family; the keyboard again its own.
        input.controllers.SetActiveController(ControllerType.Joystick);
        // Switching the active controller swaps the sprite asset at once; no frame is stepped
        // between the switch and the assert.
        Assert.Same(Resources.Load<TMP_SpriteAsset>("Glyphs/Xbox"), prompt.spriteAsset);
        input.controllers.SetActiveController(ControllerType.Keyboard);
        Assert.Same(Resources.Load<TMP_SpriteAsset>("Glyphs/Keyboard"), prompt.spriteAsset);
        // The hardware type guid is changed while the keyboard is active, so making the joystick
        // active again picks glyphs from the new guid; gm.gamepad.padType follows as "ps".
        input.controllers.Joysticks[0].hardwareTypeGuid = new System.Guid("c3ad3cad-c7cf-4ca8-8c2e-e3df8d9960bb");
        input.controllers.SetActiveController(ControllerType.Joystick);
        Assert.Same(Resources.Load<TMP_SpriteAsset>("Glyphs/PlayStation"), prompt.spriteAsset);
        Assert.Equal("ps", gm.gamepad.padType);
        input.controllers.SetActiveController(ControllerType.Keyboard);
        input.controllers.Joysticks[0].hardwareTypeGuid = new System.Guid("7bf3154b-9db8-4d52-950f-cd0eed8a5819");
        input.controllers.SetActiveController(ControllerType.Joystick);
        Assert.Same(Resources.Load<TMP_SpriteAsset>("Glyphs/SwitchPro"), prompt.spriteAsset);
        NoErrors();
    }

    [Fact]
    public void HighlightNearestFaceColoursTheFaceNearestTheMover()
    {
        // Adding the mover is enough to get the plane: after one frame exactly one pb_Object must
        // exist, since Single throws on none or several.
        HighlightNearestFace mover = new GameObject("Mover").AddComponent<HighlightNearestFace>();
        Step();
        ProBuilder2.Common.pb_Object plane = Object.FindObjectsOfType<ProBuilder2.Common.pb_Object>().Single();
        // Twenty checks, seven frames apart, each requiring exactly one blue face.
        for (int frame = 0; frame < 20; frame++)
        {
            Step(7);
            // The mover's offset from the plane's origin, compared with raw vertex positions; the
            // plane's rotation and scale are not applied.
            Vector3 local = mover.transform.position - plane.transform.position;
            var blue = plane.faces.Where(f => plane.GetFaceColor(f) == Color.blue).ToArray();
            Assert.Single(blue);
            // Each face's centre is the sum of its distinct vertices over 4, the average of a
            // four-cornered face: corners (0,0,0), (1,0,0), (0,0,1) and (1,0,1) give (0.5,0,0.5);
            // the face nearest the offset must be the blue one.
            var nearest = plane.faces.OrderBy(f => Vector3.Distance(local, f.distinctIndices.Aggregate(Vector3.zero, (c, i) => c + plane.vertices[i]) / 4f)).First();
            Assert.Same(nearest, blue[0]);
        }
        NoErrors();
    }

    [Fact]
    public void TutorialRunOpensEachGateByRiding()
    {
        StartTutorial();
        Assert.True(Shown<GameScreen>());
        Assert.Equal(GameManager.GameMode.Tutorial, gm.gameMode);
        Assert.Equal("tutorial", SceneManager.GetActiveScene().name);
        Assert.Same(Resources.Load<CharacterData>("Riders/TutorialRider"), gm.selectedCharacter);
        Transform restart = GameObject.Find("Restart_Start").transform;
        // Rides on, steering toward x, until past z.
        void RideTo(float x, float z)
        {
            input.SetAxis("Move Vertical", 1);
            // Until gives up after 20 s and its result is not checked here, so a rider that never
            // passes z is caught by the asserts that follow.
            Until(() =>
            {
                Vector3 to = new Vector3(x, 0, z) - mc.transform.position;
                // Steering is the signed yaw angle to the target over 20, clamped to [-1, 1]: 10°
                // off gives 0.5 and 40° gives full lock, and the sign turns the rider toward the
                // target.
                input.SetAxis("Move Horizontal", Mathf.Clamp(Vector3.SignedAngle(mc.transform.forward, to, Vector3.up) / 20f, -1, 1));
                return mc.transform.position.z > z;
            }, 20);
            // Steering is zeroed but forward input stays on, so the rider keeps rolling into the
            // next step.
            input.SetAxis("Move Horizontal", 0);
        }
        void Plant(float z)
        {
            RideTo(0, z);
            // A short hop then a footplant; Landed must hold before the caller checks what the pad
            // collected.
            Hop(0.05f, 0.3f);
            Footplant();
            Assert.True(Landed());
        }
        // A double tap toward the wall beside the rider in the air.
        void Tap(string button, float x, float z)
        {
            RideTo(x, z);
            Hop(0.05f, 0.3f);
            // Press taps the button once, then it is held until the rider has gone into
            // Walltapping and back to Airborne, each within one second, and only then released.
            Press(button);
            input.SetButton(button, true);
            Assert.True(Until(() => mc.movState == State.Walltapping, 1));
            Assert.True(Until(() => mc.movState == State.Airborne, 1));
            input.SetButton(button, false);
            Assert.True(Landed());
        }

        // The target, then a footplant on each pad, each collecting its own arrow: the wall goes and the coast area opens.
        Plant(6);
        // The target's collected flag and the restart point moving onto the target show that the
        // first footplant took both.
        Assert.True(Find<Animator>("Target").GetBool("collected"));
        Assert.Equal(GameObject.Find("Target").transform.position, restart.position);
        Assert.True(Find<Animator>("Arrow1").GetBool("collected"));
        // Only the first pad's arrow is collected, and the coast area does not exist until the
        // second pad.
        Assert.False(Find<Animator>("Arrow2").GetBool("collected"));
        Assert.Null(GameObject.Find("CoastArea"));
        Plant(13);
        Assert.Equal(new Vector3(0, 0, 40), restart.position);
        Assert.Null(GameObject.Find("FootplantWall"));
        Assert.NotNull(GameObject.Find("CoastArea"));

        // A balanced coast through both coast spots.
        RideTo(0, 42);
        // Forward input is dropped before Coast so the vertical axis is free for balancing.
        input.SetAxis("Move Vertical", 0);
        Press("Coast");
        // The vertical axis balances the coast each frame: a positive coastBal is pushed back with
        // -1, anything else with +1, until the rider passes z 55.
        Assert.True(Until(() => { input.SetAxis("Move Vertical", mc.coastBal > 0 ? -1 : 1); return mc.transform.position.z > 55; }));
        Assert.Equal(State.Coasting, mc.movState);
        Assert.Equal(new Vector3(0, 0, 60), restart.position);
        Hop(0.05f);
        Assert.True(Landed());

        // A tap on the right wall bounces the rider to the left one.
        Tap("Grind Right", 1.4f, 63);
        // The taps aim beside the lane, x 1.4 by z 63 and then x -1.4 by z 71; after the second,
        // the restart point must be at z 80.
        Tap("Grind Left", -1.4f, 71);
        Assert.Equal(new Vector3(0, 0, 80), restart.position);

        // A grind along the rail collects its arrow; two flips and a half twist open the last gate.
        RideTo(0.4f, 87);
        // Aiming 0.4 right of centre by z 87 lines the rider up with the rail; Grind Left is held
        // only until Grinding starts, then released with forward input off, and the rider must
        // leave the rail airborne.
        input.SetButton("Grind Left", true);
        Assert.True(Until(() => mc.movState == State.Grinding, 1));
        input.SetButton("Grind Left", false);
        input.SetAxis("Move Vertical", 0);
        Assert.True(Until(() => mc.movState == State.Airborne));
        Assert.True(Find<Animator>("RailArrow").GetBool("collected"));
        Assert.True(Landed());
        Hop(0.5f, 0.3f);
        Trick("Flip", Vector2.left);
        SendAnim(anim, "TrickDone");
        Assert.True(Landed());
        Hop(0.5f, 0.3f);
        Trick("Flip", Vector2.left);
        SendAnim(anim, "TrickDone");
        // Twist Right is held until the restart point reaches z 100, within one second; by then
        // the footplant area must be gone.
        input.SetAxis("Twist Right", 1);
        Assert.True(Until(() => restart.position == new Vector3(0, 0, 100), 1));
        input.SetAxis("Twist Right", 0);
        Assert.Null(GameObject.Find("FootplantArea"));
        NoErrors();
    }
}

// The demo build: VersionChecker.demo set in the boot scene before the first frame.
public class DemoTests : World
{
    public DemoTests() : base(false)
    {
    }

    private void BootDemo(string sceneValues = "{}")
    {
        // The boot is built, marked as a demo and given the scene values before the first Step, so
        // the first frame's start-up already sees the demo flag and, in the version test, the
        // local version URL.
        gm = Boot.Build();
        gm.version.demo = true;
        using (JsonDocument doc = JsonDocument.Parse(sceneValues)) Prefabs.Apply(gm.version, doc.RootElement);
        Step();
    }

    // Frames until the condition holds or 10 s of real time pass (a web reply comes on its own thread).
    private static bool UntilReal(System.Func<bool> done)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        // Each pass steps one frame and sleeps 2 ms of real time so the listener thread can
        // answer; done is read once more at the end, so a condition met right at the 10 s limit
        // still counts.
        while (!done() && clock.Elapsed.TotalSeconds < 10)
        {
            Step();
            System.Threading.Thread.Sleep(2);
        }
        return done();
    }

    private void StartDemoRound(GameManager.GameMode mode)
    {
        // Loads the save, sets the mode, RiderA and the school level, then loads the school scene
        // additively behind the loading screen; two seconds let the round start.
        gm.LoadGame();
        gm.SetGameMode(mode);
        gm.SetCharacter(Resources.Load<CharacterData>("Riders/RiderA"));
        gm.selectedLevel = Resources.Load<Level>("Levels/School");
        ScreenManager.Instance.Push<LoadingScreen>().LoadAsync("school", LoadingScreen.ScreenToLoad.GameScreen, LoadSceneMode.Additive);
        Run(2);
    }

    [Fact]
    public void VersionCheckOffersTheDownloadWhenTheRecordIsNewer()
    {
        int port;
        // Binding port 0 on loopback makes the system pick a free port; the probe is stopped at
        // once and that number is given to the HttpListener.
        var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        string body = "{\"latest\": 2}";
        int status = 200, requests = 0;
        using (HttpListener server = new HttpListener())
        {
            server.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.Start();
            // The server loop answers every request with the current status and body, so the test
            // steers the replies by changing those two variables; the count is raised with
            // Interlocked because the test thread reads it.
            System.Threading.Tasks.Task.Run(async () =>
            {
                while (server.IsListening)
                {
                    HttpListenerContext ctx;
                    // GetContextAsync fails once the listener stops, and the loop then returns
                    // instead of faulting the task.
                    try { ctx = await server.GetContextAsync(); } catch (System.Exception) { return; }
                    System.Threading.Interlocked.Increment(ref requests);
                    ctx.Response.StatusCode = status;
                    byte[] bytes = Encoding.UTF8.GetBytes(body);
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    ctx.Response.Close();
                }
            });

            // The demo's start-up asks; the record is newer than thisVersion (1): the popup offers the download.
            BootDemo("{\"versionURL\": \"http://127.0.0.1:" + port + "/version.json\"}");
            // UntilReal is used here because the reply arrives on another thread and needs real
            // time, not just frames.
            Assert.True(UntilReal(() => Shown<GenericPopupTwo>()));
            GenericPopupTwo popup = Screen<GenericPopupTwo>();
            Assert.Equal("!!!UPDATE AVAILABLE!!!", popup.titleLabel.text);
            Assert.Equal("yes", popup.button1Label.text);

            // No (the second button) closes it. The same, older and zero records, and a failing server, offer nothing.
            Tilt("UIVertical", -1);
            // The tilt before this moved the selection down to the second button, so this confirm
            // picks No.
            Press("UIConfirm");
            Assert.False(Shown<GenericPopupTwo>());
            foreach (string record in new[] { "{\"latest\": 1}", "{\"latest\": 0}", "{\"latest\": 2}" })
            {
                body = record;
                // Only the third record contains a 2 and gets status 500: the loop checks
                // {"latest": 1} and {"latest": 0} served with 200, then a newer {"latest": 2}
                // behind a failing server.
                status = record.Contains("2") ? 500 : 200;
                int before = requests;
                gm.version.GetLatestVersion();
                // A rising request count shows the checker asked again; the extra 0.2 s lets the
                // reply be handled before the popup is checked.
                Assert.True(UntilReal(() => requests > before));
                Run(0.2f);
                Assert.False(Shown<GenericPopupTwo>());
            }

            // Yes opens the download page and quits.
            body = "{\"latest\": 5}";
            // A record of 5 is newer than 1 and is served with 200, so the popup comes back and
            // the confirm below must request a quit.
            status = 200;
            gm.version.GetLatestVersion();
            Assert.True(UntilReal(() => Shown<GenericPopupTwo>()));
            Press("UIConfirm");
            Assert.True(Application.quitRequested);
            // Stopping the listener inside the using block also ends the server loop through the
            // failing GetContextAsync.
            server.Stop();
        }
        NoErrors();
    }

    [Fact]
    public void DemoResetterCountsDownAndReloadsTheBoot()
    {
        BootDemo();
        // The timer is set to 30 through the same JSON path a scene file's values take.
        using (JsonDocument doc = JsonDocument.Parse("{\"demoTimer\": 30}")) Prefabs.Apply(gm.GetComponent<DemoResetter>(), doc.RootElement);
        ToMainMenu();
        TMP_Text text = gm.transform.Find("demoResetText").GetComponent<TMP_Text>();
        // After 8 s the warning is still hidden; by 11 s it shows, with text beginning "demo
        // resetting in 1".
        Run(8);
        Assert.False(text.gameObject.activeInHierarchy);
        Run(3);
        Assert.True(text.gameObject.activeInHierarchy);
        Assert.StartsWith("demo resetting in 1", text.text);

        // Any button starts the countdown again.
        Press("UIVertical");
        // The press on UIVertical counts as input, and one frame later the warning is hidden
        // again.
        Step();
        Assert.False(text.gameObject.activeInHierarchy);

        // At zero the registered objects go and "_preload" loads: the boot is built again and the intro starts. The
        // frames are the start's own: its report of the screens goes on through the reset.
        GameManager old = gm;
        // Console output is captured while Program.Frames runs, and the finally block restores it
        // so later output is not lost.
        StringWriter output = new StringWriter();
        TextWriter console = System.Console.Out;
        System.Console.SetOut(output);
        try { Program.Frames(31); }
        finally { System.Console.SetOut(console); }
        Assert.Contains("push BroughtByScreen", output.ToString());
        // Unity's == reports a destroyed object as null, so this shows the first game manager was
        // destroyed and the new Instance is a different one.
        Assert.True(old == null);
        Assert.True(GameManager.Instance != null && GameManager.Instance != old);
        // Exactly one manager of each kind must exist after the reload, not one left from each
        // boot.
        Assert.Single(Object.FindObjectsOfType<GameManager>());
        Assert.Single(Object.FindObjectsOfType<ScreenManager>());
        Assert.True(Shown<BroughtByScreen>());
        NoErrors();
    }

    [Fact]
    public void DemoLocksLevelsAndCountsGoalsWithoutAirship()
    {
        BootDemo();
        gm.LoadGame();
        gm.SetGameMode(GameManager.GameMode.Career);
        gm.SetCharacter(Resources.Load<CharacterData>("Riders/RiderA"));
        // The demo rider's save has no airship level; one completed school goal counts once and
        // unlocks nothing new.
        Assert.False(gm.saver.CurrentRiderData.levels.ContainsKey("airship"));
        gm.saver.CurrentRiderData.levels["school"].goalsComplete.Add("school-1");
        Assert.Equal(1, gm.saver.CurrentRiderData.numGoalsComplete);
        Assert.Empty(gm.saver.CurrentRiderData.GetNewUnlocks());

        // The demo's level list starts at the school; the next one is locked in the demo.
        LevelSelectScreen select = ScreenManager.Instance.Push<LevelSelectScreen>();
        Step();
        Assert.Same(Resources.Load<Level>("Levels/School"), gm.selectedLevel);
        // The horizontal axis is held for two frames and then released, which must move the
        // selection exactly one level, from School to Water.
        input.SetAxis("UIHorizontal", 1);
        Step(2);
        input.SetAxis("UIHorizontal", 0);
        Step();
        Assert.Same(Resources.Load<Level>("Levels/Water"), gm.selectedLevel);
        Assert.Contains(select.GetComponentsInChildren<TMP_Text>(true), t => t.text == "not available in demo");
        // Confirming the locked Water level starts no loading screen and leaves the level select
        // shown.
        Press("UIConfirm");
        Assert.False(Shown<LoadingScreen>());
        Assert.True(Shown<LevelSelectScreen>());
        NoErrors();
    }

    [Fact]
    public void DemoWipesTheSaveWhenTheIntroEndsOrIsSkipped()
    {
        BootDemo();
        gm.LoadGame();
        // playTime is set and saved so that the wipe can be seen: reaching the main menu must
        // reset it to 0.
        gm.saver.CurrentGameData.playTime = 99;
        gm.SaveGame();
        ToMainMenu();
        Assert.Equal(0f, gm.saver.CurrentGameData.playTime);

        gm.saver.CurrentGameData.playTime = 99;
        gm.SaveGame();
        ScreenManager.Instance.Push<IntroVideoScreen>();
        // 1.2 s into the intro screen the main menu must be showing, and the save must be wiped
        // again.
        Run(1.2f);
        Assert.True(Shown<MainMenuScreen>());
        Assert.Equal(0f, gm.saver.CurrentGameData.playTime);
        NoErrors();
    }

    [Fact]
    public void DemoQuitZoneAndTheEndScreenReturn()
    {
        BootDemo();
        StartDemoRound(GameManager.GameMode.Free);
        // A joystick is made active so that the QuitZone's vibration is counted.
        input.controllers.SetActiveController(ControllerType.Joystick);
        GameObject zone = new GameObject("QuitZone", typeof(BoxCollider), typeof(QuitZone));
        zone.GetComponent<BoxCollider>().isTrigger = true;
        // The trigger box is placed on the rider so the next physics frames report the rider
        // inside it.
        zone.transform.position = gm.mc.transform.position;
        Run(2);
        // The quit zone must leave the round for rider select in career mode, vibrate once and
        // destroy the player object.
        Assert.True(Shown<RiderSelectScreen>());
        Assert.Equal(GameManager.GameMode.Career, gm.gameMode);
        Assert.Equal(1, input.vibrationCount);
        Assert.True(gm.playerGO == null);

        // The end screen of a demo build counts 30 s down, then goes back to the menu.
        using (JsonDocument doc = JsonDocument.Parse("{\"demoMode\": true}")) Prefabs.Apply(Screen<GameEndScreen>(), doc.RootElement);
        // A second round ends with EndGame(false); the demo end screen must still be up at 20 s
        // with its countdown text, and by 32 s it must have returned to the main menu.
        StartDemoRound(GameManager.GameMode.Free);
        gm.EndGame(false);
        Step();
        Assert.True(Shown<GameEndScreen>());
        Run(20);
        Assert.True(Shown<GameEndScreen>());
        Assert.Contains(Screen<GameEndScreen>().GetComponentsInChildren<UnityEngine.UI.Text>(), t => t.text.StartsWith("demo resetting in "));
        Run(12);
        Assert.True(Shown<MainMenuScreen>());
        NoErrors();
    }
}
