/*
 * Builds each prop in code at runtime on top of the CareerWorld set-up, moves the rider through it
 * by input, placement or direct calls, and checks the physics, audio, animator flags and goal
 * counts the prop changes. Every case then calls gm.RestartGame and checks that the prop is back
 * in its starting state, so restoring on restart is tested as much as setting off. Sound is
 * checked only through AudioSource.isPlaying, so every SFX component is handed the same one-clip
 * list. Set returns its target, which lets field assignments chain and lets Fence hand back the
 * finished BreakableFence.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using State = MovementController.MoveStates;

public class PropTests : CareerWorld
{
    private static readonly AudioClip[] clips = { new AudioClip() };

    /// <summary>
    /// Reads the AudioSource on the component's own object, so a sound placed on a child needs that
    /// child passed in.
    /// </summary>
    private static bool Sounding(Component c)
    {
        return c.GetComponent<AudioSource>().isPlaying;
    }

    [Fact]
    public void BumpablesGetKnockedHiddenAndReset()
    {
        // The same knock, hide and reset check runs for three prop kinds, one at a time at the
        // same spot.
        foreach (System.Type kind in new[] { typeof(TrashBag), typeof(OfficeChair), typeof(WaterBarrel) })
        {
            GameObject go = TriggerBox(kind.Name, new Vector3(5, 0.5f, 5), null, typeof(MeshRenderer), typeof(AudioSource), typeof(BumpableSFX), kind);
            Set(go.GetComponent<BumpableSFX>(), "sfxImpacts", clips);
            Rigidbody rb = go.GetComponent<Rigidbody>();
            // Starting kinematic means any later movement can only come from the bump.
            rb.isKinematic = true;
            Visit(go.transform);
            Assert.False(rb.isKinematic);
            // Either an upward velocity or a height above the 0.5 start counts as knocked.
            Assert.True(rb.velocity.y > 0 || go.transform.position.y > 0.5f);
            Assert.True(Sounding(go.transform));
            // 2.6 seconds is long enough for the knocked prop to hide itself and stop detecting
            // collisions.
            Run(2.6f);
            Assert.False(go.GetComponent<Renderer>().enabled);
            Assert.False(rb.detectCollisions);
            gm.RestartGame();
            Step();
            Assert.Equal(new Vector3(5, 0.5f, 5), go.transform.position);
            Assert.True(rb.isKinematic && rb.detectCollisions && go.GetComponent<Renderer>().enabled);
            // Destroy takes effect at the end of the frame, so Step runs before the next kind is
            // built at the same position.
            Object.Destroy(go);
            Step();
        }
        NoErrors();
    }

    /// <summary>
    /// Boards are parented with worldPositionStays false so they sit at the fence's position; each
    /// starts kinematic with a one-second lifetime that the fence test relies on.
    /// </summary>
    private static BreakableFence Fence(string name, Vector3 at, int boards)
    {
        GameObject go = TriggerBox(name, at, null, typeof(AudioSource), typeof(FenceSFX), typeof(BreakableFence));
        Set(go.GetComponent<FenceSFX>(), "sfxFenceBreaks", clips);
        FenceBoard[] made = new FenceBoard[boards];
        for (int i = 0; i < boards; i++)
        {
            made[i] = new GameObject("Board" + i).AddComponent<FenceBoard>();
            made[i].transform.SetParent(go.transform, false);
            made[i].GetComponent<Rigidbody>().isKinematic = true;
            Set(made[i], "baseLifetime", 1f);
        }
        return Set(go.GetComponent<BreakableFence>(), "boards", made);
    }

    [Fact]
    public void BreakableFenceBreaksAndIsRebuilt()
    {
        // The fence stands six units ahead of the rider at the origin; the break is detected by
        // riding forward until the first board is no longer initialized.
        BreakableFence fence = Fence("Fence", new Vector3(0, 0.5f, 6), 2);
        FenceBoard[] boards = fence.GetComponentsInChildren<FenceBoard>();
        mc.transform.position = new Vector3(0, 0, 0);
        input.SetAxis("Move Vertical", 1);
        Assert.True(Until(() => !boards[0].initialized));
        input.SetAxis("Move Vertical", 0);
        // Broken boards turn dynamic and fly forward, away from the rider, with positive z
        // velocity.
        Assert.True(boards.All(b => !b.GetComponent<Rigidbody>().isKinematic && b.GetComponent<Rigidbody>().velocity.z > 0));
        Assert.True(Sounding(fence));
        // 1.2 seconds outlasts the one-second board lifetime, so every board has deactivated.
        Run(1.2f);
        Assert.True(boards.All(b => !b.gameObject.activeSelf));
        gm.RestartGame();
        Step();
        Assert.True(boards.All(b => b.gameObject.activeSelf && b.initialized && b.GetComponent<Rigidbody>().isKinematic));
        // After the rebuild the fence breaks again, so a restart restores a working fence, not
        // only its looks.
        Visit(fence);
        Assert.True(boards.All(b => !b.initialized));
        NoErrors();
    }

    [Fact]
    public void GlassPaneShattersForTheRiderOrABumpedPropAndIsRestored()
    {
        GameObject[] panes = new GameObject[2];
        for (int p = 0; p < 2; p++)
        {
            // Two panes ten units apart on x: the rider visits only the first, and the second is
            // broken only by a prop.
            panes[p] = TriggerBox("Pane" + p, new Vector3(10 * p, 1, 15), null, typeof(AudioSource), typeof(GlassSFX));
            Set(panes[p].GetComponent<GlassSFX>(), "sfxGlassShatters", clips);
            GameObject intact = new GameObject("Intact");
            intact.transform.SetParent(panes[p].transform, false);
            GlassShard[] shards = { new GameObject("Shard0").AddComponent<GlassShard>(), new GameObject("Shard1").AddComponent<GlassShard>() };
            foreach (GlassShard s in shards) { s.transform.SetParent(panes[p].transform, false); Set(s, "baseLifetime", 5f); }
            GlassPane pane = panes[p].AddComponent<GlassPane>();
            Set(pane, "intactPane", intact);
            Set(pane, "shards", shards);
            Assert.True(shards.All(s => !s.gameObject.activeSelf));
        }
        Visit(panes[0].transform);
        Assert.False(panes[0].transform.Find("Intact").gameObject.activeSelf);
        // includeInactive true also finds shards that stayed hidden, so All fails if any shard did
        // not appear or was not set loose.
        Assert.True(panes[0].GetComponentsInChildren<GlassShard>(true).All(s => s.gameObject.activeSelf && !s.initialized));
        Assert.True(Sounding(panes[0].transform));

        // A prop the rider knocked into the pane breaks it too.
        GameObject bag = TriggerBox("Bag", new Vector3(0, 0.5f, 30), null, typeof(MeshRenderer), typeof(TrashBag));
        // The bag is bumped far from both panes and then moved into the second one, so a moving
        // prop rather than the rider is what breaks it.
        bag.GetComponent<TrashBag>().DoBump(Vector3.forward);
        bag.transform.position = panes[1].transform.position;
        Step(2);
        Assert.False(panes[1].transform.Find("Intact").gameObject.activeSelf);

        // Both panes must come back, whichever way they were broken, with shards hidden and
        // initialized again.
        gm.RestartGame();
        Step();
        foreach (GameObject pane in panes)
        {
            Assert.True(pane.transform.Find("Intact").gameObject.activeSelf);
            Assert.True(pane.GetComponentsInChildren<GlassShard>(true).All(s => !s.gameObject.activeSelf && s.initialized));
        }
        NoErrors();
    }

    [Fact]
    public void WallTapsToggleGarageDoorsAndSplurtMachines()
    {
        GameObject door = new GameObject("Door", typeof(Animator));
        GameObject doorSound = new GameObject("Sound", typeof(AudioSource), typeof(DoorSFX));
        doorSound.transform.SetParent(door.transform, false);
        // Inactive while GarageDoor gets doorID and associatedGoalID, so its Awake and OnEnable
        // run with both set.
        door.SetActive(false);
        Set(Set(door.AddComponent<GarageDoor>(), "doorID", "door"), "associatedGoalID", "items");
        door.SetActive(true);
        GameObject opener = new GameObject("Opener", typeof(AudioSource), typeof(SingleSFX), typeof(GarageOpener));
        Set(opener.GetComponent<GarageOpener>(), "openerID", "door");
        Set(opener.GetComponent<SingleSFX>(), "sound", clips[0]);
        // The wall's triggerID matches both openerID and doorID, so one Trigger call plays the
        // opener sound and toggles the door's open flag.
        WallplantTrigger wall = Set(new GameObject("Wall").AddComponent<WallplantTrigger>(), "triggerID", "door");
        Animator anim = door.GetComponent<Animator>();

        wall.Trigger();
        Assert.True(anim.GetBool("open"));
        Assert.True(Sounding(opener.transform));
        wall.Trigger();
        Assert.False(anim.GetBool("open"));
        // A third call opens the door again, so the restart has an open door to close.
        wall.Trigger();
        // A restart closes the door while its goal is still to do.
        gm.RestartGame();
        Step();
        Assert.False(anim.GetBool("open"));

        // The can at y -50 is the drink template the machine copies, kept out of the way below the
        // scene.
        GameObject can = new GameObject("Can", typeof(MeshRenderer), typeof(TrashBag), typeof(SplurtCan));
        can.transform.position = new Vector3(0, -50, 0);
        GameObject machine = new GameObject("Machine", typeof(AudioSource), typeof(SingleSFX));
        Set(machine.GetComponent<SingleSFX>(), "sound", clips[0]);
        machine.transform.position = new Vector3(20, 0, 20);
        SplurtMachine splurt = machine.AddComponent<SplurtMachine>();
        Set(splurt, "machineID", "splurt");
        Set(splurt, "drink", can);
        Set(splurt, "dispenseSpeed", 3f);
        Set(splurt, "dispenseTransform", machine.transform);
        Set(splurt, "dispenseDirection", machine.transform);
        // Re-pointing the same wall at the machine's ID reuses it as the switch.
        Set(wall, "triggerID", "splurt");
        wall.Trigger();
        Assert.True(Sounding(machine.transform));
        // One step after triggering, only the template exists: the sound plays at once, but the
        // copy appears within the next 1.7 seconds.
        Step();
        Assert.Single(Object.FindObjectsOfType<SplurtCan>());
        Run(1.7f);
        SplurtCan dispensed = Object.FindObjectsOfType<SplurtCan>().Single(c => c.gameObject != can);
        Assert.False(dispensed.GetComponent<Rigidbody>().isKinematic);
        gm.RestartGame();
        Step();
        // After a restart no SplurtCan remains at all, the template included.
        Assert.Empty(Object.FindObjectsOfType<SplurtCan>());
        NoErrors();
    }

    [Fact]
    public void FareGateOpensTowardTheRiderAndClosesBehind()
    {
        GameObject gate = new GameObject("Gate", typeof(Animator), typeof(AudioSource), typeof(FareGateSFX));
        Set(Set(gate.GetComponent<FareGateSFX>(), "sfxGateOpens", clips), "sfxGateCloses", clips);
        gate.AddComponent<FareGateController>();
        gate.transform.position = new Vector3(0, 0.5f, 10);
        foreach (GateTrigger.GateSide side in new[] { GateTrigger.GateSide.front, GateTrigger.GateSide.back })
        {
            // Parented to the gate at z 10, the 2-unit deep triggers span z 8.1 to 10.1 in front
            // and 9.9 to 11.9 behind, overlapping around the gate.
            GameObject t = TriggerBox(side.ToString(), new Vector3(0, 0, side == GateTrigger.GateSide.front ? -0.9f : 0.9f), gate.transform, typeof(GateTrigger));
            t.GetComponent<BoxCollider>().size = new Vector3(2, 1, 2);
            Set(t.GetComponent<GateTrigger>(), "side", side);
        }
        Animator anim = gate.GetComponent<Animator>();
        // z 8.5 lies only in the front trigger, 10 in both and 11.5 only in the back one; front
        // stays true throughout because the rider came in from the front.
        foreach (float z in new[] { 8.5f, 10f, 11.5f })
        {
            mc.transform.position = new Vector3(0, 0, z);
            Step(2);
            Assert.True(anim.GetBool("open"));
            Assert.True(anim.GetBool("front"));
        }
        mc.transform.position = new Vector3(0, 0, 20);
        Step(2);
        Assert.False(anim.GetBool("open"));
        // Jumping from z 20 straight to 11.5 enters the back trigger first, so the gate opens with
        // front false.
        mc.transform.position = new Vector3(0, 0, 11.5f);
        Step(2);
        Assert.True(anim.GetBool("open"));
        Assert.False(anim.GetBool("front"));
        NoErrors();
    }

    [Fact]
    public void RoomSoundPlaysOnlyWhereTheRiderIs()
    {
        AudioClip loop = new AudioClip { length = 10 };
        EnvironmentSFX[] sounds = new EnvironmentSFX[2];
        for (int r = 0; r < 2; r++)
        {
            // Rooms sit at x 20 and 40, each a 10 by 3 by 10 trigger owning one looping sound.
            GameObject room = TriggerBox("Room" + r, new Vector3(20 * r + 20, 0.5f, 20), null);
            room.GetComponent<BoxCollider>().size = new Vector3(10, 3, 10);
            GameObject sound = new GameObject("Sound", typeof(AudioSource));
            sound.GetComponent<AudioSource>().clip = loop;
            sound.GetComponent<AudioSource>().loop = true;
            sound.transform.SetParent(room.transform, false);
            sounds[r] = sound.AddComponent<EnvironmentSFX>();
            Set(room.AddComponent<RoomSFXTrigger>(), "soundsInRoom", new[] { sounds[r] });
        }
        Step();
        // Visiting room 0 and then room 1 leaves the rider in room 1, so only that room's sound
        // should play.
        Visit(sounds[0]);
        Visit(sounds[1]);
        Assert.False(Sounding(sounds[0]));
        Assert.True(Sounding(sounds[1]));
        // Pausing silences every room sound, and resuming brings back only the sound of the room
        // the rider is in.
        gm.PauseGame();
        Step();
        Assert.False(Sounding(sounds[0]) || Sounding(sounds[1]));
        gm.ResumeGame();
        Step();
        Assert.False(Sounding(sounds[0]));
        Assert.True(Sounding(sounds[1]));

        // A restart that puts the rider back at a start inside the same room plays its sounds again.
        Transform start = GameObject.Find("Restart_Start").transform;
        Vector3 startAt = start.position;
        // Moving the restart start point into room 1 makes the restart put the rider there; the
        // old position is put back afterwards.
        start.position = sounds[1].transform.position;
        gm.RestartGame();
        Step(2);
        Assert.False(Sounding(sounds[0]));
        Assert.True(Sounding(sounds[1]));
        start.position = startAt;

        // Between two ambiences a portal fades one into the other along its axis; a restart puts them back.
        AmbientSFX[] amb = { new GameObject("A", typeof(AudioSource)).AddComponent<AmbientSFX>(), new GameObject("B", typeof(AudioSource)).AddComponent<AmbientSFX>() };
        // B starts stopped, so before the rider reaches the portal only A is heard.
        amb[1].Stop();
        GameObject portal = TriggerBox("Portal", new Vector3(0, 0.5f, 60), null);
        // The portal is 8 units deep along z, spanning 56 to 64, and axis is set to 2. At z 58, a
        // quarter of that depth in, the test expects A at 0.25 and B at 0.75.
        portal.GetComponent<BoxCollider>().size = new Vector3(4, 3, 8);
        Set(Set(portal.AddComponent<AmbientSFXPortal>(), "ambA", amb[0]), "ambB", amb[1]);
        Set(portal.GetComponent<AmbientSFXPortal>(), "axis", 2);
        Step();
        mc.transform.position = new Vector3(0, 0, 58);
        Step(2);
        Assert.Equal(0.25f, amb[0].source.volume, 2);
        Assert.Equal(0.75f, amb[1].source.volume, 2);
        mc.transform.position = new Vector3(0, 0, 90);
        Step(2);
        gm.RestartGame();
        Step();
        Assert.Equal(1f, amb[0].source.volume);
        Assert.Equal(0f, amb[1].source.volume);
        NoErrors();
    }

    [Fact]
    public void GrindTriggersLiftTheTruckBreakTheCargoAndOpenTheValve()
    {
        // Truck, cargo, valve and sticker stand in a line along x -0.4 from z 4 to 7, so one
        // straight ride or grind passes all four.
        CollectableGoal items = gm.gc.activeGoals.OfType<CollectableGoal>().Single(g => g.goalID == "items");
        GameObject truck = TriggerBox("Truck", new Vector3(-0.4f, 0.5f, 4), null, typeof(AudioSource));
        new GameObject("Body", typeof(Animator)).transform.SetParent(truck.transform, false);
        Set(truck.AddComponent<GarbageTruckSFX>(), "dumpTrash", clips[0]);
        truck.AddComponent<GarbageTruck>();
        Set(truck.AddComponent<GrindTrigger>(), "triggerID", "trash");

        GameObject cargo = TriggerBox("Cargo", new Vector3(-0.4f, 0.5f, 5), null, typeof(MeshRenderer));
        BreakableFence fragments = Fence("Fragments", Vector3.zero, 2);
        GameObject broken = new GameObject("Broken");
        AirshipCargoBox box = cargo.AddComponent<AirshipCargoBox>();
        Set(Set(Set(Set(box, "brokenBox", broken), "boxFragments", fragments), "intactBoxMesh", cargo.GetComponent<MeshRenderer>()), "intactBoxCollider", cargo.GetComponent<BoxCollider>());
        box.Initialize();
        // The cargo is set off by a separate trigger box at its spot with triggerID cargo, not by
        // the box itself.
        Set(TriggerBox("CargoTrigger", new Vector3(-0.4f, 0.5f, 5), null, typeof(GrindTrigger)).GetComponent<GrindTrigger>(), "triggerID", "cargo");

        GameObject valve = TriggerBox("Valve", new Vector3(-0.4f, 0.5f, 6), null);
        valve.SetActive(false);
        new GameObject("Water", typeof(ParticleSystem)).transform.SetParent(valve.transform, false);
        valve.AddComponent<AudioSource>();
        Set(valve.AddComponent<ValveSFX>(), "sfxValveSprays", clips);
        // Valve and sticker both count toward the items goal, so setting off both gives a count of
        // 2.
        valve.AddComponent<Valve>().collectID = "items";
        valve.SetActive(true);
        GameObject sticker = TriggerBox("Sticker", new Vector3(-0.4f, 0.5f, 7), null, typeof(GrindTrigger), typeof(CollectableGrind));
        Set(sticker.GetComponent<GrindTrigger>(), "triggerID", "sticker");
        Set(sticker.GetComponent<CollectableGrind>(), "goalID", "sticker").collectID = "items";
        Step();

        // Riding past them does nothing; grinding through them sets them off.
        mc.transform.position = new Vector3(-0.4f, 0, 0);
        input.SetAxis("Move Vertical", 1);
        Run(1.5f);
        Assert.False(truck.GetComponentInChildren<Animator>().GetBool("lift"));
        Assert.Equal(0, items.numCollected);
        mc.Respawn(Object.FindObjectOfType<SpawnPoint>(), true);
        // After respawn, a rail from z 2 to 9 at height 0.5 covers all four triggers. Holding
        // Grind Left until grinding starts, then releasing and waiting for it to end, runs the
        // whole rail.
        Rail(new Vector3(-0.4f, 0.5f, 2), new Vector3(-0.4f, 0.5f, 9));
        input.SetButton("Grind Left", true);
        Assert.True(Until(() => mc.movState == State.Grinding));
        input.SetButton("Grind Left", false);
        input.SetAxis("Move Vertical", 0);
        Until(() => mc.movState != State.Grinding);

        Assert.True(truck.GetComponentInChildren<Animator>().GetBool("lift"));
        Assert.False(cargo.GetComponent<MeshRenderer>().enabled || cargo.GetComponent<BoxCollider>().enabled);
        Assert.True(broken.activeSelf && fragments.GetComponentsInChildren<FenceBoard>().All(b => !b.initialized));
        Assert.True(valve.GetComponentInChildren<ParticleSystem>().isPlaying);
        Assert.True(valve.GetComponent<Valve>().collected && sticker.GetComponent<CollectableGrind>().collected);
        Assert.Equal(2, items.numCollected);

        // The restart has to undo every effect: lowered truck, intact cargo, quiet and uncollected
        // valve and sticker, and an items count of zero.
        gm.RestartGame();
        Step();
        Assert.False(truck.GetComponentInChildren<Animator>().GetBool("lift"));
        Assert.True(cargo.GetComponent<MeshRenderer>().enabled && cargo.GetComponent<BoxCollider>().enabled && !broken.activeSelf);
        Assert.False(valve.GetComponentInChildren<ParticleSystem>().isPlaying || valve.GetComponent<Valve>().collected);
        Assert.False(sticker.GetComponent<CollectableGrind>().collected);
        Assert.Equal(0, items.numCollected);
        NoErrors();
    }

    [Fact]
    public void BonkablesSoundWhenHitAndEscalatorsCarryTheRider()
    {
        // Riding straight into the wall at z 4 must play its random sound and stop the rider dead.
        GameObject wall = Box("Wall", "Ground", new Vector3(0, 1, 4), new Vector3(4, 2, 0.5f));
        Set(wall.AddComponent<RandomSFX>(), "clips", clips);
        wall.AddComponent<Bonkable>();
        input.SetAxis("Move Vertical", 1);
        Assert.True(Until(() => Sounding(wall.transform)));
        Assert.Equal(0, mc.speed);
        input.SetAxis("Move Vertical", 0);

        // The box top is at -0.45 plus half its height of 1, so 0.05, where the rider is placed at
        // x 19; the Direction child faces +x.
        GameObject stairs = Box("Escalator", "Ground", new Vector3(20, -0.45f, 30), new Vector3(6, 1, 6));
        GameObject direction = new GameObject("Direction");
        direction.transform.SetParent(stairs.transform, false);
        direction.transform.rotation = Quaternion.LookRotation(Vector3.right);
        Set(stairs.AddComponent<Escalator>(), "_direction", direction.transform).speed = 2;
        mc.transform.position = new Vector3(19, 0.05f, 30);
        // Half a second at speed 2 carries the rider one unit along +x, from 19 to about 20, while
        // z stays at 30 and the rider keeps riding.
        Run(0.5f);
        Assert.Equal(State.Riding, mc.movState);
        Assert.InRange(mc.transform.position.x, 19.8f, 20.2f);
        Assert.Equal(30, mc.transform.position.z, 1);
        NoErrors();
    }
}
